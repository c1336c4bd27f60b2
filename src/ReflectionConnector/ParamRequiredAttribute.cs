/*
 * Parameter-only marker attribute with no state; only its presence can matter.
 */
using System;

namespace Veldedor.Optimus.Connector.ReflectionConnector
{
  [AttributeUsage(AttributeTargets.Parameter)]
  public class ParamRequiredAttribute : Attribute
  {
    public ParamRequiredAttribute()
    {
    }
  }
}
