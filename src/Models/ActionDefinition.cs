using System.Collections.Generic;

namespace Veldedor.Optimus.Connector.Models
{
    /// <summary>
    /// An action that the platform can ask the connector to run.
    /// </summary>
    public class ActionDefinition
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public List<string> Categories { get; set; }
        public List<ActionParameterDefinition> Parameters { get; set; }
    }
}
