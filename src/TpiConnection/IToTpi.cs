/*
 * Calls made to the third-party integration: searching entities, fetching one entity by type and
 * id, and running an action with parameters.
 */
using Veldedor.Optimus.Connector.Models;
using System.Collections.Generic;

namespace Veldedor.Optimus.Connector.TpiConnection
{
    /// <summary>
    /// Service to 3rd Party Integration interface.
    /// </summary>
    public interface IToTpi
    {
        EntitySearchResult GetEntities(EntitySearchCriteria searchCriteria);
        EntityDetail GetEntity(string entityTypeId, string entityId);
        void ExecuteAction(string actionId, List<Parameter> parameters);
    }
}
