/*
 * Reads an Appearance element back out of XML written by AppearanceWriter and applies each
 * recognised section to the Appearance passed to the constructor. ReadElement walks forward node
 * by node and hands each known start element to a Deserialize method. Some of these methods
 * consume their own section up to its end tag, sometimes through helper readers such as
 * HeadersReader, FieldsReader or RangeFormatCollectionReader. Others only read attributes of the
 * current node. Results go into the appearance through its AddDeserialized and AddExistingFormat
 * methods and its property setters, so the appearance must already exist when reading starts.
 */
using System;
using System.Xml;
using System.Collections;
using System.Runtime.Remoting.Messaging;

using LanveRel.GridServices.Appearance;
using Prism.Runtime.Common.Serialization;

namespace LanveRel.GridServices.Serialization
{
    public class AppearanceReader : AbstractReader
    {
        /// <summary>
        /// Element names shared with AppearanceWriter, which uses APPEARANCE_TAG,
        /// MODIFIEDHEADERS_TAG, ROWS_TAG and COLUMS_TAG from here; renaming one changes the file
        /// format on both sides.
        /// </summary>
        public const string APPEARANCE_TAG = "Appearance";
        public const string ROWS_TAG = "Rows";
        public const string COLUMS_TAG = "Columns";
        public const string MODIFIEDHEADERS_TAG = "ModifiedHeaders";
        public const string TUPLEHEADERS_TAG = "TupleHeaders";
        public const string FIELDS_TAG = "Fields";
        public const string RANGEFORMATS_TAG = "RangeFormats";
        public const string ROWS_HEIGHT_TAG = "GlobalRowsHeight";
        public const string VERTICAL_FIELDS_ROW_HEIGHT = "VerticalFieldsRowHeight";
        public const string HORIZONTAL_FIELDS_ROW_HEIGHT = "HorizontalFieldsRowHeight";
        public const string CUSTOM_RANGE_CAPTIONS = "CustomRangeCaptions";
        public const string DATEFORMATINFO = "DateFormatInfo";
        public const string DATECULTUREINFO = "DateCultureInfo";

        private ArrayList rowHeaders;
        private ArrayList columnHeaders;
        private Appearance.Appearance appearance;
           
        /// <summary>
        /// The appearance is handed to the base reader and also kept here, because every
        /// Deserialize method writes its results into it.
        /// </summary>
        public AppearanceReader(Appearance.Appearance appearance) : base("SSID",appearance)
        {
            this.appearance = appearance;
        }

        public ArrayList RowHeaders
        {
            get{return rowHeaders;}
        }

        public ArrayList ColumnHeaders
        {
            get{return columnHeaders;}
        }

