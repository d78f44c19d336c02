/*
 * Serializes a DataSource or EmbeddedDataSource to XML in the layout DataSourceReader expects,
 * through overrides of the base GenericWriter steps. WriteStartElement picks the element name from
 * the runtime type, and WriteStartElementAttributes writes the scalar properties. WriteContent
 * emits Metadata, the optional InternalSchema, one Dimensions collection, CachedMetadata and, for
 * embedded sources when enabled, EmbeddedData, in that order. The element and attribute names are
 * internal constants shared with the reader, so renaming one changes the format on both sides.
 */
using System;


using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Parameterization.Variables;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;

using Prism.Libraries.QuestionComposition.Databases.Serialization;


namespace Prism.Libraries.QuestionComposition.Serialization
{
	public class DataSourceWriter : GenericWriter
	{
        #region members
        
        /// <summary>
        /// Assignables written under CachedMetadata; either supplied by the caller or an empty
        /// AssignableCollection.
        /// </summary>
        private IAssignableEnumerator metadataCollection;
        private DimensionWriter dimensionWriter;

        #endregion


        /// <summary>
        /// Element names the reader compares against to choose the plain or the embedded factory.
        /// </summary>
        internal const string START_ELEMENT_DATA_SOURCE = "DataSource";
        internal const string START_ELEMENT_EMBEDDED_DATA_SOURCE = "EmbeddedDataSource";

        internal const string ATTR_NAME = "Name";
        internal const string ATTR_PHYSICALNAME = "PhysicalName";
        internal const string ATTR_DATABASE = "Database";

        internal const string NODE_METADATA = "Metadata";
        internal const string NODE_EMBEDDED_DATA = "EmbeddedData";
        internal const string NODE_CACHED_METADATA = "CachedMetadata";
        internal const string NODE_DIMENSIONS = "Dimensions";
        internal const string NODE_MEASURES = "Measures";
        internal const string NODE_MEASURE = "Measure";
        internal const string NODE_INTERNALSCHEMA = "InternalSchema";
        

		internal const string ATTR_DIMENSION_NAME = "DimensionName";
		internal const string ATTR_LEVEL_NAME = "LevelName";
		internal const string ATTR_EMBEDDED_NAME = "EmbeddedName";
		internal const string ATTR_SOURCELASTMODIFIED = "SourceLastModified";

        internal const string ATTR_VERSION = "Version";
        internal const string ATTR_LOCAL = "Local";
        internal const string ATTR_LOCAL_ROW_COUNT = "LocalRowCount";
        internal const string ATTR_USE_MONET = "UseMonet";
        internal const string ATTR_IS_MULTI_TABLE = "IsMultiTable";

		/// <summary>
		/// Both flags default to true in the constructor; SerializeEmbeddedData decides whether
		/// WriteContent emits the EmbeddedData node.
		/// </summary>
		private bool serializeEmbeddedData;
		private bool serializeMetadataDeclaration;
		
        public DataSourceWriter()
            : this(null)
        { }

        public DataSourceWriter(IAssignableEnumerator metadataCollection)
        {

            this.metadataCollection = metadataCollection != null ? metadataCollection : new AssignableCollection();

            this.serializeEmbeddedData = true;
			this.serializeMetadataDeclaration = true;
            this.dimensionWriter = new DimensionWriter();
        }

        #region common methods

        private void Common_WriteMetadataDefinition(DataSource dataSource)
        {
            // Writes the metadata definition deeply, with no context, under the Metadata element
            // that the reader reads first.
            base.WriteNode(NODE_METADATA, dataSource.MetadataDefinition, null, SerializationType.Deep);
        }

        #region internal schema

        private void Common_WriteInternalSchema(DataSource dataSource) 
        {
            // Left out when there is no internal schema; the reader then uses the constructor that
            // takes database and physical names.
            if (dataSource.InternalSchema != null)
            {
                xtw.WriteStartElement(NODE_INTERNALSCHEMA);

                TableSchemaWriter tsw = new TableSchemaWriter();
                tsw.Write(dataSource.InternalSchema, xtw);

                xtw.WriteEndElement();
            }
        }

        #endregion internal schema

        /// <summary>
        /// Only AssignableCollection and AssignableDictionary are written; any other
        /// IAssignableEnumerator produces no CachedMetadata node.
        /// </summary>
        private void Common_WriteCachedMetadata(DataSource dataSource, SerializationContext context, SerializationType type)
        {
            //If necessary fetch the Metadata information cache
            if (this.metadataCollection == null)
            {
                this.metadataCollection = new AssignableCollection();
            }

            if (this.metadataCollection is AssignableCollection)
            {
                base.WriteNode(NODE_CACHED_METADATA, (AssignableCollection)this.metadataCollection, context, type);
            }
            else if (this.metadataCollection is AssignableDictionary)
            {
                base.WriteNode(NODE_CACHED_METADATA, (AssignableDictionary)this.metadataCollection, context, type);
            }
        }
        

        /// <summary>
        /// Merges regular dimensions and then measures into one collection under Dimensions, e.g.
        /// three regular and one measure give four entries with the measure last; the reader splits
        /// them again by DimensionType.
        /// </summary>
        private void Common_WriteDimensions(DataSource dataSource, SerializationContext context, SerializationType type) 
        {
            DimensionReadOnlyCollection dimensions = new DimensionReadOnlyCollection();
            int i = 0;
            for (; i < dataSource.Dimensions.Count; i++)
            {
                dimensions.Add(dataSource.Dimensions[i]);
            }

            for (i = 0; i < dataSource.MeasureDimensions.Count; i++)
            {
                dimensions.Add(dataSource.MeasureDimensions[i]);
            }

            base.WriteCollection(DataSourceWriter.NODE_DIMENSIONS, dimensions, context, type);
        }

