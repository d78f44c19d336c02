/*
 * Objects are serialized to XML through an abstract element writer: a subclass supplies the start
 * element, and may add attributes and content. The public Write runs the fixed sequence of start
 * element, optional header and version attributes, extra attributes, content and end element. The
 * protected helpers write nested nodes, counted collections and string lists in the shape that
 * GenericReader expects to read back.
 */
using System;
using System.IO;
using System.Xml;

namespace Prism.Libraries.QuestionComposition.Serialization
{
	/// <summary>
	/// Base of the question-object writers: writes one object as an element (start element,
	/// attributes, content, end element) for the matching <see cref="GenericReader"/>.
	/// </summary>
	public abstract class GenericWriter
	{
		/// <summary>
		/// GenericReader's collection readers use this attribute to know how many child elements to
		/// read. For example, three items give Count="3".
		/// </summary>
		internal const string ATTR_COUNT = "Count";
		internal const string NODE_STRING = "S";
		/// <summary>
		/// GenericReader takes these two attributes out into its Header and Version instead of
		/// passing them on as ordinary start-element attributes.
		/// </summary>
		public const string ATTR_HEADER = "GWHeader";
		public const string ATTR_VERSION = "GWVersion";

		protected XmlTextWriter xtw;

		public string Write(object o, SerializationContext context, SerializationType type)
		{
			if(o == null)
				throw new ArgumentNullException("o");
			StringWriter sw = new StringWriter();
			XmlTextWriter writer = new XmlTextWriter(sw);
			this.Write(o, writer, context, type);
			// The writer is flushed before the StringWriter is read, so buffered output is part of
			// the returned string.
			writer.Flush();
			writer.Close();
			return sw.ToString();
		}

		public void Write(object o, XmlTextWriter xtw, SerializationContext context, SerializationType type)
		{
			if(o == null)
				throw new ArgumentNullException("o");
			if(xtw == null)
				throw new ArgumentNullException("xtw");
			// The previous writer is restored at the end, so a nested Write on the same instance
			// leaves the outer writer in place once it returns.
			XmlTextWriter previous = this.xtw;
			this.xtw = xtw;
			WriteStartElement(o, context, type);
			// These attributes must be written while the start tag is still open, before any
			// content.
			if(this.Header != null)
				this.xtw.WriteAttributeString(ATTR_HEADER, this.Header);
			if(this.Version != null)
				this.xtw.WriteAttributeString(ATTR_VERSION, this.Version);
			// When this returns false, the content is skipped but the element is still closed.
			if(this.WriteStartElementAttributes(o, context, type))
				this.WriteContent(o, context, type);
			WriteEndElement(o, context, type);
			this.xtw = previous;
		}

		protected abstract void WriteStartElement(object o, SerializationContext context, SerializationType type);

		protected virtual bool WriteStartElementAttributes(object o, SerializationContext context, SerializationType type)
		{
			return true;
		}

		protected virtual void WriteContent(object o, SerializationContext context, SerializationType type)
		{
		}

		protected virtual void WriteEndElement(object o, SerializationContext context, SerializationType type)
		{
			this.xtw.WriteEndElement();
		}

		protected void WriteXmlString(string xml)
		{
			// The text is written without escaping, so it must already be well-formed XML.
			this.xtw.WriteRaw(xml);
		}

		/// <summary>
		/// Writes <paramref name="serializable"/> inside an element <paramref name="nodeName"/>;
		/// null gives an empty element.
		/// </summary>
		protected void WriteNode(string nodeName, ISerializable serializable, SerializationContext context, SerializationType type)
		{
			if(nodeName == null)
				throw new ArgumentNullException("nodeName");
			this.xtw.WriteStartElement(nodeName);
			// GenericReader.ReadNode reads the resulting empty element back as null.
			if(serializable != null)
				serializable.Serialize(this.xtw, context, type);
			this.xtw.WriteEndElement();
		}

		/// <summary>
		/// Writes the items of <paramref name="enumerator"/> inside an element with their count.
		/// </summary>
		protected void WriteCollection(string enumeratorNodeName, ISerializableEnumerator enumerator, SerializationContext context, SerializationType type)
		{
			if(enumeratorNodeName == null)
				throw new ArgumentNullException("enumeratorNodeName");
			if(enumerator == null)
				throw new ArgumentNullException("enumerator");
			this.xtw.WriteStartElement(enumeratorNodeName);
			this.xtw.WriteAttributeString(ATTR_COUNT, enumerator.Count.ToString());
			for(int i = 0; i < enumerator.Count; i++)
				enumerator[i].Serialize(this.xtw, context, type);
			this.xtw.WriteEndElement();
		}

		protected void WriteStringCollection(string enumeratorNodeName, System.Collections.Specialized.StringCollection strings)
		{
			if(enumeratorNodeName == null)
				throw new ArgumentNullException("enumeratorNodeName");
			if(strings == null)
				throw new ArgumentNullException("strings");
			this.xtw.WriteStartElement(enumeratorNodeName);
			this.xtw.WriteAttributeString(ATTR_COUNT, strings.Count.ToString());
			for(int i = 0; i < strings.Count; i++)
				this.xtw.WriteElementString(NODE_STRING, strings[i]);
			this.xtw.WriteEndElement();
		}

		protected virtual string Header
		{
			get { return null; }
		}

		protected virtual string Version
		{
			get { return null; }
		}
	}
}
