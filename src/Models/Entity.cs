/*
 * An entity as search results list it: an id and a display name.
 */
namespace Veldedor.Optimus.Connector.Models
{
    public class Entity
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
