/*
 * Builds a PropertyHandle for every public property of a type, sorted by Order, and indexes the
 * handles by Tag. If two properties share a Tag, the constructor throws, because
 * ToImmutableDictionary rejects duplicate keys.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Reflection;

namespace Veldedor.Optimus.Connector.ConfigurationConverter
{
    public class TypeConfiguration
    {
        public ImmutableList<PropertyHandle> PropertyHandles { get; }


        public ImmutableDictionary<string, PropertyHandle> PropertyHandlesByTag { get; }

        public TypeConfiguration(Type t)
        {
            PropertyHandles = t.GetProperties()
                .Select(p => new PropertyHandle(t, p))
                .OrderBy(p => p.Order)
                .ToImmutableList();
            PropertyHandlesByTag = PropertyHandles.ToImmutableDictionary(ph => ph.Tag, ph => ph);
        }
    }
}
