using System;
using System.Collections.Specialized;
using System.IO;
using System.Xml;

using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Databases.Serialization
{
	/// <summary>
	/// Write XML files.
	/// </summary>
	public abstract class GenericWriter
	{
		internal const string ATTR_COUNT = "Count";

		public const string ATTR_HEADER = "GWHeader";
		public const string ATTR_VERSION = "GWVersion";

		private StringWriter sw;
		/// <summary>
		/// The XmlTestWriter that receives the XML content
		/// </summary>
		protected XmlTextWriter xtw;
		
		#region Write

		/// <summary>
		/// Write the XML to a string.
		/// </summary>
		/// <param name="o">The object to be serialized.</param>
		public string Write(object o)
		{
			if(o == null)
				throw new ArgumentNullException("o");
			// A fresh StringWriter is used per call, so the writer object can be reused for string
			// output.
			this.sw = new StringWriter();
			xtw = new XmlTextWriter(this.sw);
			WriteStartElement(o);
			// Header and version must be written right after the start tag, before any child
			// content, because attributes are only valid there.
			if(this.Header != null)
				xtw.WriteAttributeString(GenericWriter.ATTR_HEADER, this.Header);
			if(this.Version != null)
				xtw.WriteAttributeString(GenericWriter.ATTR_VERSION, this.Version);
			// A false return skips WriteContent, for objects held wholly in attributes;
			// WriteEndElement still closes the tag.
			if(this.WriteStartElementAttributes(o))
				this.WriteContent(o);
			WriteEndElement(o);
			xtw.Flush();
			xtw.Close();
            string strXml = sw.ToString();
			sw.Close();

			// Cleared after each call so a stale writer is never reused by a later Write(object,
			// XmlTextWriter).
			xtw = null;
			sw = null;
            return strXml;
		}

		/// <summary>
		/// Serialze an object into an XML stream.
		/// </summary>
		/// <param name="o">The object to be serialized.</param>
		/// <param name="xtw">The writer that receives the XML.</param>
		public void Write(object o, XmlTextWriter xtw)
		{
			if(o == null)
				throw new ArgumentNullException("o");
			if(xtw == null)
				throw new ArgumentNullException("xtw");
			// The caller owns xtw, so it is neither flushed nor closed here, only released
			// afterwards.
			this.xtw = xtw;
			WriteStartElement(o);
			if(this.Header != null)
				this.xtw.WriteAttributeString(GenericWriter.ATTR_HEADER, this.Header);
			if(this.Version != null)
				this.xtw.WriteAttributeString(GenericWriter.ATTR_VERSION, this.Version);
			if(this.WriteStartElementAttributes(o))
				this.WriteContent(o);
			WriteEndElement(o);
			this.xtw = null;
		}

		/// <summary>
		/// Called before writing XML to write the root opening element. The content
		/// of <see cref="o"/> is not written at this point.
		/// </summary>
		/// <param name="o"></param>
		protected abstract void WriteStartElement(object o);

		/// <summary>
		/// Called after <see cref="WriteStartElement"/> to optionally write
		/// some attributes and optionally stop the serialization process at this
		/// step.
		/// </summary>
		/// <param name="o">The object to be serialized.</param>
		/// <returns>Returns true if <see cref="WriteContent"/> is to be called after
		/// this method returns. Returns false if <see cref="WriteContent"/> is not to be 
		/// called. In either case the <see cref="WriteEndElement"/> is calld after.</returns>
		protected virtual bool WriteStartElementAttributes(object o)
		{
			return true;
		}

		/// <summary>
		/// Called after <see cref="WriteStartElementAttributes"/>.
		/// </summary>
		/// <param name="o">The object to be serialized.</param>
		protected virtual void WriteContent(object o)
		{
		}

		/// <summary>
		/// Called after finishing the serialization of the content
		/// of <see cref="o"/>, or immediately if <see cref="WriteStartElementAttributes"/>
		/// returned false. Writes the ending tag.
		/// </summary>
		/// <param name="o">The object to be serialized.</param>
		protected virtual void WriteEndElement(object o)
		{
            xtw.WriteEndElement();
		}

		#endregion

		#region Helpers

		protected void WriteXmlString(string xml)
		{
			// Raw output is not escaped; the string must already be well-formed XML or the
			// document breaks.
			this.xtw.WriteRaw(xml);
		}

		/// <summary>
		/// A somewhat 'higher-level' method to write an <see cref="ISerializable"/> object
		/// to the received position in the received <see cref="xtw"/>.
		/// </summary>
		protected void WriteNode(string nodeName, ISerializable serializable)
		{
			if(nodeName == null)
				throw new ArgumentNullException("nodeName");
			this.xtw.WriteStartElement(nodeName);
			// A null serializable writes an empty element, which ReadNode reads back as null.
			if(serializable != null)
				WriteXmlString(serializable.Serialize());
			this.xtw.WriteEndElement();
		}

		/// <summary>
		/// A somewhat 'higher-level' method to write an <see cref="ISerializableEnumerator"/> object
		/// to the received position in the received <see cref="xtw"/>.
		/// </summary>
		protected void WriteCollection(string enumeratorNodeName, ISerializableEnumerator enumerator)
		{
			if(enumeratorNodeName == null)
				throw new ArgumentNullException("enumeratorNodeName");
			if(enumerator == null)
				throw new ArgumentNullException("enumerator");
			this.xtw.WriteStartElement(enumeratorNodeName);
			// Readers size and end the collection from Count, so it must match the number of items
			// written.
			this.xtw.WriteAttributeString(GenericWriter.ATTR_COUNT, enumerator.Count.ToString());
			for(int i = 0; i < enumerator.Count; i++)
				WriteXmlString(enumerator[i].Serialize());
			this.xtw.WriteEndElement();
		}

		protected void WriteStringCollection(string enumeratorNodeName, System.Collections.Specialized.StringCollection strings)
		{
			if(enumeratorNodeName == null)
				throw new ArgumentNullException("enumeratorNodeName");
			if(strings == null)
				throw new ArgumentNullException("strings");
			this.xtw.WriteStartElement(enumeratorNodeName);
			this.xtw.WriteAttributeString(GenericWriter.ATTR_COUNT, strings.Count.ToString());
			for(int i = 0; i < strings.Count; i++)
				this.xtw.WriteElementString("String", strings[i].ToString());
			this.xtw.WriteEndElement();
		}

		protected void WriteStringCollection(string enumeratorNodeName, Prism.Runtime.Common.Collections.StringCollection strings)
		{
			if(enumeratorNodeName == null)
				throw new ArgumentNullException("enumeratorNodeName");
			if((object)strings == null)
				throw new ArgumentNullException("strings");
			this.xtw.WriteStartElement(enumeratorNodeName);
			this.xtw.WriteAttributeString(GenericWriter.ATTR_COUNT, strings.Count.ToString());
			for(int i = 0; i < strings.Count; i++)
				this.xtw.WriteElementString("String", strings[i].ToString());
			this.xtw.WriteEndElement();
		}

		#endregion

		/// <summary>
		/// The header information attribute in the start tag.
		/// </summary>
		protected virtual string Header
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// The version attribute in the start tag.
		/// </summary>
		protected virtual string Version
		{
			get
			{
				return null;
			}
		}
	}
}
