using System;

namespace Veldedor.Optimus.Connector.ConfigurationConverter
{
    /// <summary>
    /// To describe the general rendering format for the specified property
    /// </summary>
    public enum TagType
    {
        /// <summary>
        /// The default type; it will simply render a text editor for the property
        /// </summary>
        None,
        /// <summary>
        /// To render a password editor for the property
        /// </summary>
        Password,
        /// <summary>
        /// general use case, don't forget to add the Selector Attribute to it, otherwise, it is equal to that of none.
        /// </summary>
        Select,
        /// <summary>
        /// To render a file selcetor.
        /// </summary>
        File
    }
}
