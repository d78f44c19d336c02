/*
 * Describes a style property: its display title, group and description, a default value used when
 * a bag has no entry, and optional coerce and value changed handlers. StylePropertyBag.SetValue
 * calls the coerce handler before storing a value and the changed handler after. Constructors
 * chain from fewest to most arguments, and every property has a private setter, so the metadata
 * cannot change after construction.
 */
using Prism.Runtime.Base;
using LanveRel.InformationSourceManager.DataFormatting.resources;

namespace LanveRel.InformationSourceManager.DataFormatting
{
    public class StylePropertyMetadata
    {
        public StylePropertyMetadata(string title, string groupName, string description)
        {
            // A null or empty title or group falls back to a resource string, while a null
            // description becomes empty; an empty description is kept as it is.
            if(string.IsNullOrEmpty(title))
                title = PropertyResources.UnnamedPropertyTitle;
            if(string.IsNullOrEmpty(groupName))
                groupName = PropertyResources.MiscGroup;
            if(description == null)
                description = string.Empty;

            Title = title;
            GroupName = groupName;
            Description = description;
        }

        public StylePropertyMetadata(string title, string groupName, string description, object defaultValue) : this(title, groupName, description)
        {
            // Without this constructor DefaultValue stays null, and bag reads then return null for
            // a missing entry.
            DefaultValue = defaultValue;
        }

        public StylePropertyMetadata(string title, string groupName, string description, object defaultValue, StylePropertyValueChangedHandler valueChangedHandler) : this(title, groupName, description, defaultValue)
        {
            ValueChangedHandler = valueChangedHandler;
        }

        public StylePropertyMetadata(string title, string groupName, string description, object defaultValue, StylePropertyValueChangedHandler valueChangedHandler, StylePropertyValueCoerceHandler valueCoerceHandler) : this(title, groupName, description, defaultValue, valueChangedHandler)
        {
            ValueCoerceHandler = valueCoerceHandler;
        }

        public string Title
        {
            get;
            private set;
        }

        public string GroupName
        {
            get;
            private set;
        }

        public string Description
        {
            get;
            private set;
        }

        public object DefaultValue
        {
            get;
            private set;
        }

        public StylePropertyValueCoerceHandler ValueCoerceHandler
        {
            get;
            private set;
        }

        public StylePropertyValueChangedHandler ValueChangedHandler
        {
            get;
            private set;
        }
    }
}
