/*
 * Turns the public properties of one object into children and attributes of an XElement, depending
 * on the serialization attributes each property carries. The constructor stores the object.
 * Serialize builds a root element and hands it to SerializeTo, which calls the static
 * SerializeProperties. That method routes each marked property to SaveAsAttribte or SaveAsElement.
 * Both save methods keep one creator instance per creator type in static caches, and every writer
 * shares these caches.
 */
#region Using Directives

using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Tools;

#endregion

namespace Prism.Runtime.Base.Serialization
{
	public class XElementWriter:XElementHandler
	{
		#region Constructor

		[MethodImpl(MethodImplOptions.NoInlining)]
		public XElementWriter(object instance)
		{
			instance.VerifyNotNull("instance");
			Instance = instance;			
		}

		#endregion


		#region Public Properties

		public object Instance { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
		#endregion

		#region Private Static Methods

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void SaveAsElement(object source, XElement root, PropertyInfo p, System.Type creatorType)
		{
			object obj = null;
			if (creatorType != null)
			{
				IXElementCreator creator = null;
				if (!_elementCreators.TryGetValue(creatorType, out creator))
				{
					creator = (IXElementCreator)System.Activator.CreateInstance(creatorType);
					_elementCreators[creatorType] = creator;

				}
				// The creator gets the raw property value, which may be null; if it returns null,
				// the check at the end of the method adds no element.
				obj = creator.CreateElement(p.GetValue(source, null));
			}
			else if (typeof(XElement).IsAssignableFrom(p.PropertyType))
			{
				obj = p.GetValue(source, null);
			}
			else if (typeof(IXmlAble).IsAssignableFrom(p.PropertyType))
			{
				IXmlAble xa = (IXmlAble)p.GetValue(source, null);
				if (xa != null)
					obj = xa.GetXml(); 
			}
			else if (typeof(System.Array).IsAssignableFrom(p.PropertyType))
			{
				System.Array arr = (System.Array)p.GetValue(source, null);
				if (arr != null)
				{
					System.Type elementType = arr.GetType().GetElementType();
					var arrXml = new XElement("Array");
					arrXml.SetAtt("count", arr.Length);
					arrXml.SetAtt("assembly", Assemblies.GetShortName(elementType.GetType().Assembly));
					arrXml.SetAtt("type", elementType.ToString());

					// Each array entry becomes an Item child whose Value attribute is written
					// using the array's element type rather than each entry's own runtime type.
					foreach (var o in arr)
					{
						var ele = new XElement("Item");
						ele.SetAtt("Value", elementType, o);
						arrXml.Add(ele);
					}
					obj = arrXml;
				}
			}
			else if (typeof(string).IsAssignableFrom(p.PropertyType))
			{
				// The string becomes the text content of the outer element that is built below.
				obj = p.GetValue(source, null);

			}
			else if (SerializationExtensions.IsSupportedAttributeValue(p.PropertyType))
			{
				// The property's name is used twice: once for this inner element and again for the
				// outer wrapper added below, so a value property Count yields <Count><Count
				// Value="..."/></Count>.
				var xe = new XElement(GetXmlElementName(source.GetType(), p));
				xe.SetAtt("Value", p.PropertyType, p.GetValue(source, null));
				obj = xe;

			}
			else
			{
				// Any other property type aborts the whole serialization, and no element is added
				// for this property.
				throw new System.NotImplementedException("unsupported type" + p.PropertyType.ToString());
			}


			// A null property value, a null IXmlAble, a null array or a null string leaves obj
			// null, so the property is simply left out of the output.
			if (obj != null)
				root.Add(new XElement(XElementHandler.GetXmlElementName(source.GetType(), p), obj));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void SaveAsAttribte(object source, XElement root, PropertyInfo p, System.Type creatorType)
		{
			if (creatorType != null)
			{
				IXAttributeCreator creator = null;
				if (!_attributesCreators.TryGetValue(creatorType, out creator))
				{
					creator = (IXAttributeCreator)System.Activator.CreateInstance(creatorType);
					_attributesCreators[creatorType] = creator;
				}
				root.Add(creator.CreateAttribute(p.GetValue(source, null)));
			}
			else
				root.SetAtt(XElementHandler.GetXmlAttributeName(p), p.PropertyType, p.GetValue(source, null));
		}
		#endregion

		#region Public Methods

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SerializeProperties(object source, XElement target)
		{
		
			foreach (var p in XElementHandler.GetProperties(source.GetType()))
			{
				// The checks run in a fixed order: custom attribute, custom element, XmlAttribute,
				// then XmlElement, so a property with several markers is written only once, by the
				// first match. Properties with none of these markers are skipped.
				if (p.Item2.ContainsKey((typeof(CustomXmlAttributeAttribute))))
				{
					SaveAsAttribte(source, target, p.Item1, ((CustomXmlAttributeAttribute)p.Item2[typeof(CustomXmlAttributeAttribute)]).AttributeCreatorType);

				}
				else if (p.Item2.ContainsKey((typeof(CustomXmlElementAttribute))))
				{
					SaveAsElement(source, target, p.Item1, ((CustomXmlElementAttribute)p.Item2[typeof(CustomXmlElementAttribute)]).ElementCreatorType);
				}
				else if (p.Item2.ContainsKey((typeof(System.Xml.Serialization.XmlAttributeAttribute))))
				{
					SaveAsAttribte(source, target, p.Item1, null);
				}
				else if (p.Item2.ContainsKey((typeof(System.Xml.Serialization.XmlElementAttribute))))
				{
					SaveAsElement(source, target, p.Item1, null);
				}
			}
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SerializeTo(XElement element)
		{
			element.VerifyNotNull("element");
			SerializeProperties(Instance, element);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public XElement Serialize(string rootName)
		{
			rootName.VerifyNotNull("rootName");
			var root = new XElement(SerializationExtensions.GetValidXName(rootName));
			SerializeTo(root);
			return root;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public XElement Serialize()
		{
			// The root element is named after the short type name, without its namespace, and
			// GetValidXName is applied to it in Serialize.
			return Serialize((Instance.GetType()).Name);
		}
		#endregion

		#region Private Fields		
		/// <summary>
		/// These dictionaries are keyed by creator type, so each creator is built once through
		/// Activator and then reused by every writer.
		/// </summary>
		private static Dictionary<System.Type, IXElementCreator> _elementCreators = new Dictionary<System.Type, IXElementCreator>();
		private static Dictionary<System.Type, IXAttributeCreator> _attributesCreators = new Dictionary<System.Type, IXAttributeCreator>();
		#endregion
	}
}
