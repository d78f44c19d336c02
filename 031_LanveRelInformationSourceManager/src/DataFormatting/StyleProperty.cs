/*
 * Keeps a process-wide registry of style properties, each identified by a string key built from
 * its value type, owner type and name. Register adds a property and rejects a second one with the
 * same key. Get and TryGet look a property up by those three parts, and fall back to a public
 * static member named after the property on the owner type. WriteTo stores the three parts plus
 * the owner's assembly short name as XML attributes, and the XElement overload of Get reads them
 * back to find the registered instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using System.Xml.Linq;

namespace LanveRel.InformationSourceManager.DataFormatting
{
    public sealed class StyleProperty
    {
        /// <summary>
        /// Shared by every StyleProperty and filled only through Register, so entries stay for the
        /// life of the process.
        /// </summary>
        private static readonly Dictionary<string, StyleProperty> _registeredProperties =
            new Dictionary<string, StyleProperty>();

        [DebuggerNonUserCode]
        private StyleProperty(string name, Type valueType, Type ownerType, StylePropertyMetadata metadata)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(name, "name");
            PrismNullArgumentException.VerifyNotNull(valueType, "valueType");
            PrismNullArgumentException.VerifyNotNull(ownerType, "ownerType");

            // A null metadata becomes one with null title, group and description, so Metadata is
            // never null after construction.
            if (metadata == null)
            {
                metadata = new StylePropertyMetadata(null, null, null);
            }

            Name = name;
            OwnerType = ownerType;
            ValueType = valueType;
            Metadata = metadata;
            // Key is computed once here; the lookups must build the same string or registered
            // entries will not be found.
            Key = GetPropertyKey(name, valueType, ownerType);
        }

        public StylePropertyMetadata Metadata { get; private set; }

        public object ValueDeserializer { get; private set; }

        public object ValueSerializer { get; private set; }

        public string Name { get; private set; }

        public Type ValueType { get; private set; }

        public Type OwnerType { get; private set; }

        internal string Key { get; private set; }

        private static string GetPropertyKey(string name, Type valueType, Type ownerType)
        {
            return GetPropertyKey(name, valueType.ToString(), ownerType.ToString());
        }

        private static string GetPropertyKey(string name, string valueType, string ownerType)
        {
            // Example: FontSize on StyleProperties gives
            // "[System.Single].LanveRel.InformationSourceManager.DataFormatting.StyleProperties.FontSize".
            return string.Format("[{0}].{1}.{2}",
                                 valueType, ownerType, name);
        }

        public static StyleProperty Get(string name, string valueType, Type ownerType)
        {
            StyleProperty property = null;
            if (!TryGet(name, valueType, ownerType, out property))
            {
                throw new StylePropertyNotFoundException(string.Format("The property '{0} {1}.{2}' is not registered",
                                                                       valueType, ownerType, name));
            }
            return property;
        }

        public static bool TryGet(string name, string valueType, Type ownerType, out StyleProperty property)
        {
            // The owner part comes from ownerType.ToString(), which for a non-generic type is its
            // full name, the same text Register stored.
            if (!_registeredProperties.TryGetValue(GetPropertyKey(name, valueType, ownerType.ToString()), out property))
            {
                // Fallback: for a name such as FontSize the owner type is searched for a public
                // static member called FontSizeProperty, first as a property, then as a field. The
                // valueType string is not checked on this path.
                string suffix = name + "Property";
                PropertyInfo pi = ownerType.GetProperty(suffix);
                if (pi != null)
                {
                    // A member of another type makes this cast throw InvalidCastException instead
                    // of returning false.
                    property = (StyleProperty)pi.GetValue(null, null);
                }
                else
                {
                    FieldInfo fi = ownerType.GetField(suffix);
                    if (fi != null)
                    {
                        property = (StyleProperty)fi.GetValue(null);
                    }
                }
            }

            return property != null;
        }

        public static bool TryGet(string name, string valueType, Assembly ownerAssembly, string ownerType,
                                  out StyleProperty property)
        {
            // Here the owner is only a type name string, so the registry is tried before the
            // assembly is searched.
            if (!_registeredProperties.TryGetValue(GetPropertyKey(name, valueType, ownerType), out property))
            {
                // If the assembly has no such type, property stays null from the failed dictionary
                // lookup and false is returned.
                Type type = ownerAssembly.GetType(ownerType);
                if (type != null)
                {
                    return TryGet(name, valueType, type, out property);
                }
            }

            return property != null;
        }

        [DebuggerNonUserCode]
        public static StyleProperty Register(string name, Type valueType, Type ownerType, StylePropertyMetadata metadata)
        {
            StyleProperty property = new StyleProperty(name, valueType, ownerType, metadata);
            // The same name, value type and owner twice throws; a different value type gives a
            // different key and is accepted.
            if (_registeredProperties.ContainsKey(property.Key))
            {
                throw new StylePropertyAlreadyRegisteredException(property);
            }
            _registeredProperties.Add(property.Key, property);
            return property;
        }

        public static IEnumerable<StyleProperty> GetRegisteredProeprties()
        {
            // Returns the dictionary's live Values view, so later registrations show up in it, and
            // registering while it is being enumerated throws.
            return _registeredProperties.Values;
        }

        #region serialization
        internal static StyleProperty Get(XElement root)
        {
            StyleProperty property = null;

            string name = root.GetAttString("Name");
            string valueType = root.GetAttString("ValueType");
            string ownerTypeName = root.GetAttString("OwnerType");
            string ownerAssemblyName = root.GetAttString("OwnerAssembly");

            Type ownerType;

            // The owner type is resolved in the named assembly when that assembly is found;
            // otherwise Type.GetType is used, which, for a name without an assembly part, finds
            // only types in the calling assembly or the core library.
            if (!string.IsNullOrEmpty(ownerAssemblyName))
            {
                var ownerAssembly = Assemblies.Get(ownerAssemblyName);
                if (ownerAssembly != null)
                {
                    ownerType = ownerAssembly.GetType(ownerTypeName);
                }
                else
                {
                    ownerType = Type.GetType(ownerTypeName);
                }
            }
            else
            {
                ownerType = Type.GetType(ownerTypeName);
            }

            // An owner type that cannot be resolved and a property that is not found end in the
            // same exception.
            if (ownerType == null || !TryGet(name, valueType, ownerType, out property))
            {
                throw new StylePropertyNotFoundException(string.Format("The property '{0} {1}.{2}' is not registered",
                                                                       valueType, ownerType, name));
            }

            return property;
        }

        internal void WriteTo(XElement root)
        {
            root.SetAtt("Name", Name);
            root.SetAtt("OwnerType", OwnerType.ToString());
            // The assembly short name lets Get resolve owner types that live outside this
            // assembly.
            root.SetAtt("OwnerAssembly", Assemblies.GetShortName(OwnerType.Assembly));
            root.SetAtt("ValueType", ValueType.ToString());
        }

        internal XElement GetXml()
        {
            // The class is sealed, so the element is always named StyleProperty.
            var xe = new XElement(GetType().Name);
            WriteTo(xe);
            return xe;
        }

        #endregion

    }
}
