/*
 * Writes the header parts of an element after the base required values: the ShowTitle flag as "1"
 * or "0", the header through ElementHeaderWriter with the same history setting, and then the
 * theme.
 */
using System;
using System.Xml;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.Common.Serialization;
namespace LanveRel.InformationSharing.Serialization
{
    public abstract class ElementWithHeaderDocumentWriter : ElementDocumentWriter
    {
        #region Constructor
        public ElementWithHeaderDocumentWriter(String ssid, ElementWithHeaderDocument document)
            : base(ssid, document, true) { }

        public ElementWithHeaderDocumentWriter(String ssid, ElementWithHeaderDocument document, bool shouldSerializeHistory)
            : base(ssid, document, shouldSerializeHistory) { }

        #endregion

        #region Protected Methods

        protected override void serializeRequiredValues(XmlTextWriter xtw)
        {
            base.serializeRequiredValues(xtw);
            ElementWithHeaderDocument doc = ObjectToWrite as ElementWithHeaderDocument;

            // The reader treats only the text "1" as true, so the flag is written in that form.
            xtw.WriteElementString("ShowTitle", (doc.ShowTitle) ? "1" : "0");

            (new ElementHeaderWriter(SSID, doc.Header, this.ShouldSerializeHistory)).Serialize(xtw);
            
            // The theme goes last because the reader looks for it after the header.
            doc.Theme.Serialize(xtw);
        }

        #endregion
    }
}
