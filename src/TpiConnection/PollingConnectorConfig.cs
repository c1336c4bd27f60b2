/*
 * Abstract base for connector settings that carry a connection interval and a polling interval,
 * both in milliseconds as their display names state. The public display-name constants let
 * subclasses label their own settings with the same texts used in the Configuration attributes
 * here.
 */
using Veldedor.Optimus.Connector.ConfigurationConverter;

namespace Veldedor.Optimus.Connector.TpiConnection
{
	public abstract class PollingConnectorConfig
  {   
    public const string IpLongName = "Ip Address";
    public const string PollingIntervalLongName = "Polling interval (ms)";
    public const string ConnectionIntervalLongName = "Connection interval (ms)";
    public const string PortLongName = "Port";
    public const string PasswordLongName = "Password";
    public const string UsernameLongName = "Username";
    public const string HostnameLongName = "Hostname";
    public const string EmailLongName = "Email";

    [Required]
    [Between(0, uint.MaxValue)]
    [Configuration(ConnectionIntervalLongName, TagType.None, 0, 5000)]
    public uint ConnectionInterval { get; set; }

    [Required]
    [Between(0, uint.MaxValue)]
    [Configuration(PollingIntervalLongName, TagType.None, 0, 2000)]
    public uint PollingInterval { get; set; }
  }
}
