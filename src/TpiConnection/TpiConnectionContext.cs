/*
 * Holds the current connection state and passes action and entity calls to it. SwitchState
 * disposes the old state, installs the new one and then notifies the connector, subscribers and
 * Optimus. Start must be called before the pass-through methods, because _currentState is null
 * until the first switch.
 */
using System;
using Veldedor.Optimus.Connector.Models;
using Veldedor.Optimus.ConnectorBridge.Proxy.Model;
using System.Collections.Generic;

namespace Veldedor.Optimus.Connector.TpiConnection
{
  public class TpiConnectionContext : ITpiConnectionContext, IToTpi
  {
    private readonly object locker = new object();
    private ITpiConnectionState _currentState;
    private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

    public EventHandler<ITpiConnectionState> OnSwitchState { get; set; }
    public IConnector Connector { get; set; }


    public void SwitchState(ITpiConnectionState newState)
    {
      // Swapping under the lock keeps two concurrent switches from both disposing the same state;
      // the events after the lock run unlocked.
      lock (locker)
      {
        var oldStateType = _currentState?.GetType();

        Logger.Info($"Switching State: From {oldStateType} to {newState.GetType()}");

        // Disposing stops the old state's timer, so it cannot trigger another switch.
        _currentState?.Dispose();
        _currentState = newState;

        Connector.AfterSwitchingState(oldStateType, newState.GetType());
      }
      OnSwitchState?.Invoke(this, newState);

      // Posts whatever state is current when this line runs, which a concurrent switch may already
      // have replaced; the returned task is not awaited.
      Connector.OptimusContext.StatePostAsync(GetCurrentState());
    }

    public void ExecuteAction(string actionId, List<Parameter> parameters)
    {
      _currentState.ExecuteAction(actionId, parameters);
    }

    public EntitySearchResult GetEntities(EntitySearchCriteria searchCriteria)
    {
      return _currentState.GetEntities(searchCriteria);
    }

    public EntityDetail GetEntity(string entityTypeId, string entityId)
    {
      return _currentState.GetEntity(entityTypeId, entityId);
    }

    public void Start(TimeSpan connectionInterval)
    {
      // Every run begins in the initial connecting state, whose timer makes the first attempt
      // after 100 ms.
      SwitchState(new TpiInitialConnectingState(this, connectionInterval));
    }
    public State GetCurrentState() => _currentState.GetCurrentState();
	}
}
