// Stand-in for the platform's proxy package, which no registry serves: registers the API factories.
using Autofac;
using Veldedor.Optimus.ConnectorBridge.Proxy.Api;

namespace Veldedor.Optimus.ConnectorBridge.Proxy
{
    public class ProxyModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<ConnectionApiFactory>().As<IConnectionApiFactory>().SingleInstance();
            builder.RegisterType<ResourcesApiFactory>().As<IResourcesApiFactory>().SingleInstance();
        }
    }
}
