/*
 * Calls a connector receives from Optimus: action, category, entity-type and event definitions,
 * shutdown and configuration validation, along with the entity and action calls inherited from
 * IToTpi.
 */
using System.Collections.Generic;

using Veldedor.Optimus.Connector.Models;
using Veldedor.Optimus.Connector.TpiConnection;

namespace Veldedor.Optimus.Connector.OptimusConnection
{
    public interface IFromOptimusCom : IToTpi
    {
        List<ActionDefinition> GetActionDefinitions();
        List<CategoryDefinition> GetCategoryDefinitions();
        List<EntityTypeDefinition> GetEntityTypeDefinitions();
        List<EventDefinition> GetEventDefinitions();
        void Shutdown();
        ValidationResult ValidateConfiguration(List<Configuration> configuration);
    }
}
