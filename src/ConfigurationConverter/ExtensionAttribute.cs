/*
 * Validation attribute that restricts a property to one file extension and writes ext: followed by
 * the lowercased enum name, so Json writes ext:json.
 */
using System;
using System.Text;

namespace Veldedor.Optimus.Connector.ConfigurationConverter
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class ExtensionAttribute : ValidationAttribute
    {
        public Extensions Ext { get; set; }

        
        public enum Extensions { Csv, Json, Txt }



        public ExtensionAttribute(Extensions extension)
        {
            Ext = extension;
        }

        
        public override void ToValidationString(StringBuilder builder)
        {
            builder.Append("ext:");
           
            // An undefined enum value gives a null name, and the null-conditional then leaves only
            // ext: in the output.
            builder.Append(Enum.GetName(typeof(Extensions), Ext)?.ToLower());
        }
    }
}
