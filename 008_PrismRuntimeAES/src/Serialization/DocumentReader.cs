using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.History;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Serialization;

namespace Prism.Runtime.AES.Serialization
{
	/// <summary>
	/// Any document deserializer shuold inherit this class.
	/// </summary>
    public abstract class DocumentReader:AbstractReader
    {
        /// <summary>
        /// the internal deserialization table.
        /// </summary>
        protected System.Collections.Hashtable values = new System.Collections.Hashtable();
        /// <summary>
        /// original did.
        /// </summary>
        protected string _originDid;
        /// <summary>
        /// should create new did during deserialization.
        /// </summary>
        private bool _createNewDid = false;
        /// <summary>
        /// active environment.
        /// </summary>
        protected Environment environment;
        /// <summary>
        /// the parent document.
        /// </summary>
        protected IContext parentDocument;
        /// <summary>
        /// the in deserialization document.
        /// </summary>
        protected IDocument newDocument;
        /// <summary>
        /// should deserialize children.
        /// </summary>
        private bool oDeserializeChildren = true;
        /// <summary>
        /// should deserialize history.
        /// </summary>
        private bool oShouldDeserializeHistory = false;
        /// <summary>
        /// documnet attributes during deserialization.
        /// </summary>
        protected Dictionary<string, string> _atts;

		/// <summary>
		/// Deserializer constructor.
		/// </summary>
		/// <param name="ssid">Serialization session id</param>
		/// <param name="environment">deserialization document's parent environment</param>
		/// <param name="parentDocument">deserialization document's parent document</param>
		/// <param name="shouldDeserializeHistory">should deserialize history</param>
        public DocumentReader(string ssid, Environment environment, IContext parentDocument, bool shouldDeserializeHistory) : base(ssid)
        {
            this.environment = environment;
            this.parentDocument = parentDocument;
            this.oShouldDeserializeHistory = shouldDeserializeHistory;
        }

		/// <summary>
		/// Deserializer constructor.
		/// </summary>
		/// <param name="ssid">Serialization session id</param>
		/// <param name="environment">deserialization document's parent environment</param>
		/// <param name="shouldDeserializeHistory">should deserialize history</param>
		public DocumentReader(string ssid, Environment environment, bool shouldDeserializeHistory) : base(ssid)
        {
            this.environment = environment;
            this.oShouldDeserializeHistory = shouldDeserializeHistory;
        }

		/// <summary>
		/// Returns document's serialization method.
		/// </summary>
		public SerializationMethod SerializationMethod { get; set;}
		/// <summary>
		/// Returns document's version.
		/// </summary>
		public System.Version DocumentVersion
		{
			get{ 
					// Uses the root environment document's version when set, otherwise the common
					// constant version.
					if (parentDocument != null && !string.IsNullOrEmpty((parentDocument.Root as EnvironmentDocument).Version))
					{
						return new System.Version((parentDocument.Root as EnvironmentDocument).Version);
					}
					else
					{
                        return new System.Version(CommonConstants.Version);
					}
			}
		}

		/// <summary>
		/// Get attributes from serialization stream.
		/// fills the internal table with read attributes.
		/// and store them in atts dictionary.
		/// </summary>
		/// <param name="reader">stream which contains serialized attributes</param>
		/// <param name="atts">dictionary that contains the attributes (inner XML element)</param>
		protected virtual void GetAttributes(System.Xml.XmlTextReader reader, Dictionary<string, string> atts)
		{		
			while (reader.MoveToNextAttribute())
			{
				// Duplicate attribute names throw, since Dictionary.Add rejects repeated keys.
				atts.Add(reader.Name, reader.Value);				
			}

			// Missing last-modified defaults to "0" so SetAttributes can always parse it.
			if (!atts.ContainsKey("lm"))
			{
				atts["lm"] = "0";
			}

			if (!atts.ContainsKey("name"))
			{
				// Older streams may carry only a title; it then doubles as the name.
				if (atts.ContainsKey("title"))
				{
					atts["name"] = atts["title"];	
				}
			}
			

			// The did attribute is required here; a missing did throws from the dictionary
			// indexer.
			values["did"] = _originDid = atts["did"];
			values["title"] = atts["title"];

            // A did already registered in the RDT would clash, so the copy gets a fresh id and,
            // under a parent, a title unique among its siblings.
            if (environment.RDT.ContainsDocument(_originDid))
            {
                CreateNewDID = true;
            }

        if (CreateNewDID)
        {
          values["did"] = atts["did"] = KeyGen.Instance.GenerateNewGuid();
          if(parentDocument != null)
          {
            atts["name"] = TitleGeneratorFactory.GenerateNewTitle(parentDocument.Children, atts["name"]);
          }
        }
		}

