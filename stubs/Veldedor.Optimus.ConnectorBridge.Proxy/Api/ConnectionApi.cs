// Stand-in for the platform's proxy package, which no registry serves: POST {basePath}/Connection
// and POST {basePath}/State over HTTP.
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Veldedor.Optimus.ConnectorBridge.Proxy.Model;

namespace Veldedor.Optimus.ConnectorBridge.Proxy.Api
{
    public class ConnectionApi : ApiClient, IConnectionApi
    {
        public ConnectionApi(string basePath) : base(basePath)
        {
        }

        public List<Configuration> ConnectionPost(ConnectionInfo connectionInfo)
        {
            var answer = PostAsync("Connection", connectionInfo).GetAwaiter().GetResult();
            return JsonConvert.DeserializeObject<List<Configuration>>(answer);
        }

        public Task StatePostAsync(State state)
        {
            return PostAsync("State", state);
        }
    }
}
