/*
 * Outcome of one connection attempt. Its factory methods derive the polling and reconnect flags
 * from whether an interval is given, and TpiConnectingState reads these flags to choose the next
 * state.
 */
namespace Veldedor.Optimus.Connector.TpiConnection
{
	public class ConnectionResult
	{
		public bool Connected { get; set; }
		public string ErrorMessage { get; set; }

		/// <summary>
		/// Reconnect=False => Stop
		/// </summary>
		public bool Reconnect { get; set; }

		/// <summary>
		/// Polling=False => Controller (EventQueue)
		/// </summary>
		public bool Polling { get; set; }
		public uint PollingIntervalMilliseconds { get; set; }
		public uint ReconnectionIntervalMilliseconds { get; set; }

    /// <summary>
    /// A non-null interval means polling. IsConnected(1000) gives Polling true with an interval of
    /// 1000, while IsConnected(null) gives Polling false with 0 and leads to TpiConnectedState.
    /// </summary>
    public static ConnectionResult IsConnected(uint? pollingIntervalMilliseconds)
		{
			return new ConnectionResult()
			{
				Connected = true,
				ErrorMessage = null,
				Polling = pollingIntervalMilliseconds != null,
				PollingIntervalMilliseconds = pollingIntervalMilliseconds ?? 0
			};
		}

		/// <summary>
		/// Without an interval, Reconnect stays false and the connecting state moves to
		/// TpiErrorState. IsDisconnected("x", 500) gives Reconnect true with an interval of 500.
		/// </summary>
		public static ConnectionResult IsDisconnected(string errorMessage, uint? reconnectionIntervalMilliseconds = null)
		{
			return new ConnectionResult()
			{
        ReconnectionIntervalMilliseconds = reconnectionIntervalMilliseconds ?? 0,
        Connected = false,
				ErrorMessage = errorMessage,
				Reconnect = reconnectionIntervalMilliseconds != null

      };
		}
	}
}
