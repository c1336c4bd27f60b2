namespace Veldedor.Optimus.Connector.Models
{
    /// <summary>
    /// One configuration entry sent by the platform for validation.
    /// </summary>
    public class Configuration
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
