using System.Collections.Generic;
using System.Xml;

namespace Prism.Runtime.Common.Serialization
{
    /// <summary>
    /// String-to-string map that commands serialize inside their data element as
    /// &lt;GD&gt;&lt;I K=".." V=".."/&gt;...&lt;/GD&gt;.
    /// </summary>
    public class GenericDictionary : Dictionary<string, string>
    {
        private const string _RootNode = "GD";
        private const string _ItemNode = "I";
        private const string _KeyAttribute = "K";
        private const string _ValueAttribute = "V";

        public GenericDictionary()
        {
        }

        /// <summary>
        /// Reads the pairs of the GD element the reader is on and leaves the reader on the node
        /// after that element's end.
        /// </summary>
        public GenericDictionary(XmlReader reader)
        {
            ReadItems(this, reader);
        }

        /// <summary>Writes the table as one element named after <paramref name="name"/>.</summary>
        public static void Serialize(IDictionary<string, string> table, string name, XmlWriter writer)
        {
            writer.WriteStartElement(XmlConvert.EncodeLocalName(name));
            WriteItems(table, writer);
            writer.WriteEndElement();
        }

        /// <summary>Fills the table from what Serialize wrote, the reader being at the document start.</summary>
        public static void Deserialize(IDictionary<string, string> table, string name, XmlReader reader)
        {
            ReadItems(table, reader);
        }

        private static void ReadItems(IDictionary<string, string> table, XmlReader reader)
        {
            reader.MoveToContent();
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.Read();
            while (reader.MoveToContent() == XmlNodeType.Element)
            {
                if (reader.Name == _ItemNode)
                    table[reader.GetAttribute(_KeyAttribute)] = reader.GetAttribute(_ValueAttribute);
                reader.Skip();
            }
            // Past </GD>.
            reader.Read();
        }

        public void Serialize(XmlWriter writer)
        {
            writer.WriteStartElement(_RootNode);
            WriteItems(this, writer);
            writer.WriteEndElement();
        }

        private static void WriteItems(IDictionary<string, string> table, XmlWriter writer)
        {
            foreach (KeyValuePair<string, string> pair in table)
            {
                writer.WriteStartElement(_ItemNode);
                writer.WriteAttributeString(_KeyAttribute, pair.Key);
                if (pair.Value != null)
                    writer.WriteAttributeString(_ValueAttribute, pair.Value);
                writer.WriteEndElement();
            }
        }
    }
}
