/*
 * Answers the platform's calls in the connected state, reading everything through the shared
 * connection context and keeping no other state. Definition lookups, configuration validation and
 * shutdown pass straight to Context.Connector. Entity searches, entity reads and action calls go
 * one step further, to Connector.TpiContext. Outgoing events and state are posted to
 * Context.OptimusUri through API clients built on demand from the context's factories.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Veldedor.Optimus.Connector.Models;
using Veldedor.Optimus.ConnectorBridge.Proxy.Model;

namespace Veldedor.Optimus.Connector.OptimusConnection
{
    /// <summary>
    /// Registered with the platform: definitions, validation and shutdown go to the connector,
    /// entity and action calls go through the third-party context so that its states can refuse
    /// them, and states and events are posted to the platform.
    /// </summary>
    public class OptimusConnectedState : IOptimusConnectionState
    {
        public IOptimusConnectionContext Context { get; }

        public OptimusConnectedState(IOptimusConnectionContext context)
        {
            Context = context;
        }

        public List<ActionDefinition> GetActionDefinitions() => Context.Connector.GetActionDefinitions();

        public List<CategoryDefinition> GetCategoryDefinitions() => Context.Connector.GetCategoryDefinitions();

        public List<EntityTypeDefinition> GetEntityTypeDefinitions() => Context.Connector.GetEntityTypeDefinitions();

        public List<EventDefinition> GetEventDefinitions() => Context.Connector.GetEventDefinitions();

        public void Shutdown() => Context.Connector.Shutdown();

        public ValidationResult ValidateConfiguration(List<Models.Configuration> configuration) => Context.Connector.ValidateConfiguration(configuration);

        public EntitySearchResult GetEntities(EntitySearchCriteria searchCriteria) => Context.Connector.TpiContext.GetEntities(searchCriteria);

        public EntityDetail GetEntity(string entityTypeId, string entityId) => Context.Connector.TpiContext.GetEntity(entityTypeId, entityId);

        public void ExecuteAction(string actionId, List<Parameter> parameters) => Context.Connector.TpiContext.ExecuteAction(actionId, parameters);

        /// <summary>
        /// A new client is created from the factory for each post, so the URI the context holds at
        /// call time is used. With the registered proxy factories, a non-success status faults the
        /// returned task.
        /// </summary>
        public Task EventsPostAsync(List<EventInstance> events) => Context.ResourcesApiFactory.Create(Context.OptimusUri).EventsPostAsync(events);

        public Task StatePostAsync(State state) => Context.ConnectionApiFactory.Create(Context.OptimusUri).StatePostAsync(state);

        /// <summary>
        /// Releases nothing: the context and connector are only referenced here, not created.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
