/*
 * Rebuilds a DataSource or EmbeddedDataSource from the XML that DataSourceWriter produces, and
 * registers it in the SerializationContext. Read (with a status callback) and the ReadContent
 * override read child elements in a fixed order: Metadata, an optional InternalSchema, the
 * dimension collection and CachedMetadata. The public Read then also handles an optional
 * EmbeddedData element. The start element's name decides which of the two factory methods builds
 * the object. Either factory returns an instance the connection already holds under the same name
 * instead of creating a new one. The deserializedDataSource field must be set before dimensions
 * and cached metadata are read, because GetGenericReader and Common_ReadCachedMetadata take the
 * data source name from it.
 */
using System;
using System.Collections;
using System.Xml;
using System.Xml.Serialization;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.LocalData;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Metadata.Serialization;
using Prism.Libraries.QuestionComposition.Databases.Serialization;

namespace Prism.Libraries.QuestionComposition.Serialization
{
	public class DataSourceReader : GenericReader
	{
        private bool deserializeDefinition = true;
		/// <summary>
		/// Set to true only once an EmbeddedData table has been read and the storage step has
		/// finished; reset to false at the start of each embedded read.
		/// </summary>
		private bool wasImported;
		private SynchronizationOption syncOption = SynchronizationOption.Replace;
		UalConnection connection;
		/// <summary>
		/// The data source currently being built; child readers made in GetGenericReader and
		/// Common_ReadCachedMetadata take its Name, so it must be assigned before those reads.
		/// </summary>
		DataSource deserializedDataSource = null;

        /// <summary>
        /// The connection supplies the session for child readers and the DataSources collection
        /// that is searched before any new data source is created.
        /// </summary>
        public DataSourceReader(UalConnection connection)
        {
            if (connection == null) throw new ArgumentNullException("connection");
            
            this.connection = connection;
            wasImported = false;
            deserializedDataSource = null;
        }

        /// <summary>
        /// Joins the two names with a fixed separator string into one key, e.g. dimension "D" and
        /// level "L" give "D" + separator + "L".
        /// </summary>
        private string CreateMeasuresKey(string dimensionName, string levelName)
        {
            return dimensionName + "177C95A7-A61F-4d18-81C6-34745091E4F5" + levelName;
        }

		/// <summary>
		/// Reads one data source element from xtr. A null context is replaced by a fresh one, and a
		/// null statusMethod hands the job to the base Read(xtr, context) instead.
		/// </summary>
		public object Read(XmlTextReader xtr, SerializationContext context, Data.EmbeddedStatusMethod statusMethod)
		{
			if (xtr == null)
			{
				throw new ArgumentNullException("xtr");
			}

            if (context == null)
            {
                context = new SerializationContext();
            }

			if (statusMethod == null)
			{
				return this.Read(xtr, context);
			}

			// Attributes are copied first because ReadStartElement moves past them; the factory
			// methods later look up Name, Version and the other values in this collection.
			System.Collections.Specialized.NameValueCollection startElementAttributes;

            startElementAttributes = new System.Collections.Specialized.NameValueCollection();

			for (int i = 0; i < xtr.AttributeCount; i++)
			{
				xtr.MoveToAttribute(i);

				startElementAttributes.Add(xtr.Name, xtr.Value);
			}

			// Move back to the element
			xtr.MoveToContent();
            
			// Kept so that the plain or embedded factory can be chosen after Metadata and
			// InternalSchema have been read.
			string startNode = xtr.Name;
			xtr.ReadStartElement();

            // ReadNode and ReadCollection read from the field, so it is set before the Metadata node.
            this.xtr = xtr;
			MetaDataDefinition definitionRead = (MetaDataDefinition)this.ReadNode("Metadata", new MetaDataDefinitionReader(), context);
			// Stays null when there is no InternalSchema child, which later selects the
			// constructor that takes database and physical names.
			ITableSchema internalSchema = null;

			if (xtr.Name == "InternalSchema")
			{
				xtr.ReadStartElement("InternalSchema");
				TableSchemaReader tableSchemaReader = new TableSchemaReader();
				internalSchema = (ITableSchema)tableSchemaReader.Read(xtr);
				xtr.ReadEndElement();
			}


