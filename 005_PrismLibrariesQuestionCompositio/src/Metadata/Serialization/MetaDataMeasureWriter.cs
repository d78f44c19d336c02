using Prism.Libraries.QuestionComposition.Serialization;

namespace Prism.Libraries.QuestionComposition.Metadata.Serialization
{
	/// <summary>
	/// Summary description for MetaDataMeasureWriter.
	/// </summary>
	public class MetaDataMeasureWriter : GenericWriter
	{
		/// <summary>
		/// The element is named "Measure", not "MetaDataMeasure"; the name must match what the
		/// reader expects.
		/// </summary>
		internal const string START_ELEMENT = "Measure";
		internal const string ATTR_BASECOLUMN = "BaseColumn";
		internal const string ATTR_CAPTION = "Caption";
		internal const string ATTR_UNIQUENAME = "UniqueName";
		internal const string ATTR_ISNUMERIC = "IsNumeric";
		internal const string ATTR_ISVISIBLE = "IsVisible";
		internal const string ATTR_AGGREGATION = "Aggregation";

		/// <summary>
		/// When derived by a class, writes the start element tag for the specified object.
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
			MetaDataMeasure measureMetadata = (MetaDataMeasure) o;
			xtw.WriteAttributeString(ATTR_BASECOLUMN, measureMetadata.BaseColumn);
			xtw.WriteAttributeString(ATTR_CAPTION, measureMetadata.Caption);
			xtw.WriteAttributeString(ATTR_UNIQUENAME, measureMetadata.UniqueName);
			xtw.WriteAttributeString(ATTR_ISNUMERIC, measureMetadata.IsNumeric.ToString());
			xtw.WriteAttributeString(ATTR_ISVISIBLE, measureMetadata.IsVisible.ToString());
			// Saved as the integer value of the enum, so the order of AggregationTypes members is
			// part of the file format.
			xtw.WriteAttributeString(ATTR_AGGREGATION, ((int) measureMetadata.Aggregation).ToString());

			// Returns false; measures have no child content of their own.
			return false;
		}
	}
}
