/*
 * Builds an object of an expected type from an XML attribute.
 */
using System;
using System.Xml.Linq;

namespace Prism.Runtime.Base.ObjectModel
{
	public interface IXAttributeInstanciator
	{
		object CreateInstance(Type expectedType, XAttribute attribute);
	}
}
