// Stand-in for Shared.Models.Connector, which no registry serves: one configuration entry as the
// platform's settings form shows it.
namespace Shared.Models.Connector
{
    public class Setting
    {
        public string Tag { get; set; }
        public string Deps { get; set; }
        public string Type { get; set; }
        public string Validate { get; set; }
        public Option[] Options { get; set; }
        public string Value { get; set; }
    }
}