		/// <summary>
		/// set internal values of the neosly created document.
		/// </summary>
		/// <param name="atts">attributes that will be set to new document.</param>
		/// <param name="doc">IDocument instance to be set with atts</param>
		protected virtual void SetAttributes(Dictionary<string, string> atts, IDocument doc)
		{
			doc.Title = atts["title"];
	
			if (atts.ContainsKey("name"))
			{
				doc.Name = atts["name"];
			}
			else
			{
				doc.Name = doc.Title;
			}

			doc.LastModified = Prism.Runtime.AES.Tools.IobjectTools.GetLongValue(atts["lm"]);

			// In-context documents are added to the parent's context list with notifications
			// suspended, so the add raises no context events during loading.
			if (doc is IContext && parentDocument != null && atts.ContainsKey(DocumentWriter._XmlInContext) && bool.Parse(atts[DocumentWriter._XmlInContext]))
			{
				parentDocument.SuspendContextNotifications = true;
				parentDocument.ContextDocuments.Add(doc as IContext);
				parentDocument.SuspendContextNotifications = false;
			}
		}

		/// <summary>
		/// After that new docment instance was created,this node will be set with its inner values
		/// </summary>
		protected virtual void SetDocumentValues()
		{
			if (newDocument != null && _atts != null)
			{
				SetAttributes(_atts, newDocument);				
			}
		}

        /// <summary>
        /// get required attributes from reader stream.
        /// </summary>
        /// <param name="reader"></param>
		protected virtual void DeserializeRequiredValues(XmlTextReader reader)
		{
			_atts = new Dictionary<string, string>();
			GetAttributes(reader, _atts);
		}

        /// <summary>
        /// Deserialize document history.
        /// </summary>
        /// <param name="reader"></param>
		protected virtual void DeserializeHistory(XmlTextReader reader)
		{
			var doc = newDocument as HistoryDocument;
			if (doc == null || !IsDeserializeHistory)
			{
				return;
			}

			// Moves forward to the History element; commandsCount and CurrCMD are optional and
			// default to zero.
			ReadTo(reader, "History", XmlNodeType.Element);
					
			int numberOfCommands = 0;
			int commandPosition = 0;
			if(reader.MoveToAttribute("commandsCount"))
			{
				numberOfCommands = int.Parse(reader.Value);
			}

			if(reader.MoveToAttribute("CurrCMD"))
			{
				commandPosition = int.Parse(reader.Value);
			}

			// With zero commands the inner elements are not read and the current position is left
			// untouched.
			if (numberOfCommands > 0)
			{
				var commandReader = new CommandReader((IContext)newDocument);
				reader.Read();
				// Each CreateCommand call consumes one whole CMD element, so the loop ends at the
				// History end tag.
				while (!reader.Name.Equals("History"))
				{
					IDocCommand cmd = commandReader.CreateCommand(reader);
					var item = new CommandHistoryItem(cmd);
					// Items are added silently so loading does not re-execute or announce the
					// commands.
					doc.CommandsHistory.AddSilentHistoryItem(item);
				}

				// Set after all items exist so the position can refer to any of them.
				doc.CommandsHistory.CurrentItemPosition = commandPosition;
			}			
		}

		/// <summary>
		/// Deserialize one child of the current document.
		/// </summary>
		/// <param name="childName">Child name that should be deserialized</param>
		/// <param name="collectionName">child collection name</param>
		/// <param name="reader">reader that contains the serialized child</param>
		protected virtual void DeserializeChild(string childName, string collectionName, XmlTextReader reader)
		{
		}

		/// <summary>
		/// Reads forward until the reader is on a node named <paramref name="name"/>, or until the
		/// end of the stream when there is none. Stays put if the reader is already on such a node.
		/// </summary>
		/// <param name="r">reader to advance</param>
		/// <param name="name">node name to stop at</param>
		protected static void SkipTo(XmlTextReader r, string name)
		{
			while (!r.Name.Equals(name) && r.Read())
			{
			}
		}

		/// <summary>
		/// Deserializes the children of this document.
		/// </summary>
		/// <param name="collectionName">child collection name</param>
		/// <param name="reader">reader that contains the serialized children.</param>
        protected virtual void DeserializeChildren(string collectionName, XmlTextReader reader)
        {
	        if (!ShouldDeserializeChildren)
		        return;
	        // Advances until the collection element; the reader must eventually reach it or this
	        // scans to the end of the stream.
	        SkipTo(reader, collectionName);

	        if (reader.Name.Equals(collectionName))
	        {
		        // Children sit one level below the collection element; the loop ends when the
		        // reader leaves that depth.
		        int depth = reader.Depth + 1;
		        reader.Read();

		        while (depth == reader.Depth)
		        {
			        string childName = reader.Name;

			        // Overrides must advance the reader past the child, or this loop never ends.
			        DeserializeChild(childName, collectionName, reader);

		        }
	        }

        }

