/*
 * A data-panel set item that also carries a hierarchy name, which it reads and writes through the
 * hierarchyName attribute after the base SetItem has handled its own attributes.
 */
using System.Collections.Generic;
using System.Xml;
using Prism.Libraries.QuestionComposition.Data.Sets;

namespace LanveRel.IntelliAppServices.Data.Panels.Items
{
    public class HierarchySetItem : SetItem
    {
        //---------------------------------------------------------------------
        private string _hierarchyName = string.Empty;
        //---------------------------------------------------------------------
        public HierarchySetItem(DataPanel host) : base(host) {}

        //---------------------------------------------------------------------
        public HierarchySetItem(DataPanel host, Set set) : base(host, set) {}

        //---------------------------------------------------------------------
        public string HierarchyName
        {
            get { return _hierarchyName; }

            set
            {
                // Null is stored as empty, so this setter never leaves the name null; no change
                // notification is raised on either path.
                if (value == null)
                    value = string.Empty;

                if (_hierarchyName == value)
                    return;

                _hierarchyName = value;
            }
        }

        //---------------------------------------------------------------------
        public override void Deserialize(XmlTextReader reader, Dictionary<string, string> attributes, string ssid)
        {
            base.Deserialize(reader, attributes, ssid);
            // The base reads its attributes first; the Dictionary indexer throws
            // KeyNotFoundException if hierarchyName is absent.
            _hierarchyName = attributes["hierarchyName"];
        }

        //---------------------------------------------------------------------
        public override void GetAttributes(Dictionary<string, string> attributes)
        {
            base.GetAttributes(attributes);
            // Add throws ArgumentException if the dictionary already holds hierarchyName.
            attributes.Add("hierarchyName", _hierarchyName);
        }
    }
}
