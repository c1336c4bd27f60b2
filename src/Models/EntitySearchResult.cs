using System.Collections.Generic;

namespace Veldedor.Optimus.Connector.Models
{
    /// <summary>
    /// One page of a search, with the number of pages that the whole search fills.
    /// </summary>
    public class EntitySearchResult
    {
        public int PageCount { get; set; }
        public List<Entity> Entities { get; set; }
    }
}
