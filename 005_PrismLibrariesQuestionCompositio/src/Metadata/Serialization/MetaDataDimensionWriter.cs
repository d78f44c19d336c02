using Prism.Libraries.QuestionComposition.Serialization;

namespace Prism.Libraries.QuestionComposition.Metadata.Serialization
{
	/// <summary>
	/// Summary description for MetaDataDimensionWriter.
	/// </summary>
	public class MetaDataDimensionWriter : GenericWriter
	{
		/// <summary>
		/// Attribute names shared with MetaDataDimensionReader; changing them breaks existing
		/// files.
		/// </summary>
		internal const string START_ELEMENT = "MetaDataDimension";
		internal const string ATTR_BASECOLUMN = "BaseColumn";
		internal const string ATTR_KEY = "Key";
		internal const string ATTR_CAPTION = "Caption";
		internal const string ATTR_UNIQUENAME = "UniqueName";
		internal const string ATTR_LOOKUPTABLE = "LookupTable";
		internal const string ATTR_LOOKUPJOINCOLUMN = "LookupJoinColumn";
		internal const string ATTR_LOOKUPRESULTCOLUMN = "LookupResultColumn";
		internal const string ATTR_DIMENSIONTYPE = "DimensionType";
		internal const string ATTR_FISCALFIRSTMONTH = "FiscalFirstMonth";
		internal const string ATTR_FISCALFIRSTDAY = "FiscalFirstDay";
		internal const string ATTR_ISNUMERIC = "IsNumeric";
		internal const string ATTR_ISVISIBLE = "IsVisible";
		internal const string ATTR_ISREAL = "IsReal";
		internal const string NODE_LEVELS = "Levels";

		/// <summary>
		/// When overridden in a derived class, writes the start element tag for an object.
		/// </summary>
		/// <param name="o">The object to aerialize.</param>
		/// <param name="context">
		/// An object representing the context in which serialization is 
		/// being done.
		/// </param>
		/// <param name="type">The serialization type.</param>
		protected override void WriteStartElement(object o, SerializationContext context, SerializationType type)
		{
			xtw.WriteStartElement(START_ELEMENT);
		}

		/// <summary>
		/// When overridden in a derived class, writes the attributes for an object 
		/// to the start element tag.  
		/// </summary>
		/// <param name="o">The object to aerialize.</param>
		/// <param name="context">
		/// An object representing the context in which serialization is 
		/// being done.
		/// </param>
		/// <param name="type">The serialization type.</param>
		/// <returns>
		/// true if the element is empty, false otherwise.
		/// </returns>
		protected override bool WriteStartElementAttributes(object o, SerializationContext context, SerializationType type)
		{
			MetaDataDimension dimension = (MetaDataDimension) o;
			xtw.WriteAttributeString(ATTR_BASECOLUMN, dimension.BaseColumn);
			// Throws if Key is null. Dimensions loaded by the reader always have a key.
			xtw.WriteAttributeString(ATTR_KEY, dimension.Key.ToString());
			xtw.WriteAttributeString(ATTR_CAPTION, dimension.Caption);
			xtw.WriteAttributeString(ATTR_UNIQUENAME, dimension.UniqueName);
			// Null lookup values are omitted by XmlWriter. The reader then treats an absent
			// LookupTable as a dimension without lookup.
			xtw.WriteAttributeString(ATTR_LOOKUPTABLE, dimension.LookupTable); 
			xtw.WriteAttributeString(ATTR_LOOKUPJOINCOLUMN, dimension.LookupJoinColumn);
			xtw.WriteAttributeString(ATTR_LOOKUPRESULTCOLUMN, dimension.LookupResultColumn);
			// Enums are saved as their integer value, so reordering DimensionTypes would change
			// the meaning of saved files.
			xtw.WriteAttributeString(ATTR_DIMENSIONTYPE, ((int) dimension.DimensionType).ToString());
			xtw.WriteAttributeString(ATTR_FISCALFIRSTMONTH, dimension.FirstFiscalMonth.ToString());
			xtw.WriteAttributeString(ATTR_FISCALFIRSTDAY, dimension.FirstFiscalDay.ToString());
			xtw.WriteAttributeString(ATTR_ISNUMERIC, dimension.IsNumeric.ToString());
			xtw.WriteAttributeString(ATTR_ISVISIBLE, dimension.IsVisible.ToString());
			xtw.WriteAttributeString(ATTR_ISREAL, dimension.IsRealDimension.ToString());
			
			// Returns false so that WriteContent writes the Levels child collection.
			return false;
		}

		/// <summary>
		/// When overridden in a derived class, writes specific data for the object,
		/// here the levels of the dimension.
		/// </summary>
		/// <param name="o">The object to aerialize.</param>
		/// <param name="context">
		/// An object representing the context in which serialization is 
		/// being done.
		/// </param>
		/// <param name="type">The serialization type.</param>
		protected override void WriteContent(object o, SerializationContext context, SerializationType type)
		{
			MetaDataDimension dimensionMetadata = (MetaDataDimension) o;			
			// Levels are nested under a Levels node; each level then writes its own Measures.
			WriteCollection(NODE_LEVELS, dimensionMetadata.Levels, context, type);
		}
	}
}
