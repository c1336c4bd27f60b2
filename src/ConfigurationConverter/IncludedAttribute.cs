/*
 * Validation attribute that holds the allowed values and writes them as included: followed by a
 * comma-joined list. For example, Included(1, "a") writes included:1,a.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Veldedor.Optimus.Connector.ConfigurationConverter
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class IncludedAttribute : ValidationAttribute
    {
        public string[] Values { get; }

        public IncludedAttribute(params object[] values)
        {
            // Every value is stored as text via ToString, so numbers and strings end up in one
            // list.
            Values = values.Select(v => v.ToString()).ToArray();
        }

        /// <summary>
        /// Looks up a public method by name and invokes it with no target and no arguments, so it
        /// must be static and parameterless. Values is set only when the call returns an
        /// IEnumerable&lt;string&gt;.
        /// </summary>
        public IncludedAttribute(Type type, string retrieveDataMethodName)
        {
            var methodInfo = type.GetMethod(retrieveDataMethodName);
            if(methodInfo?.Invoke(null, null) is IEnumerable<string> result)
            {
                Values = result.ToArray();
            }
        }

        public override void ToValidationString(StringBuilder builder)
        {
            builder.Append("included:");
            var values = string.Join(",", Values);
            builder.Append(values);
        }
    }
}
