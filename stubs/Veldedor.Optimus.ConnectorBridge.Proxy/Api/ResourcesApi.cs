// Stand-in for the platform's proxy package, which no registry serves: POST {basePath}/Events over
// HTTP.
using System.Collections.Generic;
using System.Threading.Tasks;
using Veldedor.Optimus.ConnectorBridge.Proxy.Model;

namespace Veldedor.Optimus.ConnectorBridge.Proxy.Api
{
    public class ResourcesApi : ApiClient, IResourcesApi
    {
        public ResourcesApi(string basePath) : base(basePath)
        {
        }

        public Task EventsPostAsync(List<EventInstance> events)
        {
            return PostAsync("Events", events);
        }
    }
}
