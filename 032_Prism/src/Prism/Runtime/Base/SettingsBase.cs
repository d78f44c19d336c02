using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using Prism.Runtime.Base.ObjectModel;

namespace Prism.Runtime.Base
{
    /// <summary>
    /// A settings object of the application. Get&lt;T&gt;() makes one with the values of its
    /// [DefaultValue] attributes (where the class gives a property no starting value of its own:
    /// a field that starts elsewhere keeps its value, the attribute then only says what is not
    /// saved) and then the values stored by SettingsService (its [XmlAttribute]
    /// and [XmlElement] properties); Save() stores the current values.
    /// </summary>
    public abstract class SettingsBase : BindableObject
    {
        private bool _loading;

        protected SettingsBase() : base(SynchronizationContextType)
        {
        }

        /// <summary>
        /// Thread context of the settings objects made from now on (None unless the host sets
        /// it, e.g. Process for the web server: notifications on whatever thread changes them).
        /// </summary>
        public static ThreadContextType SynchronizationContextType { get; set; } = ThreadContextType.None;

        public static T Get<T>() where T : SettingsBase, new()
        {
            var settings = new T();
            // Setters that save on change must not write the defaults over the stored values.
            settings._loading = true;
            try
            {
                settings.ApplyDefaults();
                SettingsService.Attach(settings);
            }
            finally
            {
                settings._loading = false;
            }
            return settings;
        }

        public void Save()
        {
            if (_loading)
            {
                return;
            }
            SettingsService.GetValues(this);
            SettingsService.Save();
        }

        private void ApplyDefaults()
        {
            foreach (PropertyInfo p in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!p.CanWrite)
                {
                    continue;
                }

                object value;
                var own = (DefaultValueAttribute)Attribute.GetCustomAttribute(p, typeof(DefaultValueAttribute));
                if (own != null)
                {
                    value = own.DefaultValue;
                }
                else
                {
                    var component = (System.ComponentModel.DefaultValueAttribute)Attribute.GetCustomAttribute(p, typeof(System.ComponentModel.DefaultValueAttribute));
                    if (component == null)
                    {
                        continue;
                    }
                    value = component.Value;
                }

                if (p.CanRead && !Equals(p.GetValue(this, null), p.PropertyType.IsValueType ? Activator.CreateInstance(p.PropertyType) : null))
                {
                    continue;
                }

                p.SetValue(this, ToPropertyType(value, p.PropertyType), null);
            }
        }

        /// <summary>
        /// Fits an attribute value to the property: 286d to a double as is, 1 to an enum member,
        /// "en-US" through the type's converter, other numbers by Convert.
        /// </summary>
        private static object ToPropertyType(object value, Type type)
        {
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null || target.IsInstanceOfType(value))
            {
                return value;
            }
            if (target.IsEnum)
            {
                return value is string ? Enum.Parse(target, (string)value) : Enum.ToObject(target, value);
            }
            if (value is string)
            {
                return TypeDescriptor.GetConverter(target).ConvertFromInvariantString((string)value);
            }
            return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }
    }
}
