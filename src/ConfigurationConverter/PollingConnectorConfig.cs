/*
 * Base contract for polling connectors: an unsigned connection interval and polling interval, left
 * to subclasses to annotate.
 */
namespace Veldedor.Optimus.Connector.ConfigurationConverter
{
    public abstract class PollingConnectorConfig
    {
        public abstract uint ConnectionInterval { get; set; }
        public abstract uint PollingInterval { get; set; }
    }
}
