/*
 * Validation attribute that writes a decimal-places rule for a property: Decimals(2) appends
 * decimal:2 to the builder. The count is written as given, with no range check.
 */
using System;
using System.Text;

namespace Veldedor.Optimus.Connector.ConfigurationConverter
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class DecimalsAttribute : ValidationAttribute
    {
        public int Decimals { get; set; }

        public DecimalsAttribute(int numberOfDecimals)
        {
            Decimals = numberOfDecimals;
        }

        public override void ToValidationString(StringBuilder builder)
        {
            builder.Append("decimal:");
            builder.Append(Decimals);
        }
    }
}
