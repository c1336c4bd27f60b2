/*
 * Concrete polling config that defines shared display-name constants and gives both intervals
 * attribute-driven metadata and defaults.
 */
using System.ComponentModel.DataAnnotations;

namespace Veldedor.Optimus.Connector.ConfigurationConverter
{
    public class DefaultPollingConnectorConfig : PollingConnectorConfig
    {
        public const string IpLongName = "Ip Address";
        public const string UrlLongName = "Url";
        public const string PollingIntervalLongName = "Polling interval (ms)";
        public const string ConnectionIntervalLongName = "Connection interval (ms)";
        public const string PortLongName = "Port";
        public const string PasswordLongName = "Password";
        public const string UsernameLongName = "Username";
        public const string HostnameLongName = "Hostname";
        public const string EmailLongName = "Email";

        /// <summary>
        /// The display-name constant is passed as the description. The default 5000 is stored as
        /// the text "5000", which the builder applies before any incoming settings.
        /// </summary>
        [Required]
        [Between(0, uint.MaxValue)]
        [Configuration(ConnectionIntervalLongName, defaultValue: 5000)]
        public override uint ConnectionInterval { get; set; }

        /// <summary>
        /// Same pattern as ConnectionInterval, with a default of 2000.
        /// </summary>
        [Required]
        [Between(0, uint.MaxValue)]
        [Configuration(PollingIntervalLongName, defaultValue: 2000)]
        public override uint PollingInterval { get; set; }
    }
}
