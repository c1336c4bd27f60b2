/*
 * The answer to a single-entity lookup, with the same two fields as Entity.
 */
namespace Veldedor.Optimus.Connector.Models
{
    public class EntityDetail
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
