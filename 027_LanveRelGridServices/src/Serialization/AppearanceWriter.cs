/*
 * Writes an Appearance to XML in the layout AppearanceReader expects. The sections go out in this
 * order: modified row and column headers, tuple header sizes, modified fields, range formats
 * inside a Formatting element, the three row heights, the custom range captions if there are any,
 * and then the date format and culture. Helper writers produce their own XML strings, which
 * AddSerializedXmlString places inside the open element.
 */
using System.Xml;

using LanveRel.GridServices.Appearance;
using Prism.Runtime.Common.Serialization;

namespace LanveRel.GridServices.Serialization
{
    public class AppearanceWriter : AbstractWriter
    {
        public const string APPEARANCE_TAG = "Appearance";
        protected Appearance.Appearance appearance;

        public AppearanceWriter(Appearance.Appearance appearance) : base("SSID",appearance)
        {
            // The base writer wraps everything written by serializeObject in this start element.
            StartElement = AppearanceWriter.APPEARANCE_TAG;
            this.appearance = appearance;
        }

        protected override void serializeObject(XmlTextWriter xtw)
        {
            //modified headers
            xtw.WriteStartElement(AppearanceReader.MODIFIEDHEADERS_TAG);
            HeadersWriter hw1 = new HeadersWriter(appearance.ModifiedRowHeaders);
            xtw.WriteStartElement(AppearanceReader.ROWS_TAG);
            AddSerializedXmlString(hw1.Serialize(), xtw);
            xtw.WriteEndElement();
            
            HeadersWriter hw2 = new HeadersWriter(appearance.ModifiedColumnHeaders);
            xtw.WriteStartElement(AppearanceReader.COLUMS_TAG);
            AddSerializedXmlString(hw2.Serialize(), xtw);
            xtw.WriteEndElement();

            xtw.WriteEndElement();

            //serialize tuple header sizes for individual bounded members of a field
            //   e.g. CountryNames.USA member is bound to field Country and level Names
            TupleHeaderTableWriter thtw = new TupleHeaderTableWriter(this.appearance.ModifiedTupleSizes);
            xtw.WriteStartElement(TupleHeaderTableWriter.HEADERS_TAG);
            AddSerializedXmlString(thtw.Serialize(), xtw);
            xtw.WriteEndElement();

            //serialize modified fields
            FieldsWriter frw = new FieldsWriter(this.appearance.ModifiedFields);
            AddSerializedXmlString(frw.Serialize(), xtw);

            //serialize modifications
            xtw.WriteStartElement("Formatting");
            RangeFormatCollectionWriter rfcw = null;

            // The formats to write are taken from RestartCurrentRank. On reading,
            // DeserializeRangeFormats sets CurrentRank to the count read plus one.
            RangeFormatCollection rfc = appearance.RestartCurrentRank();
            rfcw = new RangeFormatCollectionWriter(rfc); 

            AddSerializedXmlString(rfcw.Serialize(), xtw);
            xtw.WriteEndElement();

            //serialize rows height
            xtw.WriteStartElement("GlobalRowsHeight");
            xtw.WriteAttributeString("height", appearance.GlobalRowHeight.ToString());
            xtw.WriteEndElement();

            //serialize VERTICAL_FIELDS_ROW_HEIGHT height
            xtw.WriteStartElement("VerticalFieldsRowHeight");
            xtw.WriteAttributeString("height", appearance.VerticalFieldsRowHeight.ToString());
            xtw.WriteEndElement();

            //serialize HORIZONTAL_FIELDS_ROW_HEIGHT height
            xtw.WriteStartElement("HorizontalFieldsRowHeight");
            xtw.WriteAttributeString("height", appearance.HorizontalFieldsRowHeight.ToString());
            xtw.WriteEndElement();

            // The element is left out when there are no captions, and the reader then leaves the
            // appearance's captions as they are.
            if (appearance.CustomRangeCaptions.Count > 0)
            {
                xtw.WriteStartElement("CustomRangeCaptions");
                appearance.CustomRangeCaptions.WriteXml(xtw);
                xtw.WriteEndElement();
            }
            //serializes Date format info.
            xtw.WriteStartElement("DateFormatInfo");
            this.appearance.DateFormatInfo.WriteXml(xtw, true);
            xtw.WriteEndElement();
            //serializes culture info.
            xtw.WriteStartElement("DateCultureInfo");
            // The culture is stored as its integer LCID, and AppearanceReader rebuilds it with new
            // CultureInfo(int).
            xtw.WriteAttributeString("cultureNumber", this.appearance.DateCultureInfo.LCID.ToString());
            xtw.WriteEndElement();
        }
    }
}
