/*
 * Builds an object from an XmlTextReader, plus any extra arguments passed.
 */
using System.Xml;
namespace Prism.Runtime.Common.Serialization
{
	public interface IReader
	{
		object CreateObject(XmlTextReader reader, params object[] parameters);
	}
}
