using System.Collections.Generic;

namespace Veldedor.Optimus.Connector.Models
{
    /// <summary>
    /// An event that the connector can post to the platform.
    /// </summary>
    public class EventDefinition
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public List<string> Categories { get; set; }
        public List<EventParameterDefinition> Parameters { get; set; }
    }
}
