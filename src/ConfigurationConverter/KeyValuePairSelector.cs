/*
 * Selector attribute whose choices come from a static method named by the caller, read once when
 * the attribute is constructed. The pairs are kept read-only and exposed as options, and their
 * keys act as the accepted values during validation. Usage checks allow the attribute only on
 * string properties. The Debug asserts report misuse in debug builds and are compiled out of
 * release builds.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

namespace Veldedor.Optimus.Connector.ConfigurationConverter
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class KeyValuePairSelector : SelectorAttribute
    {
        /// <summary>
        /// Snapshot of the pairs: the source method is called once, so later changes to its data
        /// are not seen by this attribute instance.
        /// </summary>
        public ReadOnlyCollection<KeyValuePair<string, string>> Data { get; }

        public KeyValuePairSelector(Type retrieveMethodClassType, string retrieveDataMethodName)
        {
            var methodInfo = retrieveMethodClassType.GetMethod(retrieveDataMethodName);
            System.Diagnostics.Debug.Assert(methodInfo != null, $"Ya Hmar! The KeyValuePairSelector is not being used correctly. We could not find the method \"{retrieveDataMethodName}\" on type = \"{retrieveMethodClassType.AssemblyQualifiedName}\"");
            System.Diagnostics.Debug.Assert(methodInfo.IsStatic, $"Ya Hmar! The KeyValuePairSelector is not being used correctly. The method \"{retrieveDataMethodName}\" on type = \"{retrieveMethodClassType.AssemblyQualifiedName}\" should be static.");
            if (methodInfo?.Invoke(null, null) is IEnumerable<KeyValuePair<string, string>> result)
            {
                // ToList materializes the enumerable, so a lazy source is evaluated once, here.
                Data = new ReadOnlyCollection<KeyValuePair<string, string>>(result.ToList());
            }
            else
            {
                System.Diagnostics.Debug.Assert(typeof(IEnumerable<KeyValuePair<string, string>>).IsAssignableFrom(methodInfo.ReturnType), $"Hola señor burro! The {nameof(KeyValuePairSelector)} is not being used correctly. The method \"{retrieveDataMethodName}\" on type = \"{retrieveMethodClassType.AssemblyQualifiedName}\" must return an IEnumerable<string,string>. The method currently return {methodInfo.ReturnType}");
            }
        }


        public override Shared.Models.Connector.Option[] ToOptions()
        {
            // Each pair's Key becomes the option's first argument and its Value the second, in
            // source order.
            return Data.Select(d => new Shared.Models.Connector.Option(d.Key, d.Value)).ToArray();
        }

        public override bool ValidateUsage(PropertyInfo pi)
        {
            var isString = pi.PropertyType == typeof(string);
            System.Diagnostics.Debug.Assert(isString, $"Oh Man! You are the second best programmer here. The \"{nameof(KeyValuePairSelector)}\" can only be used on a property of type string. This property \"{pi.Name}\" has a type = {pi.PropertyType}");
            return isString;
        }

        /// <summary>
        /// Only strings are checked; null, empty strings and non-string values all pass. A string
        /// passes when it equals a key under invariant, case-sensitive comparison, so with keys A
        /// and B the value "b" fails.
        /// </summary>
        public override bool ValidateData(object obj)
        {
            if (obj is String stringData)
            {
                if (String.IsNullOrEmpty(stringData))
                    return true;

                return Data.Any(d => String.Compare(d.Key, stringData, StringComparison.InvariantCulture) == 0);
            }

            return true;
        }
    }
}
