using System;
using System.Xml;
using System.IO;
using System.Collections;
using System.Collections.Specialized;

using Prism.Runtime.Common.Collections;
using Prism.Libraries.QuestionComposition.Data;


namespace Prism.Libraries.QuestionComposition.UalClient.Serialization
{
	/// <summary>
	/// Template for writing an object as one XML element. The order is: start element, optional
	/// header and version attributes, subclass attributes, content if allowed, then end element.
	/// </summary>
	public abstract class GenericWriter
	{
		internal const string ATTR_COUNT = "Count";
		public const string ATTR_HEADER = "GWHeader";
		public const string ATTR_VERSION = "GWVersion";

		private StringWriter sw;
		protected XmlTextWriter xtw;

		/// <summary>
		/// Starts writing an XmlElement using the XmlTextWriter
		/// </summary>
		/// <param name="o">The object which is being written as a Xml Element</param>
		protected abstract void WriteStartElement(object o);

		/// <summary>
		/// Writes additional start element attributes for the Xml Element <b>o</b> being written.
		/// </summary>
		/// <param name="o">The object which is being written as an Xml element</param>
		/// <returns>A boolean value which informs if <b>WriteContent</b> can proceed or not</returns>
		protected virtual bool WriteStartElementAttributes(object o)
		{
			return true;
		}

		/// <summary>
		/// Writes the content for the Xml Element object being written
		/// </summary>
		/// <param name="o">The object which is being written as an Xml element</param>
		protected virtual void WriteContent(object o)
		{
		}

		/// <summary>
		/// Writes the end element for the Xml element object being written
		/// </summary>
		/// <param name="o">The object which is being written as an Xml element</param>
		protected virtual void WriteEndElement(object o)
		{
			xtw.WriteEndElement();
		}

		/// <summary>
		/// Writes a string object as a Raw XML string
		/// </summary>
		/// <param name="xml">The raw XML string to output</param>
		protected void WriteXmlString(string xml)
		{
			xtw.WriteRaw(xml);
		}

		/// <summary>
		/// Writes a StringCollection using the internal XmlTextWriter
		/// </summary>
		/// <param name="enumeratorNodeName">The name of the Xml element for which the collection 
		/// is defined</param>
		/// <param name="strings">The strings collection</param>
		protected void WriteStringCollection(string enumeratorNodeName, System.Collections.Specialized.StringCollection strings)
		{
			if(enumeratorNodeName == null)
				throw new ArgumentNullException("enumeratorNodeName");
			if(strings == null)
				throw new ArgumentNullException("strings");

			this.xtw.WriteStartElement(enumeratorNodeName);
			// Count is written so that ReadStringCollection can size its loop.
			xtw.WriteAttributeString(ATTR_COUNT, strings.Count.ToString());
			for(int i = 0; i < strings.Count; i++)
				this.xtw.WriteString(strings[i].ToString());
			this.xtw.WriteEndElement();
		}

		/// <summary>
		/// Writes a StringCollection using the internal XmlTextWriter
		/// </summary>
		/// <param name="enumeratorNodeName">The name of the Xml element for which the collection 
		/// is defined</param>
		/// <param name="strings">The strings collection</param>
		protected void WriteStringCollection(string enumeratorNodeName, Prism.Runtime.Common.Collections.StringCollection strings)
		{
			if(enumeratorNodeName == null)
				throw new ArgumentNullException("enumeratorNodeName");
			if(strings == null)
				throw new ArgumentNullException("strings");

			this.xtw.WriteStartElement(enumeratorNodeName);
			xtw.WriteAttributeString(ATTR_COUNT, strings.Count.ToString());
			for(int i = 0; i < strings.Count; i++)
				this.xtw.WriteString(strings[i].ToString());
			this.xtw.WriteEndElement();
		}

		public string Write(object o)
		{
			if(o == null)
				throw new ArgumentNullException("o");

			// A new StringWriter is created on every call, so this overload returns only the XML
			// of this object.
			this.sw = new StringWriter();
			this.xtw = new XmlTextWriter(sw);

			this.WriteStartElement(o);
			// Header and version must be written before the subclass attributes and before any
			// content, because attributes are only allowed while the start tag is still open.
			if(this.Header != null)
				this.xtw.WriteAttributeString(ATTR_HEADER, this.Header);
			if(this.Version != null)
				this.xtw.WriteAttributeString(ATTR_VERSION, this.Version);
			// A false return skips WriteContent, which lets an element consist of attributes only.
			if(this.WriteStartElementAttributes(o) == true)
				this.WriteContent(o);
			this.WriteEndElement(o);

			this.xtw.Flush();
			this.xtw.Close();
			string ret = this.sw.ToString();
			this.sw.Close();

			return ret;
		}

