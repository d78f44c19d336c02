/*
 * Holds a list of IntelliValue objects and moves it to and from an IntelliValues XML element, with
 * each value writing and reading its own child element. The reading constructor and Deserialize
 * leave the reader just past the list.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.ObjectModel;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.IntelliAppServices.Parameters
{
    public class IntelliValues : BindableCollection<IntelliValue>
    {

        public const string _XmlRoot = "IntelliValues";

        public IntelliValues(IEnumerable<IntelliValue> values) : this()
        {
            AddRange(values); 
        }

        public IntelliValues(IntelliValue v)
        {
            Add(v);
        }

        public IntelliValues()
        { }

        public IntelliValues(Environment env, string ssid, XmlTextReader reader) : this()
        {
            Deserialize(env, ssid, reader);
        }

        
        /// <summary>
        /// Writes the values in list order inside one IntelliValues element; an empty list writes
        /// an empty element.
        /// </summary>
        public void Serialize(string ssid, XmlTextWriter writer)
        {
            if (writer == null)
                throw Exceptions.NullReference("writer");

            writer.WriteStartElement(_XmlRoot);

            for (int i = 0; i < Count; i++)
            {
                this[i].Serialize(ssid, writer);
            }

            writer.WriteEndElement();
        }

        public void Deserialize(Environment env, string ssid, XmlTextReader reader)
        {
            PrismNullArgumentException.VerifyNotNull(env, "env");
            PrismNullArgumentException.VerifyNotNull(reader, "reader");

            DeserializationException.VerifyNode(reader, _XmlRoot);

            // An empty element has no children or end tag, so only the final read runs. Otherwise
            // values are read one at a time until the IntelliValues end tag, with each constructor
            // consuming its own element.
            if (!reader.IsEmptyElement)
            {
                reader.Read();
                while (!(reader.Name.Equals(_XmlRoot) && reader.NodeType == XmlNodeType.EndElement))
                    Add(new IntelliValue(env, ssid, reader));
            }

            reader.Read();
        }

    }
}
