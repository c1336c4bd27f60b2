/*
 * Optimus-side connection context. It carries the API factories, the owning connector, session
 * timeout and connection info, changes between IOptimusConnectionState objects through
 * SwitchState, and is disposable.
 */
using System;

using Veldedor.Optimus.ConnectorBridge.Proxy.Api;

namespace Veldedor.Optimus.Connector.OptimusConnection
{
    public interface IOptimusConnectionContext : IFromOptimusCom, IToOptimusCom, IDisposable
    {
        IConnectionApiFactory ConnectionApiFactory { get;  }
        IResourcesApiFactory ResourcesApiFactory { get; }
        IConnector Connector { get; set; }
        void Start();
        int? SessionTimeout { get; set; }
        string OptimusUri { get; }
        ConnectorBridge.Proxy.Model.ConnectionInfo ConnectionInfo { get; set; }
        void SwitchState(IOptimusConnectionState newState);

        string ConnectorInstanceId { get; }
    }
}
