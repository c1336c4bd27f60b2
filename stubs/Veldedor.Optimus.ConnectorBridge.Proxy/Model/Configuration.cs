// Stand-in for the platform's proxy package, which no registry serves: one configuration entry
// that the platform hands to the connector when it registers.
namespace Veldedor.Optimus.ConnectorBridge.Proxy.Model
{
    public class Configuration
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
