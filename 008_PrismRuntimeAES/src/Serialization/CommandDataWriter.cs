/*
 * Two XML writers for command data: one writes a two-column string table as DataItem elements, the
 * other writes a string dictionary as attributes of a single DataItem element.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Prism.Runtime.Common.Serialization;

namespace Prism.Runtime.AES.Serialization
{
    public class CommandDataWriter : AbstractWriter
    {
        public CommandDataWriter(String ssid, String[,] data)
            : base(ssid, data)
        {
            objectToWrite = data;
            StartElement = "Data";
        }

        protected override void serializeObject(XmlTextWriter xtw)
        {
            String[,] data = (String[,])objectToWrite;
            // Attributes must come before child elements, so count, the row count, is written
            // first; e.g. {{"int","5"},{"str","x"}} gives count="2" and two DataItem children.
            xtw.WriteAttributeString("count", data.GetLength(0).ToString());
            for (int i = 0; i < data.GetLength(0); ++i)
            {
                xtw.WriteStartElement("DataItem");
                // Only columns 0 and 1 are read, as the type and the serialized value; any further
                // columns are ignored.
                xtw.WriteAttributeString("type", data[i, 0]);

                AddSerializedXmlString(data[i, 1], xtw);

                xtw.WriteEndElement();
            }
        }
    }

    public class CommandCustomDataWriter : AbstractWriter
    {
        /// <summary>
        /// Assigned only while serializeObject runs.
        /// </summary>
        Dictionary<String, String> oList;

        public CommandCustomDataWriter(String ssid, Dictionary<String, String> data)
            : base(ssid, data)
        {
            objectToWrite = data;
            StartElement = "CommandData";
        }

        protected override void serializeObject(XmlTextWriter xtw)
        {
            oList = (Dictionary<String, String>)objectToWrite;
            // count is the number of entries, though only one DataItem follows; e.g.
            // {"a":"1","b":"2"} gives count="2" and a DataItem with a="1" b="2".
            xtw.WriteAttributeString("count", oList.Count.ToString());
            xtw.WriteStartElement("DataItem");
            foreach (String key in oList.Keys)
            {
                // Each key becomes an attribute name, so keys must be valid XML names.
                xtw.WriteAttributeString(key, oList[key]);
            }

            xtw.WriteEndElement();
        }
    }

}
