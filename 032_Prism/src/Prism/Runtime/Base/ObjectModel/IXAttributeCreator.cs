/*
 * Turns an object instance into an XML attribute.
 */
using System.Xml.Linq;

namespace Prism.Runtime.Base.ObjectModel
{
	public interface IXAttributeCreator
	{
		XAttribute CreateAttribute(object instance);
	}
}
