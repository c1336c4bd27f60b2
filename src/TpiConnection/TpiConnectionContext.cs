using System;
using Veldedor.Optimus.Connector.Models;
using Veldedor.Optimus.ConnectorBridge.Proxy.Model;
using System.Collections.Generic;

namespace Veldedor.Optimus.Connector.TpiConnection
{
  public class TpiConnectionContext : ITpiConnectionContext, IToTpi
  {
    private readonly object locker = new object();
    private ITpiConnectionState _communicationCenter;
    private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

    public EventHandler<ITpiConnectionState> OnSwitchState { get; set; }
    public IConnector Connector { get; set; }


    /// <summary>
    /// Disposes the old state before installing the new one, stopping its timer so it cannot switch
    /// state again.
    /// </summary>
    public void SwitchState(ITpiConnectionState newFromOptimusCom)
    {
      lock (locker)
      {
        var oldFromOptimusComType = _communicationCenter?.GetType();

        // Throws if the new state is null, before anything is changed.
        Logger.Info($"Switching State: From {oldFromOptimusComType} to {newFromOptimusCom.GetType()}");

        _communicationCenter?.Dispose();
        _communicationCenter = newFromOptimusCom;

        Connector.AfterSwitchingState(oldFromOptimusComType, newFromOptimusCom.GetType());
      }
      // Handlers and the status post run outside the lock, so a handler can switch state again
      // without deadlocking.
      OnSwitchState?.Invoke(this, newFromOptimusCom);

      // The async post is not awaited; its failures are not seen here.
      Connector.OptimusContext.StatePostAsync(GetCurrentState());
    }

    /// <summary>
    /// Calls before Start leave the current state null and throw.
    /// </summary>
    public void ExecuteAction(string actionId, List<Parameter> parameters)
    {
      _communicationCenter.ExecuteAction(actionId, parameters);
    }

    public EntitySearchResult GetEntities(EntitySearchCriteria searchCriteria)
    {
      return _communicationCenter.GetEntities(searchCriteria);
    }

    public EntityDetail GetEntity(string entityTypeId, string entityId)
    {
      return _communicationCenter.GetEntity(entityTypeId, entityId);
    }

    public void Start(TimeSpan connectionInterval)
    {
      SwitchState(new TpiInitialConnectingState(this, connectionInterval));
    }
    /// <summary>
    /// Throws if Start has not been called.
    /// </summary>
    public State GetCurrentState() => _communicationCenter.GetCurrentState();
	}
}
