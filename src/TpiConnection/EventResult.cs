/*
 * Result of one event poll. TpiPollingState forwards its events, and uses the connection flags to
 * keep polling, reconnect after the given delay or stop.
 */
using Veldedor.Optimus.ConnectorBridge.Proxy.Model;
using System.Collections.Generic;

namespace Veldedor.Optimus.Connector.TpiConnection
{
  public class EventResult
  {
    public List<EventInstance> Events { get; set; }
    public bool Connected { get; set; }
    public string ErrorMessage { get; set; }
    public bool Reconnect { get; set; }
    public uint ReconnectionIntervalMilliseconds { get; set; }
  }
}
