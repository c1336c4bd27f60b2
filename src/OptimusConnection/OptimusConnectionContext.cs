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
        private readonly object locker = new object();
        private IOptimusConnectionState _communicationCenter;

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
            ConnectionInfo = new ConnectorBridge.Proxy.Model.ConnectionInfo(connectorInstanceId, connectorUri);
        }

        /// <summary>
        /// Registers with the platform and hands the configuration that came back to the connector;
        /// a failed registration throws to the caller.
        /// </summary>
        public void Start()
        {
            var configuration = ConnectionApiFactory.Create(OptimusUri).ConnectionPost(ConnectionInfo);
            SwitchState(new OptimusConnectedState(this));
            Connector.Configure(configuration);
        }

        /// <summary>
        /// Disposes the old state before installing the new one.
        /// </summary>
        public void SwitchState(IOptimusConnectionState newFromOptimusCom)
        {
            lock (locker)
            {
                _communicationCenter?.Dispose();
                _communicationCenter = newFromOptimusCom;
            }
        }

        public List<ActionDefinition> GetActionDefinitions() => _communicationCenter.GetActionDefinitions();

        public List<CategoryDefinition> GetCategoryDefinitions() => _communicationCenter.GetCategoryDefinitions();

        public List<EntityTypeDefinition> GetEntityTypeDefinitions() => _communicationCenter.GetEntityTypeDefinitions();

        public List<EventDefinition> GetEventDefinitions() => _communicationCenter.GetEventDefinitions();

        public void Shutdown() => _communicationCenter.Shutdown();

        public ValidationResult ValidateConfiguration(List<Models.Configuration> configuration) => _communicationCenter.ValidateConfiguration(configuration);

        public EntitySearchResult GetEntities(EntitySearchCriteria searchCriteria) => _communicationCenter.GetEntities(searchCriteria);

        public EntityDetail GetEntity(string entityTypeId, string entityId) => _communicationCenter.GetEntity(entityTypeId, entityId);

        public void ExecuteAction(string actionId, List<Parameter> parameters) => _communicationCenter.ExecuteAction(actionId, parameters);

        public Task EventsPostAsync(List<EventInstance> events) => _communicationCenter.EventsPostAsync(events);

        public Task StatePostAsync(State state) => _communicationCenter.StatePostAsync(state);

        public void Dispose()
        {
            _communicationCenter?.Dispose();
        }
    }
}
