// Stand-in for the platform's proxy package, which no registry serves: one event posted to the
// platform, with its parameters by name.
using System.Collections.Generic;

namespace Veldedor.Optimus.ConnectorBridge.Proxy.Model
{
    public class EventInstance
    {
        public string EventDefinitionId { get; set; }
        public Dictionary<string, string> Parameters { get; set; }
    }
}
