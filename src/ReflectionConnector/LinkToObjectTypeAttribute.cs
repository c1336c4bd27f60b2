/*
 * Tags a parameter with the entity type it refers to and whether it is primary; ConnectorInspector
 * copies both into parameter definitions.
 */
using System;

namespace Veldedor.Optimus.Connector.ReflectionConnector
{
    public class LinkToObjectTypeAttribute : Attribute
    {
        public string ObjectTypeName { get; }

        public bool Primary { get; }

        public LinkToObjectTypeAttribute(string objectTypeName, bool primary)
        {
            this.ObjectTypeName = objectTypeName;
            this.Primary = primary;
        }
    }
}
