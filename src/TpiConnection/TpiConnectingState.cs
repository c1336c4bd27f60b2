/*
 * Retry state. A timer fires first after 100 ms and then every connection interval, calling
 * TryToConnect. On success it switches the context to a polling or connected state, and on a final
 * failure to an error state. Retryable failures and exceptions only pass through
 * EvaluateStateChange, which here just updates the message returned with the 503 replies inherited
 * from TpiEmptyState. Dispose stops the timer, and the null check in the callback then blocks any
 * late switch.
 */
using Veldedor.Optimus.ConnectorBridge.Proxy.Model;
using System;
using System.Threading;
using Foundation.Logging;

namespace Veldedor.Optimus.Connector.TpiConnection
{
  public class TpiConnectingState : TpiEmptyState
  {
    private readonly ILogger _logger;
    /// <summary>
    /// Static, so the lock is shared by every connecting state; a tick that starts while any other
    /// instance's callback still runs is skipped.
    /// </summary>
    private static readonly object TimerLocker = new object();

    private Timer _timer;
    protected TimeSpan ConnectionInterval { get;}

    public TpiConnectingState(ITpiConnectionContext connectionContext, TimeSpan connectionInterval, string errorMessage) : base(connectionContext, errorMessage)
    {
      _logger = LoggerFactory.Create(GetType());
      _logger.LogDebug("Passing to connecting state. Error message:" + errorMessage);
     
      // ConnectionInterval is assigned before the timer starts, because the callback can read it
      // through EvaluateStateChange.
      ConnectionInterval = connectionInterval;
      _timer = new Timer(_timer_Elapsed, null, TimeSpan.FromMilliseconds(100), connectionInterval);
    }

    private void _timer_Elapsed(object state)
    {
      if (!Monitor.TryEnter(TimerLocker))
        return; // Another thread is executing the timer callback. We want to return without executing it a second time.

      try
      {
        var result = Context.Connector.TryToConnect();
        // A null _timer means Dispose has run and this state has been replaced, so a late result
        // must not switch the state again.
        if (result != null && _timer != null)
        {
          if (result.Connected)
          {
            if (result.Polling)
              Context.SwitchState(new TpiPollingState(Context, TimeSpan.FromMilliseconds(result.PollingIntervalMilliseconds)));
            else
              Context.SwitchState(new TpiConnectedState(Context));
						}
          else
          {
            if (result.Reconnect == false)
            {
              Context.SwitchState(new TpiErrorState(Context, result.ErrorMessage));
            }
            else
            {
              // The timer keeps running, so the next tick retries after one more connection
              // interval.
              EvaluateStateChange(result.ErrorMessage);
            }
          }
        }
      }
      catch (Exception ex)
      {
        // Exceptions from TryToConnect are treated like a retryable failure and never reach the
        // timer thread.
        if(_timer != null)
          EvaluateStateChange(ex.Message);
      }
      finally
      {
        // Reached only after TryEnter succeeded, because the early return comes before the try
        // block.
        Monitor.Exit(TimerLocker);
      }
     
    }

    protected virtual void EvaluateStateChange(string errorMessage)
    {
      ErrorMessage = errorMessage;
    }
    /// <summary>
    /// Can be reached from inside the callback through SwitchState; setting the field to null is
    /// what the callback's checks rely on.
    /// </summary>
    public override void Dispose()
    {
      if (_timer == null)
        return;

      _timer.Dispose();
      _timer = null;
    }
  }
}
