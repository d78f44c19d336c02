/*
 * Exception for a style property that cannot be found; Property holds the property when one is
 * passed.
 */
using System;
namespace LanveRel.InformationSourceManager.DataFormatting
{
    public class StylePropertyNotFoundException : Exception
    {
        internal StylePropertyNotFoundException(StyleProperty property)
            : this(property, string.Format("The property, '{0}' was not found.", property.Name))
        {
        }

        internal StylePropertyNotFoundException(StyleProperty property, string message)
            : base(message)
        {
            Property = property;
        }

        /// <summary>
        /// Used by the StyleProperty lookups, where no instance exists, so Property stays null.
        /// </summary>
        internal StylePropertyNotFoundException(string message) : base(message)
        {
        }

        public StyleProperty Property { get; private set; }
    }
}
