/*
 * Reads a string textbox widget document from XML by extending the V2 widget reader. It adds the
 * TrimWhiteSpaces attribute to the base attributes. After the widget is deserialized, it swaps a
 * panel border colour for a white element frame colour in the widget theme. Custom XML nodes are
 * skipped.
 */
using System.Collections.Generic;
using System.Xml;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Documents.Widgets;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Base;
using System.Drawing;

namespace LanveRel.InformationSharing.Serialization
{
    public class StringTextboxDocumentReader : WidgetDocumentV2Reader
    {
        public StringTextboxDocumentReader(string ssid, IContext parent) : base(ssid, parent) { }
        public StringTextboxDocumentReader(string ssid, Environment env) : base(ssid, env) { }

        public StringTextBoxDocument TextboxDocument { get { return objectToRead as StringTextBoxDocument; } }



        /// <summary>
        /// The base attributes are applied first. The cast throws if doc is not a
        /// StringTextBoxDocument. If the attribute is missing, TrimWhiteSpaces keeps whatever value
        /// the document already has.
        /// </summary>
        protected override void SetAttributes(Dictionary<string, string> atts, IDocument doc)
        {
            base.SetAttributes(atts, doc);

            StringTextBoxDocument txtboxDoc = (StringTextBoxDocument)doc;

            if (atts.ContainsKey("TrimWhiteSpaces"))
            {
                txtboxDoc.TrimWhiteSpaces = IobjectTools.GetBoolValue(atts["TrimWhiteSpaces"]);
            }
        }

        protected override void DeserializeWidget(XmlTextReader reader)
        {
            base.DeserializeWidget(reader);

            // The theme is changed only when it defines PanelBorderColor. That entry is cleared by
            // assigning null, and ElementFrameColor is replaced with a white definition called
            // "Textbox background". A theme without PanelBorderColor is left untouched.
            ThemeColorDef thCol = Widget.Theme.TryGetColorDef(ThemeBodyColorDefs.PanelBorderColor);
            if (thCol != null)
            {
                Widget.Theme[ThemeBodyColorDefs.PanelBorderColor] = null;

                Widget.Theme[ThemeBodyColorDefs.ElementFrameColor] = new ThemeColorDef(Widget.Theme, "Textbox background",
                    (int)ThemeBodyColorDefs.ElementFrameColor, System.Drawing.Color.White);
            }
        }


        /// <summary>
        /// The empty override means any custom nodes in the XML are not read into the document.
        /// </summary>
        protected override void DeserializeCustomNodes(XmlTextReader reader, ElementDocument document) { }
    }
}
