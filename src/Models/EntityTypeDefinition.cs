using System.Collections.Generic;

namespace Veldedor.Optimus.Connector.Models
{
    /// <summary>
    /// A kind of entity, with the actions and events that create, update and delete one.
    /// </summary>
    public class EntityTypeDefinition
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string AddActionDefinitionId { get; set; }
        public string DeleteActionDefinitionId { get; set; }
        public string UpdateActionDefinitionId { get; set; }
        public string AddEventDefinitionId { get; set; }
        public string DeleteEventDefinitionId { get; set; }
        public string UpdateEventDefinitionId { get; set; }
        public List<PropertyDefinition> Properties { get; set; }
    }
}
