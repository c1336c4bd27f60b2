// Stand-in for Autofac.Configuration, which no registry serves: registers the "modules" (type) and
// the "components" (type, services, instanceScope) that a configuration such as Connector.json
// lists. Types are assembly-qualified names.
using System;
using System.Linq;
using Microsoft.Extensions.Configuration;

namespace Autofac.Configuration
{
    public class ConfigurationModule : Module
    {
        private readonly IConfiguration _configuration;

        public ConfigurationModule(IConfiguration configuration)
        {
            _configuration = configuration;
        }

        protected override void Load(ContainerBuilder builder)
        {
            foreach (var module in _configuration.GetSection("modules").GetChildren())
                builder.RegisterModule((Core.IModule)Activator.CreateInstance(ResolveType(module["type"])));

            foreach (var component in _configuration.GetSection("components").GetChildren())
            {
                var services = component.GetSection("services").GetChildren().Select(s => ResolveType(s["type"])).ToArray();
                var registration = builder.RegisterType(ResolveType(component["type"]));
                registration = services.Length > 0 ? registration.As(services) : registration.AsSelf();

                // Any other scope, or none, gives a new instance per dependency.
                if (component["instanceScope"]?.Replace("-", "").ToLowerInvariant() == "singleinstance")
                    registration.SingleInstance();
            }
        }

        private static Type ResolveType(string typeName)
        {
            return Type.GetType(typeName, throwOnError: true);
        }
    }
}
