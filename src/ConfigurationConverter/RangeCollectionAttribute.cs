using System.Text;

namespace Veldedor.Optimus.Connector.ConfigurationConverter
{
    /// <summary>
    /// To indicate that the accepted values must contain the specified range.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Property, AllowMultiple = false)]
    public class RangeCollectionAttribute : ValidationAttribute
    {
        /// <summary>
        /// The token "rangecollection" is the rule name read by the interface from the joined
        /// validation string.
        /// </summary>
        public override void ToValidationString(StringBuilder builder) => builder.Append("rangecollection");
    }
}