		public void Write(object o, XmlTextWriter xtw)
		{
			if(o == null)
				throw new ArgumentNullException("o");
			if(xtw == null)
				throw new ArgumentNullException("xtw");

			// This overload writes into a caller's writer, which lets nested writers add child
			// elements. It does not flush or close that writer.
			this.xtw = xtw;

			this.WriteStartElement(o);
			if(this.Header != null)
				this.xtw.WriteAttributeString(ATTR_HEADER, this.Header);
			if(this.Version != null)
				this.xtw.WriteAttributeString(ATTR_VERSION, this.Version);
			if(this.WriteStartElementAttributes(o) == true)
				this.WriteContent(o);
			this.WriteEndElement(o);
		}

		protected virtual string Header
		{
			get
			{
				return null;
			}
		}

		protected virtual string Version
		{
			get
			{
				return null;
			}
		}
	}

	/// <summary>
	/// A GenericWriter for serializing DimensionLinkCollection objects.  This
	/// serializer writes a collection of DimensionLink objects to an XmlTextWriter
	/// </summary>
	public class DimensionLinkCollectionWriter : GenericWriter
	{
		internal const string START_ELEMENT = "DimensionLinks";
		/// <summary>
		/// One DimensionLinkWriter is reused for every link.
		/// </summary>
		private DimensionLinkWriter dimensionLinkWriter = new DimensionLinkWriter();

		/// <summary>
		/// Initializes a new instance of the DimensionLinkCollectionWriter class.
		/// </summary>
		public DimensionLinkCollectionWriter()
		{
		}

		/// <summary>
		/// Writes the DimensionLinkCollection start element
		/// </summary>
		/// <param name="o">An object of type DimensionLinkCollection</param>
		protected override void WriteStartElement(object o)
		{
			this.xtw.WriteStartElement(START_ELEMENT);
		}

		/// <summary>
		/// Writes the DimensionLinkCollection start element attributes
		/// </summary>
		/// <param name="o">An object of type DimensionLinkCollection</param>
		protected override bool WriteStartElementAttributes(object o)
		{
			// The cast fails for any object that is not a DimensionLinkCollection.
			DimensionLinkCollection links = (DimensionLinkCollection)o;
			this.xtw.WriteAttributeString(ATTR_COUNT, links.Count.ToString());
			return true;
		}

		/// <summary>
		/// Writes the DimensionLinkCollection element contents
		/// </summary>
		/// <param name="o">An object of type DimensionLinkCollection</param>
		protected override void WriteContent(object o)
		{
			DimensionLinkCollection links = (DimensionLinkCollection)o;
			for(int i = 0; i < links.Count; i++)
				this.dimensionLinkWriter.Write(links[i], this.xtw);
		}
	}

	/// <summary>
	/// A GenericReader implementation which provides functionality for
	/// reading a DimensionLinkItem object serialized in XML format.
	/// </summary>
	public class DimensionLinkItemReader : GenericReader
	{
		/// <summary>
		/// Level names read from the XML are looked up in these dimensions.
		/// </summary>
		private IDimension dimension1;
		private IDimension dimension2;
 
		/// <summary>
		/// Initializes a new instance of the DimensionLinkItemReader class.
		/// </summary>
		/// <param name="dimension1">The first dimension in the DimensionLinkItem being read.
		/// Related attribute names, level names, and dimension names are looked up in the
		/// specified dimension.
		/// </param>
		/// <param name="dimension2">The second dimension in the reference.
		/// Second related attribute names, level names, and dimension names are
		/// looked up in the specified dimension.
		/// </param>
		public DimensionLinkItemReader(IDimension dimension1, IDimension dimension2)
		{
			if (dimension1 == null)
				throw new ArgumentNullException("dimension1");
			if (dimension2 == null)
				throw new ArgumentNullException("dimension2");

			this.dimension1 = dimension1;
			this.dimension2 = dimension2;
		}

