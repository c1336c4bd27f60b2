/*
 * Describes one property of an entity type by its id, display name and optional data type, one of
 * four kinds.
 */
namespace Veldedor.Optimus.Connector.Models
{
    /// <summary>
    /// One property of an entity type.
    /// </summary>
    public class PropertyDefinition
    {
        public enum DataTypeEnum
        {
            StringEnum,
            IntegerEnum,
            FloatEnum,
            BooleanEnum
        }

        public string Id { get; set; }
        public string Name { get; set; }
        public DataTypeEnum? DataType { get; set; }
    }
}
