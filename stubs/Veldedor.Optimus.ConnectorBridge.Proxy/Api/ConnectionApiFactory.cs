// Stand-in for the platform's proxy package, which no registry serves.
namespace Veldedor.Optimus.ConnectorBridge.Proxy.Api
{
    public class ConnectionApiFactory : IConnectionApiFactory
    {
        public IConnectionApi Create(string basePath) => new ConnectionApi(basePath);
    }
}
