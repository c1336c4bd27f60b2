// Stand-in for Shared.Models.Connector, which no registry serves: one choice of a selector setting.
namespace Shared.Models.Connector
{
    public class Option
    {
        public string Key { get; set; }
        public string Value { get; set; }

        public Option(string key, string value)
        {
            Key = key;
            Value = value;
        }
    }
}
