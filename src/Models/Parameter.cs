namespace Veldedor.Optimus.Connector.Models
{
    /// <summary>
    /// One argument of an action call.
    /// </summary>
    public class Parameter
    {
        public string Id { get; set; }
        public string Value { get; set; }
    }
}
