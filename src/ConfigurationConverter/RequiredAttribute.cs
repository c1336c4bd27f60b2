using System.Text;

namespace Veldedor.Optimus.Connector.ConfigurationConverter
{
    /// <summary>
    /// To indicate that the accepted value must not null or empty
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Property, AllowMultiple = false)]
    public class RequiredAttribute : ValidationAttribute
    {
        public override void ToValidationString(StringBuilder builder)
        {
            // The token "required" is added to the validation string passed to the interface.
            builder.Append("required");
        }
    }
}