            DataSource ds;
            // Only the two element names defined by DataSourceWriter are accepted; any other name
            // throws ArgumentException after Metadata has already been read.
            if (startNode == DataSourceWriter.START_ELEMENT_DATA_SOURCE)
            {
                ds = this.DataSource_ReadContent(definitionRead, internalSchema, new DimensionReadOnlyCollection(), new DimensionReadOnlyCollection(), context, startElementAttributes);
            }
            else if (startNode == DataSourceWriter.START_ELEMENT_EMBEDDED_DATA_SOURCE)
            {
                ds = this.EmbeddedDataSource_ReadContent(definitionRead, internalSchema, new DimensionReadOnlyCollection(), new DimensionReadOnlyCollection(), context, startElementAttributes);
            }
            else
            {
                throw new ArgumentException("Unexpected node.");
            }

            this.deserializedDataSource = ds;

			// An existing entry under the same name is left in place, so a second Read of that
			// name does not replace the registered instance.
			if (context.ContainsDataSource(ds.Name) == false)
			{
				context.AddDataSource(ds);
			}

            // Regular and measure dimensions arrive in one collection; each is routed by
            // DimensionType, and a UniqueName already present is skipped, so a data source taken
            // from the connection keeps its existing dimensions.
            ArrayList dimensions = ReadCollection(context);

            for (int __i = 0; __i < dimensions.Count; __i++)
            {
                Prism.Libraries.QuestionComposition.Data.IDimension dim = (Prism.Libraries.QuestionComposition.Data.IDimension)dimensions[__i];

                Prism.Libraries.QuestionComposition.Data.DimensionReadOnlyCollection coll = dim.DimensionType == Data.DimensionTypes.Measure ? ds.MeasureDimensions : ds.Dimensions;

                if (!coll.Contains(dim.UniqueName))
                {
                    coll.Add(dim);
                }
            }

			// Reads the CachedMetadata node, leaving the reader on the optional EmbeddedData
			// element.
			this.Common_ReadCachedMetadata(context);

			// EmbeddedData is expected only under an EmbeddedDataSource element; the cast below
			// throws InvalidCastException if the source was read as a plain DataSource.
			if (xtr.Name == "EmbeddedData")
			{
				xtr.ReadStartElement("EmbeddedData");
				TableReader tr = new TableReader(ds.Name);
                EmbeddedDataSource eds = (EmbeddedDataSource)ds;
                DateTime sourceDate = eds.SourceLastModified;
				this.wasImported = false;


				Prism.Libraries.QuestionComposition.Databases.Table tbl = (Prism.Libraries.QuestionComposition.Databases.Table)tr.Read(xtr);
				
                // The table read from XML is renamed to the embedded source's physical name, so
                // the existence check and CreateTable both use that name.
                tbl.Name = eds.PhysicalName;

				// If necessary we should create the physical object in the database
				IStorageDatabase sd = PrismDatabase.GetStorageDatabase();

				// The connection is closed in finally even when TableExists or CreateTable throws;
				// in that case wasImported stays false and the exception propagates.
				try
				{
					sd.OpenConnection();

					// The table is created only when none with that name exists in the storage
					// database yet.
					if (sd.TableExists(eds.PhysicalName) == false)
					{
						sd.CreateTable(tbl);
					}
				}
				finally
				{
					sd.CloseConnection();
				}

				this.wasImported = true;


				xtr.ReadEndElement();
			}

            return ds;
        }

