// Stand-in for the platform's proxy package, which no registry serves: the platform's connection
// resource.
using System.Collections.Generic;
using System.Threading.Tasks;
using Veldedor.Optimus.ConnectorBridge.Proxy.Model;

namespace Veldedor.Optimus.ConnectorBridge.Proxy.Api
{
    public interface IConnectionApi
    {
        /// <summary>
        /// Registers the connector; the answer is its configuration.
        /// </summary>
        List<Configuration> ConnectionPost(ConnectionInfo connectionInfo);

        Task StatePostAsync(State state);
    }
}
