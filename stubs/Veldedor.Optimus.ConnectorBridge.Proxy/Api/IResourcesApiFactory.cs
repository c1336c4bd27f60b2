// Stand-in for the platform's proxy package, which no registry serves.
namespace Veldedor.Optimus.ConnectorBridge.Proxy.Api
{
    public interface IResourcesApiFactory
    {
        IResourcesApi Create(string basePath);
    }
}