        /// <summary>
        /// Override of the base reader's content step. Unlike Read, it first looks up the metadata
        /// definition's name in the context and returns the registered instance early, so a data
        /// source referenced twice resolves to one object.
        /// </summary>
        protected override object ReadContent(SerializationContext context, System.Collections.Specialized.NameValueCollection startElementAttributes)
        {
            MetaDataDefinition definitionRead = (MetaDataDefinition)this.ReadNode("Metadata", new MetaDataDefinitionReader(), context);
            ITableSchema internalSchema = null;

            if (xtr.Name == "InternalSchema")
            {
                xtr.ReadStartElement("InternalSchema");
                TableSchemaReader tableSchemaReader = new TableSchemaReader();
                internalSchema = (ITableSchema)tableSchemaReader.Read(xtr);
                xtr.ReadEndElement();
            }


			string dsName = definitionRead.Name;

			if(context.ContainsDataSource(dsName))
			{
				return context.GetDataSource(dsName);
			}

            DataSource ds;
			
			if (StartNode == DataSourceWriter.START_ELEMENT_DATA_SOURCE)
			{
				ds = this.DataSource_ReadContent(definitionRead, internalSchema, new DimensionReadOnlyCollection(), new DimensionReadOnlyCollection(), context, startElementAttributes);
			}
			else if (StartNode == DataSourceWriter.START_ELEMENT_EMBEDDED_DATA_SOURCE)
			{
				ds = this.EmbeddedDataSource_ReadContent(definitionRead, internalSchema, new DimensionReadOnlyCollection(), new DimensionReadOnlyCollection(), context, startElementAttributes);
			}
			else
			{
				throw new ArgumentException("Unexpected node.");
			}

			context.AddDataSource(ds);

            this.deserializedDataSource = ds;

            ArrayList dimensions = ReadCollection(context);

            for (int __i = 0; __i < dimensions.Count; __i++)
            {
                Prism.Libraries.QuestionComposition.Data.IDimension dim = (Prism.Libraries.QuestionComposition.Data.IDimension)dimensions[__i];

                // Same routing as in Read: measures go to MeasureDimensions, all other types to
                // Dimensions, and duplicates by UniqueName are skipped.
                Data.DimensionReadOnlyCollection coll = ds.Dimensions;
                if (dim.DimensionType == Data.DimensionTypes.Measure) coll = ds.MeasureDimensions;
                if (!coll.Contains(dim.UniqueName))
                {
                    coll.Add(dim);
                }
            }

            this.Common_ReadCachedMetadata(context);


            if (xtr.Name == "InternalSchema")
            {
                //Skip rather than ReadInStartElement, because I know I haven't read any metadata information below the element
                xtr.Skip();
            }

            return ds;
		}

        /// <summary>
        /// Dimension and CalendarTimeDimension children need the session and the name of the data
        /// source being read; other names go to the base reader lookup.
        /// </summary>
        protected override GenericReader GetGenericReader(string nodeName)
        {
            if (nodeName == "Dimension")
            {
                return new DimensionReader(this.connection.Session, deserializedDataSource.Name);
            }
            else if (nodeName == "CalendarTimeDimension")
            {
                return new CalendarTimeDimensionReader(this.connection.Session, deserializedDataSource.Name);
            }
            return base.GetGenericReader(nodeName);
        }

		/// <summary>
		/// Reads the CachedMetadata node with an AssignableCollectionReader bound to the session
		/// and the current data source's name.
		/// </summary>
		private void Common_ReadCachedMetadata(SerializationContext context)
		{
			AssignableCollectionReader acr = new AssignableCollectionReader(connection.Session, deserializedDataSource.Name);
			Data.Parameterization.IAssignableEnumerator assignables = (Data.Parameterization.IAssignableEnumerator)ReadNode(DataSourceWriter.NODE_CACHED_METADATA, acr, context);
		}

