using Prism.Libraries.QuestionComposition.Serialization;

namespace Prism.Libraries.QuestionComposition.Metadata.Serialization
{
	/// <summary>
	/// Summary description for MetaDataLevelWriter.
	/// </summary>
	public class MetaDataLevelWriter : GenericWriter
	{
		/// <summary>
		/// Attribute names shared with MetaDataLevelReader; changing them breaks existing files.
		/// </summary>
		internal const string START_ELEMENT = "MetaDataLevel";
		internal const string ATTR_BASECOLUMN = "BaseColumn";
		internal const string ATTR_CAPTION = "Caption";
		internal const string ATTR_UNIQUENAME = "UniqueName";
		internal const string ATTR_LEVELTYPE = "LevelType";
		internal const string NODE_MEASURES = "Measures";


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
			MetaDataLevel level = (MetaDataLevel) o;
			xtw.WriteAttributeString(ATTR_BASECOLUMN, level.BaseColumn);
			xtw.WriteAttributeString(ATTR_CAPTION, level.Caption);
			xtw.WriteAttributeString(ATTR_UNIQUENAME, level.UniqueName);
			// Saved as the integer value of the enum, so the order of LevelTypes members is part
			// of the file format.
			xtw.WriteAttributeString(ATTR_LEVELTYPE, ((int) level.LevelType).ToString());
			
			// Returns false so that WriteContent writes the Measures child collection.
			return false;
		}

		/// <summary>
		/// When overridden in a derived class, writes specific data for the object,
		/// here the measures of the level.
		/// </summary>
		/// <param name="o">The object to aerialize.</param>
		/// <param name="context">
		/// An object representing the context in which serialization is 
		/// being done.
		/// </param>
		/// <param name="type">The serialization type.</param>
		protected override void WriteContent(object o, SerializationContext context, SerializationType type)
		{
			// The variable holds a level despite its name; its measures go under a Measures node.
			MetaDataLevel dimensionMetadata = (MetaDataLevel) o;			
			WriteCollection(NODE_MEASURES, dimensionMetadata.Measures, context, type);
		}
	}
}
