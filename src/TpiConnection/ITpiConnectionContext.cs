using Veldedor.Optimus.ConnectorBridge.Proxy.Model;
using System;
namespace Veldedor.Optimus.Connector.TpiConnection
{
    public interface ITpiConnectionContext : IToTpi
    {
        /// <summary>
        /// Get current connector state.
        /// </summary>
        /// <remarks>
        /// This is usually invoked when state queries are received from Optimus
        /// </remarks>
        State GetCurrentState();
        IConnector Connector { get; set; }

        /// <summary>
        /// Replaces the current state; OnSwitchState is raised with the new one.
        /// </summary>
        void SwitchState(ITpiConnectionState newState);
        /// <summary>
        /// The interval sets how often connection attempts are made.
        /// </summary>
        void Start(TimeSpan connectionInterval);
        EventHandler<ITpiConnectionState> OnSwitchState { get; set; }
    }
}
