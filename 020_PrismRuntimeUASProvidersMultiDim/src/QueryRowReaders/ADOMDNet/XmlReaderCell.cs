/*
 * Reads one cell at a time from an XML result on a forward-only XmlReader. It turns the cell's
 * typed text into a double, int, bool or string and keeps it with its ordinal. LoadFrom is called
 * again and again on the same reader. Each call skips ahead to the next Cell, consumes it through
 * its end tag and leaves the reader just past it, so the next call starts there; it returns null
 * once no Cell remains.
 */
using System;
using System.Xml;
using System.Globalization;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.QueryRowReaders.ADOMDNet
{
	/// <summary>
	/// Summary description for XmlReaderCell.
	/// </summary>
    internal class XmlReaderCell
    {
        private const string NODE_CELL = "Cell";
        private const string NODE_VALUE = "Value";

        private const string ATTR_ORDINAL = "CellOrdinal";
        private const string ATTR_VALUETYPE = "xsi:type";


        private object value;
        private int ordinal;

        public static XmlReaderCell LoadFrom(XmlReader reader)
        {
            // Skips every node before the next one named Cell; if the stream ends first, the name
            // test below fails and null is returned.
            while ( !reader.EOF && reader.Name != NODE_CELL )
            {
                reader.Read();
            }

            if ( reader.Name != NODE_CELL )
            {
                return null;
            }
            // A missing CellOrdinal attribute gives null, which Convert.ToInt32 turns into 0.
            int ordinal = Convert.ToInt32( reader.GetAttribute(ATTR_ORDINAL) );

            reader.ReadStartElement(NODE_CELL);

            // After ReadStartElement the reader sits on the cell's first child, so the type
            // attribute is read from that child, not from Cell.
            string valueType = reader.GetAttribute(ATTR_VALUETYPE);

            reader.Read();
            string valueString = reader.Value;
            object value = null;

            double doubleValue;
            // Double and float parse with invariant culture, so "1.5E3" gives 1500.0 on any
            // machine; a failed parse falls through to the string branch.
            if (valueType == "xsd:double" && Double.TryParse(valueString, NumberStyles.Float, CultureInfo.InvariantCulture, out doubleValue))
            {
                value = doubleValue;
            }
            else if ((valueType == "xsd:int" || valueType == "xsd:integer" || valueType == "xsd:unsignedInt" || valueType == "xsd:short" || valueType == "xsd:byte") && Int32.TryParse(valueString, out int intValue))
            {
                value = intValue;
            }
            else if (valueType == "xsd:float" && Double.TryParse(valueString, NumberStyles.Float, CultureInfo.InvariantCulture, out doubleValue))
            {
                value = doubleValue;
            }
            else if (valueType == "boolean")
            {
                value = Convert.ToBoolean(valueString);
            }
            else
            {
                value = valueString;
            }

            // These two reads step past the value text and its closing tag before the scan to the
            // closing Cell tag.
            reader.Read();
            reader.Read();


            try
            {
                while ( reader.Name != NODE_CELL || reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.Read();
                }
            }
            catch(XmlException e)
            {
                throw new System.InvalidProgramException("XML received from Analysis Services server is corrupt and failed internally.\nInternal Error: " + e.Message);
            }

            reader.ReadEndElement(); 

            return new XmlReaderCell(value, ordinal);
        }


        public XmlReaderCell(object value, int ordinal)
        {
            this.ordinal = ordinal;
            this.value = value;
        }

        public virtual object Value
        {
            get { return value; }
        }

        public int Ordinal { get { return ordinal; } }
    }
}
