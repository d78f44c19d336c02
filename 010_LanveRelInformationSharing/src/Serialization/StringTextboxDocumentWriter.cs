/*
 * Writes a string textbox widget document through the V2 widget writer, adding TrimWhiteSpaces to
 * the base attributes and writing no custom data.
 */
using System.Collections.Generic;
using System.Xml;
using LanveRel.InformationSharing.Documents.Widgets;
using Prism.Runtime.AES.Tools;

namespace LanveRel.InformationSharing.Serialization
{
    public class StringTextBoxDocumentWriter : WidgetDocumentV2Writer
    {
        public StringTextBoxDocumentWriter(string ssid, StringTextBoxDocument document) : base(ssid, document) { }

        public StringTextBoxDocument TextboxDocument { get { return objectToWrite as StringTextBoxDocument; } }


        protected override void GetAttributes(Dictionary<string, string> attributes)
        {
            base.GetAttributes(attributes);

            // Always written after the base attributes, so it replaces any TrimWhiteSpaces value
            // the base may have set.
            attributes["TrimWhiteSpaces"] = IobjectTools.GetStringValue(TextboxDocument.TrimWhiteSpaces);
        }


        /// <summary>
        /// Writes nothing, which matches the reader skipping custom nodes.
        /// </summary>
        protected override void SerializeCustomData(XmlTextWriter writer) { }
    }
}
