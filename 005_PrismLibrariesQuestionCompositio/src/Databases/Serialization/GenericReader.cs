using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Xml;

using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Databases.Serialization
{
	/// <summary>
	/// Read XML files.
	/// </summary>
	public abstract class GenericReader
	{
		private string header = null;
		private string version = null;
		private string startNode = null;
		protected XmlTextReader xtr = null;

		#region Read

		/// <summary>
		/// Read an xml file.
		/// </summary>
		/// <param name="stream">The stream that contains the xml. Unless the <see cref="startNode"/>
		/// is empty, only the element <paramref name="stream"/> that defines the object is to be
		/// served; the tags for all ancestors are supposed to be present in <paramref name="stream"/>
		/// at the time of the call.</param>
		/// <returns>Object representing the serialized <see cref="stream"/>.</returns>
		public object Read(Stream stream)
		{
			if(stream == null)
				throw new ArgumentNullException("stream");
			XmlTextReader reader = new XmlTextReader(stream);
			// Clearing the resolver stops external entities and DTDs from being fetched while the
			// document is read.
			reader.XmlResolver = null;
			reader.MoveToContent();
			return this.Read(reader);
		}

		/// <summary>
		/// Read the serialized object from an XML string.
		/// </summary>
		/// <param name="xml">Some xml representation of the serialized object stored in the <see cref="xml"/>
		/// string.</param>
		/// <returns>The object defined in the <see cref="xml"/> string.</returns>
		public object Read(string xml)
		{
			if(xml == null)
				throw new ArgumentNullException("xml");
			// Parsing as an element fragment lets the string hold one element without an XML
			// declaration; MoveToContent then puts the reader on that element, which
			// Read(XmlTextReader) expects.
			XmlTextReader reader = new XmlTextReader(xml, XmlNodeType.Element, null);
			reader.XmlResolver = null;
			reader.MoveToContent();
			return this.Read(reader);
		}

		/// <summary>
		/// Read an xml file.
		/// </summary>
		/// <param name="xtr">The text reader object that contains the xml. Unless the <see cref="startNode"/>
		/// is empty, only the element <paramref name="xtr"/> that defines the object is to be
		/// served; the tags for all ancestors are supposed to be present in <paramref name="xtr"/>
		/// at the time of the call.</param>
		/// <returns>Object representing the serialized <see cref="xtr"/>.</returns>
		public object Read(XmlTextReader xtr)
		{
			// The reader must already be on the object's start element; attributes are read from
			// the current node before it is consumed.
			if(xtr == null)
				throw new ArgumentNullException("xtr");
			// Initializations.
			this.xtr = xtr;
			NameValueCollection startElementAttributes = new NameValueCollection();
			// Read the root attributes.
			int n = this.xtr.AttributeCount;
			// This has to be captured before ReadStartElement, because after the start tag is
			// consumed the reader sits on the next node.
			bool emptyElement = this.xtr.IsEmptyElement;
			for(int i = 0; i < n; i++)
			{
				this.xtr.MoveToAttribute(i);
				// The header and version attributes written by GenericWriter are kept apart; all
				// other attributes go to ReadContent.
				if(this.xtr.Name == "GWHeader")
					this.header = this.xtr.Value;
				else if(this.xtr.Name == "GWVersion")
					this.version = this.xtr.Value;
				else
					startElementAttributes.Add(this.xtr.Name, this.xtr.Value);
			}
			startNode = this.xtr.Name;
			this.xtr.ReadStartElement();
			object o = this.ReadContent(startElementAttributes);
			// An empty element has no end tag, so calling ReadEndElement here would consume the
			// parent's end tag instead.
			if(!emptyElement)
				this.xtr.ReadEndElement();
			return o;
		}

		/// <summary>
		/// Reads the inner content of the serialized object. The element itself (e.g., an opening
		/// and closing XML tag) has already been read at this point. 
		/// </summary>
		protected abstract object ReadContent(NameValueCollection startElementAttributes);

		#endregion

		#region Helpers

		/// <summary>
		/// Throws an <see cref="InvalidOperationException"/>. In XML element
		/// reading this signals that the next element name read is unexpected.
		/// </summary>
		/// <param name="xmlElementName">The unexpected xml element name.</param>
		protected static void InvalidOperation_UnexpectedXmlElement(string xmlElementName)
		{
			throw new InvalidOperationException("Read failed: Unexpected XML element '" + xmlElementName + "'.");
		}

		protected static void ValidateHeader(bool headerCondition, string expectedHeader)
		{
			if(!headerCondition)
				throw new InvalidOperationException("XML read failed: Unexpected XML header ('" + expectedHeader + "' expected.");				
		}

		/// <summary>
		/// A somewhat 'higher-level' method to read a collection of
		/// <see cref="ISerializable"/> objects being sure the the
		/// current <see cref="xtr"/> position is correct in that the
		/// current element is a collection element.
		/// </summary>
		protected ArrayList ReadCollection()
		{
			// A missing Count attribute converts to 0. With a count of 0 no end element is read,
			// so a collection written as an empty element still lines up.
			int count = Convert.ToInt32(this.xtr.GetAttribute(GenericWriter.ATTR_COUNT));
			ArrayList res = new ArrayList(count);
			this.xtr.ReadStartElement();
			if(count > 0)
			{
				for(int i = 0; i < count; i++)
				{
					// Each item picks its own reader by element name; subclasses must override
					// GetGenericReader, because the base returns null and every item would then
					// fail.
					GenericReader itemReader = this.GetGenericReader(this.xtr.Name);
					if(itemReader == null)
						throw new InvalidOperationException("Null returned instead of a GenericReader object for node '" + this.xtr.Name + "'.");
					res.Add(itemReader.Read(this.xtr));
				}
				this.xtr.ReadEndElement();
			}
			return res;
		}

		protected Prism.Runtime.Common.Collections.StringCollection ReadStringCollection()
		{
			// Each string is written as its own String element.
			int count = Convert.ToInt32(this.xtr.GetAttribute(GenericWriter.ATTR_COUNT));
			Prism.Runtime.Common.Collections.StringCollection c = new Prism.Runtime.Common.Collections.StringCollection();
			this.xtr.ReadStartElement();
			if(count > 0)
			{
				for(int i = 0; i < count; i++)
					c.Add(this.xtr.ReadElementString("String"));
				this.xtr.ReadEndElement();
			}
			return c;
		}

		/// <summary>
		/// A somewhat 'higher-level' method to read an <see cref="ISerializable"/>
		/// object from the current <see cref="xtr"/>.
		/// </summary>
		/// <param name="nodeName">Defines the node-tag that does not include
		/// the node attributes.</param>
		/// <param name="reader">The reader for the inner object, or null to look one up
		/// by the inner node name.</param>
		protected object ReadNode(string nodeName, GenericReader reader)
		{
			if(nodeName == null)
				throw new ArgumentNullException("nodeName");
			if(this.xtr.Name != nodeName)
				throw new InvalidOperationException("TextReader at node '" + this.xtr.Name + "' but requested node was '" + nodeName + "'.");
			// An empty node stands for a null value, matching WriteNode when it is given a null
			// serializable.
			if(this.xtr.IsEmptyElement)
			{
				this.xtr.ReadStartElement(nodeName);
				return null;
			}
			this.xtr.ReadStartElement(nodeName);
			// With no reader supplied, the inner element's name picks one through
			// GetGenericReader.
			if(reader == null)
				reader = GetGenericReader(this.xtr.Name);
			if(reader == null)
				throw new InvalidOperationException("Could not match a GenericReader object to node '" + this.xtr.Name + "'.");
			object o = reader.Read(this.xtr);
			this.xtr.ReadEndElement();
			return o;
		}

		protected virtual GenericReader GetGenericReader(string nodeName)
		{
			return null;
		}

		#endregion

		/// <summary>
		/// The header attribute in the start tag.
		/// </summary>
		public string Header
		{
			get
			{
				return header;
			}
		}

		/// <summary>
		/// The version attribute in the start tag.
		/// </summary>
		public string Version
		{
			get
			{
				return version;
			}
		}
	}
}
