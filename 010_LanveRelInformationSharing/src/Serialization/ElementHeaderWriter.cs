/*
 * Writes a WidgetHeaderDocument as a WidgetHeader element, which is the name the matching reader
 * checks for. The two-argument constructor always enables history.
 */
using LanveRel.InformationSharing.Documents;

namespace LanveRel.InformationSharing.Serialization
{
    public class ElementHeaderWriter:Prism.Runtime.AES.Serialization.DocumentWriter
    {
        public ElementHeaderWriter(string ssid,WidgetHeaderDocument document) : base(ssid, document, true)
        {
            this.StartElement = "WidgetHeader";
        }
        public ElementHeaderWriter(string ssid,WidgetHeaderDocument document, bool shouldSerializeHistory)
            : base(ssid, document, shouldSerializeHistory)
        {
            this.StartElement = "WidgetHeader";
        }

        #region Abstract methods implementation

        protected override void serializeObject(System.Xml.XmlTextWriter xtw)
        {
            this.serializeRequiredValues(xtw);

		    // History follows the required values, which is the order in which the reader reads
		    // them back.
		    if (this.ShouldSerializeHistory)
		    {
			    this.serializeHistory(xtw);
		    }
        }

        #endregion
    }
}
