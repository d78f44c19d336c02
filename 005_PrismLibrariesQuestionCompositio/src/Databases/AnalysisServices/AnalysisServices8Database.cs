/*
 * Exposes an OLAP catalog reached through ADOMD.NET as an AnalyticDatabase. Each cube becomes a
 * table schema whose columns are its hierarchies and measures, read from the server's schema
 * rowsets. A nested metadata provider borrows a connection from the owning database for each
 * member or measure request and hands it to the provider registered as QUERY_PROVIDER_NAME. A
 * nested translator and TranslateUalQuery turn queries into MDX through the "mdx.ms" provider, and
 * CreatePivotReader rewraps returned cell sets. GetQueryPivotSchema derives a pivot layout for a
 * query from the cube schema, and the measures hierarchy and level names are cached for the last
 * cube asked about.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using Prism.Libraries.QuestionComposition.Data;
using System.Data.OleDb;
using System.Xml;
using Prism.Libraries.QuestionComposition.Databases.Translation;
using System.Globalization;
using Microsoft.AnalysisServices.AdomdClient;
using Concatenation = System.Collections.Generic.KeyValuePair<System.Int32, System.Collections.Generic.List<System.Int32>>;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using System.IO;
using CellSetWrapper = System.Collections.Generic.KeyValuePair<string, Microsoft.AnalysisServices.AdomdClient.CellSet>;
using System.Security.AccessControl;
using Prism.Libraries.QuestionComposition.Data.MetaDataConsumers;
using Prism.Runtime.UAS.Providers;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Dimension = Prism.Libraries.QuestionComposition.Data.Dimension;
using Level = Prism.Libraries.QuestionComposition.Data.Level;
using Member = Prism.Libraries.QuestionComposition.Data.Member;

namespace Prism.Libraries.QuestionComposition.Databases.AnalysisServices
{
	public class AnalysisServices8Database : AnalyticDatabase, IAnalyticDatabase
	{
		#region AnalysisServicesMetadataProvider class
		/// <summary>
		/// Wraps each caller's callbacks in a consumer object and forwards the request to the query
		/// provider. An open connection is taken from the owning database before the call and
		/// passed back to CloseConnection after the provider returns.
		/// </summary>
		private class AnalysisServicesMetadataProvider : IMetadataProvider
		{
			private AnalysisServices8Database database;
			/// <summary>
			/// A single provider instance serves every method here, so each method assigns its
			/// Connection right before delegating.
			/// </summary>
			private IProvider metadataProvider;
			public AnalysisServicesMetadataProvider(AnalysisServices8Database database)
			{
				if (database == null)
				{
					throw new ArgumentNullException("database");
				}
				this.database = database;
				// The provider is resolved once, at construction, and is not looked up again
				// afterwards.
				this.metadataProvider = ProviderInfo.GetProvider(QUERY_PROVIDER_NAME);
			}

			/// <summary>
			/// The data source, dimension and the member's own level all come from the member's
			/// parents. The casts require the concrete Data.Dimension and Data.Level types, so any
			/// other implementation raises InvalidCastException. Results reach callback1 or
			/// callback2 through the MemberConsumer, not as a return value.
			/// </summary>
			public void GetAncestorMember(Member member, Level level,
				MemberConsumerMethod callback1, TimeMemberConsumerMethod callback2)
			{
				MemberConsumer consumer = new MemberConsumer(callback1, callback2);

				DataSource dataSource = member.ParentDimension.ParentDataSource;
				Dimension dimension = (Dimension)member.ParentDimension;
				Level dimensionLevel = (Level)member.ParentLevel;

				AdomdConnection conn = (AdomdConnection)database.GetOpenConnection();

				metadataProvider.Connection = conn;
				metadataProvider.GetAncestorMember(dataSource, dimension, dimensionLevel, member, level, consumer);

				database.CloseConnection(conn);
			}

			/// <summary>
			/// Same connection pattern as GetAncestorMember. Only the dimension and its data source
			/// are passed, and the default member arrives through the consumer.
			/// </summary>
			public void GetDefaultMember(Dimension dimension, MemberConsumerMethod callback1, TimeMemberConsumerMethod callback2)
			{
				MemberConsumer consumer = new MemberConsumer(callback1, callback2);

				DataSource dataSource = dimension.ParentDataSource;

				AdomdConnection conn = (AdomdConnection)database.GetOpenConnection();

				metadataProvider.Connection = conn;
				metadataProvider.GetDefaultMemberForDimension(dataSource, dimension, consumer);

				database.CloseConnection(conn);
			}

			/// <summary>
			/// Uses the provider's measure-dimension variant, and the result is delivered to the
			/// single MeasureConsumerMethod callback.
			/// </summary>
			public void GetDefaultMeasure(Dimension dimension, MeasureConsumerMethod callback)
			{
				MeasureConsumer consumer = new MeasureConsumer(callback);

				DataSource dataSource = dimension.ParentDataSource;

				AdomdConnection conn = (AdomdConnection)database.GetOpenConnection();

				metadataProvider.Connection = conn;
				metadataProvider.GetDefaultMemberForMeasureDimension(dataSource, dimension, consumer);

				database.CloseConnection(conn);
			}

			/// <summary>
			/// Lists the attributes that members of the level can carry. The level's parent
			/// dimension must be a concrete Data.Dimension for the cast to succeed.
			/// </summary>
			public void GetLevelAttributes(Level level, MemberAttributeConsumerMethod callback)
			{
				MemberAttributeConsumer consumer = new MemberAttributeConsumer(callback);

				DataSource dataSource = level.ParentDimension.ParentDataSource;
				Dimension dimension = (Dimension)level.ParentDimension;

				AdomdConnection conn = (AdomdConnection)database.GetOpenConnection();

				metadataProvider.Connection = conn;
				metadataProvider.GetAvailableMemberAttributesForLevel(dataSource, dimension, level, consumer);

				database.CloseConnection(conn);
			}

			/// <summary>
			/// Fetches the attribute values of one member. The member's level is passed alongside
			/// it, so both parents must be the concrete Data types.
			/// </summary>
			public void GetMemberAttributes(Member member, MemberAttributeConsumerMethod callback)
			{
				MemberAttributeConsumer consumer = new MemberAttributeConsumer(callback);

				DataSource dataSource = member.ParentDimension.ParentDataSource;
				Dimension dimension = (Dimension)member.ParentDimension;
				Level level = (Level)member.ParentLevel;

				AdomdConnection conn = (AdomdConnection)database.GetOpenConnection();

				metadataProvider.Connection = conn;
				metadataProvider.GetMemberAttributes(dataSource, dimension, level, member, consumer);

				database.CloseConnection(conn);
			}
		}
		#endregion

		#region AnalysisServicesTranslator Class

		/// <summary>
		/// Pairs the "mdx.ms" provider with one ADOMD connection. The connection is reassigned to
		/// the provider at the start of every call, so replacing it through the Connection property
		/// affects the next translation.
		/// </summary>
		private class AnalysisServicesTranslator : IQueryTranslator
		{
			private IProvider translationProvider;
			private AdomdConnection connection;

			public AnalysisServicesTranslator(AdomdConnection connection)
			{
				if (connection == null)
					throw new ArgumentNullException("connection");

				this.translationProvider = ProviderInfo.GetProvider("mdx.ms");
				this.connection = connection;
			}


			/// <summary>
			/// Returns the MDX text produced by the provider. The positional parameters come back
			/// through the out argument and must be passed unchanged to GetReader for the same
			/// query.
			/// </summary>
			public string Translate(Query query, out object[] parameters)
			{
				this.translationProvider.Connection = this.connection;
				string mdxString = this.translationProvider.Translate(query, out parameters);

				return mdxString;
			}

			/// <summary>
			/// The reader must be a CellSetPivotReader, otherwise the cast throws
			/// InvalidCastException. Only its CellSet is handed to the provider, which produces the
			/// row reader.
			/// </summary>
			public IQueryRowReader GetReader(IDataReader dataReader, Query query, object[] parameters)
			{
				this.translationProvider.Connection = this.connection;
				CellSetPivotReader cSPR = (CellSetPivotReader)dataReader;

				return this.translationProvider.GetNativeRowReader(query, cSPR.CellSet,parameters);
			}


			/// <summary>
			/// The setter rejects null and casts to AdomdConnection, so any other IDbConnection
			/// raises InvalidCastException.
			/// </summary>
			public IDbConnection Connection
			{
				get { return this.connection; }
				set
				{
					if (value == null)
						throw new ArgumentNullException("value");

					this.connection = (AdomdConnection)value;
				}
			}
		}

		#endregion

		#region MdxGenerator abstract class
		/// <summary>
		/// Declares no members beyond a protected parameterless constructor.
		/// </summary>
		protected abstract class MdxGenerator
		{
			protected MdxGenerator()
			{ }
		}
		#endregion

		#region XmlReaderWrapper Class

		/// <summary>
		/// Carries an XmlReader in an IDataReader shape. Only Close and the XmlReader property
		/// touch the wrapped reader, so consumers have to unwrap it through XmlReader to read
		/// content.
		/// </summary>
		private class XmlReaderWrapper : IDataReader, IDataRecord
		{
			private XmlReader xmlReader;

			public XmlReaderWrapper(XmlReader xmlReader)
			{
				if (xmlReader == null)
					throw new ArgumentNullException("xmlReader");

				this.xmlReader = xmlReader;
			}

			public XmlReader XmlReader
			{
				get
				{
					return this.xmlReader;
				}
			}

			/// <summary>
			/// Closes the wrapped XmlReader directly. It is not routed through IDisposable.Dispose.
			/// </summary>
			public void Close()
			{
				this.xmlReader.Close();
			}

			#region IDataReader Members

			int IDataReader.Depth
			{
				get { throw new Exception("The method or operation is not implemented."); }
			}

			System.Data.DataTable IDataReader.GetSchemaTable()
			{
				throw new Exception("The method or operation is not implemented.");
			}

			bool IDataReader.IsClosed
			{
				get { throw new Exception("The method or operation is not implemented."); }
			}

			bool IDataReader.NextResult()
			{
				throw new Exception("The method or operation is not implemented.");
			}

			bool IDataReader.Read()
			{
				throw new Exception("The method or operation is not implemented.");
			}

			int IDataReader.RecordsAffected
			{
				get { throw new Exception("The method or operation is not implemented."); }
			}


			#endregion

			#region IDisposable Members

			void IDisposable.Dispose()
			{
				throw new Exception("The method or operation is not implemented.");
			}

			#endregion

			#region IDataRecord Members

			int IDataRecord.FieldCount
			{
				get { throw new Exception("The method or operation is not implemented."); }
			}

			bool IDataRecord.GetBoolean(int i)
			{
				throw new Exception("The method or operation is not implemented.");
			}

			byte IDataRecord.GetByte(int i)
			{
				throw new Exception("The method or operation is not implemented.");
			}

			long IDataRecord.GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
			{
				throw new Exception("The method or operation is not implemented.");
			}

			char IDataRecord.GetChar(int i)
			{
				throw new Exception("The method or operation is not implemented.");
			}

			long IDataRecord.GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
			{
				throw new Exception("The method or operation is not implemented.");
			}

			IDataReader IDataRecord.GetData(int i)
			{
				throw new Exception("The method or operation is not implemented.");
			}

			string IDataRecord.GetDataTypeName(int i)
			{
				throw new Exception("The method or operation is not implemented.");
			}

			DateTime IDataRecord.GetDateTime(int i)
			{
				throw new Exception("The method or operation is not implemented.");
			}

			decimal IDataRecord.GetDecimal(int i)
			{
				throw new Exception("The method or operation is not implemented.");
			}

			double IDataRecord.GetDouble(int i)
			{
				throw new Exception("The method or operation is not implemented.");
			}

			Type IDataRecord.GetFieldType(int i)
			{
				throw new Exception("The method or operation is not implemented.");
			}

			float IDataRecord.GetFloat(int i)
			{
				throw new Exception("The method or operation is not implemented.");
			}

			Guid IDataRecord.GetGuid(int i)
			{
				throw new Exception("The method or operation is not implemented.");
			}

			short IDataRecord.GetInt16(int i)
			{
				throw new Exception("The method or operation is not implemented.");
			}

			int IDataRecord.GetInt32(int i)
			{
				throw new Exception("The method or operation is not implemented.");
			}

			long IDataRecord.GetInt64(int i)
			{
				throw new Exception("The method or operation is not implemented.");
			}

			string IDataRecord.GetName(int i)
			{
				throw new Exception("The method or operation is not implemented.");
			}

			int IDataRecord.GetOrdinal(string name)
			{
				throw new Exception("The method or operation is not implemented.");
			}

			string IDataRecord.GetString(int i)
			{
				throw new Exception("The method or operation is not implemented.");
			}

			object IDataRecord.GetValue(int i)
			{
				throw new Exception("The method or operation is not implemented.");
			}

			int IDataRecord.GetValues(object[] values)
			{
				throw new Exception("The method or operation is not implemented.");
			}

			bool IDataRecord.IsDBNull(int i)
			{
				throw new Exception("The method or operation is not implemented.");
			}

			object IDataRecord.this[string name]
			{
				get { throw new Exception("The method or operation is not implemented."); }
			}

			object IDataRecord.this[int i]
			{
				get { throw new Exception("The method or operation is not implemented."); }
			}

			#endregion
		}

		#endregion






		// use DataColumn ExtendedProperties to store these values
		private const string PROPERTY_SRCUNIQUENAME = "SrcUniqueName";
		/// <summary>
		/// GetLevels writes this key, holding a LevelTypes value. PROPERTY_SRCUNIQUENAME is written
		/// by AddColumnsToCubeSchemas with the server's unique name.
		/// </summary>
		private const string PROPERTY_LEVELTYPE = "LevelType";

		// the following constants are MS OLAP Data Type codes returned by ADO.Net
		// these dont' appear to be enumerated in a .Net class, so the values have to be hard coded
		private const int TYPE_BIGINT = (int)20;
		private const int TYPE_INT = (int)3;
		private const int TYPE_DECIMAL = (int)5;
		private const int TYPE_SINGLE = (int)4;
		private const int TYPE_CALCULATEDMEASURE = (int)12;	// undocumented data type for calculated measures

		// level type code for derived time columns
		private const int LEVELTYPE_ALL = (int)0x0001;
		/// <summary>
		/// GetLevels compares these against the LEVEL_TYPE rowset value. LEVELTYPE_ALL rows are
		/// skipped, and any value not listed maps to LevelTypes.Undetermined.
		/// </summary>
		private const int LEVELTYPE_YEARS = (int)0x0014;
		private const int LEVELTYPE_QUARTERS = (int)0x0044;
		private const int LEVELTYPE_MONTHS = (int)0x0084;
		private const int LEVELTYPE_DAYS = (int)0x0000;         // have seen this one come through
		private const int LEVELTYPE_DAYS2 = (int)0x0204;			// and this one


		/// <summary>
		/// Used to fetch the metadata provider, returned as QueryProviderName, and written into
		/// ConnectionProperties.
		/// </summary>
		public const string QUERY_PROVIDER_NAME = "MSOlap8";

		/// <summary>
		/// Returned by ProviderName and stamped on every TableSchema that GetBasicCubeSchema
		/// creates.
		/// </summary>
		public const string PROVIDER = "Microsoft Analysis Services";

		#region Methods

		/// <summary>
		/// This field and the next two form a one-entry cache keyed by cube name.
		/// CacheMeasureDimensionAndLevel resets all three together whenever a different cube is
		/// requested.
		/// </summary>
		private string cacheMeasureDimensionCubeName;
		private string cacheMeasureDimensionName;
		private string cacheMeasureLevelName;

		/// <summary>
		/// Fills the column lists of the given schemas in two passes: hierarchies become dimension
		/// columns, then measures become measure columns. With exactly one schema, both rowsets are
		/// restricted to that cube. Otherwise the whole catalog is fetched in one call per rowset,
		/// and rows are routed to schemas by CUBE_NAME. Reads go through the inherited connection
		/// field, which must hold an AdomdConnection.
		/// </summary>
		private void AddColumnsToCubeSchemas(List<TableSchema> cubeSchemas)
		{
			// build a dictionary of cube schemas, this is so that perf. is still acceptable when retrieving all
			// cubes in one go

			Dictionary<string, TableSchema> dict = new Dictionary<string, TableSchema>();
			for (int i = 0; i < cubeSchemas.Count; i++)
			{
				TableSchema ts = cubeSchemas[i];
				// Dictionary.Add throws ArgumentException if two schemas in the list share a
				// TableName.
				dict.Add(ts.TableName, ts);
			}

			// now get the dimensions associated with the cube

			AdomdConnection conn = (AdomdConnection)this.connection;
			DataTable dt;
			// Restrictions are positional: catalog, schema (null matches any), cube. With zero
			// schemas the unrestricted branch still runs, but no row matches the empty dictionary.
			if (cubeSchemas.Count == 1)
				dt = conn.GetSchemaDataSet(AdomdSchemaGuid.Hierarchies, new object[3] { this.databaseName,null,cubeSchemas[0].TableName}).Tables[0];
			else
				dt = conn.GetSchemaDataSet(AdomdSchemaGuid.Hierarchies, new object[1] { this.databaseName}).Tables[0];

			for (int i = 0; i < dt.Rows.Count; i++)
			{
				/*	D	CATALOG_NAME (System.String)
					D	SCHEMA_NAME (System.String)
					D	CUBE_NAME (System.String)
					D	DIMENSION_UNIQUE_NAME (System.String)
					D	HIERARCHY_NAME (System.String)
					D	HIERARCHY_UNIQUE_NAME (System.String)
					D	HIERARCHY_GUID (System.Guid)
						HIERARCHY_CAPTION (System.String)
						DIMENSION_TYPE (System.Int16)
						HIERARCHY_CARDINALITY (System.Int32)
					D	DEFAULT_MEMBER (System.String)
					D	ALL_MEMBER (System.String)
						DESCRIPTION (System.String)
					D	STRUCTURE (System.Int16)
					D	IS_VIRTUAL (System.Boolean)
					D	IS_READWRITE (System.Boolean)
						DIMENSION_UNIQUE_SETTINGS (System.Int32)
						DIMENSION_IS_VISIBLE (System.Boolean)
						DIMENSION_IS_SHARED (System.Boolean)
						DIMENSION_IS_FACT_DIMENSION (System.Boolean)
						HIERARCHY_ORDINAL (System.Int32)
						DIMENSION_CAPTION (System.String)
						DIMENSION_ORDINAL (System.Int32)
						DIMENSION_TYPE (System.Int16)
						DIMENSION_CARDINALITY (System.Int32)
					D	DIMENSION_VISIBILITY (System.Int16)
					D	HIERARCHY_ORIGIN (System.Int32)
						PARENT_CHILD (System.Boolean)
						EXTENSION_OBJECT (System.Xml.XmlElement)
				*/

				// link the dimension to the cube

				object cubeNameData = dt.Rows[i]["CUBE_NAME"];
				// Rows whose CUBE_NAME is not a string, such as DBNull, are skipped.
				if (!(cubeNameData is string))
					continue;
				string cubeName = cubeNameData.ToString();

				// In the catalog-wide case, this drops hierarchies of cubes that were not passed
				// in.
				if (!dict.ContainsKey(cubeName))
					continue;

				object dimNameData = dt.Rows[i]["HIERARCHY_UNIQUE_NAME"];
				if (!(dimNameData is string))
					continue;
				string dimName = dimNameData.ToString();

				// If the caption is missing, the hierarchy's unique name doubles as the caption.
				object dimCaptionData = dt.Rows[i]["HIERARCHY_CAPTION"];
				string dimCaption;
				if (dimCaptionData is string)
					dimCaption = dimCaptionData.ToString();
				else
					dimCaption = dimName;

				// derive the data type from the DimensionType column
				object dimTypeData = dt.Rows[i]["DIMENSION_TYPE"];
				SqlDbType sqlDataType;
				// DIMENSION_TYPE 1 gives DateTime and 2 drops the row. Any other value, or a
				// non-short value, gives NVarChar.
				if (dimTypeData is short)
				{
					short dimType = (short)dimTypeData;
					switch (dimType)
					{
						case 1:		// time dimension
							sqlDataType = SqlDbType.DateTime;
							break;
						case 2:		// measures dimension
							// This continue sits inside the switch but applies to the enclosing
							// for loop, so the measures hierarchy never becomes a column here.
							// Measures are added in the second pass instead.
							continue;
						default:
							sqlDataType = SqlDbType.NVarChar;
							break;
					}
				}
				else
					sqlDataType = SqlDbType.NVarChar;

				TableSchema ts = dict[cubeName];
				// The lookup key is the caption, so a later hierarchy with a caption already
				// present in that cube adds nothing.
				if (!ts.DataColumns.Contains(dimCaption))
				{
					DataColumn dataColumn = new DataColumn(dimName, dimCaption, sqlDataType, 1);
					// The unique name is stored separately so later code can reach the server
					// object, whatever the caption is.
					dataColumn.ExtendedProperties.Add(PROPERTY_SRCUNIQUENAME, dimName);
					dict[cubeName].DataColumns.Add(dataColumn);
				}
			}


			// Same positional restriction scheme as the hierarchy query, applied to the measures
			// rowset.
			if (cubeSchemas.Count == 1)
				dt = conn.GetSchemaDataSet(AdomdSchemaGuid.Measures, new object[3] { this.databaseName, null,  cubeSchemas[0].TableName}).Tables[0];
			else
				dt = conn.GetSchemaDataSet(AdomdSchemaGuid.Measures, new object[1] { this.databaseName}).Tables[0];
			for (int i = 0; i < dt.Rows.Count; i++)
			{
				/* Columns returned
					D	CATALOG_NAME (System.String)
					D	SCHEMA_NAME (System.String)
					D	CUBE_NAME (System.String)
					D	DIMENSION_UNIQUE_NAME (System.String)
					D	HIERARCHY_UNIQUE_NAME (System.String)
					D	MEASURE_NAME (System.String)
					D	MEASURE_UNIQUE_NAME (System.String)
						MEASURE_CAPTION (System.String)
						MEASURE_GUID (System.Guid)
						MEASURE_AGGREGATOR (System.UInt16)
					D	DATA_TYPE (System.UInt16)
						NUMERIC_PRECISION (System.Int32)
						NUMERIC_SCALE (System.Int32)
						MEASURE_UNITS (System.String)
						DESCRIPTION (System.String)
						EXPRESSION (System.String)
					D	MEASURE_IS_VISIBLE (System.Boolean)
						LEVELS_LIST (System.String)
						DEFAULT_FORMAT_STRING (System.String)
					D	MEASURE_NAME_SQL_COLUMN_NAME (System.String)
						MEASURE_UNQUALIFIED_CAPTION (System.String)
						MEASURE_NAME_SQL_SOURCE_TABLE (System.String)
						MEASURE_ATTRIBUTE_HIERARCHY_NAME (System.String)
						MEASURE_UNQUALIFIED_ATTRIBUTE_HIERARCHY_NAME (System.String)
						MEASURE_NAME_SQL_LEVEL_TYPE (System.Int16)
						ANNOTATIONS (System.Xml.XmlElement)
						EXTENSION_OBJECT (System.Xml.XmlElement)
                 */

				// link the measure to the table

				object cubeNameData = dt.Rows[i]["CUBE_NAME"];
				if (!(cubeNameData is string))
					continue;
				string cubeName = cubeNameData.ToString();

				if (!dict.ContainsKey(cubeName))
					continue;

				object measNameData = dt.Rows[i]["MEASURE_UNIQUE_NAME"];
				if (!(measNameData is string))
					continue;
				string measName = measNameData.ToString();

				object measCaptionData = dt.Rows[i]["MEASURE_CAPTION"];
				string measCaption;
				if (measCaptionData is string)
					measCaption = measCaptionData.ToString();
				else
					measCaption = measName;

				// derive the data type from the DATA_TYPE column
				object measTypeData = dt.Rows[i]["DATA_TYPE"];
				SqlDbType sqlDataType;
				// DATA_TYPE must arrive boxed as ushort, or the column falls back to NVarChar. For
				// example, 20 gives BigInt; 3 gives Int; 4, 5, 6 and 12 give Decimal; any other
				// code gives NVarChar.
				if (measTypeData is ushort)
				{
					ushort measType = (ushort)measTypeData;
					switch (measType)
					{
						case TYPE_BIGINT:
							sqlDataType = SqlDbType.BigInt;
							break;
						case TYPE_DECIMAL:
						case (int)6:		// VarNumeric
							sqlDataType = SqlDbType.Decimal;
							break;
						case TYPE_INT:
							sqlDataType = SqlDbType.Int;
							break;
						case TYPE_SINGLE:
							sqlDataType = SqlDbType.Decimal;
							break;
						case TYPE_CALCULATEDMEASURE:
							sqlDataType = SqlDbType.Decimal;
							break;
						default:
							sqlDataType = SqlDbType.NVarChar;
							break;
					}
				}
				else
					sqlDataType = SqlDbType.NVarChar;

				TableSchema ts = dict[cubeName];
				// As with hierarchies, a measure whose caption already exists in the cube's
				// columns is skipped.
				if (!ts.DataColumns.Contains(measCaption))
				{
					// Unlike hierarchy columns, measure columns are named by caption. The unique
					// name survives only in PROPERTY_SRCUNIQUENAME.
					DataColumn dataColumn = new DataColumn(measCaption, measCaption, sqlDataType,0);
					dataColumn.ExtendedProperties.Add(PROPERTY_SRCUNIQUENAME, measName);
					dict[cubeName].DataColumns.Add(dataColumn);
				}
			}
		}

		/// <summary>
		/// Finds the hierarchy with DIMENSION_TYPE 2 in the cube and the first level row returned
		/// for it. The cube name is recorded before any query runs. A repeat call for the same cube
		/// therefore returns at once, whatever the lookup found.
		/// </summary>
		private void CacheMeasureDimensionAndLevel(string cubeName)
		{
			if (cubeName == null)
				throw new System.ArgumentNullException("cubeName");

			// used cached data
			if (cacheMeasureDimensionCubeName == cubeName)
				return;				// already cached
	
			// update cache: new cube
			cacheMeasureDimensionCubeName = cubeName;
			cacheMeasureDimensionName = null;
			cacheMeasureLevelName = null;

			// query for dimension info

			AdomdConnection conn = (AdomdConnection)this.connection;
			// Restricted to one cube: catalog, any schema, cube name.
			DataTable dt = conn.GetSchemaDataSet(AdomdSchemaGuid.Hierarchies, new object[3] { this.databaseName,null,cubeName}).Tables[0];

			for (int i = 0; i < dt.Rows.Count; i++)
			{
				object dimNameData = dt.Rows[i]["HIERARCHY_UNIQUE_NAME"];
				if (!(dimNameData is string))
					continue;
				string dimName = dimNameData.ToString();

				dimNameData = dt.Rows[i]["DIMENSION_TYPE"];
				// Rows without a short DIMENSION_TYPE are skipped. The loop stops at the first
				// type-2 hierarchy.
				if (!(dimNameData is short))
					continue;
				short dimType = (short)dimNameData;
				if (dimType == 2)
				{
					// found the Measures dimension 
					this.cacheMeasureDimensionCubeName = cubeName;
					this.cacheMeasureDimensionName = dimName;
					break;
				}
			}

			// get the base level for the measures dimension

			dt = conn.GetSchemaDataSet(AdomdSchemaGuid.Levels, new object[5] { this.databaseName,null,cubeName,null, cacheMeasureDimensionName}).Tables[0];
			// Takes the first row in rowset order, without sorting. With no rows at all, Rows[0]
			// throws IndexOutOfRangeException.
			object data = dt.Rows[0]["LEVEL_UNIQUE_NAME"];
			if (data is string)
				cacheMeasureLevelName = data as string;
		}

		/// <summary>
		/// Builds one column-less TableSchema per CUBES row. A null cubeName removes the cube
		/// restriction, so every cube in the catalog is returned.
		/// </summary>
		private List<TableSchema> GetBasicCubeSchema(string cubeName)
		{
			AdomdConnection conn = (AdomdConnection)this.connection;
			DataTable dt = conn.GetSchemaDataSet(AdomdSchemaGuid.Cubes, new object[3] { this.databaseName,null,cubeName}).Tables[0];
			/* available columns returned:
			 * 
			 * 
				D	CATALOG_NAME (System.String)
				D	SCHEMA_NAME (System.String)
				D	CUBE_NAME (System.String)
				D	CUBE_TYPE (System.String)
				D	CUBE_GUID (System.Guid)
				D	CREATED_ON (System.DateTime)
				D	LAST_SCHEMA_UPDATE (System.DateTime)
				D	LAST_DATA_UPDATE (System.DateTime)
					DESCRIPTION (System.String)
				D	IS_DRILLTHROUGH_ENABLED (System.Boolean)
				D	IS_LINKABLE (System.Boolean)
				D	IS_WRITE_ENABLED (System.Boolean)
				D	IS_SQL_ENABLED (System.Boolean)
				D	MEASURES_COUNT (System.Int32)
				D	DIMENSIONS_COUNT (System.Int32)
				D	CURRENTLY_USED_AGGREGATION_METHOD (System.String)
				D	KPIS_COUNT (System.Int32)
			*/

			List<TableSchema> list = new List<TableSchema>();
			for (int i = 0; i < dt.Rows.Count; i++)
			{
				// parse columns

				object data = dt.Rows[i]["CUBE_NAME"];
				if (!(data is string))
					continue;
				string tableName = data.ToString();

				data = dt.Rows[i]["CREATED_ON"];
				DateTime timeCreated;
				// A missing CREATED_ON is replaced by the local time at the moment of the call.
				// LAST_DATA_UPDATE below is handled the same way.
				if (data is DateTime)
					timeCreated = (DateTime)data;
				else
					timeCreated = DateTime.Now;

				data = dt.Rows[i]["LAST_DATA_UPDATE"];
				DateTime timeLastModified;
				if (data is DateTime)
					timeLastModified = (DateTime)data;
				else
					timeLastModified = DateTime.Now;

				data = dt.Rows[i]["DESCRIPTION"];
				string description;
				if (data is string)
					description = data.ToString();
				else
					description = String.Empty;

				// create table schema

				TableSchema ts = new TableSchema(ProviderName, this.DatabaseName, 
					tableName, timeLastModified, timeCreated ,description,
					(string)null);
				list.Add(ts);
			}

			return list;
		}

		/// <summary>
		/// Checks only that the file exists at a fixed path under the common program files folder.
		/// The file is not loaded, and its version is not read.
		/// </summary>
		protected bool IsOlap8Installed()
		{
			string commonProgramFolder = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
			string olap8DllPath = Path.Combine(commonProgramFolder, @"System\Ole DB\msolap80.dll");

			return File.Exists(olap8DllPath);
		}

		/// <summary>
		/// Both files must exist in the fixed folder under program files; the second is checked
		/// only if the first is present.
		/// </summary>
		protected bool IsAdoMdNetInstalled()
		{
			string programFolder = System.Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
			string adoMdNetPath = Path.Combine(programFolder, @"Microsoft.NET\Adomd.NET\90\Microsoft.AnalysisServices.AdomdClient.dll");
			if (!File.Exists(adoMdNetPath))
				return false;
			adoMdNetPath = Path.Combine(programFolder, @"Microsoft.NET\Adomd.NET\90\msadomdx.dll");
			return File.Exists(adoMdNetPath);
		}

		/// <summary>
		/// Looks for the library in the system folder returned for the current process.
		/// </summary>
		protected bool IsMsXml6Installed()
		{
			string systemFolder = System.Environment.GetFolderPath(Environment.SpecialFolder.System);
			string xml6Path = Path.Combine(systemFolder, "msxml6.dll");

			return File.Exists(xml6Path);
		}


		/// <summary>
		/// Example: server "srv" and database "Sales" give "PROVIDER=MSOLAP.3;INITIAL
		/// CATALOG=Sales;DATA SOURCE=srv;ConnectTo=8.0;TimeOut=20;". The constructor calls this
		/// virtual method, so an override runs before any derived constructor body has set its own
		/// fields.
		/// </summary>
		protected virtual string CreateConnectionString()
		{
			string k1 /* PROVIDER */ = "PROVIDER";
			string v1 = "MSOLAP.3";

			string k2 = "INITIAL CATALOG";
			string v2 = this.databaseName;

			string k3 = "DATA SOURCE";
			string v3 = this.serverName;

			return k1 + "=" + v1 + ";" + k2 + "=" + v2 + ";" + k3 + "=" + v3 + ";ConnectTo=8.0;TimeOut=20;";
		}

		#endregion

		/// <summary>
		/// Returns a new, unopened AdomdConnection built from the string made in the constructor.
		/// Opening and disposing it is left to the caller.
		/// </summary>
		public override IDbConnection GetPreparedConnection()
		{
			AdomdConnection conn = new AdomdConnection(this.connectionString);

			return conn;
		}


		public override ISqlScripter GetSqlScripter()
		{
			throw new NotSupportedException();
		}

        public override Table GetRawTable(string tableName)
        {
            throw new Exception("The method or operation is not implemented.");
        }

		/// <summary>
		/// Finds the single cube and adds its columns. Because the list has one entry, both column
		/// rowsets are restricted to that cube. An unknown name leaves the list empty, and indexing
		/// element 0 throws ArgumentOutOfRangeException.
		/// </summary>
		protected override TableSchema GetRawTableSchema(string tableName)
		{
			List<TableSchema> cubeSchemas = GetBasicCubeSchema(tableName);
			AddColumnsToCubeSchemas(cubeSchemas);

			return cubeSchemas[0];
		}

		/// <summary>
		/// Same steps and result as GetRawTableSchema.
		/// </summary>
		protected override TableSchema GetTableSchema2(string tableName)
		{
			List<TableSchema> cubeSchemas = GetBasicCubeSchema(tableName);
			AddColumnsToCubeSchemas(cubeSchemas);

			return cubeSchemas[0];
		}

		/// <summary>
		/// Passes null to list every cube. Columns are added only when fetchColumns is true; with
		/// more than one cube, they come from catalog-wide rowsets.
		/// </summary>
		protected override List<TableSchema> GetAllRawTables(bool fetchColumns, bool fetchIndexes)
		{
			List<TableSchema> cubeSchemas = GetBasicCubeSchema(null);
			if (fetchColumns)
				AddColumnsToCubeSchemas(cubeSchemas);

			return cubeSchemas;
		}

        protected override System.Data.DataTable GetSchemaRelationshipDataTable(string databaseName)
        {
            throw new NotImplementedException();
        }

		protected override string QueryProviderName
		{
			get { return QUERY_PROVIDER_NAME; }
		}

		protected override bool IsOlap
		{
			get { return true; }
		}

		protected override bool UseGlobalConnectionPool
		{
			get
			{
				return false;
			}
		}

		internal override IExceptionProvider GetExceptionProvider()
		{
            return new AnalysisServicesExceptionProvider();
		}

		internal override IMetadataProvider GetMetadataProvider()
		{
			return new AnalysisServicesMetadataProvider(this);
		}

		/// <summary>
		/// The connection must create an AdomdCommand, otherwise the cast throws. The caller
		/// receives the AdoMdCommandWrapper in place of the raw command.
		/// </summary>
		protected override IDbCommand CreateCommand(IDbConnection connection)
		{
			AdomdCommand cmd = (AdomdCommand)connection.CreateCommand();
			AdoMdCommandWrapper w = new AdoMdCommandWrapper(cmd);

			return w;
		}

		protected override bool SupportsSqlRankFunction
		{
			get { return false; }
		}

		protected override bool SupportsSqlRunningAggregationFunction
		{
			get { return false; }
		}

		/// <summary>
		/// Fetches a new "mdx.ms" provider on every call and sets no Connection on it, unlike
		/// AnalysisServicesTranslator. tData is not read, and the positional parameters are
		/// discarded.
		/// </summary>
		protected override string TranslateUalQuery(Query query, ITranslationData tData)
		{
			IProvider p = ProviderInfo.GetProvider("mdx.ms");
			object[] parameters;
			return p.Translate(query, out parameters);
		}


		/// <summary>
		/// The incoming reader must be a CellSetPivotReader. Its CellSet is rewrapped with the
		/// given schema. closeReader is not consulted, and the incoming reader is not closed here.
		/// </summary>
		protected override IDbReader CreatePivotReader(IDataReader dataReader, IPivotSchema schema, bool closeReader)
		{
			CellSetPivotReader r = (CellSetPivotReader)dataReader;
			r = new CellSetPivotReader(r.CellSet, schema);

			return r;
		}

		protected override IDbReader CreateTableReader(IDataReader dataReader, ITableSchema schema, bool closeReader)
		{
			throw new NotImplementedException();
		}

		protected override DataTypeCastResult CastToBigInt(object value, out long newValue)
		{
			throw new NotImplementedException();
		}

		protected override DataTypeCastResult CastToInt(object value, out object newValue)
		{
			throw new NotImplementedException();
		}

		protected override DataTypeCastResult CastToSmallInt(object value, out object newValue)
		{
			throw new NotImplementedException();
		}

		protected override DataTypeCastResult CastToDecimal(object value, out decimal newValue)
		{
			throw new NotImplementedException();
		}

		protected override DataTypeCastResult CastToNChar(object value, out string newValue)
		{
			throw new NotImplementedException();
		}

		protected override DataTypeCastResult CastToDateTime(object value, CultureInfo culture, out DateTime newValue)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Unpacks server, database, user and password from the connection properties into the
		/// four-argument constructor.
		/// </summary>
		public AnalysisServices8Database(DatabaseConnectionProperties cp) : 
			this(cp.Server, cp.Database, cp.UserName, cp.Password) { }

		/// <summary>
		/// The user name and password are accepted but not kept. The chain ends in the two-argument
		/// constructor, which sets both to null.
		/// </summary>
		public AnalysisServices8Database(string serverName, string databaseName, string userName, string password) : 
			this(serverName, databaseName) { }

		/// <summary>
		/// Null names become empty strings. The connection string is built only after serverName
		/// and databaseName are assigned, because CreateConnectionString reads them.
		/// </summary>
		public AnalysisServices8Database(string serverName, string databaseName)
		{
			if (serverName == null)
				serverName = string.Empty;
			if (databaseName == null)
				databaseName = string.Empty;

			this.serverName = serverName;
			this.databaseName = databaseName;
			this.userName = null;
			this.password = null;
			this.connectionString = this.CreateConnectionString();
			this.cacheMeasureDimensionCubeName = null;
			this.cacheMeasureDimensionName = null;
			this.cacheMeasureLevelName = null;
		}


		// Miscellaneous methods

		public override List<string> GetMissingPrerequisites()
		{
			// Names are added in a fixed order: Adomd.Net, Olap8, MSXML 6.0. An empty list means
			// every checked file was found.
			List<string> missingList = new List<string>();

			if (!this.IsAdoMdNetInstalled())
			{
				missingList.Add("Adomd.Net");
			}

			if (!this.IsOlap8Installed())
			{
				missingList.Add("Olap8");
			}

			if (!this.IsMsXml6Installed())
			{
				missingList.Add("MSXML 6.0");
			}

			return missingList;
		}

		
        /// <summary>
        /// Builds the pivot layout for a query. Scope slicers are copied except the measures slicer
        /// and lone AllMember slicers. Rows are handled first, then columns, one column per section
        /// from its first slicer's deepest level, followed by a VALUE column. The measures slicer
        /// set aside from scope, or the one from an axis, fills MeasuresList and
        /// MeasuresDictionary.
        /// </summary>
        public override IPivotSchema GetQueryPivotSchema(Query query)
		{
			// figure out the table schema, create a new table with needed columns

			ITableSchema baseSchema;
			// Priority order: the data source's internal schema when local, then an attached
			// TableSchema, and only otherwise a server round-trip through GetTableSchema2.
			if (query.DataSource.Local)
				baseSchema = query.DataSource.InternalSchema;
			else if (query.DataSource.TableSchema != null)
				baseSchema = query.DataSource.TableSchema;
			else
				baseSchema = this.GetTableSchema2(query.DataSource.PhysicalName);

			TableSchema schema = new TableSchema();
			schema.TableName = query.DataSource.PhysicalName;

			#region Filter out the measures scope member
			MemberSlicer measuresScope = null;
			for (int i = 0; i < query.Scope.Count; i++)
			{
				ISlicer scopeSlicer = query.Scope[i];

				if (scopeSlicer.Dimensionality.DimensionType == DimensionTypes.Measure)
				{
					// Only one measures slicer is kept; if scope holds several, the last one wins.
					// The cast requires it to be a MemberSlicer.
					measuresScope = (MemberSlicer)scopeSlicer;
					continue;	// remove measures scope since we now process it as a regular slicer on rows/columns
				}
				else if (scopeSlicer is MemberSlicer)
				{
					IMemberEnumerator me = (scopeSlicer as MemberSlicer).Members;
					// A slicer holding exactly one member, which is the All member, adds no
					// filtering, so it is left out of the schema scope.
					if (me.Count == 1 && me[0] is AllMember)
						continue;	// this is the "all member" slicer since Analysis Services doesn't typically clear scope members
				}

				schema.Scope.Add(query.Scope[i]);
			}
			#endregion

			#region add rows and columns axis columns
			for (int a = 0; a < 2; a++)
			{
				// a = 0 walks query.Rows and a = 1 walks query.Columns. The same index later
				// decides which axis receives the column.
				QuerySectionCollection qsc = (a == 0 ? query.Rows : query.Columns);
				for (int i = 0; i < qsc.Count; i++)
				{
					ISlicer slicer = qsc[i].Slicers[0];		// ignore additional slicers because they're not supported
					var levels = slicer.GetLevels().SortByOrdinal();
					ILevel level = levels[levels.Count - 1]; // only bother with the lowest level!

					IDataColumn baseColumn;
					// Time slicers are not looked up in the base schema. The placeholder Int
					// column of size 4 supplies the type and size that the axis column copies
					// below.
					if (slicer.Dimensionality.DimensionType == DimensionTypes.Time)
						baseColumn = new DataColumn(String.Empty, String.Empty , SqlDbType.Int,4); // just create a dummy dimension id column
					else if (slicer.Dimensionality.DimensionType == DimensionTypes.Measure)
					{
						// Named by the measures level's UniqueID with no caption. Measures columns
						// are not entered in schema.Levels.
						DataColumn measureColumn = new DataColumn(level.UniqueID, null, SqlDbType.NChar, 80);
						schema.DataColumns.Add(measureColumn);

						if (a == 0)
							schema.RowsAxis.Add(measureColumn, slicer);
						else
							schema.ColumnsAxis.Add(measureColumn, slicer);

						//  Handle intersection of measures filtering
						if (measuresScope != null && query.IsFilteringMeasures)
							measuresScope = MemberSlicer.Intersection((MemberSlicer)slicer, measuresScope);
						else
							measuresScope = (MemberSlicer)slicer;

						continue;	// already processed measures level
					}
					else
						baseColumn = baseSchema.DataColumns[slicer.Dimensionality.BaseColumn];

					DataColumn dataColumn;
					if (baseColumn.IsFloatingPoint)
					{
						int precision;
						int scale;
						// If either value is 0, both fall back to the defaults. For example,
						// precision 18 with scale 0 becomes precision 20 with scale 5, while
						// precision 18 with scale 4 is copied as is.
						if (baseColumn.NumericScale == 0 || baseColumn.NumericPrecision == 0)
						{
							// scale is not specified - adding columns for "row" and "columns" does not seem to 
							// work unless the scale is defined

							precision = 20;
							scale = 5;
						}
						else
						{
							// column is float - copy scale and precision from underlying column
							precision = baseColumn.NumericPrecision;
							scale = baseColumn.NumericScale;
						}
						dataColumn = new DataColumn(slicer.UniqueID, slicer.Caption, baseColumn.DataType, precision, scale);
					}
					else
						dataColumn = new DataColumn(slicer.UniqueID, slicer.Caption, baseColumn.DataType, baseColumn.DataSize);

					schema.DataColumns.Add(dataColumn);

					if (a == 0)
						schema.RowsAxis.Add(dataColumn, slicer);
					else
						schema.ColumnsAxis.Add(dataColumn, slicer);

					// The deepest level chosen earlier is recorded against the column, so readers
					// can map cells back to levels.
					schema.Levels.Add(dataColumn, level);
				}
			}
			#endregion

			// add VALUE column
			string valueColumnName = VALUE_COLUMN_NAME;
			int valueColumnSize = 20;
			int valueScale = 5;
			// Every pivot gets this Decimal value column with precision 20 and scale 5, whatever
			// the measures' own types are.
			schema.DataColumns.Add(new DataColumn(valueColumnName, valueColumnName, SqlDbType.Decimal, valueColumnSize, valueScale));

			// add required MeasuresScope objects
			if (measuresScope != null)
			{
				for (int i = 0; i < measuresScope.Members.Count; i++)
				{
					IMember member = measuresScope.Members[i];

					schema.MeasuresList.Add(member);
					// Dictionary.Add throws ArgumentException if two members in the slicer share a
					// UniqueID.
					schema.MeasuresDictionary.Add(member.UniqueID, member);
				}
			}

			return schema;
		}

        public override DateTime TableLastModified(string tableName)
        {
            throw new Exception("The method or operation is not implemented.");
        }

		/// <summary>
		/// Triggers the one-entry cache. Calling this and GetMeasuresLevelName for the same cube
		/// costs a single lookup.
		/// </summary>
		public string GetMeasuresDimensionName(string cubeName)
		{
			this.CacheMeasureDimensionAndLevel(cubeName);
			return this.cacheMeasureDimensionName;
		}

		/// <summary>
		/// Returns null if the first level row carried no string LEVEL_UNIQUE_NAME.
		/// </summary>
		public string GetMeasuresLevelName(string cubeName)
		{
			this.CacheMeasureDimensionAndLevel(cubeName);
			return this.cacheMeasureLevelName;
		}

		/// <summary>
		/// Returns one Variant column per level of the named hierarchy, skipping the All level.
		/// Each column is tagged with a LevelTypes value under PROPERTY_LEVELTYPE.
		/// </summary>
		public List<IDataColumn> GetLevels(string cubeName, string dimensionName)
		{
			if (cubeName == null)
				throw new ArgumentNullException("cubeName");
			if (dimensionName == null)
				throw new ArgumentNullException("dimensionName");

			// query for dimension info
			AdomdConnection conn = (AdomdConnection)this.connection;
			// dimensionName fills the fifth restriction slot, the hierarchy unique name, as in
			// CacheMeasureDimensionAndLevel.
			DataTable dt = conn.GetSchemaDataSet(AdomdSchemaGuid.Levels, new object[5] { this.databaseName,null,cubeName,null, dimensionName}).Tables[0];
			// An empty filter keeps every row, and the sort puts levels in LEVEL_NUMBER order, top
			// level first.
			System.Data.DataRow[] drList = dt.Select("", "[LEVEL_NUMBER] ASC");
					
			List<IDataColumn> dataColumns = new List<IDataColumn>();

			for (int i = 0; i < drList.Length; i++)
			{
				// Unboxing requires LEVEL_TYPE to be a boxed Int32; DBNull or another numeric type
				// throws InvalidCastException. The string casts below likewise fail on DBNull.
				int levelType = (int)drList[i]["LEVEL_TYPE"];

				if (levelType == LEVELTYPE_ALL)
					continue;	// don't use the all level

				string levelName = (string)drList[i]["LEVEL_UNIQUE_NAME"];
				string levelCaption = (string)drList[i]["LEVEL_CAPTION"];

				DataColumn dataColumn = new DataColumn(levelName, levelCaption, SqlDbType.Variant, 0);
				
				// attempt to determine LevelType
				if (levelType == LEVELTYPE_YEARS )
					dataColumn.ExtendedProperties.Add(PROPERTY_LEVELTYPE, LevelTypes.Time_Years);
				else if (levelType == LEVELTYPE_QUARTERS )
					dataColumn.ExtendedProperties.Add(PROPERTY_LEVELTYPE, LevelTypes.Time_Quarters);
				else if (levelType == LEVELTYPE_MONTHS )
					dataColumn.ExtendedProperties.Add(PROPERTY_LEVELTYPE, LevelTypes.Time_Months);
				else if (levelType == LEVELTYPE_DAYS || levelType == LEVELTYPE_DAYS2 )
					dataColumn.ExtendedProperties.Add(PROPERTY_LEVELTYPE, LevelTypes.Time_Days);
				else
					dataColumn.ExtendedProperties.Add(PROPERTY_LEVELTYPE, LevelTypes.Undetermined);

				dataColumns.Add(dataColumn);
			}

			return dataColumns;
		}

		#region Properties

		public override bool SupportsGracefulCancellation
		{
			get
			{
				return true;
			}
		}

		public override int MaxColumnSize
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		public override int MaxColumnsPerIndex
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		public override int MaxIndexSize
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		public override int MaxRowSize
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}
		
		public override string ProviderName
		{
			get { return PROVIDER; }
		}

		/// <summary>
		/// Builds a new object on every get. The provider slot carries QUERY_PROVIDER_NAME rather
		/// than PROVIDER, and the other values come from the inherited properties.
		/// </summary>
		public override ConnectionProperties ConnectionProperties
		{
			get
			{
				return new DatabaseConnectionProperties(
									AnalysisServices8Database.QUERY_PROVIDER_NAME,
									this.ServerName,
									this.Port,
									this.DatabaseName,
									this.UserName,
									this.Password,
									this.Culture);
			}
		}
		#endregion
	}
}
