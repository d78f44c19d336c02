/*
 * Exception thrown by StyleProperty.Register for a duplicate key, keeping the rejected property.
 */
using System;
using Prism.Runtime.Base;
namespace LanveRel.InformationSourceManager.DataFormatting
{
    public class StylePropertyAlreadyRegisteredException : Exception
    {
        /// <summary>
        /// The message names the property, its value type and its full owner type name.
        /// </summary>
        internal StylePropertyAlreadyRegisteredException(StyleProperty property)
            : this(property, string.Format("The property, '{0}' ({1}), owned by '{2}' already registered.",
                                           property.Name, property.ValueType, property.OwnerType))
        {
        }

        internal StylePropertyAlreadyRegisteredException(StyleProperty property, string message)
            : base(message)
        {
            Property = property;
        }

        public StyleProperty Property { get; private set; }
    }
}
