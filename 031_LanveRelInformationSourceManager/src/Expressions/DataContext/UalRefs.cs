/*
 * Serialises a list of references as a "UalRefs" element with one child per reference, created
 * from each reference's own GetXml. Loading recreates each child and appends it without clearing
 * the list first.
 */
using Prism.Runtime.Base.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace LanveRel.InformationSourceManager.Expressions.DataContext
{
    public class UalRefs : List<UalRefBase>, IXmlAble
    {
        private const string XML_REFS_ROOT = "UalRefs";

        public XElement GetXml()
        {
            XElement root = new XElement(XML_REFS_ROOT);
            XmlAble.AddXmlAbleAttributes(root, this);
            ForEach(r => root.Add(r.GetXml()));
            return root;
        }
        public void LoadXml(XElement root)
        {
            // A child that does not create a UalRefBase is added as a null entry rather than
            // skipped.
            root.Elements().ToList().ForEach(e => Add(XmlAble.Create(e, true) as UalRefBase));
        }
    }
}
