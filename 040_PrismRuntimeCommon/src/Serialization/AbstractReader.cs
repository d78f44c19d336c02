using System;
using System.Xml;
using System.IO;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using System.Reflection;
namespace Prism.Runtime.Common.Serialization
{
	#region AbstractReader

	/// <summary>
	/// AbstractReader provides basic method for reading serialized object and for creating objects.
	/// derive your specific reader from
	/// </summary>
	[global::System.Reflection.ObfuscationAttribute(ApplyToMembers=true, Exclude=true)]
	public abstract class AbstractReader
	{
		private string serializeExtentions = null;
		protected object objectToRead;
		private string readerName = null;
		private IReaderFactory readerFactory = null;
		private string _ssid;

		#region Constructors & Destructor

		/// <summary>
		/// Construct reader with sheet id so the reader can do link fixup using id hash table
		/// </summary>
		/// <param name="ssid"></param>
		public AbstractReader(string ssid)
		{
			// A null or empty sheet id is rejected. The object to read may be supplied later
			// through ObjectToRead.
			PrismNullArgumentException.VerifyNotNullOrEmpty(ssid, "ssid");
			_ssid = ssid;
			this.objectToRead = null;
		}
		/// <summary>
		/// Construct reader with the target reading object. The object must support <see cref="ISerializable"/> interface. <br>
		/// The object to read could be supplied later
		/// </br>
		/// </summary>
		/// <param name="ssid"></param>
		/// <param name="objectToRead"></param>
		public AbstractReader(string ssid, object objectToRead) : this(ssid)
		{
			this.ObjectToRead = objectToRead;
		}

		#endregion // Constructors & Destructor

		#region Methods

		/// <summary>
		/// Read all the elements to the desired node
		/// </summary>
		/// <param name="reader"></param>
		/// <param name="nodeName"></param>
		/// <param name="nodeType"></param>
		/// <param name="depth"></param>
		public static void ReadAfterSt(XmlTextReader reader, string nodeName, XmlNodeType nodeType, int depth)
		{
			// Advances until the reader is on a node with this name, type and depth, then the
			// final Read steps past it. Throwing at end of stream means a missing node cannot loop
			// forever.
			while (!(reader.Name.Equals(nodeName) && reader.NodeType.Equals(nodeType) && (reader.Depth == depth)))
			{
				if (reader.EOF)
					throw new System.InvalidOperationException("Unexpected end of stream while reading for " + nodeName);
				reader.Read();
			}
			reader.Read();
		}

		/// <summary>
		/// Read all the elements up to the desired node
		/// </summary>
		/// <param name="reader"></param>
		/// <param name="nodeName"></param>
		/// <param name="nodeType"></param>
		/// <param name="depth"></param>
		public static void ReadToSt(XmlTextReader reader, string nodeName, XmlNodeType nodeType, int depth)
		{
			// Same search as ReadAfterSt, but it stops on the matching node and leaves it current
			// for the caller.
			while (!(reader.Name.Equals(nodeName) && reader.NodeType.Equals(nodeType) && (reader.Depth == depth)))
			{
				if (reader.EOF)
					throw new System.InvalidOperationException("Unexpected end of stream while reading for " + nodeName);
				reader.Read();
			}
		}

		/// <summary>
		/// Read all the elements to the desired node
		/// </summary>
		/// <param name="reader"></param>
		/// <param name="nodeName"></param>
		/// <param name="nodeType"></param>
		public static void ReadAfterSt(XmlTextReader reader, string nodeName, XmlNodeType nodeType)
		{
			// Ignores depth, so the first node with this name and type at any nesting level
			// matches.
			while (!(reader.Name.Equals(nodeName) && reader.NodeType.Equals(nodeType)))
			{
				if (reader.EOF)
					throw new System.InvalidOperationException("Unexpected end of stream while reading for " + nodeName);
				reader.Read();
			}
			reader.Read();
		}

		/// <summary>
		/// Read all the elements up to the desired node
		/// </summary>
		/// <param name="reader"></param>
		/// <param name="nodeName"></param>
		/// <param name="nodeType"></param>
		public static void ReadToSt(XmlTextReader reader, string nodeName, XmlNodeType nodeType)
		{
			while (!(reader.Name.Equals(nodeName) && reader.NodeType.Equals(nodeType)))
			{
				if(reader.EOF)
					throw new System.InvalidOperationException("Unexpected end of stream while reading for " + nodeName);
				reader.Read();
			}
		}

