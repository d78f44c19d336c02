/*
 * Holds one style property together with its value and round-trips the pair through XML. GetXml
 * writes the property reference onto the element through StyleProperty.WriteTo. It then writes the
 * value as a nested element when the property's value type implements IXmlAble, or as a Value
 * attribute otherwise, and LoadXml reads it back by the same rule. Create is the entry point for
 * reading: it resolves the property from the element first, then constructs the instance and calls
 * LoadXml, because LoadXml depends on Property already being set.
 */
using System;
using System.Linq;
using System.Xml.Linq;

using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Serialization;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSourceManager.DataFormatting
{
    public class AttachedStylePropertyValue : XmlAble
    {
        #region Constructors

        /// <summary>
        /// Property is required, while value may be null, in which case GetXml writes nothing for
        /// the value.
        /// </summary>
        public AttachedStylePropertyValue(StyleProperty property, object value = null)
        {
            PrismNullArgumentException.VerifyNotNull(property, "property");
            Property = property;
            _value = value;
        }

        #endregion
        #region Properties

        public StyleProperty Property
        {
            get;
            private set;
        }

        public object Value
        {
            get
            {
                return _value;
            }
            set
            {
                // Goes through UpdateOnChangeAndRaise so listeners see the change, whereas LoadXml
                // assigns _value directly and raises nothing.
                UpdateOnChangeAndRaise(ref _value, value, "Value");
            }
        }

        #endregion
        #region XmlAble

        public override XElement GetXml()
        {
            XElement root = base.GetXml();

            Property.WriteTo(root);
            if(Value != null)
            {
                if(Property.ValueSerializer != null)
                    throw new NotImplementedException("custom value serialization isn't currently supported");

                // The branch follows the property's declared ValueType, not the runtime value, so
                // a value stored under an IXmlAble type must itself implement IXmlAble or the cast
                // fails.
                if(typeof(IXmlAble).IsAssignableFrom(Property.ValueType))
                {
                    root.Add(((IXmlAble)Value).GetXml());
                }
                else
                {
                    // The attribute is written with the value's runtime type, while LoadXml reads
                    // it back with Property.ValueType.
                    root.SetAtt("Value", Value.GetType(), Value);
                }
            }

            return root;
        }

        public override void LoadXml(XElement root)
        {
            PrismNullArgumentException.VerifyNotNull(root, "root");

            if(root.Name.LocalName != typeof(AttachedStylePropertyValue).Name)
                throw DeserializationException.Generate(root.Name.LocalName, typeof(AttachedStylePropertyValue).Name);

            if(Property.ValueDeserializer != null)
                throw new NotImplementedException("custom value deserialization isn't currently supported");

            if(typeof(IXmlAble).IsAssignableFrom(Property.ValueType))
            {
                // Only the first child element is read; with no child here, or no Value attribute
                // below, _value keeps whatever it already held.
                XElement firstChild = root.Elements().FirstOrDefault();
                if(firstChild != null)
                {
                    _value = XmlAble.Create(firstChild, true);
                }
            }
            else
            {
                if(root.Attribute("Value") != null)
                    _value = root.GetAtt("Value", Property.ValueType);
            }
        }
        #endregion

        public static AttachedStylePropertyValue Create(XElement root)
        {
            PrismNullArgumentException.VerifyNotNull(root, "root");

            if(root.Name.LocalName != typeof(AttachedStylePropertyValue).Name)
                throw DeserializationException.Generate(root.Name.LocalName, typeof(AttachedStylePropertyValue).Name);

            StyleProperty property = StyleProperty.Get(root);
            AttachedStylePropertyValue ret = new AttachedStylePropertyValue(property);
            ret.LoadXml(root);
            return ret;
        }

        object _value;
    }
}
