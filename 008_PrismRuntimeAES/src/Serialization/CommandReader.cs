/*
 * Rebuilds one history command from a CMD element: its Name attribute picks a factory on the
 * document, its CID is copied onto the new command, and the command reads its own body before the
 * reader is moved past the closing tag.
 */
using System;
using System.Xml;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.History;

namespace Prism.Runtime.AES.Serialization
{
    /// <summary>
    /// Base class for reading a document's history.
    /// </summary>
    public class CommandReader
    {
        protected IContext _document;

        public CommandReader(IContext document)
        {
            // Every command is created through this document, so construction fails at once
            // without one.
            if (document == null) throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("document");
            _document = document;
        }

        /// <summary>
        /// Create a command from XML stream.
        /// </summary>
        /// <param name="reader"></param>
        public IDocCommand CreateCommand(XmlTextReader reader)
        {
            if (!(reader.Name.Equals("CMD"))) 
            { 
                throw Prism.Runtime.Base.Exceptions.DeserializationException.Generate(reader.Name, "CMD");
            }

            IDocCommand cmd = null;
            if (!reader.MoveToAttribute("Name"))
            {
                throw new Prism.Runtime.Base.Exceptions.DeserializationException("Cannot move to " + "Name");
            }

            string cmdName = reader.Value;

            if (!reader.MoveToAttribute("CID"))
            {
                throw new Prism.Runtime.Base.Exceptions.DeserializationException("Cannot move to " + "CID");
            }

            string cid = reader.Value;

            // Context commands win when a name is in both tables; an unknown name, or a result
            // that is not an IDocCommand, leaves cmd null.
            if (_document.ContextCommands.ContainsKey(cmdName))
            {
                cmd = _document.CreateContextCommand(cmdName) as IDocCommand;
            }
            else if (_document.Commands.ContainsKey(cmdName))
            {
                cmd = _document.CreateCommand(cmdName) as IDocCommand;
            }

            if (cmd == null)
            {

                throw new Prism.Runtime.Base.Exceptions.DeserializationException("Cannot deserialize " + cmdName + ", Command cant be constructed for " + _document.GetType());
            }

            cmd.CID = cid;
            // Steps off the start tag so Deserialize begins on the element's first child.
            reader.Read();
            cmd.Deserialize(reader);
            // Skips whatever Deserialize left unread up to the closing CMD tag, and the final Read
            // moves past it, leaving the reader on the next sibling for a caller that reads
            // commands in a loop.
            while (!(reader.Name.Equals("CMD") && reader.NodeType == XmlNodeType.EndElement))
            {
                reader.Read();
            }
            reader.Read();
            return cmd;
            
        }
    }
}
