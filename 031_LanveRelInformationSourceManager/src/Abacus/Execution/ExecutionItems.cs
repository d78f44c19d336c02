using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Prism.Runtime.Base.ObjectModel;

namespace LanveRel.InformationSourceManager.Abacus.Execution
{
    /// <summary>
    /// Tree of <see cref="ExecutionItem"/> that is derived from a collection of <see cref="ExecutionItem"/>.
    /// </summary>
    /// <remarks>
    /// In <see cref="ChildExecutionItems"/>, whenever a <see cref="ExecutionItem"/> is added/removed to/from the collection the <see cref="ExecutionItem.Parent"/> property is updated accordingly.
    /// </remarks>
    public class ExecutionItems : BindableCollection<ExecutionItem>, IXmlAble
    {
        /// <summary>
        /// XML Serialization.
        /// </summary>
        /// <returns>XML element representing the current instance</returns>
        public XElement GetXml()
        {
            // The element is named after the runtime type, so a subclass writes a different
            // element name.
            IEnumerable<XElement> e = this.Select(item => item.GetXml());
            return new XElement(GetType().Name, e);
        }

        /// <summary>
        /// XML Derivation.
        /// </summary>
        /// <param name="root"><see cref="XElement"/> to derive from.</param>
        public void LoadXml(XElement root)
        {
            // Missing or null input leaves the collection untouched instead of clearing it.
            root = root.Get(this, true);
            if (root == null)
                return;
            if (!IsEmpty)
                Clear();
            // Each child element is turned into a concrete item by XmlAble.Create. Loading
            // replaces the current contents and does not merge with them.
            this.AddRange(root.Elements().Select(e => (ExecutionItem)XmlAble.Create(e, true)));
        }
    }
}
