/*
 * Turns an object instance into an XML element.
 */
using System.Xml.Linq;

namespace Prism.Runtime.Base.ObjectModel
{
	public interface IXElementCreator
	{
		XElement CreateElement(object instance);
	}
}
