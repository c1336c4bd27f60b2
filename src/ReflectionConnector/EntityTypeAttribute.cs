/*
 * Placed on values of the entity-type enum, it names the action and event methods that create,
 * update and delete that entity; ConnectorInspector copies all six names and derives properties
 * from the create action.
 */
using System;

namespace Veldedor.Optimus.Connector.ReflectionConnector
{
    public class EntityTypeAttribute:Attribute
    {
        public string ActionToDelete { get; set; }
        public string ActionToUpdate { get; set; }
        public string ActionToCreate { get; set; }

        public string EventForUpdate { get; set; }
        public string EventForDelete { get; set; }
        public string EventForCreate { get; set; }

        /// <summary>
        /// Argument order is delete, update, create for actions but update, delete, create for
        /// events.
        /// </summary>
        public EntityTypeAttribute(string actionToDelete, string actionToUpdate, string actionToCreate,
            string eventForUpdate, string eventForDelete, string eventForCreate)
        {
            ActionToDelete = actionToDelete;
            ActionToUpdate = actionToUpdate;
            ActionToCreate = actionToCreate;
            EventForUpdate = eventForUpdate;
            EventForDelete = eventForDelete;
            EventForCreate = eventForCreate;
        }
    }
}
