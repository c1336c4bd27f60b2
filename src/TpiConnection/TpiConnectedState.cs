/*
 * Connected state that sends actions and entity queries straight to the connector and reports
 * Connected with no error message. It holds no resources, so Dispose does nothing, but Dispose is
 * virtual so that TpiPollingState can stop its timer.
 */
using Veldedor.Optimus.Connector.Models;
using Veldedor.Optimus.ConnectorBridge.Proxy.Model;
using System.Collections.Generic;

namespace Veldedor.Optimus.Connector.TpiConnection
{
  public class TpiConnectedState : ITpiConnectionState, IToTpi
  {
    public ITpiConnectionContext Context { get; }

    public TpiConnectedState(ITpiConnectionContext context)
    {
      Context = context;
    }

    public void ExecuteAction(string actionId, List<Parameter> parameters)
    {
      Context.Connector.ExecuteAction(actionId, parameters);
    }

    public EntitySearchResult GetEntities(EntitySearchCriteria searchCriteria)
    {
      return Context.Connector.GetEntities(searchCriteria);
    }

    public EntityDetail GetEntity(string entityTypeId, string entityId)
    {
      return Context.Connector.GetEntity(entityTypeId, entityId);
    }

    public State GetCurrentState()
    {
      return new State("Connected", null, State.StateEnum.Connected, null);
    }

    public virtual void Dispose()
    {
    }
  }
}
