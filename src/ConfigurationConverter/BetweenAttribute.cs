using System;
using System.Text;

namespace Veldedor.Optimus.Connector.ConfigurationConverter
{
    /// <summary>
    /// Writes a range rule such as "between:0,4294967295"; it only writes the rule and does not
    /// itself check any value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class BetweenAttribute : ValidationAttribute
    {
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
            // Appending a double uses the current culture, so on a comma-decimal system 0.5 is
            // written as "0,5", which clashes with the comma separator.
            builder.Append(Min);
            builder.Append(",");
            builder.Append(Max);
        }
    }
}