        #endregion

        #region DataSource methods

        void DataSource_WriteStartElement(DataSource dataSource)
        {
            xtw.WriteStartElement(START_ELEMENT_DATA_SOURCE);
        }

        /// <summary>
        /// Every scalar property is written as text: booleans through ToString as "True" or
        /// "False", which bool.Parse in the reader accepts, and LocalRowCount as a decimal integer
        /// such as -1.
        /// </summary>
        void DataSource_WriteStartAttributes(DataSource dataSource)
        {
            xtw.WriteAttributeString(ATTR_NAME, dataSource.Name);
            xtw.WriteAttributeString(ATTR_PHYSICALNAME, dataSource.PhysicalName);
            xtw.WriteAttributeString(ATTR_DATABASE, dataSource.DatabaseName);
            xtw.WriteAttributeString(ATTR_LOCAL, dataSource.Local.ToString());
            xtw.WriteAttributeString(ATTR_VERSION, dataSource.Version);
            xtw.WriteAttributeString(ATTR_LOCAL_ROW_COUNT, dataSource.LocalRowCount.ToString());
            xtw.WriteAttributeString(ATTR_USE_MONET, dataSource.UseMonetDb.ToString());
            xtw.WriteAttributeString(ATTR_IS_MULTI_TABLE, dataSource.ISMultiTable.ToString());

        }
        #endregion

        #region EmbeddedDataSource methods

        void EmbeddedDataSource_WriteStartElement(EmbeddedDataSource embeddedDataSource)
        {
            xtw.WriteStartElement(START_ELEMENT_EMBEDDED_DATA_SOURCE);
        }

        void EmbeddedDataSource_WriteStartAttributes(EmbeddedDataSource embeddedDataSource)
        {
            // Writes the plain attributes first, then the embedded name, then SourceLastModified
            // as DateTime ticks, which the reader turns back into a date with new DateTime(ticks).
            this.DataSource_WriteStartAttributes(embeddedDataSource);
            xtw.WriteAttributeString(ATTR_EMBEDDED_NAME, embeddedDataSource.EmbeddedName);
            xtw.WriteAttributeString(ATTR_SOURCELASTMODIFIED, embeddedDataSource.SourceLastModified.Ticks.ToString());
        }

        void EmbeddedDataSource_WriteEmbeddedData(EmbeddedDataSource embeddedDataSource)
        {
            // The embedded source writes its own content inside EmbeddedData; the reader parses
            // this content as a table and creates it in the storage database.
            xtw.WriteStartElement(NODE_EMBEDDED_DATA);
            embeddedDataSource.GetEmbeddedXml(xtw);   
            xtw.WriteEndElement();
        }

        #endregion

        protected override void WriteStartElement(object o, SerializationContext context, SerializationType type)
        {
            // EmbeddedDataSource is tested first because it is also a DataSource; reversing the
            // checks would write every embedded source as a plain DataSource element.
            if(o is EmbeddedDataSource)
            {
                this.EmbeddedDataSource_WriteStartElement(o as EmbeddedDataSource);
            }
            else if(o is DataSource)
            {
                this.DataSource_WriteStartElement(o as DataSource);
            }
            else
            {
                throw new ArgumentException("Unexpected object.");
            }
        }

        protected override bool WriteStartElementAttributes(object o, SerializationContext context, SerializationType type)
        {
            // The cast throws InvalidCastException for any object that is not a DataSource.
            DataSource dataSource = (DataSource)o;

            if(o is EmbeddedDataSource)
            {
                this.EmbeddedDataSource_WriteStartAttributes((EmbeddedDataSource)o);
            }
            else
            {
                this.DataSource_WriteStartAttributes((DataSource)o);
            }

            return true;
        }

        /// <summary>
        /// Order matters: the reader reads Metadata, InternalSchema, Dimensions and CachedMetadata
        /// in this sequence, then looks for EmbeddedData.
        /// </summary>
        protected override void WriteContent(object o, SerializationContext context, SerializationType type)
        {
            if (o is DataSource == false)
            {
                throw new ArgumentException("Unexpected object.");
            }

            DataSource dataSource = (DataSource)o;

            this.Common_WriteMetadataDefinition(dataSource);

            this.Common_WriteInternalSchema(dataSource);

            this.Common_WriteDimensions(dataSource, context, type);

            this.Common_WriteCachedMetadata(dataSource, context, type);

            // When SerializeEmbeddedData is false the EmbeddedData node is left out, so the reader
            // creates no table and its WasImported stays false.
            if(o is EmbeddedDataSource && this.SerializeEmbeddedData)
            {
                EmbeddedDataSource_WriteEmbeddedData((o as EmbeddedDataSource));
            }
        }

        public bool SerializeEmbeddedData
        {
            get
            {
                return this.serializeEmbeddedData;
            }
            set
            {
                this.serializeEmbeddedData = value;
            }
        }

		public bool SerializeMetadataDeclaration
		{
			get
			{
				return this.serializeMetadataDeclaration;
			}
			set
			{
				this.serializeMetadataDeclaration = value;
			}
		}
	}
}
