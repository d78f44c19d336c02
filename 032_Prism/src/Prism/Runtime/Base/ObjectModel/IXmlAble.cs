/*
 * Serialization pair: GetXml produces an element, and LoadXml reads one back.
 */
using System.Xml.Linq;

namespace Prism.Runtime.Base.ObjectModel
{
	public interface IXmlAble
	{
		XElement GetXml();

		void LoadXml(XElement root);
	}
}
