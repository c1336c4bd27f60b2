// Stand-in for the platform's proxy package, which no registry serves.
namespace Veldedor.Optimus.ConnectorBridge.Proxy.Api
{
    public class ResourcesApiFactory : IResourcesApiFactory
    {
        public IResourcesApi Create(string basePath) => new ResourcesApi(basePath);
    }
}
