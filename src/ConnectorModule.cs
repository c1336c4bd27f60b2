/*
 * Autofac module that registers the proxy module and both connection contexts as auto-activated
 * singletons, so each context is created once, when the container is built. The three static
 * properties must be set before that build, because the OptimusConnectionContext factory reads
 * them at that moment.
 */
using Autofac;
using Veldedor.Optimus.Connector.OptimusConnection;
using Veldedor.Optimus.Connector.TpiConnection;
using Veldedor.Optimus.ConnectorBridge.Proxy.Api;

namespace Veldedor.Optimus.Connector
{
    public class ConnectorModule : Module
    {
        public static string ConnectorUri { get; set; }
        public static string OptimusUri { get; set; }
        public static string ConnectorInstanceId { get; set; }

        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterModule<ConnectorBridge.Proxy.ProxyModule>();

            builder.RegisterType<TpiConnectionContext>().As<ITpiConnectionContext>().SingleInstance().AutoActivate();

            builder.Register(c => new OptimusConnectionContext( c.Resolve<IConnectionApiFactory>(), c.Resolve<IResourcesApiFactory>(), OptimusUri, ConnectorUri, ConnectorInstanceId))
                .As<IOptimusConnectionContext>().SingleInstance().AutoActivate();
        }
    }
}
