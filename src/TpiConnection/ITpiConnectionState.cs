/*
 * One third-party connection state; it is disposable, answers integration calls and reports its
 * State.
 */
using System;
using Veldedor.Optimus.ConnectorBridge.Proxy.Model;

namespace Veldedor.Optimus.Connector.TpiConnection
{
    public interface ITpiConnectionState : IDisposable, IToTpi
    {
        ITpiConnectionContext Context { get; }
        State GetCurrentState();
    }
}
