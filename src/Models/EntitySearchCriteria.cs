namespace Veldedor.Optimus.Connector.Models
{
    /// <summary>
    /// Entity search by type and name, with zero-based paging.
    /// </summary>
    public class EntitySearchCriteria
    {
        public string EntityTypeId { get; set; }
        public string Name { get; set; }
        public int? PageSize { get; set; }
        public int? PageNumber { get; set; }
    }
}
