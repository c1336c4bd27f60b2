/*
 * First state after Start. It retries like TpiConnectingState but reports Connecting. Its first
 * retryable failure replaces it with a plain TpiConnectingState that carries the real error and
 * reports Disconnected.
 */
using Veldedor.Optimus.ConnectorBridge.Proxy.Model;

namespace Veldedor.Optimus.Connector.TpiConnection
{
  public class TpiInitialConnectingState : TpiConnectingState
  {
    private const string InitialErrorMessage = "The Connector is not ready to receive commands.Try again shortly";

    public TpiInitialConnectingState(ITpiConnectionContext connectionContext, System.TimeSpan connectionInterval) : base(connectionContext,
      connectionInterval, InitialErrorMessage)
    {
    }

    protected override void EvaluateStateChange(string errorMessage)
    {
      // The new state starts its own timer, first firing after 100 ms, with the same interval;
      // disposing this state stops the old timer.
      Context.SwitchState(new TpiConnectingState(Context, ConnectionInterval, errorMessage));
    }

    public override State GetCurrentState()
    {
      return new State("Disconnected", null, State.StateEnum.Connecting, ErrorMessage);
    }
  }
}
