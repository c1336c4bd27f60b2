using System;
using System.Reflection;
using Shared.Models.Connector;

namespace Veldedor.Optimus.Connector.ConfigurationConverter
{
    /// <summary>
    /// This attribute is used to indicate a property or a field that can only accept the some specified values.
    /// The specified values are represented as another property or field. The applicable fields and properties must follow
    /// the following rules:
    ///  - if the field or property accepetd Enum, the generated Options will be all enums defined inside the Enum.
    ///  - if the field or property accepted array, the array should be initialized by default and no validation about that will be done
    ///  - if the field or property do not accepted array or enum, the TargetVariable must to a property or another field
    /// </summary>
    public abstract class SelectorAttribute : Attribute
    {
        /// <summary>
        /// Transform to Options that is applicable to whole user interface.
        /// </summary>
        /// <returns>the application instance</returns>
        public abstract Option[] ToOptions();

        /// <summary>
        /// Validate whether this attribute is appliable or not.
        /// </summary>
        /// <param name="pi">propertyItself</param>
        public virtual bool ValidateUsage(PropertyInfo pi)
        {
            // Every usage is accepted unless a subclass overrides this.
            return true;
        }

        /// <summary>
        /// Validate the possible value whether belongs to the selector this selector
        /// </summary>
        public virtual bool ValidateData(object val)
        {
            // Every value is accepted unless a subclass overrides this; PropertyHandle.Set calls
            // it before converting and throws ArgumentOutOfRangeException when it returns false.
            return true;
        }
    }
}