		/// <summary>
		/// Read all the elements to the desired node
		/// </summary>
		/// <param name="reader"></param>
		/// <param name="nodeName"></param>
		/// <param name="nodeType"></param>
		protected void ReadAfter(XmlTextReader reader, string nodeName, XmlNodeType nodeType)
		{
			while (!(reader.Name.Equals(nodeName) && reader.NodeType.Equals(nodeType)))
			{
				if(reader.EOF)
					throw new System.InvalidOperationException("Unexpected end of stream while reading for " + nodeName);
				reader.Read();
			}
			reader.Read();
		}

		/// <summary>
		/// Read all the elements up to the desired node
		/// </summary>
		/// <param name="reader"></param>
		/// <param name="nodeName"></param>
		/// <param name="nodeType"></param>
		protected void ReadTo(XmlTextReader reader, string nodeName, XmlNodeType nodeType)
		{
			while (!(reader.Name.Equals(nodeName) && reader.NodeType.Equals(nodeType)))
			{
				if(reader.EOF)
					throw new System.InvalidOperationException("Unexpected end of stream while reading for " + nodeName);
				reader.Read();
			}
		}

		/// <summary>
		/// Verify the currently reaching to a the desired node
		/// </summary>
		/// <param name="reader"></param>
		/// <param name="expected"></param>
		/// <returns></returns>
		protected bool VerifyNode(XmlTextReader reader, string expected)
		{
			// Compares only the name, not the node type or depth.
			if (reader.Name.Equals(expected))
				return true;
			return false;
		}

		public abstract void ReadElement(XmlTextReader reader);

		public object CreateObject(Stream stream)
		{
			if (stream == null)
			{
				throw new System.ArgumentNullException("FileStream cant be null");
			}
			// A null XmlResolver keeps external resources from being fetched, and significant
			// whitespace is kept. The first Read positions the reader on the first node before
			// ReadElement runs.
			XmlTextReader xtr = new XmlTextReader(stream);
			xtr.XmlResolver = null;
			xtr.WhitespaceHandling = WhitespaceHandling.Significant;
			xtr.Read();
			ReadElement(xtr);
			// Returns whatever ReadElement left in objectToRead.
			return this.objectToRead;
		}

		public object CreateObject(string xml)
		{
			if (xml == null)
			{
				throw new System.ArgumentNullException("XML String cant be null");
			}
			// The string is read as an element fragment rather than as a full document.
			XmlTextReader xtr = InitTextReader(xml);
			xtr.WhitespaceHandling = WhitespaceHandling.Significant;
			xtr.Read();
			ReadElement(xtr);
			return this.objectToRead;
		}

		public System.Xml.XmlTextReader InitTextReader(string xml)
		{
			NameTable nt = new NameTable();
			XmlNamespaceManager nsmgr = new XmlNamespaceManager(nt);
			// Declares the Parameters prefix in the parser context, so fragments that use it
			// without their own declaration can still be read.
			nsmgr.AddNamespace("Parameters", "prm:sample");  //to enable namespace for the root

			XmlParserContext context = new XmlParserContext(null, nsmgr, null, XmlSpace.None);

			XmlTextReader xtr = new XmlTextReader(xml, XmlNodeType.Element, context);
			xtr.XmlResolver = null;
			return xtr;
		}

		#endregion // Methods

		#region Properties

		/// <summary>
		/// Gets sheet identifier.
		/// </summary>
		public string SSID
		{
			get { return _ssid; }
		}
		public string SerializeExtentions
		{
			get
			{
				return this.serializeExtentions;
			}
			set
			{
				this.serializeExtentions = value;
			}
		}

		/// <summary>
		/// Target reading object
		/// </summary>
		public object ObjectToRead
		{
			get
			{
				return this.objectToRead;
			}
			set
			{
				// Null is rejected, so once an object is set it cannot be cleared.
				if (value == null)
				{
					throw new System.ArgumentNullException("ObjectToRead of reader cant be null");
				}
				this.objectToRead = value;
			}
		}

		public string ReaderName
		{
			get
			{
				return this.readerName;
			}
			set
			{
				this.readerName = value;
			}
		}

		public IReaderFactory ReaderFactory
		{
			get
			{
				return this.readerFactory;
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException("ReaderFactory of reader cant be null");
				}
				this.readerFactory = value;
			}
		}

		#endregion // Properties
	}

	#endregion // AbstractReader
}
