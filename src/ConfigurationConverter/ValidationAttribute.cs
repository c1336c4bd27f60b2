/*
 * Base for property attributes that write their validation rule text into a StringBuilder.
 */
using System;
using Shared.Models.Connector;
using System.Text;

namespace Veldedor.Optimus.Connector.ConfigurationConverter
{
    public abstract class ValidationAttribute : Attribute
    {
        public abstract void ToValidationString(StringBuilder builder);
    }
}
