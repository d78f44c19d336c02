/*
 * Callback delegate that receives the root XML element being loaded.
 */
using System.Xml.Linq;

namespace Prism.Runtime.Base
{
	public delegate void LoadXmlHandler(XElement root);
}
