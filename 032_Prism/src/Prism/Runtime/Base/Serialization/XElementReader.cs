/*
 * Fills an object's properties from an XElement by reflecting over the cached property list. For
 * each property, the first marker attribute found chooses between reading an XML attribute and
 * reading a child element. A custom instanciator type can take over the conversion. Each
 * instanciator is created once per reader and then reused. Deserialize builds a fresh InstanceType
 * and hands it to DeserializeTo, which checks the instance's type and drives the loading.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;

namespace Prism.Runtime.Base.Serialization
{
    public class XElementReader : XElementHandler
    {
        /// <summary>
        /// Per-reader caches keyed by instanciator type, so later calls reuse the same instanciator
        /// object. Plain Dictionary, not shared between readers.
        /// </summary>
        Dictionary<Type, IXElementInstanciator> _elementInstanciators;
        Dictionary<Type, IXAttributeInstanciator> _attributesInstanciators;

        #region Constructors

        [MethodImpl(MethodImplOptions.NoInlining)]
        public XElementReader(Type instanceType)
        {
            _elementInstanciators = new Dictionary<Type, IXElementInstanciator>();
            _attributesInstanciators = new Dictionary<Type, IXAttributeInstanciator>();

            PrismNullArgumentException.VerifyNotNull(instanceType, "instance");

            InstanceType = instanceType;
        }

        #endregion


        #region Loading

        [MethodImpl(MethodImplOptions.NoInlining)]
        void LoadAttribute(object instance, XElement root, PropertyInfo p, Type instanciatorType)
        {
            string attributeName = GetXmlAttributeName(p);

            var xAttribute = root.Attribute(attributeName);
            // A missing XML attribute leaves the property as it was, usually the constructor's
            // default.
            if (xAttribute == null)
            {
                return;
            }

            object value = null;

            if (instanciatorType != null)
            {
                IXAttributeInstanciator instanciator = null;
                if (!_attributesInstanciators.TryGetValue(instanciatorType, out instanciator))
                {
                    instanciator = (IXAttributeInstanciator) Activator.CreateInstance(instanciatorType);
                    _attributesInstanciators[instanciatorType] = instanciator;
                }

                // The instanciator receives the declared property type and the raw XAttribute, and
                // does the whole conversion itself.
                value = instanciator.CreateInstance(p.PropertyType, xAttribute);
            }
            else
            {
                value = root.GetAtt(xAttribute.Name.LocalName, p.PropertyType);
            }

            // A null conversion result leaves the property unchanged, unlike LoadElement, which
            // assigns even null.
            if (value != null)
            {
                p.SetValue(instance, value, null);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void LoadElement(object instance, XElement root, PropertyInfo p, Type instanciatorType)
        {
            var xEl2 = root.Element(GetXmlElementName(instance.GetType(), p));
            // Both a missing element and a self-closing one such as <X/> keep the current property
            // value.
            if (xEl2 == null || xEl2.IsEmpty)
            {
                return;
            }

            object value = null;

            // Without an instanciator, the first matching branch wins, in this order: XElement,
            // string, IXmlAble, array, then simple value. A custom instanciator is used only when
            // one is given.
            if (instanciatorType == null && typeof(XElement).IsAssignableFrom(p.PropertyType))
            {
                // The first child element is taken; with no child, null is assigned.
                value = xEl2.Elements().FirstOrDefault();
            }

            else if (instanciatorType == null && typeof(string).IsAssignableFrom(p.PropertyType))
            {
                value = xEl2.Value;
            }

            else if (instanciatorType == null && typeof(IXmlAble).IsAssignableFrom(p.PropertyType))
            {
                // First() throws InvalidOperationException when the element has text but no child
                // element.
                value = XmlAble.Create(xEl2.Elements().First(), string.Empty);
            }

            else if (instanciatorType == null && typeof(Array).IsAssignableFrom(p.PropertyType))
            {
                // An array needs a wrapper child whose children each carry a Value attribute. For
                // example, <Wrapper><Item Value="1"/><Item Value="2"/></Wrapper> inside the
                // property element gives new int[] { 1, 2 } for an int[] property. Without the
                // wrapper, null is assigned.
                XElement xEl2_1 = xEl2.Elements().FirstOrDefault();
                if (xEl2_1 != null)
                {
                    var elementType = p.PropertyType.GetElementType();
                    ArrayList list = new ArrayList();
                    foreach (var element in xEl2_1.Elements())
                    {
                        list.Add(element.GetAtt("Value", elementType));
                    }

                    // ArrayList.ToArray(elementType) builds a typed array, so every item must be
                    // compatible with elementType.
                    value = list.ToArray(elementType);
                }
            }

            else if (instanciatorType == null && SerializationExtensions.IsSupportedAttributeValue(p.PropertyType))
            {
                // The child name, like the outer element name, uses the runtime type of the
                // instance.
                var xElChild = xEl2.Element(GetXmlElementName(instance.GetType(), p));
                if (xElChild != null)
                {
                    // If the inner child is missing, value stays null and the property is set to
                    // null.
                    value = xElChild.GetAtt("Value", p.PropertyType);
                }
            }

            // instanciator
            else if (instanciatorType != null)
            {
                IXElementInstanciator instanciator = null;
                if (!_elementInstanciators.TryGetValue(instanciatorType, out instanciator))
                {
                    instanciator = (IXElementInstanciator) Activator.CreateInstance(instanciatorType);
                    _elementInstanciators[instanciatorType] = instanciator;
                }

                // Only the first child element is passed on, and a missing child makes First()
                // throw.
                value = instanciator.CreateInstance(p.PropertyType, xEl2.Elements().First());
            }

            // The assignment also happens when value is null, including when no branch matched.
            p.SetValue(instance, value, null);
        }

        #endregion

        #region Properties

        public Type InstanceType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        #endregion

        #region Deserialization

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeserializeTo(XElement element, object instance)
        {
            PrismNullArgumentException.VerifyNotNull(element, "element");
            PrismNullArgumentException.VerifyNotNull(instance, "instance");

            // IsInstanceOfType accepts subclasses, so properties are read from the runtime type,
            // which can add properties beyond InstanceType.
            if (!InstanceType.IsInstanceOfType(instance))
            {
                throw new TypeErrorException("unexpected instance type");
            }

            foreach (var xml in GetProperties(instance.GetType()))
            {
                // If a property has several markers, the custom attribute wins over the custom
                // element, then XmlAttribute, then XmlElement. A property with none of them is
                // skipped.
                if (xml.Item2.ContainsKey(typeof(CustomXmlAttributeAttribute)))
                {
                    var xa = (CustomXmlAttributeAttribute) xml.Item2[typeof(CustomXmlAttributeAttribute)];
                    LoadAttribute(instance, element, xml.Item1, xa.InstanciatorType);
                }

                else if (xml.Item2.ContainsKey(typeof(CustomXmlElementAttribute)))
                {
                    var xa = (CustomXmlElementAttribute) xml.Item2[typeof(CustomXmlElementAttribute)];
                    LoadElement(instance, element, xml.Item1, xa.InstanciatorType);
                }

                else if (xml.Item2.ContainsKey(typeof(System.Xml.Serialization.XmlAttributeAttribute)))
                {
                    LoadAttribute(instance, element, xml.Item1, null);
                }

                else if (xml.Item2.ContainsKey(typeof(System.Xml.Serialization.XmlElementAttribute)))
                {
                    LoadElement(instance, element, xml.Item1, null);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Deserialize(XElement element)
        {
            // Activator.CreateInstance needs a public parameterless constructor on InstanceType.
            object instance = Activator.CreateInstance(InstanceType);
            DeserializeTo(element, instance);
            return instance;
        }

        #endregion
    }
}
