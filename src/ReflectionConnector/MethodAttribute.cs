/*
 * Gives a connector method its category type; IsAction defaults to false, so the method counts as
 * an event unless set.
 */
using System;

namespace Veldedor.Optimus.Connector.ReflectionConnector
{
    public class MethodAttribute : Attribute
    {
        public bool IsAction { get; set; }

        public Type GroupType { get; set; }

        public MethodAttribute(Type groupType)
        {
            GroupType = groupType;
        }
    }
}
