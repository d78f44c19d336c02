using System.Linq;
using System.Xml.Linq;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSourceManager.Abacus.Model
{
	/// <summary>
	/// Represents a collection of Plugin references.
	/// </summary>
	public class PluginPartRefs: BindableCollection<PluginPartRef>, IXmlAble
	{
		/// <summary>
		/// Converts to an xml element.
		/// </summary>
		/// <returns></returns>
		public XElement GetXml()
		{
			// The element is named after the runtime type, so a subclass writes a different root
			// name.
			var rt = new XElement(GetType().Name);
			for (int i = 0; i < Count; i++)
			{
				rt.Add(this[i].GetXml());
			}
			return rt;
		}
		/// <summary>
		/// Loads the <see cref="PluginPartRef"/> items from an xml element.
		/// </summary>
		/// <param name="root">The xml element.</param>
		public void LoadXml(XElement root)
		{
			PrismNullArgumentException.VerifyNotNull(root, "root");
			// Existing items are dropped first, so loading replaces the collection instead of
			// adding to it.
			if (!IsEmpty)
			{
				Clear();
			}
			root = root.Get(this, false);
			foreach (var item in root.Elements())
			{
				// Every child element is read as a PluginPartRef, whatever its name.
				Add(new PluginPartRef(item));
			}
		}
	}
}
