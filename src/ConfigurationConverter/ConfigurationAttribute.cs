/*
 * Marks a property as a configuration field and carries its description, tag type, display order,
 * default and deps text, all fixed at construction.
 */
using System;

namespace Veldedor.Optimus.Connector.ConfigurationConverter
{
    public class ConfigurationAttribute : Attribute
    {
        public string Description { get; }
        public int Order { get; }
        public TagType TagType { get; }
        public string Default { get; }
        public string Deps { get; }

        public ConfigurationAttribute(string description = "", TagType tagType = TagType.None, int order = 0, object defaultValue = null, string deps = null)
        {
            Deps = deps;       
            Description = description;
            TagType = tagType;
            // Default is kept as text, so defaultValue 5000 becomes "5000", while a null default
            // stays null rather than becoming an empty string.
            Default = defaultValue != null ? defaultValue.ToString() : null;
            Order = order;
        }
    }
}
