/*
 * Base for states without a live connection. Every action and entity call throws an HttpException
 * with status 503 and the current ErrorMessage, and the state is reported as Disconnected with
 * that message. TpiErrorState adds no timer, so nothing in these classes moves out of it.
 */
using Veldedor.Optimus.Connector.Exceptions;
using Veldedor.Optimus.Connector.Models;
using Veldedor.Optimus.ConnectorBridge.Proxy.Model;
using System.Collections.Generic;

namespace Veldedor.Optimus.Connector.TpiConnection
{
  public class TpiEmptyState : ITpiConnectionState, IToTpi
  {
    /// <summary>
    /// The setter is protected so that TpiConnectingState can replace the text between retries,
    /// which changes what later 503 replies carry.
    /// </summary>
    protected string ErrorMessage { get; set; }
    public ITpiConnectionContext Context { get; set; }

    public TpiEmptyState(ITpiConnectionContext connectionContext, string errorMessage)
    {
      Context = connectionContext;
      ErrorMessage = errorMessage;
    }

    public void ExecuteAction(string actionId, List<Parameter> parameters)
    {
      throw new HttpException(503, ErrorMessage);
    }

    public EntitySearchResult GetEntities(EntitySearchCriteria searchCriteria)
    {
      throw new HttpException(503, ErrorMessage);
    }

    public EntityDetail GetEntity(string entityTypeId, string entityId)
    {
			throw new HttpException(503, ErrorMessage);
    }

    /// <summary>
    /// Virtual so that the initial connecting state can report Connecting instead.
    /// </summary>
    public virtual State GetCurrentState()
    {
      return new State("Disconnected", null, State.StateEnum.Disconnected, ErrorMessage);
    }

    public virtual void Dispose()
    {
    }
  }

  public class TpiErrorState : TpiEmptyState
  {
    public TpiErrorState(ITpiConnectionContext connectionContext, string errorMessage) : base(connectionContext, errorMessage)
    {
    }
  }
}
