// Stand-in for the platform's proxy package, which no registry serves: the connector's state as
// posted to the platform.
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Veldedor.Optimus.ConnectorBridge.Proxy.Model
{
    public class State
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public enum StateEnum
        {
            Initialized,
            Connecting,
            Connected,
            Disconnected
        }

        public string Name { get; set; }
        public string Description { get; set; }

        [JsonProperty("State")]
        public StateEnum? _State { get; set; }

        public string ErrorMessage { get; set; }

        public State(string name, string description, StateEnum? state, string errorMessage)
        {
            Name = name;
            Description = description;
            _State = state;
            ErrorMessage = errorMessage;
        }
    }
}
