/*
 * Marks a connector method as an event, passing its group type on and forcing IsAction to false.
 */
using System;

namespace Veldedor.Optimus.Connector.ReflectionConnector
{
    [AttributeUsage(AttributeTargets.Method)]
    public class EventAttribute : MethodAttribute
    {
        public EventAttribute(Type eventGroupType) :
            base(eventGroupType)
        {
            this.IsAction = false;
        }
    }
}
