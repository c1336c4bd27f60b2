/*
 * Attribute for methods that sets IsAction to true in its constructor, marking the method as an
 * action.
 */
using System;

namespace Veldedor.Optimus.Connector.ReflectionConnector
{
  [AttributeUsage(AttributeTargets.Method)]
  public class ActionAttribute : MethodAttribute
  {
    public ActionAttribute(Type actionGroupType) : base(actionGroupType)
    {
      IsAction = true;
    }
  }
}