		/// <summary>
		/// Builds a plain DataSource from the copied start attributes. Local, LocalRowCount,
		/// UseMonet and IsMultiTable are optional: a missing or empty value keeps false, -1, false
		/// and false, while a present value must parse, e.g. "True" gives true and "abc" throws
		/// FormatException. If the connection already holds a data source with this name, it is
		/// returned unchanged and the parsed flags, definition and dimensions are not applied.
		/// </summary>
		private DataSource DataSource_ReadContent(MetaDataDefinition definition, ITableSchema internalSchema, DimensionReadOnlyCollection regularDimensions, DimensionReadOnlyCollection measureDimensions, SerializationContext context, System.Collections.Specialized.NameValueCollection startElementAttributes)
		{
			string name = startElementAttributes[DataSourceWriter.ATTR_NAME];
			string physicalName = startElementAttributes[DataSourceWriter.ATTR_PHYSICALNAME];
			string databaseName = startElementAttributes[DataSourceWriter.ATTR_DATABASE];
			string version = startElementAttributes[DataSourceWriter.ATTR_VERSION];

			object localObject = startElementAttributes[DataSourceWriter.ATTR_LOCAL];
			bool local = false;
			if (localObject != null && localObject.Equals(string.Empty) == false)
			{
				local = bool.Parse(localObject.ToString());
			}

			object localRowCountObject = startElementAttributes[DataSourceWriter.ATTR_LOCAL_ROW_COUNT];
			int localRowCount = -1;
			if (localRowCountObject != null && localRowCountObject.Equals(string.Empty) == false)
			{
				localRowCount = int.Parse(localRowCountObject.ToString());
			}

			object useMonetObject = startElementAttributes[DataSourceWriter.ATTR_USE_MONET];
			bool useMonet = false;
			if (useMonetObject != null && useMonetObject.Equals(string.Empty) == false)
			{
				useMonet = bool.Parse(useMonetObject.ToString());
			}

			object isMultiTableObject = startElementAttributes[DataSourceWriter.ATTR_IS_MULTI_TABLE];
			bool isMultiTable = false;
			if (isMultiTableObject != null && isMultiTableObject.Equals(string.Empty) == false)
			{
				isMultiTable = bool.Parse(isMultiTableObject.ToString());
			}

			DataSource ds;
			if(connection.DataSources.Contains(name))
			{
				ds = connection.DataSources[name];
			}
			else
			{
				// Without an internal schema the data source is tied to databaseName and
				// physicalName; with one, the schema constructor is used and those two attributes
				// are not passed.
				if (internalSchema == null)
				{
					ds = new DataSource(
						this.connection,
						definition,
						regularDimensions,
						measureDimensions,
						databaseName,
						name,
						physicalName,
						version);
				}
				else
				{
					ds = new DataSource(
						this.connection,
						definition,
						name,
						internalSchema,
						regularDimensions,
						measureDimensions,
						version);
				}

                ds.Local = local;
                ds.LocalRowCount = localRowCount;
                ds.UseMonetDb = useMonet;
                ds.ISMultiTable = isMultiTable;
            }

			return ds;
		}

		/// <summary>
		/// Builds an EmbeddedDataSource. SourceLastModified is required, since long.Parse throws on
		/// a missing or non-numeric value, and it holds DateTime ticks, e.g. 0 gives
		/// DateTime.MinValue. A data source already on the connection under this name is cast and
		/// returned, which throws InvalidCastException if it is not embedded.
		/// </summary>
		private EmbeddedDataSource EmbeddedDataSource_ReadContent(MetaDataDefinition definition, ITableSchema internalSchema, DimensionReadOnlyCollection regularDimensions, DimensionReadOnlyCollection measureDimensions, SerializationContext context, System.Collections.Specialized.NameValueCollection startElementAttributes)
		{
			string databaseName = startElementAttributes[DataSourceWriter.ATTR_DATABASE];
			string name = startElementAttributes[DataSourceWriter.ATTR_NAME];
			string physicalName = startElementAttributes[DataSourceWriter.ATTR_PHYSICALNAME];
			string version = startElementAttributes[DataSourceWriter.ATTR_VERSION];
			string embeddedName = startElementAttributes[DataSourceWriter.ATTR_EMBEDDED_NAME];
			long sourceLastModifiedTicks = long.Parse(startElementAttributes[DataSourceWriter.ATTR_SOURCELASTMODIFIED]);
			DateTime sourceLastModified = new DateTime(sourceLastModifiedTicks);
			if (connection.DataSources.Contains(name))
			{
				return (EmbeddedDataSource)connection.DataSources[name];
			}
			else
			{
				if (internalSchema == null)
				{
					return new EmbeddedDataSource(
						this.connection,
						definition,
						definition,
						regularDimensions,
						measureDimensions,
						databaseName,
						name,
						physicalName,
						version,
						embeddedName,
						sourceLastModified);
				}
				else
				{
					return new EmbeddedDataSource(
						this.connection,
						definition,
						internalSchema,
						regularDimensions,
						measureDimensions,
						databaseName,
						name,
						physicalName,
						version,
						embeddedName,
						sourceLastModified);
				}
			}
		}

		public bool DeserializeDefinition
		{
			get
			{
				return this.deserializeDefinition;
			}
			set
			{
				this.deserializeDefinition = value;
			}
		}

		public bool WasImported
		{
			get
			{
				return this.wasImported;
			}
		}

		public SynchronizationOption SyncOption
		{
			get
			{
				return this.syncOption;
			}
			set
			{
				this.syncOption = value;
			}
		}
	}
}
