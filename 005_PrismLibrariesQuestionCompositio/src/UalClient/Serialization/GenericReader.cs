using System;
using System.Xml;
using System.IO;
using System.Collections;
using System.Collections.Specialized;

using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.UalClient.Serialization
{
	/// <summary>
	/// Provides an abstract base class for serialized object readers
	/// which read serialized objects using an XmlTextReader and reconstruct
	/// the objects from metadata stored in the XML
	/// </summary>
	public abstract class GenericReader
	{
		private string header = null;
		private string version = null;
		private string startNode = null;
		protected XmlTextReader xtr;

		/// <summary>
		/// Returns an exception using the Xml name supplied
		/// </summary>
		/// <param name="xmlElementName">The name of the XML element which can't be processed to 
		/// throw at an invalid operation exception when reading</param>
		protected static void InvalidOperation_UnexpectedXmlElement (string xmlElementName)
		{
			throw new InvalidOperationException ("Read failed: Unexpected XML element '" + xmlElementName + "'.");
		}

		/// <summary>
		/// Throws an exception in case the header read from the file is different from the expected one
		/// </summary>
		/// <param name="headerCondition">A boolean which cache the comparison between the expectedHeader and 
		/// the header found in the file</param>
		/// <param name="expectedHeader">The header expected in the file</param>
		protected static void ValidateHeader (bool headerCondition, string expectedHeader)
		{
			if (headerCondition == false)
				throw new InvalidOperationException ("XML read failed: Unexpected XML header ('" + expectedHeader + "' expected.");
		}

		/// <summary>
		/// Reads a collection using an XmlTextReader associated to <b>this</b> GenericReader
		/// The collection being read is kept in the stream after <b>call</b> the GetGenericReader 
		/// method
		/// </summary>
		protected ArrayList ReadCollection ()
		{
			// A missing Count attribute converts to 0, which gives an empty list.
			int count = Convert.ToInt32 (xtr.GetAttribute ("Count"));
			ArrayList ret = new ArrayList (count);
			xtr.ReadStartElement ();
			// The end tag is consumed only when count is above zero. This matches an empty element
			// written with no children, whose single tag ReadStartElement has already consumed.
			if (count > 0)
			{
				for (int i = 0; i < count; i++)
				{
					// Each child element chooses its own reader by name. Subclasses must override
					// GetGenericReader, because the base version returns null and this throws.
					GenericReader r = GetGenericReader (xtr.Name);
					if (r == null)
						throw new InvalidOperationException ("Null returned instead of a GenericReader object for node '" + xtr.Name + "'.");
					ret.Add (r.Read (xtr));
				}
				xtr.ReadEndElement ();
			}

			return ret;
		}

		/// <summary>
		/// Reads a StringCollection using an XmlTextReader associated to this GenericReader
		/// </summary>
		protected Prism.Runtime.Common.Collections.StringCollection ReadStringCollection ()
		{
			int count = Convert.ToInt32 (xtr.GetAttribute ("Count"));
			Prism.Runtime.Common.Collections.StringCollection ret = new Prism.Runtime.Common.Collections.StringCollection ();
			xtr.ReadStartElement ();
			// The end element is consumed only when there were items, for the same reason as in
			// ReadCollection.
			if (count > 0)
			{
				// Each ReadString call reads text up to the next markup. Strings written back to
				// back with no separators therefore come back as one string.
				for (int i = 0; i < count; i++)
					ret.Add (xtr.MoveToContent () == XmlNodeType.Element ? xtr.ReadElementString () : xtr.ReadString ());
				xtr.ReadEndElement ();
			}

			return ret;
		}

		/// <summary>
		/// Reads a node using an XmlTextReader associated with this GenericReader
		/// </summary>
		/// <param name="nodeName">The string node name in the XML file</param>
		/// <param name="reader">The GenericReader that will read the node if the node is found</param>
		protected object ReadNode (string nodeName, GenericReader reader)
		{
			if (nodeName == null)
				throw new ArgumentNullException ("nodeName");
			if (xtr.Name != nodeName)
				throw new InvalidOperationException ("TextReader at node '" + xtr.Name + "' but requested node was '" + nodeName + "'.");

			// An empty element stands for a null value. Only its tag is consumed, and no child
			// reader is looked up.
			if (xtr.IsEmptyElement)
			{
				xtr.ReadStartElement (nodeName);
				return null;
			}
			else
			{
				xtr.ReadStartElement (nodeName);

				// When no reader is passed, one is chosen from the name of the first child
				// element.
				if (reader == null)
					reader = GetGenericReader (xtr.Name);

				if (reader == null)
					throw new InvalidOperationException ("Could not match a GenericReader object to node '" + xtr.Name + "'.");

				object ret = reader.Read (xtr);
				xtr.ReadEndElement ();
				return ret;
			}
		}

		/// <summary>
		/// Returns a new GenericReader object which will be used to read an XML node in a document
		/// </summary>
		/// <param name="nodeName">The name of the node which needs a reader.</param>
		/// <returns>A new GenericReader object which "knows" how to read the object"
		/// </returns>
		protected virtual GenericReader GetGenericReader (string nodeName)
		{
			return null;
		}

		/// <summary>
		/// Reads the serialized XML stream.
		/// </summary>
		/// <param name="stream">The XML stream to read</param>
		/// <returns>The deserialized object
		/// </returns>
		public object Read (Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException ("stream");

			XmlTextReader r = new XmlTextReader (stream);
			// Clearing the resolver stops external entities and DTDs from being fetched while
			// reading.
			r.XmlResolver = null;
			return Read (r);
		}

		/// <summary>
		/// Reads the serialized XML string.
		/// </summary>
		/// <param name="xml">The XML string to read</param>
		/// <returns>The deserialized object
		/// </returns>
		public object Read (string xml)
		{
			if (xml == null)
				throw new ArgumentNullException ("xml");

			// The string is parsed as an element fragment, so it needs no XML declaration.
			// MoveToContent places the reader on the root element before Read is called.
			XmlTextReader r = new XmlTextReader (xml, XmlNodeType.Element, null);
			r.XmlResolver = null;
			r.MoveToContent ();
			return Read (r);
		}

		/// <summary>
		/// The main entrypoint for reading serialized XML
		/// </summary>
		/// <param name="xtr">The XmlTextReader used to read the serialized XML
		/// </param>
		/// <returns>The deserialized object
		/// </returns>
		public object Read (XmlTextReader xtr)
		{
			if (xtr == null)
				throw new ArgumentNullException ("xtr");
			// The reader is stored on the instance for use by ReadContent and the collection
			// helpers. One instance must not be used to read two documents at once.
			this.xtr = xtr;

			// Read attributes
			NameValueCollection attes = new NameValueCollection ();
			int attCount = xtr.AttributeCount;
			// IsEmptyElement is captured before the attributes are visited, while the reader is
			// still on the element node. An empty element has no end tag to read.
			bool isEmptyElement = xtr.IsEmptyElement;
			for (int i = 0; i < attCount; i++)
			{
				xtr.MoveToAttribute (i);
				// The header and version attributes are kept apart from the others, so ReadContent
				// never sees them.
				if (xtr.Name == "GWHeader")
					header = xtr.Value;
				else if (xtr.Name == "GWVersion")
					version = xtr.Value;
				else
					attes.Add (xtr.Name, xtr.Value);
			}

			// Read content
			startNode = xtr.Name;
			// ReadStartElement moves the reader back from the last attribute to the element and
			// consumes it. On an empty element this consumes the whole node.
			xtr.ReadStartElement ();
			object o = ReadContent (attes);
			if (isEmptyElement == false)
				xtr.ReadEndElement ();

			return o;
		}

		/// <summary>
		/// Reads the XML element contents
		/// </summary>
		/// <param name="startElementAttributes">A collection of attributes associated with
		/// the XML element we're reading</param>
		protected abstract object ReadContent (NameValueCollection startElementAttributes);

		/// <summary>
		/// The serialized XML Header which "defines" this serialized XML file
		/// </summary>
		public string Header { get { return header; } }

		/// <summary>
		/// The serialized XML Version
		/// </summary>
		public string Version { get { return version; } }
	}

	/// <summary>
	/// A GenericReader implementation which provides functionality for
	/// reading a collection of DimensionLink objects serialized in XML format.
	/// </summary>
	public class DimensionLinkCollectionReader : GenericReader
	{
		/// <summary>
		/// One DimensionLinkReader is shared by all the links in the collection.
		/// </summary>
		private DimensionLinkReader dimensionLinkReader;

		/// <summary>
		/// Initializes a new instance of the DimensionLinkCollectionReader class.
		/// </summary>
		/// <param name="dataSources">A hashtable of data sources indexed by their
		/// integration vector ID.  This is used to obtain DataSource references
		/// while reading dimension links. Each link holds references to data sources,
		/// but these data sources are serialized as strings and must be re-bound to
		/// the parent connection later.  The only mapping that exists is the unique
		/// integration vector ID of each data source
		/// </param>
		public DimensionLinkCollectionReader(Hashtable dataSources)
		{
			if (dataSources == null)
				throw new ArgumentNullException("dataSources");

			this.dimensionLinkReader = new DimensionLinkReader(dataSources);
		}

		/// <summary>
		/// Reads the DimensionLinkCollection content
		/// </summary>
		/// <param name="startElementAttributes">A collection of attributes associated with
		/// the XML element we're reading
		/// </param>
		/// <returns>A new DimensionLinkCollection</returns>
		protected override object ReadContent(NameValueCollection startElementAttributes)
		{
			// Count drives the loop, so a Count smaller than the number of children leaves the
			// extra links unread, and the end-element read in Read then fails.
			int linkCount = Convert.ToInt32(startElementAttributes["Count"]);
			DimensionLinkCollection links = new DimensionLinkCollection(linkCount);
			for (int i = 0; i < linkCount; i++)
				links.Add((DimensionLink)this.dimensionLinkReader.Read(this.xtr));
			return links;
		}
	}
}