		/// <summary>
		/// Reads and creates the Document from XML Stream.
		/// </summary>
		/// <param name="stream">the stream that contains the document's serialized Xml.</param>
		/// <returns>IDocument_Depricated instance</returns>
		public IDocument CreateDocument(Stream stream)
		{
			// The base call drives parsing through the overridden hooks; the result is the
			// document those hooks stored in newDocument.
			var doc = (IDocument) base.CreateObject(stream);
			return newDocument;
		}

		/// <summary>
		/// Reads and creates the Document from XML file Stream.
		/// </summary>
		/// <param name="fileStream">the stream that contains the document's serialized Xml.</param>
		/// <returns>IDocument_Depricated instance</returns>
		public IDocument CreateDocument(FileStream fileStream)
		{
			var doc = (IDocument) base.CreateObject(fileStream);
			return newDocument;
		}

		/// <summary>
		/// Reads and creates the Document from XML Stream.
		/// </summary>
		/// <param name="xml">the string that contains the document's serialized Xml.</param>
		/// <returns>IDocument_Depricated instance</returns>
		public IDocument CreateDocument(string xml)
		{
			var doc = (IDocument) base.CreateObject(xml);
			return newDocument;
		}

		/// <summary>
		/// Check if internal table contains value for key
		/// </summary>
		/// <param name="key">key string</param>
		/// <returns>true if values exits for key</returns>
		protected bool HasValue(object key)
		{
			return this.values.ContainsKey(key);            
		}
		
		/// <summary>
		/// Returns serialization value as long with the given key parameter.
		/// </summary>
		/// <param name="key">value key</param>
		/// <returns></returns>
		protected long GetLongValue(object key)
		{
            // Falls back to the raw attributes, then to 0, when the table has no entry for the
            // key.
            if (!HasValue(key))
            {
                if (_atts != null && _atts.ContainsKey(key.ToString()))
                {
                    return Prism.Runtime.AES.Tools.IobjectTools.GetLongValue(_atts[key.ToString()]);
                }
                else
                {
                    return 0;                    
                }
            }
            else
            {
                // A table value that is neither long nor string yields long.MinValue; an
                // unparsable string yields 0 because TryParse resets it.
                long val = long.MinValue;
                object v = values[key];
                if (v is long)
                {
                    val = (long)v;
                }
                else if (v is string)
                {
                    long.TryParse((string)v, out val);
                }
                return val;            
            }

		}
		
		/// <summary>
		/// Returns serialization value as string with the given key parameter.
		/// </summary>
		/// <param name="key">value key</param>
		/// <returns></returns>
		protected string GetStringValue(object key)
		{
            if (!HasValue(key))
            {
                if (_atts != null && _atts.ContainsKey(key.ToString()))
                {
                    return _atts[key.ToString()];
                }
                else
                {
                    return null;
                }
            }
            // Non-string table values come back as null.
            return values[key] as string;
		}
		/// <summary>
		/// Returns serialization value as Object with the given key parameter.
		/// </summary>
		/// <param name="key">value key</param>
		/// <returns></returns>
		protected object GetValue(object key)
		{
            if (!HasValue(key))
            {
                if (_atts != null && _atts.ContainsKey(key.ToString()))
                {
                    return _atts[key.ToString()];
                }
                else
                {
                    return null;
                }
            }            
			return this.values[key];
		}

		/// <summary>
		/// Returns the document's original did.
		/// </summary>
		public string OriginDID
		{
			get{ return _originDid; }
		}
		
		/// <summary>
		/// Returns / Sets whether the serialized object's children are deserialized.
		/// </summary>
		public bool ShouldDeserializeChildren
		{
			get{ return oDeserializeChildren; }
			set{ oDeserializeChildren = value; }
		}
		
		/// <summary>
		/// Returns / Sets whether the serialized object's history is deserialized.
		/// </summary>
		public bool IsDeserializeHistory
		{
			get{ return oShouldDeserializeHistory; }
			set{ oShouldDeserializeHistory = value; }
		}

		/// <summary>
		/// Returns if the current serialized document should be created with new DID.
		/// </summary>
		public bool CreateNewDID
		{
			get{ return _createNewDid; }
			set{ _createNewDid = value; }
		}

    }
}
