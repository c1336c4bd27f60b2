/*
 * Connected state that also polls. A timer calls GetEvents once per polling interval, with the
 * first call after one interval. Any events are forwarded to Optimus, and a reported disconnection
 * switches the context to a reconnecting state or an error state. Action and entity calls still go
 * straight to the connector.
 */
using System;
using System.Threading;
using Foundation.Logging;

using Microsoft.EntityFrameworkCore.Internal;

namespace Veldedor.Optimus.Connector.TpiConnection
{
  public class TpiPollingState : TpiConnectedState
  {
    private readonly ILogger _logger;

    /// <summary>
    /// Static, so all polling states share it, and overlapping ticks from any instance are skipped
    /// rather than queued.
    /// </summary>
    private static readonly object TimerLocker = new object();
    private Timer _timerCheckConnection;

    public TpiPollingState(ITpiConnectionContext context, TimeSpan pollingInterval) : base(context)
    {
      _logger = LoggerFactory.Create(GetType());
      _timerCheckConnection = new Timer(Callback, null, pollingInterval, pollingInterval);
    }

    private void Callback(object state)
    {
      if (!Monitor.TryEnter(TimerLocker))
        return; // Another thread is executing the timer callback. We want to return without executing it a second time.
      try
      {
        var result = Context.Connector.GetEvents();

        if (result != null && _timerCheckConnection != null)
        {
          // When events are present, the connection flags are not checked for this tick; a
          // disconnection is acted on only when the list is null or empty.
          if (result.Events?.Any() == true)
          {
            try
            {
              // The post is not awaited, so this catch only logs errors thrown before the task is
              // returned.
              Context.Connector.OptimusContext.EventsPostAsync(result.Events);
            }
            catch (Exception e)
            {
              _logger.LogError(e, "Error posting event to Optimus");
            }
          }
          else if (!result.Connected)
          {
            // For example, Reconnect true with 3000 ms switches to a connecting state that retries
            // every 3000 ms.
            if (result.Reconnect)
              Context.SwitchState(new TpiConnectingState(Context,
                TimeSpan.FromMilliseconds(result.ReconnectionIntervalMilliseconds), result.ErrorMessage));
            else
              Context.SwitchState(new TpiErrorState(Context, result.ErrorMessage));
          }
        }
      }
      catch (Exception e)
      {
        _logger.LogError(e, "Error in Callback");
        // Any unexpected failure falls back to retrying every 2 seconds, unless Dispose has
        // already run.
        if (_timerCheckConnection != null)
          Context.SwitchState(new TpiConnectingState(Context, TimeSpan.FromSeconds(2), e.Message));
      }
      finally
      {
        Monitor.Exit(TimerLocker);
      }
    }

    public override void Dispose()
    {
      // Base disposal first, then the timer; the null field stops a running callback from
      // switching the state afterwards.
      base.Dispose();
      _timerCheckConnection?.Dispose();
      _timerCheckConnection = null;
    }
  }
}
