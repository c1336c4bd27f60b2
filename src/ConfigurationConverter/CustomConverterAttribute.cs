/*
 * Attribute that names a converter type for one property. It only stores the Type and neither
 * checks nor creates it.
 */
using System;

namespace Veldedor.Optimus.Connector.ConfigurationConverter
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class CustomConverterAttribute : Attribute
    {
        public Type ConverterType { get; }

        public CustomConverterAttribute(Type type)
        {
            this.ConverterType = type;
        }
    }
}
