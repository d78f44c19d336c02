using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.History;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common.Serialization;

namespace Prism.Runtime.AES.Serialization
{
	/// <summary>
	/// Base class for document serialization.
	/// </summary>
    public abstract class DocumentWriter : AbstractWriter    
    {
		/// <summary>
		/// Inner Xml element names.
		/// </summary>
		public const string _XmlInContext = "InContext";
		/// <summary>
		/// Inner Xml element names.
		/// </summary>
		public const string _XmlCurrCommandAtt = "CurrCMD";
		/// <summary>
		/// Inner Xml element names.
		/// </summary>
		public const string _XmlCommandCntAtt = "commandsCount";

        /// <summary>
        /// the serialized document.
        /// </summary>
        protected IDocument document;
		/// <summary>
		/// flag should serialize children.
		/// </summary>
		private bool oSerializeChildren = true;
		/// <summary>
		/// flag should serialize history.
		/// </summary>
		private bool oShouldSerializeHistory = true;

        /// <summary>
        /// Base document serialization constructor.
        /// </summary>
        /// <param name="ssid">Serialization session id</param>
        protected DocumentWriter(string ssid) : base(ssid) { }

		/// <summary>
		/// Document serializtion constructor.
		/// </summary>
		/// <param name="ssid">Serialization session id</param>
		/// <param name="document">current document for serialization</param>
		/// <param name="shouldSerializeHistory">true to include document's history</param>
        public DocumentWriter(string ssid, IDocument document, bool shouldSerializeHistory)
            : base(ssid, document)
        {
            this.document = document;
			this.oShouldSerializeHistory = shouldSerializeHistory;
			
		}

		/// <summary>
		/// returns document's serialization method
		/// </summary>
		public SerializationMethod SerializationMethod { get; set;}

        /// <summary>
        /// Returns the document's needed attributes.
        /// </summary>
        /// <param name="attributes">Dictionary to hold the document's attributes.</param>
        protected virtual void GetAttributes(Dictionary<string, string> attributes)
        {
            // Attribute names here must match those read back by DocumentReader.GetAttributes.
            attributes.Add("title", document.Title);
			attributes.Add("name", document.Name);
            attributes.Add("did", document.DID);            
            // Count records the number of direct children only.
            attributes.Add("count", document.Children.Count.ToString());
            attributes.Add("lm", document.LastModified.ToString());
            attributes.Add("assembly", Prism.Runtime.Base.Assemblies.GetShortName(document.GetType().Assembly));
            attributes.Add("type", document.GetType().ToString());
        }

        /// <summary>
        /// Writes document's attributes to the serialization stream
        /// </summary>
        /// <param name="xtw">the xml writer</param>
        protected virtual void serializeRequiredValues(XmlTextWriter xtw)
        {
            Dictionary<string, string> atts = new Dictionary<string, string>();
            GetAttributes(atts);
            foreach (KeyValuePair<string, string> kvp in atts)
            {
                xtw.WriteAttributeString(kvp.Key, kvp.Value);
            }
        }

		/// <summary>
		/// Serialize the history of the current document, if it to be included.
		/// on the serialization request.
		/// </summary>
		/// <param name="xtw">the xml writer</param>
		protected virtual void serializeHistory(XmlTextWriter xtw)
		{
			var doc = document as HistoryDocument;
			if (doc == null || !ShouldSerializeHistory)
			{
				return;
			}

			xtw.WriteStartElement("History");
            
			// Position and count are written before any command so the reader sees them on the
			// History element.
			xtw.WriteAttributeString(_XmlCurrCommandAtt, doc.CommandsHistory.CurrentItemPosition.ToString());
			// The count includes commands that do not support undo, even though those are not
			// written below.
			xtw.WriteAttributeString(_XmlCommandCntAtt, doc.CommandsHistory.Count.ToString());
            
			if (doc.CommandsHistory.FirstItem != null)
			{
                ILinkedNode node = doc.CommandsHistory.FirstItem, oldNode = null;

				// Stops at an empty node or a node whose Next is itself, which marks the end of
				// the list.
				while (node.IsEmpty == false && oldNode != node)
				{
					CommandHistoryItem cmdItem = (CommandHistoryItem)node;
					IDocCommand cmd = cmdItem.Value;

					// Only undoable commands are written; others cannot be replayed on load.
					if (cmd.SupportUndo)
					{
						cmd.Serialize(xtw);
					}

				   oldNode = node;           node = node.Next;

				}
			}
			xtw.WriteEndElement();
            
		}

		/// <summary>
		/// Serialize all the children of the current document
		/// </summary>
		/// <param name="collectionName">child collection name</param>
		/// <param name="xtw">the xml writer</param>
        protected virtual void serializeChildren(string collectionName, XmlTextWriter xtw)
        {
			if (!oSerializeChildren)
				return;

            xtw.WriteStartElement(collectionName);			
            for (int i = 0; i < document.Children.Count; i++)
            {
				// Each child writes itself with the same session id and history flag as its
				// parent.
				document.Children[i].Serialize(this.SSID, ShouldSerializeHistory, xtw); 
            }            
            xtw.WriteEndElement();
        }

		/// <summary>
		/// Returns / Sets the serialized object's children.
		/// </summary>
		public bool SerializeChildren
		{
			get{ return oSerializeChildren; }
			set{ oSerializeChildren = value; }
		}
		
        /// <summary>
        /// Returns / Sets the serialized object's history.
        /// </summary>
		public bool ShouldSerializeHistory
		{
			get{ return oShouldSerializeHistory; }
			set{ oShouldSerializeHistory = value; }
		}

    }
}
