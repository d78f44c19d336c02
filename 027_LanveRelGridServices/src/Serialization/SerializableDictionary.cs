/*
 * Keeps key/value pairs in a Dictionary and converts them to and from XML through
 * IXmlSerializable. WriteXml writes each pair as an item element holding a key and a value
 * element, each filled by an XmlSerializer for its type, wrapped in a dictionary element when
 * emitRootElement is set. ReadXml expects the reader on a wrapping element, either that dictionary
 * element or one the caller wrote, and reads its item children back into the dictionary.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace LanveRel.GridServices.Serialization
{
    /// <summary>
    /// Dictionary that writes itself to XML as &lt;item&gt;&lt;key/&gt;&lt;value/&gt;&lt;/item&gt; elements
    /// (Appearance.CustomRangeCaptions). Without a root element the caller writes the enclosing
    /// element and ReadXml is called with the reader on it.
    /// </summary>
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        private const string ROOT = "dictionary", ITEM = "item", KEY = "key", VALUE = "value";
        private readonly bool emitRootElement;

        /// <summary>
        /// The parameterless constructor writes the dictionary root element.
        /// </summary>
        public SerializableDictionary() : this(true) { }

        public SerializableDictionary(bool emitRootElement)
        {
            this.emitRootElement = emitRootElement;
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));
            reader.MoveToContent();
            // The empty flag must be read before Read moves off the element; an empty wrapper has
            // no end tag, so returning here skips the ReadEndElement below.
            bool wasEmpty = reader.IsEmptyElement;
            reader.Read();
            if (wasEmpty)
                return;
            reader.MoveToContent();
            // Checking for None stops the loop at the end of input.
            while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
            {
                reader.ReadStartElement(ITEM);
                reader.ReadStartElement(KEY);
                TKey key = (TKey)keySerializer.Deserialize(reader);
                reader.ReadEndElement();
                reader.ReadStartElement(VALUE);
                TValue value = (TValue)valueSerializer.Deserialize(reader);
                reader.ReadEndElement();
                reader.ReadEndElement();
                // The indexer is used, so a repeated key keeps its last value instead of throwing
                // as Add would.
                this[key] = value;
                reader.MoveToContent();
            }
            // This consumes the wrapping element's end tag.
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            // The empty prefix mapping stops XmlSerializer from adding xsi and xsd namespace
            // declarations to each key and value.
            ns.Add(string.Empty, string.Empty);
            if (emitRootElement)
                writer.WriteStartElement(ROOT);
            foreach (KeyValuePair<TKey, TValue> pair in this)
            {
                writer.WriteStartElement(ITEM);
                writer.WriteStartElement(KEY);
                keySerializer.Serialize(writer, pair.Key, ns);
                writer.WriteEndElement();
                writer.WriteStartElement(VALUE);
                valueSerializer.Serialize(writer, pair.Value, ns);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            if (emitRootElement)
                writer.WriteEndElement();
        }
    }
}
