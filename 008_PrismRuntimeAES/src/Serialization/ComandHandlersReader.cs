/*
 * Reads CommandHandler elements from XML into a CommandHandlers object, collecting each element's
 * child markup as one string.
 */
using System.Xml;
using System.Text;
using System;
using Prism.Runtime.Common.Serialization;

namespace Prism.Runtime.AES.Serialization
{
    public class ComandHandlersReader : AbstractReader
    {
        public ComandHandlersReader(String ssid)
            : base(ssid, new CommandHandlers())
        {

        }

        public override void ReadElement(XmlTextReader reader)
        {
            CommandHandlers oList = (CommandHandlers)objectToRead;

            if (reader.Name.Equals("CommandHandler"))
            {
                StringBuilder hsb = new StringBuilder();
                // Moves past the start tag so the loop sees the children.
                reader.Read();
                while (reader.Name != "CommandHandler" && reader.NodeType != XmlNodeType.EndElement)
                {
                    // ReadOuterXml returns a child's full markup and advances past it; the loop
                    // stops at an end tag or at a node named CommandHandler.
                    hsb.Append(reader.ReadOuterXml());
                }

                oList.AddHandler = hsb.ToString();
            }
        }
    }
}