        /// <summary>
        /// Reads until the Appearance end tag. Any element that is not listed below is passed over
        /// by the next Read, so the order of sections in the file does not matter. The sub-readers
        /// move the reader forward, so after each call the loop carries on from wherever that
        /// section ended.
        /// </summary>
        public override void ReadElement(XmlTextReader reader)
        {

            while(reader.Read())
            {
                if(reader.Name.Equals(AppearanceReader.APPEARANCE_TAG) && reader.NodeType == XmlNodeType.EndElement)
                {
                    return;
                }

                if(reader.Name.Equals(AppearanceReader.MODIFIEDHEADERS_TAG) && reader.NodeType == XmlNodeType.Element)
                {
                    DeserializeModifiedHeaders(reader);
                }

                else if(reader.Name.Equals(AppearanceReader.FIELDS_TAG) && reader.NodeType == XmlNodeType.Element)
                {
                    DeserializeModifiedFields(reader);
                }

                else if(reader.Name.Equals(AppearanceReader.RANGEFORMATS_TAG) && reader.NodeType == XmlNodeType.Element)
                {
                    DeserializeRangeFormats(reader);
                }

                else if (reader.Name.Equals(AppearanceReader.TUPLEHEADERS_TAG) && reader.NodeType == XmlNodeType.Element)
                {
                    DeserializeTupleSizeHeaders(reader);
                }

                else if(reader.Name.Equals(AppearanceReader.ROWS_HEIGHT_TAG) && reader.NodeType == XmlNodeType.Element)
                {
                    // One method serves all three height elements; the tag passed in selects which
                    // appearance property receives the value.
                    DeserializeRowsHeight(reader, AppearanceReader.ROWS_HEIGHT_TAG);
                }
                else if (reader.Name.Equals(AppearanceReader.VERTICAL_FIELDS_ROW_HEIGHT) && reader.NodeType == XmlNodeType.Element)
                {
                    DeserializeRowsHeight(reader, AppearanceReader.VERTICAL_FIELDS_ROW_HEIGHT);
                }
                else if (reader.Name.Equals(AppearanceReader.HORIZONTAL_FIELDS_ROW_HEIGHT) && reader.NodeType == XmlNodeType.Element)
                {
                    DeserializeRowsHeight(reader, AppearanceReader.HORIZONTAL_FIELDS_ROW_HEIGHT);
                }
                else if (reader.Name.Equals(AppearanceReader.CUSTOM_RANGE_CAPTIONS) && reader.NodeType == XmlNodeType.Element)
                {
                    DeserializeCustomRangeCaptions(reader, AppearanceReader.CUSTOM_RANGE_CAPTIONS);
                }
                else if (reader.Name.Equals(AppearanceReader.DATEFORMATINFO) && reader.NodeType == XmlNodeType.Element)
                {
                    DeserializeDateFormatInfo(reader);
                }
                else if (reader.Name.Equals(AppearanceReader.DATECULTUREINFO) && reader.NodeType == XmlNodeType.Element)
                {
                    DeserializeDateCultureInfo(reader);
                }
            }
        }

        /// <summary>
        /// The whole section is parsed by the captions collection's own ReadXml; the tag argument
        /// is not used.
        /// </summary>
        private void DeserializeCustomRangeCaptions(XmlTextReader reader, string p)
        {
            this.appearance.CustomRangeCaptions.ReadXml(reader);
        }

        /// <summary>
        /// Each parsed format is added to the appearance in file order. The next rank is then set
        /// one past the number read: with three formats, CurrentRank becomes 4 and
        /// CurrentGeneration becomes 1.
        /// </summary>
        public void DeserializeRangeFormats(XmlTextReader reader)
        {
            RangeFormatCollectionReader formatsReader = new RangeFormatCollectionReader();
            formatsReader.ReadElement(reader);

            IRangeFormat crf = null;
            for(int i=0; i < formatsReader.Items.Count; i++)
            {
                crf = formatsReader.Items[i] as IRangeFormat;
                this.appearance.AddExistingFormat(crf, false);
            }
            this.appearance.CurrentRank = formatsReader.Items.Count + 1;
            this.appearance.CurrentGeneration = 1;
        }

        public void DeserializeModifiedFields(XmlTextReader reader)
        {
            FieldsReader frder = new FieldsReader();
            frder.ReadElement(reader);
            this.appearance.AddDeserializedFields(frder.Fields);
        }

        /// <summary>
        /// Reads forward until the TupleHeaders end tag. If a TupleHeaders start element is met in
        /// that span, a TupleHeaderTableReader parses it. If none is met, headers stays null and
        /// null is passed to the appearance.
        /// </summary>
        public void DeserializeTupleSizeHeaders(XmlTextReader reader)
        {
            Hashtable headers = null;
            TupleHeaderTableReader thtr = null;
            while (reader.Read())
            {
                if (reader.Name.Equals(AppearanceReader.TUPLEHEADERS_TAG) && reader.NodeType == XmlNodeType.Element)
                {
                    thtr = new TupleHeaderTableReader();
                    thtr.ReadElement(reader);
                    headers = thtr.Headers;
                }

                if (reader.Name.Equals(AppearanceReader.TUPLEHEADERS_TAG) && reader.NodeType == XmlNodeType.EndElement)
                {
                    break;
                }
            }

            this.appearance.AddDeserializedTupleSizes(headers);
        }

