/*
 * Binds one configuration property to its attributes and uses them in both directions. The
 * constructor reads the attributes once. Set checks the selector, then hands the value to either a
 * custom converter or a chain of typed parsers, where each parser claims the field only when the
 * field's type matches. GenerateConfig turns the same attributes, plus the current value, into a
 * Setting. Writes go straight to the auto-property backing field that GetField finds, not through
 * the property setter.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using Shared.Models.Connector;
using System.Text.RegularExpressions;

namespace Veldedor.Optimus.Connector.ConfigurationConverter
{
    /// <summary>
    /// This class will be used as a handler for each public and non-static properties of the configuration class.
    /// </summary>
    public sealed class PropertyHandle : IEquatable<PropertyHandle>
    {
        /// <summary>
        /// Type where the backing-field search starts; GetField walks upward from here through the
        /// base types.
        /// </summary>
        private readonly Type _parent;
        public PropertyInfo PropertyInfo { get; }
        /// <summary>
        /// The ConfigurationAttribute description, or the property name when that is absent or
        /// empty; TypeConfiguration uses it as a dictionary key.
        /// </summary>
        public string Tag { get; }
        /// <summary>
        /// Sort key used by TypeConfiguration; it is 100 when the property has no
        /// ConfigurationAttribute.
        /// </summary>
        public int Order { get; }
        public string Deps { get; }
        public string Default { get; }
        public TagType TagType { get; }
        public ImmutableList<ValidationAttribute> ValidationAttributes { get; }
        public SelectorAttribute SelectorAttribute { get; }


        /// <summary>
        /// To handle the set value of the property.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        /// <exception cref="FormatException"></exception>
        public void Set(object instance, object val)
        {
            // Writing the field rather than the property lets get-only auto-properties be filled
            // as well.
            var fi = GetField(_parent, this.PropertyInfo);

            // If no candidate of a field can be found, return as is.
            if (fi == null) return;

            // set the value based on is validate selector successful.
            if (this.SelectorAttribute != null)
            {
                // The selector sees the raw value, before any conversion.
                if (!this.SelectorAttribute.ValidateData(val))
                {
                    throw new ArgumentOutOfRangeException(
                        $"{fi.Name} was set to \"{val}\"; however, this invalidates the rules of the selector.");
                }
            }

            // if the custom converter attribute is used, use the converter to handle the set value.
            var customConverter = PropertyInfo.GetCustomAttribute<CustomConverterAttribute>();
            if (customConverter != null)
            {
                // A new converter is created on every call, so the converter type needs a public
                // parameterless constructor.
                var handler = (ICustomConverter)Activator.CreateInstance(customConverter.ConverterType);


                // if failed conversion, we will do then nothing and move forward.
                if (handler.TryToConvert(val?.ToString(), out var converted))
                {
                    fi.SetValue(instance, converted);
                }
            }
            else if (
                !Validate<int>(instance, fi, int.TryParse, val) &&
                !Validate<uint>(instance, fi, uint.TryParse, val) &&
                !Validate<byte>(instance, fi, byte.TryParse, val) &&
                !Validate<bool>(instance, fi, bool.TryParse, val) &&
                !Validate<short>(instance, fi, short.TryParse, val) &&
                !Validate<ushort>(instance, fi, ushort.TryParse, val) &&
                !Validate<long>(instance, fi, long.TryParse, val) &&
                !Validate<ulong>(instance, fi, ulong.TryParse, val) &&
                !Validate<double>(instance, fi, double.TryParse, val) &&
                !Validate<char>(instance, fi, char.TryParse, val) &&
                !Validate(instance, fi,
                    (string s, out IPAddress result) =>
                    {
                        // The comparison ignores case, so "localhost" in any casing becomes the
                        // IPv4 loopback address before parsing.
                        if (s.ToUpper() == "LOCALHOST") s = "127.0.0.1";
                        return IPAddress.TryParse(s, out result);
                    }, val) &&
                !Validate(instance, fi,
                    (string s, out Uri result) =>
                    {
                        // UriBuilder accepts text without a scheme; the regex check below then
                        // limits the accepted input to http or https addresses.
                        result = new UriBuilder(s).Uri;
                        if (!IsValidHttpOrHttpsUrl(s))
                            throw new UriFormatException($"{s} can't be converted to Uri");
                        return true;
                    },
                    val) &&
                !Validate<Enum>(instance, fi, (string s, out Enum result) =>
                {
                    // Enum fields reach this branch through their Enum base type; Enum.Parse also
                    // accepts numeric strings, and an unknown name throws, which Validate rewraps
                    // as a FormatException.
                    result = (Enum) Enum.Parse(fi.FieldType, s);
                    return true;
                }, val))
            {
                // Reached only when no typed branch claimed the field, because each Validate
                // returns false solely on a type mismatch; the value's string form is stored, or
                // null for a null value.
                fi.SetValue(instance, val?.ToString());
            }
        }

        public static bool IsValidHttpOrHttpsUrl(string address)
        {
            if (!Regex.IsMatch(address, "^https?:\\/\\/", RegexOptions.IgnoreCase))
                address = "http://" + address;

            // The host must be runs of characters without whitespace, slash, question mark, dot,
            // hash or hyphen, joined by a dot or by hyphens, with an optional trailing dot; a path
            // may follow. Each run is bounded by a separator, so a failed match does not backtrack.
            var pattern = @"^(https?)://(-\.)?[^\s/?\.#-]+((\.|-+)[^\s/?\.#-]+)*\.?(/[^\s]*)?$";

            return Regex.IsMatch(address, pattern, RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Always throws; the message names the Tag, the field type and the rejected value, and ex
        /// becomes the inner exception.
        /// </summary>
        private void ThrowException(Exception ex, Type type, object val)
        {
            var message =
                $"Error setting a property = {Tag}. The accepted datatype is \"{type}\"; The value being set is \"{val}\" and cannot be converted to the accepted data type.";
            throw new FormatException(message, ex);
        }

        private void ThrowOutOfRangeException(object val, BetweenAttribute btn)
        {
            var message =
                $"Error setting a property = {Tag}. The value being set \"{val}\" is out of the range {btn.Min} and {btn.Max}";
            throw new ArgumentOutOfRangeException(message);
        }

        /// <summary>
        /// Claims the field only when its type is T or directly derives from T, and returns false
        /// otherwise so Set tries the next parser. On a match it parses the text, applies any
        /// Between range when the text is numeric, and stores the result. A null value stores
        /// default(T). A failure throws instead of returning false.
        /// </summary>
        private bool Validate<T>(object instance, FieldInfo fi, TryParseDelegate<T> tryToParse, object val)
        {
            if (fi.FieldType == typeof(T) || (fi.FieldType.BaseType != null && fi.FieldType.BaseType == typeof(T)))
            {
                if (val != null)
                {
                    var text = val.ToString();
                    try
                    {
                        if (!tryToParse(text, out var result))
                        {
                            ThrowException(null, fi.FieldType, val);
                        }

                        // Check the between condition
                        if (double.TryParse(text, out var doubleNum))
                        {
                            var btn = PropertyInfo.GetCustomAttribute<BetweenAttribute>();
                            if (btn != null && (doubleNum < btn.Min || doubleNum > btn.Max))
                            {
                                ThrowOutOfRangeException(val, btn);
                            }
                        }
                        // if no checked, set it to variable directly.
                        fi.SetValue(instance, result);
                    }
                    catch (Exception ex)
                    {
                        ThrowException(ex, fi.FieldType, val);
                    }
                }
                else
                {
                    fi.SetValue(instance, default(T));
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Try to parse value with the given parameter
        /// </summary>
        /// <param name="s">original string</param>
        /// <param name="result">parsed result</param>
        /// <returns>Is the parsing successfull</returns>
        private delegate bool TryParseDelegate<T>(string s, out T result);


        /// <summary>
        /// Validation attributes are kept in the order GetCustomAttributes returns them, and that
        /// order fixes the order of the joined validation text.
        /// </summary>
        public PropertyHandle(Type parent, PropertyInfo pi)
        {
            _parent = parent;
            PropertyInfo = pi;
            var atts = pi.GetCustomAttributes(true);
            ValidationAttributes = atts.OfType<ValidationAttribute>().ToImmutableList();
            // Only the first selector found is used.
            SelectorAttribute = atts.OfType<SelectorAttribute>().FirstOrDefault();
            var cp = pi.GetCustomAttribute<ConfigurationAttribute>();

            if (cp != null)
            {
                Tag = string.IsNullOrEmpty(cp.Description) ? pi.Name : cp.Description;
                Order = cp.Order;
                Default = cp.Default;
                TagType = cp.TagType;
                Deps = cp.Deps;
            }
            else
            {
                Tag = pi.Name;
                Order = 100;
                TagType = TagType.None;
            }
        }

        private static FieldInfo GetField(Type parent, PropertyInfo pi)
        {
            if (parent == null) return null;
            // Recurses into base types and returns null once the chain runs past its root type.
            var fi = parent.GetField($"<{pi.Name}>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance);
            return fi ?? GetField(parent.BaseType, pi);
        }

        public bool Equals(PropertyHandle other)
        {
            // Two handles are equal when they wrap the same PropertyInfo; a null other gives
            // false.
            return PropertyInfo.Equals(other?.PropertyInfo);
        }

        /// <summary>
        /// Type is the lower-cased TagType (Password gives "password") and is left unset for None.
        /// Validate joins each attribute's text with "|", so Required followed by RangeCollection
        /// gives "required|rangecollection". Value is Default when item is null; otherwise it is
        /// the current property value, formatted by the custom converter when one is declared.
        /// </summary>
        public Setting GenerateConfig(object item)
        {
            var setting = new Setting {Tag = Tag, Deps = Deps};
            if (TagType != TagType.None)
            {
                setting.Type = TagType.ToString().ToLower();
            }

            var builder = new StringBuilder();
            var length = ValidationAttributes.Count();
            for (var index = 0; index < length; index++)
            {
                var at = ValidationAttributes[index];
                at.ToValidationString(builder);
                if (index != length - 1)
                {
                    builder.Append("|");
                }
            }

            setting.Validate = builder.ToString();
            setting.Options = SelectorAttribute?.ToOptions();
            if (item == null)
            {
                setting.Value = Default;

            }
            else
            {
                var val = PropertyInfo.GetValue(item);
                var customConverter = PropertyInfo.GetCustomAttribute<CustomConverterAttribute>();
                if (customConverter != null)
                {
                    var handler = (ICustomConverter) Activator.CreateInstance(customConverter.ConverterType);
                    setting.Value = handler.ToString(val);
                }
                else
                {
                    setting.Value = val?.ToString();
                }
            }

            return setting;
        }
    }
}
