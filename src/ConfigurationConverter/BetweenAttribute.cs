/*
 * Validation attribute that stores a numeric minimum and maximum for a property and writes them as
 * a rule string of the form between:min,max. For example, Between(0, uint.MaxValue) writes
 * between:0,4294967295.
 */
using System;
using System.Globalization;
using System.Text;

namespace Veldedor.Optimus.Connector.ConfigurationConverter
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class BetweenAttribute : ValidationAttribute
    {
        /// <summary>
        /// Held as double so that integer bounds up to uint.MaxValue fit exactly.
        /// </summary>
        public double Min { get; }
        public double Max { get; }

        public BetweenAttribute(double min, double max)
        {
            Min = min;
            Max = max;
        }

        public override void ToValidationString(StringBuilder builder)
        {
            builder.Append("between:");
            // Written culture-invariant, so 0.5 stays "0.5" on a comma-decimal system and does not
            // clash with the comma separator.
            builder.Append(Min.ToString(CultureInfo.InvariantCulture));
            builder.Append(",");
            builder.Append(Max.ToString(CultureInfo.InvariantCulture));
        }
    }
}
