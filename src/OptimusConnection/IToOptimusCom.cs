using Veldedor.Optimus.ConnectorBridge.Proxy.Model;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Veldedor.Optimus.Connector.OptimusConnection
{
    public interface IToOptimusCom
    {
        /// <summary>
        /// Send an events when the TpiConnection detect the events in the SDK.
        /// </summary>
        /// <param name="events">Events to be sent.</param>
        Task EventsPostAsync(List<EventInstance> events);
        /// <summary>
        /// <p>Send the new state of the TpiConnection. If successful, it will switch the state of the TpiConnection.
        /// If state is invalid, it will throw an exception. </p>
        /// </summary>
        Task StatePostAsync(State state);
    }
}