		/// <summary>
		/// Reads a new DimensionLinkItem from the current XmlTextReader.
		/// </summary>
		/// <param name="startElementAttributes">A collection of attributes associated with
		/// the XML element we're reading.
		/// </param>
		/// <returns>A newly initialized DimensionLinkItem</returns>
		protected override object ReadContent(NameValueCollection startElementAttributes)
		{
			string level1 = startElementAttributes["Level1"];
			string level2 = startElementAttributes["Level2"];
			// Level lookup is by the unique name that DimensionLinkItemWriter writes.
			ILevel l1 = this.dimension1.Levels[level1];
			ILevel l2 = this.dimension2.Levels[level2];

			DimensionLinkItem item = new DimensionLinkItem(l1, l2);
			// A missing RefType attribute converts to 0 and is cast to that enum value.
			item.ReferenceType1 = (MemberReferenceType)Convert.ToInt32(startElementAttributes["RefType1"]);
			item.ReferenceType2 = (MemberReferenceType)Convert.ToInt32(startElementAttributes["RefType2"]);
			// A missing Attribute1 or Attribute2 comes back as null, which matches the writer
			// leaving the attribute out when it was null.
			item.AttributeName1 = startElementAttributes["Attribute1"];
			item.AttributeName2 = startElementAttributes["Attribute2"];
			return item;
		}
	}

	/// <summary>
	/// A GenericWriter for serializing DimensionLinkItem objects.  This
	/// serializer writes a DimensionLinkItem object to an XmlTextWriter
	/// </summary>
	public class DimensionLinkItemWriter : GenericWriter
	{
		internal const string START_ELEMENT = "DimensionLinkItem";
		internal const string ATTR_LEVEL1 = "Level1";
		internal const string ATTR_LEVEL2 = "Level2";
		internal const string ATTR_REFTYPE1 = "RefType1";
		internal const string ATTR_REFTYPE2 = "RefType2";
		internal const string ATTR_ATTRIBUTE1 = "Attribute1";
		internal const string ATTR_ATTRIBUTE2 = "Attribute2";

		/// <summary>
		/// Initializes a new instance of the DimensionLinkItemWriter class.
		/// </summary>
		public DimensionLinkItemWriter()
		{
		}

		/// <summary>
		/// Writes the DimensionLinkItem start element
		/// </summary>
		/// <param name="o">An object of type DimensionLinkItem</param>
		protected override void WriteStartElement(object o)
		{
			this.xtw.WriteStartElement(START_ELEMENT);
		}

		/// <summary>
		/// Writes the DimensionLinkItem start element attributes
		/// </summary>
		/// <param name="o">An object of type DimensionLinkItem</param>
		protected override bool WriteStartElementAttributes(object o)
		{
			// With the as cast, any object that is not a DimensionLinkItem fails at the Level1
			// access that follows, not at the cast.
			DimensionLinkItem link = o as DimensionLinkItem;

			xtw.WriteAttributeString(ATTR_LEVEL1, link.Level1.UniqueName);
			xtw.WriteAttributeString(ATTR_LEVEL2, link.Level2.UniqueName);
			xtw.WriteAttributeString(ATTR_REFTYPE1, ((int) link.ReferenceType1).ToString());
			xtw.WriteAttributeString(ATTR_REFTYPE2, ((int) link.ReferenceType2).ToString());

			// Null attribute names are left out rather than written as empty strings, so they read
			// back as null.
			if (link.AttributeName1 != null)
				xtw.WriteAttributeString(ATTR_ATTRIBUTE1, link.AttributeName1);
			if (link.AttributeName2 != null)
				xtw.WriteAttributeString(ATTR_ATTRIBUTE2, link.AttributeName2);
			
			// Returning false skips WriteContent, so each item is an element with attributes only.
			return false;
		}
	}

	/// <summary>
	/// A GenericReader implementation which provides functionality for
	/// reading a DimensionLink object serialized in XML format.
	/// </summary>
	public class DimensionLinkReader : GenericReader
	{
		private Hashtable dataSources;

		/// <summary>
		/// Initializes a new instance of the DimensionLinkReader class.
		/// </summary>
		/// <param name="dataSources">A hashtable of data sources indexed by their
		/// integration vector ID.  This is used to obtain DataSource references
		/// while reading dimension links. Each link holds references to data sources,
		/// but these data sources are serialized as strings and must be re-bound to
		/// the parent connection later.  The only mapping that exists is the unique
		/// integration vector ID of each data source
		/// </param>
		public DimensionLinkReader(Hashtable dataSources)
		{
			if (dataSources == null)
				throw new ArgumentNullException("dataSources");

			this.dataSources = dataSources;
		}

