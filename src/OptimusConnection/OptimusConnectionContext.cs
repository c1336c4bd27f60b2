/*
 * Holds the platform connection as a replaceable state object. The context keeps the identity,
 * URIs and API factories that every state needs, and forwards each platform request to whichever
 * state is current. Start posts the ConnectionInfo, installs the connected state and only then
 * configures the connector, so Connector must be assigned before Start. Replacing the state always
 * disposes the old one first.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Veldedor.Optimus.Connector.Models;
using Veldedor.Optimus.ConnectorBridge.Proxy.Api;
using Veldedor.Optimus.ConnectorBridge.Proxy.Model;

namespace Veldedor.Optimus.Connector.OptimusConnection
{
    /// <summary>
    /// The platform side of the connector: Start registers with the platform, and every call goes
    /// to the current state. Calls before Start leave the current state null and throw.
    /// </summary>
    public class OptimusConnectionContext : IOptimusConnectionContext
    {
        /// <summary>
        /// Makes each dispose-and-replace in SwitchState one step. The forwarding members read
        /// _currentState without taking this lock.
        /// </summary>
        private readonly object locker = new object();
        /// <summary>
        /// Null until the first SwitchState. Every forwarding member dereferences it.
        /// </summary>
        private IOptimusConnectionState _currentState;

        public IConnectionApiFactory ConnectionApiFactory { get; }
        public IResourcesApiFactory ResourcesApiFactory { get; }
        public IConnector Connector { get; set; }
        public int? SessionTimeout { get; set; }
        public string OptimusUri { get; }
        public ConnectorBridge.Proxy.Model.ConnectionInfo ConnectionInfo { get; set; }
        public string ConnectorInstanceId { get; }

        public OptimusConnectionContext(IConnectionApiFactory connectionApiFactory, IResourcesApiFactory resourcesApiFactory,
            string optimusUri, string connectorUri, string connectorInstanceId)
        {
            ConnectionApiFactory = connectionApiFactory;
            ResourcesApiFactory = resourcesApiFactory;
            OptimusUri = optimusUri;
            ConnectorInstanceId = connectorInstanceId;
            // Built from the instance id and the connector's own URI. The process tests show the
            // platform receiving these as ConnectorInstanceId and ConnectorUri.
            ConnectionInfo = new ConnectorBridge.Proxy.Model.ConnectionInfo(connectorInstanceId, connectorUri);
        }

        /// <summary>
        /// Registers with the platform and hands the configuration that came back to the connector;
        /// a failed registration throws to the caller.
        /// </summary>
        public void Start()
        {
            // The post happens before any state is installed, so a failed registration leaves
            // _currentState as it was (null on a first Start).
            var configuration = ConnectionApiFactory.Create(OptimusUri).ConnectionPost(ConnectionInfo);
            // The state is installed before Configure, so a Configure that throws still leaves the
            // connected state in place.
            SwitchState(new OptimusConnectedState(this));
            Connector.Configure(configuration);
        }

        /// <summary>
        /// Disposes the old state before installing the new one.
        /// </summary>
        public void SwitchState(IOptimusConnectionState newState)
        {
            lock (locker)
            {
                // The old state is null on the first switch, and then nothing is disposed.
                _currentState?.Dispose();
                _currentState = newState;
            }
        }

        /// <summary>
        /// This member and those below throw NullReferenceException while no state is installed.
        /// </summary>
        public List<ActionDefinition> GetActionDefinitions() => _currentState.GetActionDefinitions();

        public List<CategoryDefinition> GetCategoryDefinitions() => _currentState.GetCategoryDefinitions();

        public List<EntityTypeDefinition> GetEntityTypeDefinitions() => _currentState.GetEntityTypeDefinitions();

        public List<EventDefinition> GetEventDefinitions() => _currentState.GetEventDefinitions();

        public void Shutdown() => _currentState.Shutdown();

        public ValidationResult ValidateConfiguration(List<Models.Configuration> configuration) => _currentState.ValidateConfiguration(configuration);

        public EntitySearchResult GetEntities(EntitySearchCriteria searchCriteria) => _currentState.GetEntities(searchCriteria);

        public EntityDetail GetEntity(string entityTypeId, string entityId) => _currentState.GetEntity(entityTypeId, entityId);

        public void ExecuteAction(string actionId, List<Parameter> parameters) => _currentState.ExecuteAction(actionId, parameters);

        public Task EventsPostAsync(List<EventInstance> events) => _currentState.EventsPostAsync(events);

        public Task StatePostAsync(State state) => _currentState.StatePostAsync(state);

        public void Dispose()
        {
            // Disposes only the current state. The factories and the connector are left alone, and
            // the field is not cleared.
            _currentState?.Dispose();
        }
    }
}
