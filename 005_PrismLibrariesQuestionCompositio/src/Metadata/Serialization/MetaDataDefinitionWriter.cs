using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.Serialization;
using Prism.Libraries.QuestionComposition.Serialization;
using GenericWriter = Prism.Libraries.QuestionComposition.Serialization.GenericWriter;

namespace Prism.Libraries.QuestionComposition.Metadata.Serialization
{
	/// <summary>
	/// Summary description for MetaDataDefinitionWriter.
	/// </summary>
	public class MetaDataDefinitionWriter : GenericWriter
	{
		/// <summary>
		/// These names form the XML contract with MetaDataDefinitionReader, which reads the same
		/// constants; renaming one breaks loading of files already saved.
		/// </summary>
		internal const string START_ELEMENT = "MetaDataDefinition";
		internal const string ATTR_NAME = "Name";
		internal const string ATTR_PHYSICALNAME = "PhysicalName";
		internal const string ATTR_ONSERVER = "OnServer";
		internal const string ATTR_DATABASE = "Database";
		internal const string ATTR_PROVIDER = "Provider";
		internal const string ATTR_ORIGINALDATABASE = "OriginalDatabase";
		internal const string ATTR_ORIGINALTABLE = "OriginalTable";
		internal const string NODE_DIMENSIONS = "Dimensions";
		internal const string NODE_MEASUREDIMENSIONS = "MeasureDimensions";
		internal const string ATTR_CULTURE = "Culture";
		internal const string ATTR_SCHEMA = "Schema";
		/// <summary>
		/// Abbreviated attribute name. Existing files depend on this exact spelling.
		/// </summary>
		internal const string ATTR_CREATEUNREALDIMENSIONS = "CrUnrealDims";

		internal const string NODE_TABLESCHEMA = "TableSchema";
		internal const string NODE_CSVSCHEMA = "CSVSchema";
		internal const string ATTR_FIRST_ROW_AS_FIELDS_NAMES = "firstRowAsFieldsName";
		internal const string ATTR_IGNORE_FIRST_ROWS = "IgnoreFirstRows";
		internal const string ATTR_IGNORE_LAST_ROWS = "IgnoreLastRows";
		internal const string ATTR_IGNORE_ROWS_STARTS_WITH = "IgnoreRowsStartsWith";
		internal const string ATTR_IGNORE_ROWS_CONTAINS = "IgnoreRowsContains";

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
			// START_ELEMENT is opened here; GenericWriter is expected to close it after the
			// content is written.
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
			MetaDataDefinition metadata = (MetaDataDefinition) o;

			// XmlWriter omits an attribute whose value is null. The reader then sees null and
			// falls back to its defaults, for example an empty Provider.
			xtw.WriteAttributeString(ATTR_NAME, metadata.Name);
			xtw.WriteAttributeString(ATTR_PHYSICALNAME, metadata.PhysicalName);
			xtw.WriteAttributeString(ATTR_DATABASE,	metadata.Database);
			xtw.WriteAttributeString(ATTR_ONSERVER,	metadata.OnServer.ToString());
			// Written as LCID so the reader can rebuild it with new CultureInfo(int), for example
			// 1033.
			xtw.WriteAttributeString(ATTR_CULTURE,	metadata.Culture.LCID.ToString());
			xtw.WriteAttributeString(ATTR_PROVIDER, metadata.Provider);
			xtw.WriteAttributeString(ATTR_SCHEMA, metadata.SchemaName);
			xtw.WriteAttributeString(ATTR_CREATEUNREALDIMENSIONS, metadata.CreateUnrealDimensions.ToString());
			xtw.WriteAttributeString(ATTR_FIRST_ROW_AS_FIELDS_NAMES, metadata.FirstRowAsFieldsName.ToString());
			xtw.WriteAttributeString(ATTR_IGNORE_FIRST_ROWS, metadata.IgnoreFirstRows.ToString());
			xtw.WriteAttributeString(ATTR_IGNORE_LAST_ROWS, metadata.IgnoreLastRows.ToString());
			xtw.WriteAttributeString(ATTR_IGNORE_ROWS_STARTS_WITH, metadata.IgnoreRowsStartsWith);
			xtw.WriteAttributeString(ATTR_IGNORE_ROWS_CONTAINS, metadata.IgnoreRowsContains);

			// OriginalTable is written only together with OriginalDatabase, because the reader
			// uses OriginalDatabase to pick the constructor.
			if(metadata.OriginalDatabase!=null)
			{
				xtw.WriteAttributeString(ATTR_ORIGINALDATABASE, metadata.OriginalDatabase);
				xtw.WriteAttributeString(ATTR_ORIGINALTABLE, metadata.OriginalTable);
			}
			// Returns true even though WriteContent may still emit child nodes; the meaning
			// depends on GenericWriter.
			return true;
		}

		/// <summary>
		/// When derived by a class, writes specific data for the object.
		/// </summary>
		/// <param name="o">The object to aerialize.</param>
		/// <param name="context">
		/// An object representing the context in which serialization is 
		/// being done.
		/// </param>
		/// <param name="type">The serialization type.</param>
		protected override void WriteContent(object o, SerializationContext context, SerializationType type)
		{
			MetaDataDefinition metadata = (MetaDataDefinition) o;

			// TableSchema must be written before CSVSchema because the reader expects them in this
			// order.
			if(metadata.TableSchema != null)
			{
				xtw.WriteStartElement(NODE_TABLESCHEMA);
				TableSchemaWriter writer = new TableSchemaWriter();					
				writer.Write(metadata.TableSchema, xtw);
				xtw.WriteEndElement();
			}

			if(metadata.CSVSchema != null)
			{
				xtw.WriteStartElement(NODE_CSVSCHEMA);
				DelimitedCSVSchemaWriter writer = new DelimitedCSVSchemaWriter();				
				writer.Write(metadata.CSVSchema, xtw);
				xtw.WriteEndElement();
			}
		}	
	}
}
