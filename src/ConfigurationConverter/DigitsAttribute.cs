/*
 * Validation attribute that writes a digit-count rule: Digits(6) appends digits:6. The setter is
 * public, so the written count is whatever value Digits holds when ToValidationString runs.
 */
using System;
using System.Text;

namespace Veldedor.Optimus.Connector.ConfigurationConverter
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class DigitsAttribute : ValidationAttribute
    {
        public int Digits { get; set; }

        public DigitsAttribute(int numberOfDigits)
        {
            Digits = numberOfDigits;
        }

        public override void ToValidationString(StringBuilder builder)
        {
            builder.Append("digits:");
            builder.Append(Digits);
        }
    }
}
