namespace Veldedor.Optimus.Connector.Models
{
    /// <summary>
    /// A group of actions and events; connectors subclass it with a parameterless constructor that
    /// sets the category's values.
    /// </summary>
    public class CategoryDefinition
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
