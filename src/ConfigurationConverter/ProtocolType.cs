/*
 * Transport protocol choice: TCP or UDP.
 */
namespace Veldedor.Optimus.Connector.ConfigurationConverter
{
    public enum ProtocolType
    {
        Tcp,
        Udp
    }
}
