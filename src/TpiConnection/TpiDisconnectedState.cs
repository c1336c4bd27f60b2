/*
 * Not-ready state that answers every call with a 503 and a fixed message asking the caller to
 * retry.
 */
namespace Veldedor.Optimus.Connector.TpiConnection
{
  public class TpiDisconnectedState : TpiEmptyState
  {
    private const string InitialErrorMessage = "The Connector is not ready to receive commands. Try again shortly";

    public TpiDisconnectedState(ITpiConnectionContext connectionContext) : base(connectionContext, InitialErrorMessage)
    {
      Context = connectionContext;
    }
  }
}
