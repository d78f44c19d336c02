/*
 * Persists settings of bindable objects in one XML document that has a Settings root and one child
 * node per object type. Attach finds the readable and writable properties marked with XmlAttribute
 * or XmlElement, fills them from the stored node and then listens for changes. Each change to such
 * a property serializes the whole object into the document again and, when IsAutoSaving is set,
 * writes the document out. The document is loaded on first use from the Settings_Misc resource and
 * written only by Save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using System.Xml.Serialization;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Serialization;

namespace Prism.Runtime.Base
{
    public static class SettingsService
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        static SettingsService()
        {
            _registeredProperties = new Dictionary<Type, Dictionary<string, PropertyInfo>>();
        }
        private const string Root = "Settings";
        private const string ResourceName = "Settings_Misc";
        /// <summary>
        /// A per-type cache filled by TryMapProperties. Empty dictionaries are cached too, so a
        /// type without marked properties is scanned only once.
        /// </summary>
        private static Dictionary<Type, Dictionary<string, PropertyInfo>> _registeredProperties;
        private static XDocument _root;
        public static bool IsAutoSaving { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetValues(object o)
        {
            if (_root == null)
            {
                Load();
            }
            // The node is looked up by the type's short name, so types with the same name in
            // different namespaces read the same node.
            var valuesNode = _root.Element(Root).Element(o.GetType().Name);
            if (valuesNode == null)
            {
                // With no stored node, the object keeps its current values.
                return;
            }
            var serializer = new XElementReader(o.GetType());
            serializer.DeserializeTo(valuesNode, o);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void GetValues(object o)
        {
            if (_root == null)
            {
                Load();
            }
            var root = _root.Element(Root);
            var valuesNode = new XElementWriter(o).Serialize();
            // Replacing an existing node in place keeps its position among its siblings. Only a
            // node seen for the first time is appended at the end.
            var existingValues = root.Element(valuesNode.Name);
            // maintain node ordering
            if (existingValues != null)
            {
                existingValues.ReplaceWith(valuesNode);
                return;
            }
            root.Add(valuesNode);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void HandleInstancePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The indexer relies on Attach having mapped the sender's type before subscribing.
            // Changes to unmarked properties are ignored.
            if (!_registeredProperties[sender.GetType()].ContainsKey(e.PropertyName))
            {
                return;
            }
            GetValues(sender);
            if (IsAutoSaving)
            {
                Save();
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, PropertyInfo> TryMapProperties(INotifyPropertyChanged o)
        {
            var type = o.GetType();
            Dictionary<string, PropertyInfo> props;
            if (!_registeredProperties.TryGetValue(type, out props))
            {
                // Only public properties with both a getter and a setter qualify. Subclasses such
                // as CustomXmlAttributeAttribute also match, since the lookup is by the base
                // attribute type.
                props = type.GetProperties()
                .Where(p => p.CanRead && p.CanWrite &&
                (
                p.GetCustomAttributes(typeof (XmlAttributeAttribute), true).OfType<XmlAttributeAttribute>().FirstOrDefault() != null ||
                p.GetCustomAttributes(typeof (XmlElementAttribute), true).OfType<XmlElementAttribute>().FirstOrDefault() != null))
                .ToDictionary(p => p.Name);
                _registeredProperties[type] = props;
            }
            return props;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Dettach(BindableObject o)
        {
            PrismNullArgumentException.VerifyNotNull(o, "o");
            // Stops write-back for o. Values already copied into the document stay there.
            o.PropertyChanged -= HandleInstancePropertyChanged;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Attach(BindableObject o)
        {
            PrismNullArgumentException.VerifyNotNull(o, "o");
            // Types with no marked properties are neither loaded nor subscribed.
            if (TryMapProperties(o).Count == 0)
            {
                return;
            }
            // Values are applied before subscribing, so the setters that run during loading do not
            // trigger write-back.
            SetValues(o);
            o.PropertyChanged += HandleInstancePropertyChanged;
        }
       [MethodImpl(MethodImplOptions.NoInlining)]
       public static void Save()
       {
           // No document has been loaded or changed yet, so there is nothing to write.
           if (_root == null)
           {
               return;
           }
           ResourcesService.WriteDocument(ResourceName,_root);
       }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Load()
        {
            // Replaces any document already in memory, discarding unsaved changes. A missing
            // resource starts with an empty Settings root.
            _root = ResourcesService.ReadDocument(ResourceName);
            if (_root == null)
            {
                _root = new XDocument(new XElement(Root));
            }
        }
    }
}