		/// <summary>
		/// Reads a new DimensionLink from the current XmlTextReader.
		/// </summary>
		/// <param name="startElementAttributes">A collection of attributes associated with
		/// the XML element we're reading.
		/// </param>
		/// <returns>A newly initialized DimensionLink</returns>
		protected override object ReadContent(NameValueCollection startElementAttributes)
		{
			string did1 = startElementAttributes["DID1"];
			string did2 = startElementAttributes["DID2"];
			string ds1 = startElementAttributes["DataSourceName1"];
			string ds2 = startElementAttributes["DataSourceName2"];
			string dim_n1 = startElementAttributes["Dimension1"];
			string dim_n2 = startElementAttributes["Dimension2"];

			// The data sources are found by their DID values, which the writer takes from
			// ParentDataSource.Tag. The data source names that are read are not used for the
			// lookup.
			DataSource ds_n1 = (DataSource)dataSources[did1];
			DataSource ds_n2 = (DataSource)dataSources[did2];
			UalSession s1 = ds_n1.ParentConnection.Session;
			UalSession s2 = ds_n2.ParentConnection.Session;

			IDimension dim1 = s1.Cache.GetDimension(ds_n1, dim_n1);
			IDimension dim2 = s2.Cache.GetDimension(ds_n2, dim_n2);
			DimensionLink dimensionLink = new DimensionLink(dim1, dim2);
			// The reader is still positioned within the DimensionLink element. Count is read from
			// this position before ReadStartElement moves on to Items.
			this.xtr.MoveToAttribute("Count");
			int linkItemCount = Convert.ToInt32(this.xtr.Value);
			// <Items>
			this.xtr.ReadStartElement("Items");
			DimensionLinkItemReader dimensionLinkItemReader = new  DimensionLinkItemReader(dimensionLink.Dimension1, dimensionLink.Dimension2);
			for (int i = 0; i < linkItemCount; i++)
				dimensionLink.Items.Add((DimensionLinkItem)dimensionLinkItemReader.Read(this.xtr));
			// Items with no children is written as an empty element, so there is no end tag to
			// read.
			if (linkItemCount > 0)
				this.xtr.ReadEndElement();

			return dimensionLink;
		}
	}

	/// <summary>
	/// A GenericWriter for serializing DimensionLink objects.  This
	/// serializer writes a DimensionLink object to an XmlTextWriter
	/// </summary>
	public class DimensionLinkWriter : GenericWriter
	{
		internal const string START_ELEMENT = "DimensionLink";
		internal const string ATTR_DID1 = "DID1";
		internal const string ATTR_DID2 = "DID2";
		internal const string ATTR_DATASOURCENAME1 = "DataSourceName1";
		internal const string ATTR_DATASOURCENAME2 = "DataSourceName2";
		internal const string ATTR_DIMENSION1 = "Dimension1";
		internal const string ATTR_DIMENSION2 = "Dimension2";
		internal const string NODE_ITEMS = "Items";

		/// <summary>
		/// Initializes a new instance of the DimensionLinkWriter class.
		/// </summary>
		public DimensionLinkWriter()
		{
		}

		/// <summary>
		/// Writes the DimensionLink start element
		/// </summary>
		/// <param name="o">An object of type DimensionLink</param>
		protected override void WriteStartElement(object o)
		{
			this.xtw.WriteStartElement(START_ELEMENT);
		}

		/// <summary>
		/// Writes the DimensionLink start element attributes
		/// </summary>
		/// <param name="o">An object of type DimensionLink</param>
		protected override bool WriteStartElementAttributes(object o)
		{
			// Tag is written as the DID, and readers use it as the key into the data source table.
			// It must be unique for each data source.
			DimensionLink link = (DimensionLink)o;

			this.xtw.WriteAttributeString(ATTR_DID1, link.Dimension1.ParentDataSource.Tag);
			this.xtw.WriteAttributeString(ATTR_DID2, link.Dimension2.ParentDataSource.Tag);
			this.xtw.WriteAttributeString(ATTR_DATASOURCENAME1, link.Dimension1.ParentDataSource.Name);
			this.xtw.WriteAttributeString(ATTR_DATASOURCENAME2, link.Dimension2.ParentDataSource.Name);
			this.xtw.WriteAttributeString(ATTR_DIMENSION1, link.Dimension1.UniqueName);
			this.xtw.WriteAttributeString(ATTR_DIMENSION2, link.Dimension2.UniqueName);

			return true;
		}

		/// <summary>
		/// Writes the DimensionLink element contents
		/// </summary>
		/// <param name="o">An object of type DimensionLink</param>
		protected override void WriteContent(object o)
		{
			DimensionLink link = (DimensionLink)o;

			// The Count attribute on Items is what the reader uses to size its item loop.
			this.xtw.WriteStartElement(NODE_ITEMS);
			this.xtw.WriteAttributeString(ATTR_COUNT, link.Items.Count.ToString());

			DimensionLinkItemWriter dimensionLinkItemWriter = new DimensionLinkItemWriter();
			for (int i = 0; i < link.Items.Count; i++)
				dimensionLinkItemWriter.Write(link.Items[i], this.xtw);

			this.xtw.WriteEndElement();
		}
	}
}
