// Stand-in for the platform's proxy package, which no registry serves: the platform's events
// resource.
using System.Collections.Generic;
using System.Threading.Tasks;
using Veldedor.Optimus.ConnectorBridge.Proxy.Model;

namespace Veldedor.Optimus.ConnectorBridge.Proxy.Api
{
    public interface IResourcesApi
    {
        Task EventsPostAsync(List<EventInstance> events);
    }
}
