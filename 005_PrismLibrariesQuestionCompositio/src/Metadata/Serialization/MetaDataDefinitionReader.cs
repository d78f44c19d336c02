/*
 * Rebuilds a MetaDataDefinition from a serialized element whose names match the constants of
 * MetaDataDefinitionWriter. It first reads an optional TableSchema child and then an optional
 * CSVSchema child, handing each to its own nested reader. Next it reads the start-element
 * attributes, falling back to defaults for the optional ones. Finally it chooses one of two
 * MetaDataDefinition constructors, depending on whether an OriginalDatabase attribute is present,
 * and sets the remaining properties on the result.
 */
using System.Collections.Specialized;
using System.Globalization;

using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.Serialization;
using Prism.Libraries.QuestionComposition.Metadata.CSVSchema;
using Prism.Libraries.QuestionComposition.Serialization;
using GenericReader = Prism.Libraries.QuestionComposition.Serialization.GenericReader;

namespace Prism.Libraries.QuestionComposition.Metadata.Serialization
{
	/// <summary>
	/// Summary description for MetaDataDefinitionReader.
	/// </summary>
	public class MetaDataDefinitionReader : GenericReader
	{
		/// <summary>
		/// When overridden in a derived class, focuses the current reference 
		/// to a node, and returns an object representing the node content.
		///	On top of the default behavior, reads the QuoteStyle, QuoteChar and DelimiterChar values.
		/// </summary>
		/// <param name="context">
		/// An object representing the context in which serialization is 
		/// being done.
		/// </param>
		/// <param name="startElementAttributes">
		/// A named value collection containing the attribute values for the current 
		/// node.
		/// </param>
		/// <returns>An object of a type that represents the node content.</returns>
		protected override object ReadContent(SerializationContext context, NameValueCollection startElementAttributes)
		{				
			// The two child checks run in this order, and each looks only at the current node
			// name. TableSchema must therefore come before CSVSchema, or the table schema is
			// skipped.
			ITableSchema tableSchema = null;

			if(xtr.Name == MetaDataDefinitionWriter.NODE_TABLESCHEMA)
			{				
				// A self-closing element has no content and no end tag, so only the start tag is
				// consumed and the schema stays null.
				if(xtr.IsEmptyElement)
					xtr.ReadStartElement(MetaDataDefinitionWriter.NODE_TABLESCHEMA);
				else
				{
					xtr.ReadStartElement(MetaDataDefinitionWriter.NODE_TABLESCHEMA);
					TableSchemaReader reader = new TableSchemaReader();
					// The nested reader consumes the schema content, leaving the cursor on this
					// element's end tag for ReadEndElement.
					tableSchema = (ITableSchema) reader.Read(xtr);
					xtr.ReadEndElement();
				}
			}

			ICSVSchema schema = null;

			if(xtr.Name == MetaDataDefinitionWriter.NODE_CSVSCHEMA)
			{				
				if(xtr.IsEmptyElement)
					xtr.ReadStartElement(MetaDataDefinitionWriter.NODE_CSVSCHEMA);
				else
				{
					xtr.ReadStartElement(MetaDataDefinitionWriter.NODE_CSVSCHEMA);
					DelimitedCSVSchemaReader reader = new DelimitedCSVSchemaReader();
					schema = (ICSVSchema) reader.Read(xtr);
					xtr.ReadEndElement();
				}
			}

			string dbMetadataName = startElementAttributes[MetaDataDefinitionWriter.ATTR_NAME];
			string dbMetadataPhysicalName = startElementAttributes[MetaDataDefinitionWriter.ATTR_PHYSICALNAME];
			string databaseClassId = startElementAttributes[MetaDataDefinitionWriter.ATTR_DATABASE];
			// OnServer is required: bool.Parse throws if it is missing or is not "true" or
			// "false", in any case.
			bool onServer = bool.Parse(startElementAttributes[MetaDataDefinitionWriter.ATTR_ONSERVER]);
			// These defaults stand whenever the matching optional attribute is absent.
			CultureInfo localizationCulture = CultureInfo.CurrentCulture;
			bool firstRowAsFieldsName = true;
			int ignoreFirstRows = 0;
			int ignoreLastRows = 0;
			string ignoreRowsStartsWith = string.Empty;
			string ignoreRowsContains = string.Empty;

			string providerName = string.Empty;
			string schemaName = string.Empty;

			
			if(startElementAttributes[MetaDataDefinitionWriter.ATTR_PROVIDER] != null)
				providerName = startElementAttributes[MetaDataDefinitionWriter.ATTR_PROVIDER];
			
			if(startElementAttributes[MetaDataDefinitionWriter.ATTR_CULTURE]!=null)
			{
				// The culture is stored as an LCID integer, so "1033" yields new
				// CultureInfo(1033); a non-numeric value makes int.Parse throw.
				int cultureLCID = int.Parse(startElementAttributes[MetaDataDefinitionWriter.ATTR_CULTURE]);
				localizationCulture = new CultureInfo(cultureLCID);
			}

			// An empty Schema attribute is treated like a missing one, leaving schemaName empty.
			if(startElementAttributes[MetaDataDefinitionWriter.ATTR_SCHEMA] != null && 
				startElementAttributes[MetaDataDefinitionWriter.ATTR_SCHEMA] != string.Empty)
				schemaName = startElementAttributes[MetaDataDefinitionWriter.ATTR_SCHEMA];

			MetaDataDefinition metadata;

			string originalDatabase = startElementAttributes[MetaDataDefinitionWriter.ATTR_ORIGINALDATABASE];

			// With no OriginalDatabase, the constructor receives the database id and onServer.
			// Otherwise it receives the original provider, database and table instead.
			if(originalDatabase == null || originalDatabase == string.Empty)
				metadata = new MetaDataDefinition(dbMetadataName, dbMetadataPhysicalName, databaseClassId, onServer, tableSchema);
			else
			{
				// The original provider is read from the same Provider attribute that fills
				// providerName.
				string originalProvider = startElementAttributes[MetaDataDefinitionWriter.ATTR_PROVIDER];
				string originalTable =	startElementAttributes[MetaDataDefinitionWriter.ATTR_ORIGINALTABLE];

			metadata = new MetaDataDefinition(dbMetadataName, dbMetadataPhysicalName, originalProvider, originalDatabase, originalTable, tableSchema);
			}

			if(startElementAttributes[MetaDataDefinitionWriter.ATTR_FIRST_ROW_AS_FIELDS_NAMES]!=null)
				firstRowAsFieldsName = System.Convert.ToBoolean(startElementAttributes[MetaDataDefinitionWriter.ATTR_FIRST_ROW_AS_FIELDS_NAMES]);
				
			if(startElementAttributes[MetaDataDefinitionWriter.ATTR_IGNORE_FIRST_ROWS]!=null)
				ignoreFirstRows = System.Convert.ToInt32(startElementAttributes[MetaDataDefinitionWriter.ATTR_IGNORE_FIRST_ROWS]);

			if(startElementAttributes[MetaDataDefinitionWriter.ATTR_IGNORE_LAST_ROWS]!=null)
				ignoreLastRows = System.Convert.ToInt32(startElementAttributes[MetaDataDefinitionWriter.ATTR_IGNORE_LAST_ROWS]);

			if(startElementAttributes[MetaDataDefinitionWriter.ATTR_IGNORE_ROWS_CONTAINS]!=null)
				ignoreRowsContains = startElementAttributes[MetaDataDefinitionWriter.ATTR_IGNORE_ROWS_CONTAINS];

			if(startElementAttributes[MetaDataDefinitionWriter.ATTR_IGNORE_ROWS_STARTS_WITH]!=null)
				ignoreRowsStartsWith = startElementAttributes[MetaDataDefinitionWriter.ATTR_IGNORE_ROWS_STARTS_WITH];

			// These assignments run after construction, so they overwrite anything either
			// constructor set. OnServer is therefore applied even on the path whose constructor
			// does not take it.
			metadata.FirstRowAsFieldsName = firstRowAsFieldsName;
			metadata.IgnoreFirstRows  = ignoreFirstRows;
			metadata.IgnoreLastRows =  ignoreLastRows;
			metadata.IgnoreRowsContains = ignoreRowsContains;
			metadata.IgnoreRowsStartsWith = ignoreRowsStartsWith;
			metadata.CSVSchema = schema;

			metadata.OnServer = onServer;
			metadata.Culture = localizationCulture;
			metadata.Provider = providerName;
			metadata.SchemaName = schemaName; 

			// Applied only when the attribute is present and non-empty; otherwise the value left
			// by the constructor stays.
			if(!string.IsNullOrEmpty(startElementAttributes[MetaDataDefinitionWriter.ATTR_CREATEUNREALDIMENSIONS]))
			metadata.CreateUnrealDimensions = bool.Parse(startElementAttributes[MetaDataDefinitionWriter.ATTR_CREATEUNREALDIMENSIONS]);

			return metadata;
		}
	}
}
