using System.Collections.Generic;

using Veldedor.Optimus.ConnectorBridge.Proxy.Model;
using Veldedor.Optimus.Connector.OptimusConnection;
using Veldedor.Optimus.Connector.TpiConnection;
using Configuration = Veldedor.Optimus.ConnectorBridge.Proxy.Model.Configuration;

namespace Veldedor.Optimus.Connector
{
    /// <summary>
    /// Service Instance interface. It's responsible for connecting to the SDK. <p></p> It should provide all the
    /// implementation for the Connector OptimusConnection and TpiConnection. For each Connector instance, it will have one
    /// connectorId. Using that to distinguish the each Connector.
    /// </summary>
    /// <remarks>
    /// You need to implement the following function based on the logic of your own SDK. The expected implementation of the following function
    /// will need to consider the state of the SDK. It will be shown as follows. The Connector is a TcpServer running on the Optimus connector, while
    /// your SDK is regarded as a TcpClient needing to connect TcpServer.
    /// </remarks>
    /// <remarks>
    /// <b>State Machine:</b> 
    /// <br/><br/>
    /// <br/><br/>======Disconnected=====
    /// <br/>||          |
    /// <br/>||          v
    /// <br/>|| <-->Connecting <-->Connected-->ShuttingDown===
    /// <br/>||                              |              ||
    /// <br/>||                              v              ||
    /// <br/>|| <-------------------------Reconnect==========
    /// <br/><br/>================Connector Cycle================
    /// <br/>Disconnected --> Connecting: Connector Configure Event and call TryToConnect Method.
    /// <br/>Connecting --> Connected: TryToConnect return succesfull.
    /// <br/>Connecting --> Connecting: TryToConnect occur exception
    /// <br/>Connected --> Re-Connecting: Connector Configure Event.
    /// <br/>Connected --> ShuttingDown: Connector Shutdown Event.
    /// <br/><br/>=============Connector Lifecycle=============
    /// <br/>===ShuttingDown = == ^^^===Disconnected===Connecting <--> Connected===vvvvv========ShuttingDown=============
    /// <br/> Shutdown Event  ||                   Connect Event                Configure Event  || Shutdown Event
    /// <br/>                 ||========<--Exit loop<--Connecting<====Connected<===================||
    /// <br/>=========================================Future Shutdown State. As Process exit, all resource are recycled ====
    /// </remarks>
    public interface IConnector : IFromOptimusCom
    {
        /// <summary>
        /// Identifies one connector instance and distinguishes it from the others.
        /// </summary>
        string ConnectorId { get; }
        IOptimusConnectionContext OptimusContext { get; }
        ITpiConnectionContext TpiContext { get; }
        /// <summary>
        /// A configure event moves Disconnected to Connecting and Connected back to Connecting.
        /// </summary>
        void Configure(List<Configuration> configuration);
        /// <summary>
        /// Reports the state that the platform sees for this connector.
        /// </summary>
        State GetCurrentState();

        /// <summary>
        /// Implement your connecting logic here. <p></p> Will be invoked while everytime In Connecting State. Will be called twice in the first situation:
        /// Disconnected --> Connecting, After Connecting, will switch to Connected State;  Connecting and Exiting as Exception. First call 
        /// In Connecting --> Connecting. Will try to asynchronously call. When exception occure, the context will switch the state and call again.  
        /// </summary>
        /// <returns>whether to step forward to the connected or retries</returns>
        ConnectionResult TryToConnect();
        /// <summary>
        /// Supplies events gathered from the third-party software.
        /// </summary>
        EventResult GetEvents();

        /// <summary>
        /// <p>Implement Clean our various stuff before state transition</p>
        /// <p>Some things maybe various to different modules.</p> 
        /// </summary>
        /// <remarks>Attention: When the old state is Connected and the new state is Connecting,
        /// Reconnect Process, you need to clean previous stuff.</remarks>
        /// <param name="oldConnectionState">Old State</param>
        /// <param name="newConnectionState">New State</param>
        void AfterSwitchingState(System.Type oldConnectionState, System.Type newConnectionState);
    }
}
