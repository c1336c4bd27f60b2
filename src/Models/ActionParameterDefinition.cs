/*
 * Describes one action parameter for the platform. The inspector tests show string and decimal
 * mapping to StringEnum, int? to IntegerEnum, double to FloatEnum and bool to BooleanEnum.
 */
namespace Veldedor.Optimus.Connector.Models
{
    public class ActionParameterDefinition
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
        public bool? IsPrimary { get; set; }
        public string RelatedEntityTypeId { get; set; }
        public bool? IsRequired { get; set; }
    }
}
