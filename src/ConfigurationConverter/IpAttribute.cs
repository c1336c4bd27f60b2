/*
 * Validation attribute with no parameters that appends the fixed rule word ip to the builder.
 */
using System;
using System.Text;

namespace Veldedor.Optimus.Connector.ConfigurationConverter
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class IpAttribute : ValidationAttribute
    {
        public override void ToValidationString(StringBuilder builder)
            => builder.Append("ip");
    }
}
