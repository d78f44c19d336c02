/*
 * Builds an object of a given type from an XML element.
 */
using System;
using System.Xml.Linq;

namespace Prism.Runtime.Base.ObjectModel
{
	public interface IXElementInstanciator
	{
		object CreateInstance(Type instanceType, XElement element);
	}
}
