/*
 * Writes a given object as XML through an XmlTextWriter.
 */
using System.Xml;
namespace Prism.Runtime.Common.Serialization
{
	public interface IWriter
	{
		void Write(object o, XmlTextWriter writer);
	}
}
