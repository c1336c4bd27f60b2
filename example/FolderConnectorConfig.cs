using Veldedor.Optimus.Connector.ConfigurationConverter;

namespace Veldedor.Optimus.Connector.Example
{
    public class FolderConnectorConfig : DefaultPollingConnectorConfig
    {
        /// <summary>
        /// The folder whose files are the entities.
        /// </summary>
        [Required]
        [Configuration("Folder")]
        public string Folder { get; set; }
    }
}
