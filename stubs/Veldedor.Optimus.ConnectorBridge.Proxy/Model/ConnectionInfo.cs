// Stand-in for the platform's proxy package, which no registry serves: what the connector tells
// the platform when it registers.
namespace Veldedor.Optimus.ConnectorBridge.Proxy.Model
{
    public class ConnectionInfo
    {
        public string ConnectorInstanceId { get; set; }
        public string ConnectorUri { get; set; }

        public ConnectionInfo(string connectorInstanceId, string connectorUri)
        {
            ConnectorInstanceId = connectorInstanceId;
            ConnectorUri = connectorUri;
        }
    }
}
