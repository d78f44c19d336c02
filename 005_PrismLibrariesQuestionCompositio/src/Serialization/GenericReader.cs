using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Xml;

namespace Prism.Libraries.QuestionComposition.Serialization
{
	/// <summary>
	/// Base of the question-object readers: reads one element written by the matching
	/// <see cref="GenericWriter"/>, with a <see cref="SerializationContext"/> that resolves the
	/// data sources, dimensions, members and slicers the XML refers to.
	/// </summary>
	public abstract class GenericReader
	{
		private string header = null;
		private string version = null;
		protected XmlTextReader xtr = null;

		public object Read(Stream stream, SerializationContext context)
		{
			if(stream == null)
				throw new ArgumentNullException("stream");
			XmlTextReader reader = new XmlTextReader(stream);
			reader.XmlResolver = null;
			reader.MoveToContent();
			return this.Read(reader, context);
		}

		public object Read(string xml, SerializationContext context)
		{
			if(xml == null)
				throw new ArgumentNullException("xml");
			XmlTextReader reader = new XmlTextReader(new StringReader(xml));
			reader.XmlResolver = null;
			reader.MoveToContent();
			return this.Read(reader, context);
		}

		public object Read(string xml)
		{
			return this.Read(xml, new SerializationContext());
		}

		public object Read(XmlTextReader xtr)
		{
			return this.Read(xtr, new SerializationContext());
		}

		/// <summary>
		/// Reads the object whose start element is the current node of <paramref name="xtr"/>
		/// and leaves the reader after its end element.
		/// </summary>
		public object Read(XmlTextReader xtr, SerializationContext context)
		{
			if(xtr == null)
				throw new ArgumentNullException("xtr");
			if(context == null)
				throw new ArgumentNullException("context");
			this.xtr = xtr;
			if(this.xtr.NodeType != XmlNodeType.Element)
				this.xtr.MoveToContent();
			NameValueCollection startElementAttributes = new NameValueCollection();
			this.startNode = this.xtr.Name;
			bool emptyElement = this.xtr.IsEmptyElement;
			int n = this.xtr.AttributeCount;
			for(int i = 0; i < n; i++)
			{
				this.xtr.MoveToAttribute(i);
				if(this.xtr.Name == GenericWriter.ATTR_HEADER)
					this.header = this.xtr.Value;
				else if(this.xtr.Name == GenericWriter.ATTR_VERSION)
					this.version = this.xtr.Value;
				else
					startElementAttributes.Add(this.xtr.Name, this.xtr.Value);
			}
			this.xtr.MoveToElement();
			this.xtr.ReadStartElement();
			object o = this.ReadContent(context, startElementAttributes);
			if(!emptyElement)
				this.xtr.ReadEndElement();
			return o;
		}

		protected abstract object ReadContent(SerializationContext context, NameValueCollection startElementAttributes);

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
		/// Reads a collection written by <see cref="GenericWriter.WriteCollection"/>; each item
		/// picks its reader by element name through <see cref="GetGenericReader"/>.
		/// </summary>
		protected ArrayList ReadCollection(SerializationContext context)
		{
			return this.ReadCollection(context, null);
		}

		/// <summary>
		/// Reads a collection whose items are all read with <paramref name="reader"/> (or, when
		/// null, with the reader <see cref="GetGenericReader"/> gives for each item).
		/// </summary>
		protected ArrayList ReadCollection(SerializationContext context, GenericReader reader)
		{
			int count = Convert.ToInt32(this.xtr.GetAttribute(GenericWriter.ATTR_COUNT));
			ArrayList res = new ArrayList(count);
			bool empty = this.xtr.IsEmptyElement;
			this.xtr.ReadStartElement();
			if(!empty)
			{
				for(int i = 0; i < count; i++)
				{
					this.xtr.MoveToContent();
					GenericReader itemReader = reader ?? this.GetGenericReader(this.xtr.Name);
					if(itemReader == null)
						throw new InvalidOperationException("Null returned instead of a GenericReader object for node '" + this.xtr.Name + "'.");
					res.Add(itemReader.Read(this.xtr, context));
				}
				this.xtr.ReadEndElement();
			}
			return res;
		}

		protected Prism.Runtime.Common.Collections.StringCollection ReadStringCollection()
		{
			int count = Convert.ToInt32(this.xtr.GetAttribute(GenericWriter.ATTR_COUNT));
			Prism.Runtime.Common.Collections.StringCollection c = new Prism.Runtime.Common.Collections.StringCollection();
			bool empty = this.xtr.IsEmptyElement;
			this.xtr.ReadStartElement();
			if(!empty)
			{
				for(int i = 0; i < count; i++)
					c.Add(this.xtr.ReadElementString(GenericWriter.NODE_STRING));
				this.xtr.ReadEndElement();
			}
			return c;
		}

		protected object ReadNode(string nodeName, SerializationContext context)
		{
			return this.ReadNode(nodeName, null, context);
		}

		/// <summary>
		/// Reads the node <paramref name="nodeName"/> written by <see cref="GenericWriter.WriteNode"/>;
		/// an empty node gives null.
		/// </summary>
		protected object ReadNode(string nodeName, GenericReader reader, SerializationContext context)
		{
			if(nodeName == null)
				throw new ArgumentNullException("nodeName");
			this.xtr.MoveToContent();
			if(this.xtr.Name != nodeName)
				throw new InvalidOperationException("TextReader at node '" + this.xtr.Name + "' but requested node was '" + nodeName + "'.");
			if(this.xtr.IsEmptyElement)
			{
				this.xtr.ReadStartElement(nodeName);
				return null;
			}
			this.xtr.ReadStartElement(nodeName);
			this.xtr.MoveToContent();
			if(this.xtr.NodeType == XmlNodeType.EndElement)
			{
				this.xtr.ReadEndElement();
				return null;
			}
			if(reader == null)
				reader = GetGenericReader(this.xtr.Name);
			if(reader == null)
				throw new InvalidOperationException("Could not match a GenericReader object to node '" + this.xtr.Name + "'.");
			object o = reader.Read(this.xtr, context);
			this.xtr.ReadEndElement();
			return o;
		}

		protected virtual GenericReader GetGenericReader(string nodeName)
		{
			return null;
		}

		private string startNode = null;

		/// <summary>
		/// Name of the element this reader started reading at.
		/// </summary>
		public string StartNode
		{
			get { return this.startNode; }
		}

		/// <summary>
		/// The dimension the members being read belong to; handed from a reader to the readers
		/// it delegates to.
		/// </summary>
		public Prism.Libraries.QuestionComposition.Data.IDimension ContextDimension { get; set; }

		public string Header
		{
			get { return header; }
		}

		public string Version
		{
			get { return version; }
		}
	}
}