        /// <summary>
        /// Only acts when the reader is on a start element with the given name. The value comes
        /// from the height attribute, and int.Parse throws if that attribute is not an integer.
        /// </summary>
        public void DeserializeRowsHeight(XmlTextReader reader, string TAG_TYPE)
        {

            if (reader.Name.Equals(TAG_TYPE) && reader.NodeType == XmlNodeType.Element)
            {
                reader.MoveToAttribute("height");
                if (TAG_TYPE.Equals(ROWS_HEIGHT_TAG))
                {
                    this.appearance.GlobalRowHeight = int.Parse(reader.Value);
                }
                else if (TAG_TYPE.Equals(VERTICAL_FIELDS_ROW_HEIGHT))
                {
                    this.appearance.VerticalFieldsRowHeight = int.Parse(reader.Value);
                }
                else if (TAG_TYPE.Equals(HORIZONTAL_FIELDS_ROW_HEIGHT))
                {
                    this.appearance.HorizontalFieldsRowHeight = int.Parse(reader.Value);
                }
            }
        }
        /// <summary>
        /// Deserialize the DateFormatInfo.
        /// </summary>
        public void DeserializeDateFormatInfo(XmlTextReader reader)
        {
            Prism.Runtime.Common.DateTime.DateFormatInfo dateFormatInfo = new Prism.Runtime.Common.DateTime.DateFormatInfo();
            dateFormatInfo.ReadXml(reader, true);
            this.appearance.DateFormatInfo = dateFormatInfo;
        }
        /// <summary>
        /// Deserialize the DateCultureInfo.
        /// </summary>
        public void DeserializeDateCultureInfo(XmlTextReader reader)
        {
            // On an empty element there is nothing to read, so the appearance keeps its current
            // culture.
            bool isempty = reader.IsEmptyElement;
            if (isempty)
                return;

            // Moves to the next node and reads its cultureNumber attribute.
            reader.Read();
            string valCultureNumber = reader.GetAttribute("cultureNumber");
            int iCultureNumber = -1;
            // TryParse writes 0 into the out value when the attribute is missing or not a number,
            // which replaces the -1 it started with. A result of 0 then leaves the culture
            // unchanged.
            int.TryParse(valCultureNumber, out iCultureNumber);
            if (iCultureNumber != 0)
            {
                // The number is read as an LCID, the same value AppearanceWriter writes from
                // DateCultureInfo.LCID.
                System.Globalization.CultureInfo clCulture = new System.Globalization.CultureInfo(iCultureNumber);
                this.appearance.DateCultureInfo = clCulture;
            }
        }

        /// <summary>
        /// Reads until the ModifiedHeaders end tag, parsing the Rows and Columns sections each with
        /// a new HeadersReader. A section that is absent leaves its list null when the lists are
        /// passed to the appearance.
        /// </summary>
        public void DeserializeModifiedHeaders(XmlTextReader reader)
        {
            ArrayList rheaders = null;
            ArrayList cheaders = null;
            HeadersReader hrr = null;

            while(reader.Read())
            {
                if(reader.Name.Equals(AppearanceReader.ROWS_TAG) && reader.NodeType ==XmlNodeType.Element)
                {
                    hrr = new HeadersReader();
                    hrr.ReadElement(reader);
                    rheaders = hrr.Headers;
                }

                if(reader.Name.Equals(AppearanceReader.COLUMS_TAG) && reader.NodeType ==XmlNodeType.Element)
                {
                    hrr = new HeadersReader();
                    hrr.ReadElement(reader);
                    cheaders = hrr.Headers;
                }

                if(reader.Name.Equals(AppearanceReader.MODIFIEDHEADERS_TAG) && reader.NodeType == XmlNodeType.EndElement)
                {
                    break;
                }
            }

            this.appearance.AddDeserializedHeaders(rheaders, cheaders);
        }
    }
}
