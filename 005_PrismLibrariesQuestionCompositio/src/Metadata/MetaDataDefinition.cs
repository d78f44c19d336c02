using System;
using System.Globalization;
using System.Xml;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Metadata.CSVSchema;
using Prism.Libraries.QuestionComposition.Metadata.Serialization;
using Prism.Libraries.QuestionComposition.Serialization;

using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Metadata
{
    /// <summary>
    /// Contains all relevant data to create a query on a given database.
    /// </summary>
    //**************************************************************
    public class MetaDataDefinition : ISerializable, IDictionaryElement
    //**************************************************************
    {
        /// <summary>
        /// Name of the table in the database.
        /// </summary>
        private string physicalName;
        /// <summary>
        /// Name of the query table definition, it can 
        /// be different that the name of the table in the database.
        /// </summary>
        private string name;
        /// <summary>
        /// Name of the database where the table resides.
        /// It could be a database or a server.
        /// </summary>
        private string database;
        /// <summary>
        /// If DatabaseDefinition.OnServer is true, this is sets with
        /// the name of the DatabaseProvider.
        /// </summary>
        private string provider;
        /// <summary>
        /// This is the value of the Database property. It is the name of
        /// the database in the server or ProviderFactory, or the name of 
        /// the file or document in a ProviderFactory in the local machine.
        /// </summary>
        private string originalDatabase; 
        /// <summary>
        /// Name of the table in the original database.
        /// </summary>
        private string originalTable;
        /// <summary>
        /// Schema name of the table.
        /// </summary>
        private string schemaName; 
        /// <summary>
        /// If true, the table exists in a processing database 
        /// server like Microsoft Analysis Services. Otherwise, the table 
        /// exists in a client server database.
        /// </summary>
        private bool metadataOnServer;
        /// <summary>
        /// Creates unreal dimensions where
        /// <c>IDimension.IsRealDimension</c> is false.
        /// By default its value is true.
        /// </summary>
        private bool createUnrealDimensions;
        /// <summary>
        /// Contains the non-measure dimensions of the table.
        /// </summary>
        private MetaDataDimensionDictionary dimensions;
        /// <summary>
        /// Contains the measure dimensions of the table.
        /// </summary>
        private MetaDataDimensionDictionary measureDimensions;
        /// <summary>
        /// The set of all dimensions.
        /// </summary>
        private MetaDataDimensionDictionary allDimensions;
        /// <summary>
        /// Contains the culture used to get the dimensions.
        /// The table can have dimensions in different formats.
        /// </summary>
        private CultureInfo culture;
        /// <summary>
        /// Contains schema information about the table.
        /// </summary>
        private ITableSchema tableSchema;
        /// <summary>
        /// Contains the csv information about the file.
        /// </summary>
        private ICSVSchema csvSchema;
        /// <summary>
        /// Hold whether the first row in the upload is the field names.
        /// </summary>
        private bool firstRowAsFieldsName;
        /// <summary>
        /// The index number of the first rows that should be remove.
        /// </summary>
        private int ignoreFirstRows;
        /// <summary>
        /// The index number of the last rows that should be remove.
        /// </summary>
        private int ignoreLastRows;
        /// <summary>
        /// Holds a string which indicates the start of values that should be removed.
        /// </summary>
        private string ignoreRowsStartsWith;
        /// <summary>
        /// Holds a string that, if contained by the entire row, designates that entire row to be ignored.
        /// </summary>
        private string ignoreRowsContains;

        /// <summary>
        /// All the dimensions belonging to a table
        /// </summary>
        private void GetAllDimensions()
        //*****************************
        {
            // The set is rebuilt from scratch on every call, so it always reflects the current
            // contents of both dictionaries. Ordinary dimensions come first, then measure
            // dimensions, each in insertion order.
            allDimensions = new MetaDataDimensionDictionary();
            allDimensions.AddRange(dimensions);
            allDimensions.AddRange(measureDimensions);

        } //GetAllDimensions

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">Name of the query table definition.</param>
        /// <param name="physicalName">Name of the table in database.</param>
        /// <param name="database">Name of the database.</param>
        /// <param name="onServer">Indicate whether the definition exists UAS.</param>
        /// <param name="tableSchema">The schema for the table in database.</param>
        //********************************************
        public MetaDataDefinition(String name, String physicalName, String database, bool onServer,
            ITableSchema tableSchema)
            //********************************
        {
            if (name == null) throw new ArgumentNullException("name");
            if (database == null) throw new ArgumentNullException("database");

            this.name = name;
            // When no physical name is given, the table name in the database is taken to be the
            // definition name.
            this.physicalName = (physicalName != null) ? physicalName : name;
            metadataOnServer = onServer;
            this.database = database;
            // The original database and table start out equal to the database and definition name.
            // They can only differ when the provider-based constructor is used.
            originalDatabase = database;
            originalTable = name;
            dimensions = new MetaDataDimensionDictionary();
            measureDimensions = new MetaDataDimensionDictionary();
            allDimensions = new MetaDataDimensionDictionary();

            // The culture is captured once, at construction. Later changes to the thread culture
            // do not affect this definition.
            culture = CultureInfo.CurrentCulture;

            schemaName = null;
            this.tableSchema = tableSchema;
            createUnrealDimensions = true;
            firstRowAsFieldsName = true;
            ignoreFirstRows = 0;
            ignoreLastRows = 0;
            // This goes through the property, which stores the value unchanged. The result is the
            // same as assigning the field directly.
            IgnoreRowsContains = string.Empty;
            ignoreRowsStartsWith = string.Empty;

        } //MetaDataDefinition

        //**********************************************
        public MetaDataDefinition(String name, String physicalName, String providerName,
            String originalDatabaseName, String originalTableName, ITableSchema tableSchema)
            //**********************************************
        {
            if (name == null) throw new ArgumentNullException("name");
            // A null physical name is rejected here under the parameter name "caption". As a
            // result, the fallback to the name a few lines below never applies in this
            // constructor.
            if (physicalName == null) throw new ArgumentNullException("caption");
            if (providerName == null) throw new ArgumentNullException("providerName");
            if (originalDatabaseName == null) throw new ArgumentNullException("originalDatabaseName");
            if (originalTableName == null) throw new ArgumentNullException("originalTableName");

            this.name = name;
            this.physicalName = (physicalName != null) ? physicalName : name;
            // This constructor always starts off the server. The OnServer getter recomputes the
            // flag from Provider anyway.
            metadataOnServer = false;
            this.database = originalDatabaseName;
            this.provider = providerName;
            dimensions = new MetaDataDimensionDictionary();
            measureDimensions = new MetaDataDimensionDictionary();
            allDimensions = new MetaDataDimensionDictionary();

            culture = CultureInfo.CurrentCulture;

            schemaName = null;
            this.tableSchema = tableSchema;
            createUnrealDimensions = true;
            firstRowAsFieldsName = true;
            ignoreFirstRows = 0;
            ignoreLastRows = 0;
            IgnoreRowsContains = string.Empty;
            ignoreRowsStartsWith = string.Empty;

            // Both arguments were already checked for null above, so only the else branches run in
            // practice.
            if (originalDatabaseName == null)
                originalDatabase = name;
            else
                originalDatabase = originalDatabaseName;

            if (originalTableName == null)
                originalTable = originalTableName;
            else
                originalTable = originalTableName;

        } //MetaDataDefinition

        //**********************************************
        public MetaDataDefinition(String name, String physicalName, String providerName,
            String originalDatabaseName, String originalTableName, ITableSchema tableSchema, ICSVSchema csvSchema)
            : this(name, physicalName, providerName, originalDatabaseName, originalTableName, tableSchema)
        //**********************************************
        {
            // The CSV schema is only set after the full chained constructor has finished. It may
            // be null, and GenerateEmpty passes null.
            this.csvSchema = csvSchema;
        }

        /// <summary>
        /// Makes a copy of the specified definition.
        /// </summary>
        /// <param name="definition">Definition to be copied.</param>
        //**********************************************
        public MetaDataDefinition(MetaDataDefinition definition)
        //**********************************************
        {
            this.physicalName = definition.physicalName;
            this.name = definition.name;
            this.database = definition.database;
            this.provider = definition.provider;
            this.originalDatabase = definition.originalDatabase;
            this.originalTable = definition.originalTable;

            this.metadataOnServer = definition.metadataOnServer;
            // These are fresh dictionaries, so the copy never shares dimension collections with
            // the source.
            dimensions = new MetaDataDimensionDictionary();
            
            measureDimensions = new MetaDataDimensionDictionary();

            // The culture, table schema and CSV schema are shared by reference with the source,
            // not duplicated.
            this.culture = definition.culture;
            this.schemaName = definition.schemaName;
            this.tableSchema = definition.tableSchema;
            this.createUnrealDimensions = definition.createUnrealDimensions;
            this.csvSchema = definition.csvSchema;
            this.firstRowAsFieldsName = definition.firstRowAsFieldsName;
            this.ignoreFirstRows = definition.ignoreFirstRows;
            this.ignoreLastRows = definition.ignoreLastRows;
            this.ignoreRowsContains = definition.ignoreRowsContains;
            this.ignoreRowsStartsWith = definition.ignoreRowsStartsWith;

            // Each dimension is rebuilt with this copy as its owner, so its Definition points at
            // the copy rather than the source.
            for (int i = 0; i < definition.Dimensions.Count; ++i)
            {
                // The dimension copy constructor also deep-copies its levels and their measures.
                MetaDataDimension dimension = new MetaDataDimension(this, definition.Dimensions[i]);
                dimensions.Add(dimension);
            }

            for (int i = 0; i < definition.MeasureDimensions.Count; ++i)
            {
                MetaDataDimension dimension = new MetaDataDimension(this, definition.MeasureDimensions[i]);
                measureDimensions.Add(dimension);
            }

        } //MetaDataDefinition

        /// <summary>
        /// Constructor that clones the specified definition with the new name.
        /// </summary>
        /// <param name="definition">Definition to be copied.</param>
        /// <param name="newName">Alternate name for the definition.</param>
        //**********************************************
        public MetaDataDefinition(MetaDataDefinition definition, string newName)
            //**********************************************
                : this(definition)
        {
            // Only the name changes. PhysicalName and OriginalTable keep the source values, and
            // the dictionary key follows Name.
            this.name = newName;
        }// MetaDataDefinition


        /// <summary>
        /// Try to find a measure in all the levels contained in the dimension.
        /// </summary>
        /// <param name="dimension">Dimension the measure is going to be searched</param>
        /// <param name="baseColumn">Association of this measure</param>
        /// <returns>The measure in question, and if there isn't one, "null".</returns>
        //*****************************************************************
        public MetaDataMeasure FindMeasure(MetaDataDimension dimension, string baseColumn)
            //*****************************************************************
        {
            // A null dimension or column gives null rather than an exception.
            if (dimension == null || baseColumn == null)
                return null;

            // Levels are searched in order and the first measure whose BaseColumn matches exactly
            // (ordinal) wins. For definitions that are not on the server, BaseColumn carries the
            // aggregation prefix and may have trailing underscores, so callers must pass that
            // stored form.
            for (int i = 0; i < dimension.Levels.Count; ++i)
            {
                MetaDataLevel level = dimension.Levels[i];
                for (int j = 0; j < level.Measures.Count; ++j)
                {
                    MetaDataMeasure measure = level.Measures[j];
                    if (measure.BaseColumn == baseColumn)
                        return measure;
                }
            }

            return null;

        } //FindMeasure

        /// <summary>
        /// Create a new non-level dimension for the table.
        /// </summary>
        /// <param name="baseColumn">Field name in the database.</param>
        /// <param name="caption">Name to be used in the dimension.</param>
        /// <param name="dimensionType">Type of dimension to be added.</param>
        /// <param name="uniqueName">Unique name of the dimension; a new one is generated when null.</param>
        /// <returns>The new dimension.</returns>
        //***************************************************
        public MetaDataDimension CreateDimension(string baseColumn, string caption, DimensionTypes dimensionType,
            string uniqueName)
        //***************************************************
        {
            MetaDataDimension newDimension = new MetaDataDimension(this, baseColumn, caption, dimensionType);
            if (uniqueName == null)
                uniqueName = Guid.NewGuid().ToString();
            // Key and UniqueName are kept identical, and the key is what the dimension dictionary
            // indexes on.
            newDimension.Key = newDimension.UniqueName = uniqueName;
            // The cached combined set is dropped because it would otherwise miss the new
            // dimension. The AllDimensions getter rebuilds it in any case.
            allDimensions = null;
            
            // The dimension type alone decides which of the two collections receives the new
            // dimension.
            if (dimensionType == DimensionTypes.Measure)
                this.MeasureDimensions.Add(newDimension);
            else
                this.Dimensions.Add(newDimension);
            
            return newDimension;

        } //CreateDimension

        /// <summary>
        /// Create a new non-level dimension for the table.
        /// </summary>
        /// <param name="baseColumn">Field name in the database.</param>
        /// <param name="caption">Name to be used in the dimension.</param>
        /// <param name="dimensionType">Type of dimension to be added.</param>
		/// <returns>The new dimension.</returns>
		//***************************************************
		public MetaDataDimension CreateDimension(string baseColumn, string caption, DimensionTypes dimensionType)
		//***************************************************
		{
            return CreateDimension(baseColumn, caption, dimensionType, null);
		} //CreateDimension

        /// <summary>
        /// Create a new non-level dimension for the table.
        /// </summary>
        /// <param name="baseColumn">Field name in the database.</param>
        /// <param name="caption">Name to be used in the dimension.</param>
        /// <param name="dimensionType">Type of dimension to be added.</param>
        /// <param name="lookupTable">Table name to join for granular compisition.</param>
        /// <param name="lookupJoinColumn">Basic column to perform the join.</param>
        /// <param name="lookupResultColumn">Resulting column of the join.</param>
		/// <returns>The new dimension.</returns>
		//***************************************************
        public MetaDataDimension CreateDimension(string baseColumn, string caption, DimensionTypes dimensionType, string lookupTable, string lookupJoinColumn, string lookupResultColumn)
		//***************************************************
		{
            MetaDataDimension newDimension = new MetaDataDimension(this, baseColumn, caption, dimensionType, lookupTable, lookupJoinColumn, lookupResultColumn);
            // Only Key is set to the GUID here. UniqueName keeps whatever the dimension
            // constructor assigned.
            newDimension.Key = Guid.NewGuid().ToString();
            allDimensions = null;

            if (dimensionType == DimensionTypes.Measure)
                this.MeasureDimensions.Add(newDimension);
            else
                this.Dimensions.Add(newDimension);

            return newDimension;

		} //CreateDimension

        /// <summary>
        /// Empty dimensions and measureDimensions.
        /// </summary>
        //***************
        public void Empty()
        //***************
        {
            // Only the two source collections are cleared. AllDimensions reflects this on its next
            // access, because it rebuilds every time.
            dimensions.Clear();
            measureDimensions.Clear();

        } //Empty

        #region Get/Set accessors implementations

        /// <summary>
        /// Name of the table definition.
        /// </summary>
        //***************************************************************
        public String Name
        //***************************************************************
        {
            get { return name; }
        } //Name

        /// <summary>
        /// Name of the table in the database.
        /// </summary>
        //************************************************************
        public String PhysicalName
        //************************************************************
        {
            get { return physicalName; }
        } //PhysicalName

        /// <summary>
        /// Database containing this table.
        /// </summary>
        //***********************************************************
        public String Database
        //***********************************************************
        {
            get { return database; }
        } //Database


        /// <summary>
        /// The provider when this definition is on the server.
        /// </summary>
        //********************************************************************
        public String Provider
        //********************************************************************
        {
            get { return provider; }
            set { provider = value; }
        } //Provider

        /// <summary>
        /// Qualified table name.
        /// </summary>
        //********************************************************************
        public String SchemaName
        //********************************************************************
        {
            get { return schemaName; }
            set { schemaName = value; }
        } //SchemaName


        /// <summary>
        /// The original database when the definition is server based.
        /// </summary>
        //********************************************************************
        public String OriginalDatabase
        //********************************************************************
        {
            get { return originalDatabase; }
        } //OriginalDatabase

        /// <summary>
        /// The nama of the original table when the database is on the server.
        /// </summary>
        //********************************************************************
        public String OriginalTable
        //********************************************************************
        {
            get { return originalTable; }
        } //OriginalTable

        /// <summary>
        /// Indicates whether the MetaData is going to be created on server.
        /// </summary>
        //************************************************************
        public bool OnServer
            //************************************************************
        {
            get
            {
                // With a provider the flag is recomputed from it on every read, so a value written
                // through the setter is overwritten whenever the getter runs. With no provider the
                // stored flag stands.
                if (Provider != null)
                {
                    // The match ignores case because of the upper-casing. For example, "msolap9"
                    // counts as on-server, while "MSOLAP10" does not.
                    if (Provider.ToUpper() == "MSOLAP8" ||
                        Provider.ToUpper() == "MSOLAP9" ||
                        Provider.ToUpper() == "MICROSOFT ANALYSIS SERVICES" ||
                        Provider.ToUpper() == "MICROSOFT ANALYSIS SERVICES 2005")
                        metadataOnServer = true;
                    else
                        metadataOnServer = false;
                }

                return metadataOnServer;

            }
            set { metadataOnServer = value; }
        } //OnServer

        /// <summary>
        /// Database culture.
        /// </summary>
        //*************************************
        public CultureInfo Culture
        //*************************************
        {
            get { return culture; }
            set
            {
                // Assigning null falls back to the current thread culture, so Culture is never
                // null.
                if (value == null)
                    culture = CultureInfo.CurrentCulture;
                else
                    culture = value;
            }
        } //Culture

        /// <summary>
        /// The schema definition for the table.
        /// </summary>
        //************************************
        public ITableSchema TableSchema
        //************************************
        {
            get { return tableSchema; }
            set { tableSchema = value; }
        } //TableSchema

        /// <summary>
        /// Returns the CSV header information.
        /// </summary>
        //*******************************
        public ICSVSchema CSVSchema
        //*******************************
        {
            get { return csvSchema; }
            set { csvSchema = value; }
        } //CSVSchema

        /// <summary>
        /// Holds whether the first row in the upload is the field names.
        /// </summary>
        //**************************************************
        public bool FirstRowAsFieldsName
        //**************************************************
        {
            get { return firstRowAsFieldsName; }
            set { firstRowAsFieldsName = value; }
        } //FirstRowAsFieldsName

        /// <summary>
        /// Holds the number of first row values that should be removed.
        /// </summary>
        //**************************************************
        public Int32 IgnoreFirstRows
        //**************************************************
        {
            get { return ignoreFirstRows; }
            set { ignoreFirstRows = value; }
        } //IgnoreFirstRows

        /// <summary>
        /// Holds the number of last row values that should be removed.
        /// </summary>
        //**************************************************
        public Int32 IgnoreLastRows
        //**************************************************
        {
            get { return ignoreLastRows; }
            set { ignoreLastRows = value; }
        } //IgnoreLastRows

        /// <summary>
        /// Holds a string which indicates the start of values that should be removed.
        /// </summary>
        //**************************************************
        public String IgnoreRowsStartsWith
        //**************************************************
        {
            get { return ignoreRowsStartsWith; }
            set { ignoreRowsStartsWith = value; }
        } //IgnoreRowsStartsWith

        /// <summary>
        /// Holds a string that, if contained by the entire row, designates that entire row to be ignored.
        /// </summary>
        //**************************************************
        public String IgnoreRowsContains
        //**************************************************
        {
            get { return ignoreRowsContains; }
            set { ignoreRowsContains = value; }
        } //IgnoreRowsContains

        /// <summary>
        /// Indicates whether the unreal dimensions are going to be created.
        /// </summary>
        //*************************************************
        public bool CreateUnrealDimensions
            //*************************************************
        {
            get { return createUnrealDimensions; }
            set { createUnrealDimensions = value; }
        } //CreateUnrealDimensions

        /// <summary>
        /// References to the definition of dimenions.
        /// </summary>
        //*********************************************************************
        public MetaDataDimensionDictionary Dimensions { get { return dimensions; } }
        //*********************************************************************

        /// <summary>
        /// References to the definition of measure dimenions.
        /// </summary>
        //***********************************************************************
        public MetaDataDimensionDictionary MeasureDimensions { get { return measureDimensions; } }
        //***********************************************************************

        //***********************************************************************
        public MetaDataDimensionDictionary AllDimensions
        //***********************************************************************
        {
            get
            {
                // Every read allocates a new combined dictionary. Callers that read repeatedly
                // should keep the returned instance.
                GetAllDimensions();
                return allDimensions;
            }
        }

        #endregion

        /// <summary>
        /// Copies this definition to another definition.
        /// </summary>
        /// <returns>The copy of this definition.</returns>
        //**********************************************************************
        public MetaDataDefinition Clone()
        //**********************************************************************
        {
            // This is a deep copy of the dimensions, levels and measures. The schemas and culture
            // are still shared with the original.
            return new MetaDataDefinition(this);
        } //Clone


        //***************************************************
        object IDictionaryElement.Key { get { return this.Name; } }
        //***************************************************

        /// <exclude/>
        //***************************************************
        public string Serialize(SerializationContext context, SerializationType type)
        //***************************************************
        {
            return new MetaDataDefinitionWriter().Write(this, context, type);
        }

        //*****************************************************************
        /// <exclude/>
        public void Serialize(XmlTextWriter xtw, SerializationContext context, SerializationType type)
        //*****************************************************************
        {
            new MetaDataDefinitionWriter().Write(this, xtw, context, type);
        }

        /// <summary>
        /// Generates an empty instance of MetaDataDefinition.
        /// </summary>
        /// <returns>The generated MetaDataDefinition.</returns>
        //*****************************************************************
        public static MetaDataDefinition GenerateEmpty()
        //*****************************************************************
        {
            // The physical name must be non-null for this constructor, so an empty string is
            // passed for every name. This definition serves as a placeholder owner, for example
            // for MetaDataDimension.Create.
            return new MetaDataDefinition(String.Empty, String.Empty, String.Empty, String.Empty, String.Empty,
                new TableSchema(), null);
        }
    }
}
