/*
 * Answers pivot queries through a local cache database. The client query is cloned into remote,
 * registered and embedded variants. The remote variant is rewritten to ask the source for
 * fundamental measures, and the embedded variant is rewritten to compute the client's measures
 * from cached columns. Execute fetches the remote results into a new cache table whose columns are
 * named through a persistent expression-to-GUID dictionary, records that table in bookkeeping
 * tables (axes, dimensions, measures, cached tables, time members), and then runs the embedded
 * query against that table or a union view of several. The fields isEmptyResult,
 * axesInfoTableSchema and measuresToEmbeddedMeasureColumnName are reset by each Execute and read
 * by the helpers it calls, so DefragTables needs an earlier Execute on the same instance, and
 * SourceDb must be set and connected before Execute.
 */
using System;
using System.IO;
using System.Data;
using System.Text;
using System.Collections.Generic;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.Exceptions;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.SQLite;
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Tools;
using INumericExpression = Prism.Libraries.QuestionComposition.Data.Calculations.INumericExpression;
using INumericFunction = Prism.Libraries.QuestionComposition.Data.Calculations.Functions.INumericFunction;
using IFunction = Prism.Libraries.QuestionComposition.Data.Calculations.Functions.IFunction;
using DataColumn = Prism.Libraries.QuestionComposition.Databases.DataColumn;

namespace Prism.Libraries.QuestionComposition.UalClient.CachedExecution
{
    /// <summary>
    /// Implements the logic of the RODS cached queries by providing an enquiries for cached results and caching new ones.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The context is translation agnostic and doesn't know if a target database uses ODBC or OLE DB
    /// </para>
    /// <para>
    /// Public calls are:
    /// <see cref="Execute"/>
    /// <see cref="DefragTables"/>
    /// </para>
    /// </remarks>
    public class CachedExecutionContext
    {
		/// <summary>
		/// Used as the name of a marker table in the cache database. CahceDbVersionCheckUp deletes
		/// any existing cache file that lacks a table of this name, so changing this value discards
		/// every earlier cache on first use.
		/// </summary>
		private const string OPTIMIZER_VERSION = "V01.011";

		private const string MEASURES_TO_EMBEDDED_COLUMN_NAME = "MeasuresToEmbeddedColumnNameS"; // Name of db dictionary in cache, that contains measures in UAL format to embedded measures column name

		// axes info schema constants
		private const string AXES_INFO_TABLE_NAME = "AXESINFOTABLENAME";

		/// <summary>
		/// Column names of the shared axes info table. It holds one row per axes key, linking that
		/// key to its own measures info and dimensions info tables, whose names are GUIDs.
		/// </summary>
		private const string AXES_INFO_TABLE_AXISKEY_FIELD = "AxisKey";
		private const string AXES_INFO_TABLE_MEASURES_INFO_TABLE_NAME_FIELD = "MeasuresInfoTableName";
		private const string AXES_INFO_TABLE_DIMENSIONS_INFO_TABLE_NAME_FIELD = "DimensionsInfoTable";

		// dimensions info schema constants
		private const string DIMENSIONS_INFO_TABLE_AXISKEY_FIELD = "AxisKey";
		/// <summary>
		/// Besides the axes key, each dimensions info row stores one embedded axis column name and
		/// a SlicerTypes value. That value tells whether the column came from a descendants slicer
		/// or a filter.
		/// </summary>
		private const string DIMENSIONS_INFO_TABLE_COLUMNS_FIELD = "Columns";
		private const string DIMENSIONS_INFO_TABLE_COLUMNS_TYPE_FIELD = "ColumnType";

		// time info schema constants
		private const string TIME_OPTIMIZED_MEMBERS_TABLE_NAME = "TimeOptimizedMembers";

		/// <summary>
		/// Columns of the single time optimized members table: a dimension base column, the moment
		/// the row was written, and the first and last dates read from the source for that
		/// dimension.
		/// </summary>
		private const string TIME_OPTIMIZED_MEMBERS_TABLE_TIMESTAMP_FIELD = "TimeStamp";
		private const string TIME_OPTIMIZED_MEMBERS_TABLE_BASE_COLUMN_FIELD = "BaseColumn";
		private const string TIME_OPTIMIZED_MEMBERS_TABLE_FIRST_MEMBER_FIELD = "FirstMember";
		private const string TIME_OPTIMIZED_MEMBERS_TABLE_LAST_MEMBER_FIELD = "LastMember";

		// measures info schema constants
		private const string MEASURES_INFO_TABLE_TABLENAME_FIELD = "TableName";
		/// <summary>
		/// Each measures info row maps a measure key, which is its UAL expression stored in ID, to
		/// the cache table and column holding that measure's values.
		/// </summary>
		private const string MEASURES_INFO_TABLE_COLNAME_FIELD = "ColumnName";
		private const string MEASURES_INFO_TABLE_ID_FIELD = "ID";

        // cached tables info constants
        private const string CACHED_TABLES_INFO_TABLENAME = "CACHEDTABLESINFONAME";
        /// <summary>
        /// Columns of the cached tables info table, filled by UpdateCachedTablesInfo with one row
        /// per cached table: its name, creation time, and row and column counts taken from
        /// DBStatistics.
        /// </summary>
        private const string CACHED_TABLES_INFO_TABLENAME_FIELD = "TableName";
        private const string CACHED_TABLES_INFO_CREATION_TIME_FIELD = "CreationTime";
        private const string CACHED_TABLES_INFO_NUMBER_OF_ROWS_FIELD = "NumberOfRows";
        private const string CACHED_TABLES_INFO_NUMBER_OF_COLUMNS_FIELD = "NumberOfColumns";

		/// <summary>
		/// Passed as the declared size of the DateTime and Timestamp columns in the time optimized
		/// members and cached tables info schemas.
		/// </summary>
		private const int MAX_STRING_LENGTH = 10000;

        // ratio between optimizer cache size to available free space on drive, used to set limits for cache cleanup.
        private const double OPTIMIZER_CACH_SIZE_TO_DRIVER_FREE_SPACE_RATIO = 0.1;

        // private members
        private IAnalyticDatabase sourceDb;
		/// <summary>
		/// Holds cached result tables and every bookkeeping table. Execute and DefragTables close
		/// its connection in their finally blocks, so each call reopens it as needed.
		/// </summary>
		private IStorageDatabase cacheDb;

		/// <summary>
		/// Assigned by every Execute through GetAxesInfoTable. DefragTables reads this field
		/// without assigning it, so it depends on an earlier Execute on this instance.
		/// </summary>
		private ITableSchema axesInfoTableSchema;
		
		/// <summary>
		/// Recreated by every Execute over the cache database. GetEmbeddedMeasureColumnName reads
		/// and extends it, so that method only works after Execute has set the field.
		/// </summary>
		private DbDictionary measuresToEmbeddedMeasureColumnName;
		
		private bool isMultiTimeScopedQuery;
		
		/// <summary>
		/// Reset to false at the start of Execute and set by ProcessRemoteQueryScope when a scope
		/// measure slicer shares no members with the axis measures. When set, measure and axes
		/// processing are skipped and Execute runs the client query directly against the source.
		/// </summary>
		private bool isEmptyResult;

        #region Query Data Object

        /// <summary>
        /// Processes the client's query, registers and caches measures as required.
        /// </summary>
        /// <returns>
        /// Returns a query deduced from the policy of registering tables on query measures.
        /// </returns>
        private OptimizerQueryData GetOptimizerQueryData(Query query)
        {
            // Each GetBaseQuery call deep-clones the client query again, so the three variants
            // share no slicer objects and can be rewritten independently. The remote and
            // registered variants keep the client's data source and copy its Local flag.
            Query remoteQuery = GetBaseQuery(query, true).Clone();
            remoteQuery.DataSource.Local = query.DataSource.Local;
            Query registerdQuery = GetBaseQuery(query, true).Clone();
            registerdQuery.DataSource.Local = query.DataSource.Local;
            // The embedded variant is built with fundamental set to false. This gives it a data
            // source on a new UalConnection and session, which Execute later points at a cache
            // table schema.
            Query embeddedQuery = GetBaseQuery(query, false).Clone();

            OptimizerQueryData optimizerQueryData = new OptimizerQueryData();
            optimizerQueryData.RemoteQuery = remoteQuery;
            optimizerQueryData.RegisterdQuery = registerdQuery;
            optimizerQueryData.EmbeddedQuery = embeddedQuery;

            // optimize scope
            ProcessScope(optimizerQueryData);

            // Scope must be processed before the other two steps. It can set isEmptyResult, and
            // ProcessMeasures relies on scope measure slicers having been moved onto a remote
            // axis, or left in the scope of the embedded and registered variants. When the result
            // is known to be empty, measures and axes are left untouched because Execute discards
            // this data.
            if (!isEmptyResult)
            {
                // optimize measures

                ProcessMeasures(optimizerQueryData);

                // optimize axes slicers

                ProcessAxes(optimizerQueryData);
            }

            return optimizerQueryData;
        }

        /// <summary>
        /// Process the ubiquitous queries' scope operations and replaces them with semantically equivalent constructs.
        /// </summary>
        /// <param name="optimizerQueryData">The data to process the query with.</param>
        private void ProcessScope(OptimizerQueryData optimizerQueryData)
        {
            // The three variants are processed separately because each keeps different scope
            // slicers. The remote query moves measure slicers into its axes, the registered one
            // only loses descendants slicers, and the embedded one keeps only measure slicers it
            // cannot merge into an axis.
            ProcessRemoteQueryScope(optimizerQueryData.RemoteQuery, optimizerQueryData.ByPass);
            ProcessRegisterdQueryScope(optimizerQueryData.RegisterdQuery, optimizerQueryData.ByPass);
            ProcessEmbeddedQueryScope(optimizerQueryData.EmbeddedQuery, optimizerQueryData.ByPass);
        }

        /// <summary>
        /// Process the ubiquitous queries' remote local scope operations and replaces them with semantically equivalent constructs.
        /// </summary>
        /// <param name="remoteQuery">The data to process the query with.</param>
        private void ProcessRemoteQueryScope(Query remoteQuery, bool byPass)
        {
            // Collected before the bypass check and before any scope slicer is removed. The list
            // therefore still holds what is nested in the scope measure slicers, which the loop
            // below drills for measured values to update.
            AssignableCollection measures = GetAllQueryBasicSlicers(remoteQuery);

            // With bypass set, the remote scope is left exactly as the client wrote it, and no
            // measure slicer is moved onto an axis.
            if (byPass)
            {
                return;
            }

            // Each removal is followed by i--, which keeps the index on the element that slid into
            // the removed slot. For scope [Descendants, M, X], removing the first slicer at i=0
            // makes M element 0, and the loop tests it next.
            for (int i = 0; i < remoteQuery.Scope.Count; i++)
            {
                ISlicer slicerInScope = remoteQuery.Scope[i];
                // Descendants slicers in scope are dropped without further processing. The
                // registered and embedded variants drop them too.
                if (slicerInScope is DescendantsSlicer)
                {
                    remoteQuery.Scope.Remove(slicerInScope);
                    i--;
                    continue;
                }

                // Only measure-dimension slicers are moved. Every other scope slicer stays in the
                // remote scope as a filter, and the loop moves on without touching it.
                if (!IsScopeSpecialDimension(slicerInScope.Dimensionality))
                {
                    continue;
                }

                // If the measure dimension is already on an axis, the scope slicer is merged into
                // that axis section by intersection, and an empty intersection marks the whole
                // result as empty. Otherwise the slicer is moved as-is into a new row section.
                if (remoteQuery.Dimensions.Contains(slicerInScope.Dimensionality))
                {
                    IntersectionResult intersectionResult = IntersectQuerySlicer(remoteQuery, slicerInScope);

                    if (intersectionResult == IntersectionResult.EmptyResult)
                    {
                        isEmptyResult = true;
                    }
                }
                else
                {
                    QuerySection measureSlicerQuerySection = new QuerySection();
                    measureSlicerQuerySection.Slicers.Add(slicerInScope);
                    remoteQuery.Rows.Add(measureSlicerQuerySection);
                }

                // The scope slicer is removed in both cases. Then every measured value gathered
                // above receives it as an extra member when it does not already constrain that
                // dimension, so the restriction scope applied still reaches those measured values
                // after the slicer leaves scope.
                remoteQuery.Scope.Remove(slicerInScope);

                IAssignableSeeker<MeasuredValue> mvSeeker = new IAssignableSeeker<MeasuredValue>(UpdateMeasuredValuesWithSlicer, false);
                mvSeeker.Drill(measures, slicerInScope);

                i--;
            }
        }

        /// <summary>
        /// Process the ubiquitous queries' registerd scope operations and replaces them with semantically equivalent constructs.
        /// </summary>
        /// <param name="registerdQuery">The data to process the query with.</param>
        private void ProcessRegisterdQueryScope(Query registerdQuery, bool byPass)
        {
            // Only descendants slicers are removed here. All other scope slicers of the registered
            // query are kept, and the byPass argument is not consulted.
            for (int i = 0; i < registerdQuery.Scope.Count; i++)
            {
                ISlicer slicerInScope = registerdQuery.Scope[i];
                if (slicerInScope is DescendantsSlicer)
                {
                    registerdQuery.Scope.Remove(slicerInScope);
                    i--;
                    continue;
                }
            }
        }

        /// <summary>
        /// Process the ubiquitous queries' embedded scope operations and replaces them with semantically equivalent constructs.
        /// </summary>
        /// <param name="embeddedQuery">The data to process the query with.</param>
        private void ProcessEmbeddedQueryScope(Query embeddedQuery, bool byPass)
        {
            // With bypass, every scope slicer is dropped from the embedded query, including
            // measure slicers.
            if (byPass)
            {
                embeddedQuery.Scope.Clear();
                return;
            }

            for (int i = 0; i < embeddedQuery.Scope.Count; i++)
            {
                ISlicer slicerInScope = embeddedQuery.Scope[i];

                if (slicerInScope is DescendantsSlicer)
                {
                    embeddedQuery.Scope.Remove(slicerInScope);
                    i--;
                    continue;
                }

                // Non-measure scope slicers are removed from the embedded query. The remote
                // variant keeps these slicers in its own scope.
                if (!IsScopeSpecialDimension(slicerInScope.Dimensionality))
                {
                    embeddedQuery.Scope.Remove(slicerInScope);
                    i--;
                }
                else if (slicerInScope.Dimensionality.DimensionType == DimensionTypes.Measure && embeddedQuery.HasMeasures)
                {
                    IntersectQuerySlicer(embeddedQuery, slicerInScope);

                    embeddedQuery.Scope.Remove(slicerInScope);
                    i--;
                }
            }
        }

        /// <summary>
        /// Measure is the only dimension type that the scope processors treat specially.
        /// </summary>
        private bool IsScopeSpecialDimension(IDimension dimension)
        {
            if (dimension.DimensionType == DimensionTypes.Measure)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get the desired value according to the slicer from the given <see cref="Query"/>. 
        /// The retrieved value as opposed to the query's <see cref="Slicer.GetValue"/>,
        /// it should be the intersection result with the query's members, if possible.
        /// If wasn't possible the slicer will be intersected separately.
        /// impact the query's <see cref="QuerySection"/> and <see cref="Scope"/> if possible.
        /// </summary>
        /// <param name="query">
        /// A reference <see cref="Query"/> object to operate on.
        /// </param>
        /// <param name="slicer">
        /// A reference <see cref="Slicer"/> to retrieve the value from.
        /// </param>
        /// <returns>
        /// The intersection result flag, <see cref="IntersectionResult"/>
        /// </returns>
        private IntersectionResult IntersectQuerySlicer(Query query, ISlicer slicer)
        {
            // Starts as success. Only the measure branch below can downgrade it to EmptyResult.
            IntersectionResult result = IntersectionResult.Succedded;

            QuerySectionCollection querySectionCollection = query.GetCollectionForDimension(slicer.Dimensionality);

            // Returns Failed when the query has no axis section for the slicer's dimension. The
            // callers act only on EmptyResult, so Failed leaves the query unchanged.
            if (querySectionCollection == null || querySectionCollection.Count == 0)
            {
                return IntersectionResult.Failed;
            }

            // Currently, the query can hold only one QuerySection that a slicer of the dimension of the query belongs to
            ISlicer intersectedSlicer = querySectionCollection[0].Slicers[0];

            ISlicer product = null;

            // For measures the member lists are intersected directly. Axis members {A, B, C} with
            // scope members {B, D} leave {B}, while {A} with {D} leaves none, which gives
            // EmptyResult. The empty product is explicitly given the scope slicer's
            // dimensionality.
            if (slicer.Dimensionality.DimensionType == DimensionTypes.Measure)
            {
                product = MemberSlicer.Intersection((MemberSlicer)intersectedSlicer, (MemberSlicer)slicer);

                if (((MemberSlicer)product).Members.Count == 0)
                {
                    result = IntersectionResult.EmptyResult;
                    ((MemberSlicer)product).SetDimensionality(slicer.Dimensionality);
                }
            }
            else
            {
                // Other dimensions get an IntersectionSlicer whose "Slicers Of The Same Dimension"
                // parameter holds both the scope slicer and the axis slicer.
                product = new IntersectionSlicer();

                ((IParameterized)product).Parameters["Slicers Of The Same Dimension"].Assign(slicer);
                ((IParameterized)product).Parameters["Slicers Of The Same Dimension"].Value.Append(intersectedSlicer);
            }

            // The product replaces the axis slicer in the first section of that dimension, so the
            // axis now also carries the scope slicer's restriction.
            querySectionCollection[0].Slicers.Remove(intersectedSlicer);
            querySectionCollection[0].Slicers.Add(product);

            return result;
        }

        /// <summary>
        /// Handles intersection of scope slicer with measured value members.
        /// </summary>
        /// <param name="measuredValue">The measured value containing the measure to intersect</param>
        /// <param name="args">The scope slicer for intersection operation</param>
        private void UpdateMeasuredValuesWithSlicer(MeasuredValue measuredValue, params object[] args)
        {
            // args[0] is the scope slicer that ProcessRemoteQueryScope passes to Drill.
            ISlicer slicerInScope = (ISlicer)args[0];
            DimensionReadOnlyCollection dimensions = measuredValue.Dimensions;
            bool shouldAdd = false;
            for (int i = 0; i < dimensions.Count; i++)
            {
                // The loop only records whether the measured value already names the slicer's
                // dimension. The slicer is appended as a member only when none does, so an
                // explicit member on that dimension wins over the scope filter.
                if (Helpers.IsSameDimension(dimensions[i], slicerInScope.Dimensionality))
                {
                    shouldAdd = true;
                }
            }

            if (!shouldAdd)
            {
                measuredValue.Parameters["Measured Value Members"].Value.Append(slicerInScope);
            }
        }

        /// <summary>
        /// Fetches a list of slicers' parameters from the <paramref name="query"/>'s rows, columns and scope.
        /// </summary>
        /// <param name="query">The query to collect measured value from.</param>
        /// <returns>
        /// An <see cref="AssignableCollection"/> containing all measured values of the query's rows, columns and scope.
        /// </returns>
        private AssignableCollection GetAllQueryBasicSlicers(Query query)
        {
            // Non-measure slicers and measure slicers are kept apart and de-duplicated by
            // UniqueID, because the same slicer can be reached both from scope and from the
            // foreground axes.
            SlicerReadOnlyCollection slicers = new SlicerReadOnlyCollection();
            SlicerReadOnlyCollection measures = new SlicerReadOnlyCollection();

            // Scope slicers are gathered before foreground slicers, so on a UniqueID clash the
            // scope instance is the one kept.
            ISlicerEnumerator querySlicers = query.GetForegroundSlicers();
            for (int i = 0; i < query.Scope.Count; i++)
            {
                ISlicer querySlicer = query.Scope[i];
                if (querySlicer.Dimensionality.DimensionType != DimensionTypes.Measure)
                {
                    if (!slicers.Contains(((IAssignable)query.Scope[i]).UniqueID))
                        slicers.Add(query.Scope[i]);
                }
                else if (!measures.Contains(((IAssignable)query.Scope[i]).UniqueID))
                {
                    measures.Add(query.Scope[i]);
                }
            }

            for (int i = 0; i < querySlicers.Count; i++)
            {
                ISlicer querySlicer = querySlicers[i];
                if (querySlicer.Dimensionality.DimensionType != DimensionTypes.Measure)
                {
                    if (!slicers.Contains(((IAssignable)querySlicers[i]).UniqueID))
                        slicers.Add(querySlicers[i]);
                }
                else if (!measures.Contains(((IAssignable)querySlicers[i]).UniqueID))
                {
                    measures.Add(querySlicers[i]);
                }
            }

            // The measure slicers are copied into an AssignableCollection so the seeker can drill
            // into them. Every match is appended to measuredValues through AssignableCollector.
            AssignableCollection measuresCleanup = new AssignableCollection();
            for (int i = 0; i < measures.Count; i++)
            {
                measuresCleanup.Add((IAssignable)measures[i]);
            }

            AssignableCollection measuredValues = new AssignableCollection();

            IAssignableSeeker<ISlicer> drillMVCollectSeeker = new IAssignableSeeker<ISlicer>(AssignableCollector, false);
            drillMVCollectSeeker.Drill(measuresCleanup, measuredValues);

            // The measure slicers themselves are then removed from what the drill collected,
            // leaving only the assignables nested inside them.
            for (int i = 0; i < measuresCleanup.Count; i++)
            {
                measuredValues.Remove(measuresCleanup[i]);
            }

            // The result is the non-measure slicers followed by the contents of the measure
            // slicers. ProcessRemoteQueryScope drills this list for MeasuredValue instances.
            AssignableCollection assignableCollection = new AssignableCollection();

            for (int i = 0; i < slicers.Count; i++)
            {
                assignableCollection.Add((IAssignable)slicers[i]);
            }

            assignableCollection.AddRange(measuredValues);

            return assignableCollection;
        }

        private void AssignableCollector(IAssignable assignable, params object[] args)
        {
            // args[0] is the target collection passed as the drill's extra argument. Each visited
            // assignable is appended in visit order.
            AssignableCollection assignableCollection = (AssignableCollection)args[0];
            assignableCollection.Add(assignable);
        }

        #endregion

        #region Query Axes

        /// <summary>
        /// Processes the client's query axes with regard to the changes in the scope.
        /// Processing the axes is only possible if the scope has been already processed.
        /// </summary>
        /// <remarks>
        /// Process axes is opportunistic (in regards to performance) in nature and does not supply a 100% guaranteed results, 
        /// any considerations regarding results param must vas be made.
        /// </remarks>
        private void ProcessAxes(OptimizerQueryData optimizerQueryData)
        {
            // Only the embedded query's axes are rewritten here. The remote and registered axes
            // stay as the scope and measure steps left them.
            ProcessEmbeddedQueryAxes(optimizerQueryData.EmbeddedQuery, optimizerQueryData.ByPass);
        }

        /// <summary>
        /// Processes the client's remote query axes and slicers.
        /// </summary>
        /// <param name="remoteQuery">The client's remote query with the axes od slicers to convert.</param>
        private void ProcessRemoteQueryAxes(Query remoteQuery, Query embeddedQuery, bool byPass)
        {
            if (byPass)
            {
                return;
            }

            QuerySectionCollection rows = remoteQuery.Rows;
            RemoteQueryAxisHandler(remoteQuery, remoteQuery.Rows);
            RemoteQueryAxisHandler(remoteQuery, remoteQuery.Columns);
        }

        private void RemoteQueryAxisHandler(Query remoteQuery, QuerySectionCollection axis)
        {
            for (int i = 0; i < axis.GetWithoutMeasures().Count; i++)
            {
                QuerySection qs = axis.GetWithoutMeasures()[i];
                ISlicer slicer = qs.Slicers[0];

                if (slicer.Dimensionality.DimensionType == DimensionTypes.Time && !slicer.Dimensionality.IsRealDimension)
                {
                    // storing Time-Filter slicers of Cached-In-MDX-TableStore
                    // becouse my not attached and real time filters are changed.
                    QueryTimeFilterHandler(remoteQuery, slicer, QueryType.Remote);
                    ReplaceSlicerWithDecenadantsSlicer(qs, slicer);
                }
            }
        }

        /// <summary>
        /// Processes the client's embedded query axes and slicers.
        /// </summary>
        /// <param name="embeddedQuery">The client's embedded query with the axes od slicers to convert.</param>
        private void ProcessEmbeddedQueryAxes(Query embeddedQuery, bool byPass)
        {
            // Rows are rewritten before columns, each by EmbeddedQueryAxisHandler with the same
            // bypass flag.
            QuerySectionCollection rows = embeddedQuery.Rows;
            EmbeddedQueryAxisHandler(embeddedQuery, embeddedQuery.Rows, byPass);
            EmbeddedQueryAxisHandler(embeddedQuery, embeddedQuery.Columns, byPass);
        }

        private void EmbeddedQueryAxisHandler(Query embeddedQuery, QuerySectionCollection axis, bool byPass)
        {
            // The first slicer of each non-measure section is replaced by a descendants slicer, so
            // the embedded query returns all members of that level found in the cache table.
            for (int i = 0; i < axis.GetWithoutMeasures().Count; i++)
            {
                QuerySection qs = axis.GetWithoutMeasures()[i];
                ISlicer slicer = qs.Slicers[0];

                ReplaceSlicerWithDecenadantsSlicer(qs, slicer);

                // Dimensions with a lookup table get an extra section for the descriptive join
                // column, placed right after this one. CreateEmbeddedSchema relies on that pairing
                // when it names cached columns.
                if (slicer.Dimensionality.LookupTable != null && slicer.Dimensionality.LookupTable != "")
                {
                    EmbeddedQueryDescriptiveJoinHandler(axis, qs, slicer);
                }
            }
        }

        /// <summary>
        /// Deal with the create of a descriptive join column for embedded query
        /// </summary>
        /// <param name="qs"></param>
        /// <param name="slicer"></param>
        private void EmbeddedQueryDescriptiveJoinHandler(QuerySectionCollection axis, QuerySection qs, ISlicer slicer)
        {
            // The column is named LookupTable_LookupResultColumn. CreateEmbeddedSchema gives the
            // same name to the second column of a lookup pair, so the dummy level below maps onto
            // that cached column.
            string embeddedDescriptiveJoinColumnName = GetEmbeddedDescriptiveJoinColumnName(slicer.Dimensionality);

            // A fresh GUID gives the new descendants slicer an identity distinct from every
            // existing slicer.
            DescendantsSlicer descendantsSlicer = new DescendantsSlicer(Guid.NewGuid().ToString());
            // The dummy dimension has an All level at depth 0 and one level at depth 1 named after
            // the column. The descendants slicer is set to the depth 1 level so it enumerates that
            // column's values.
            DummyDimension descriptiveJoinDummyDimension = new DummyDimension(embeddedDescriptiveJoinColumnName, embeddedDescriptiveJoinColumnName, embeddedDescriptiveJoinColumnName, DimensionTypes.Unknown, slicer.Dimensionality.ParentDataSource);
            DummyLevel descriptiveJoinDummyAllLevel = new DummyLevel(embeddedDescriptiveJoinColumnName + "All", embeddedDescriptiveJoinColumnName, descriptiveJoinDummyDimension, 0);
            DummyLevel descriptiveJoinDummyLevel = new DummyLevel(embeddedDescriptiveJoinColumnName, embeddedDescriptiveJoinColumnName, descriptiveJoinDummyDimension, 1);
            descriptiveJoinDummyDimension.Levels.Add(descriptiveJoinDummyAllLevel);
            descriptiveJoinDummyDimension.Levels.Add(descriptiveJoinDummyLevel);
            descendantsSlicer.Parameters["Levels"].Assign(descriptiveJoinDummyLevel);

            QuerySection descriptiveJoinQuerySection = new QuerySection();
            descriptiveJoinQuerySection.Slicers.Add(descendantsSlicer);

            // Inserting at qsIndex + 1 keeps the join column directly after the dimension it
            // describes. With sections [A, B] and A at index 0, the axis becomes [A, join(A), B].
            int qsIndex = axis.IndexOf(qs);

            axis.Insert(qsIndex + 1, descriptiveJoinQuerySection);
        }

        private void QueryTimeFilterHandler(Query query, ISlicer slicer, QueryType queryType)
        {
            List<MeasuredValue> measuresInSlicer = new List<MeasuredValue>();
            IAssignableSeeker<MeasuredValue> mvSeeker = new IAssignableSeeker<MeasuredValue>(MeasuredValuesCollector, false);
            mvSeeker.Drill((IAssignable)slicer, measuresInSlicer);

            SlicerReadOnlyCollection qsSlicers = query.GetForegroundSlicers();

            int sIndex = qsSlicers.IndexOf(slicer) + 1;
            AssignableCollection RestOfDims = new AssignableCollection();
            for (int i = sIndex; i < qsSlicers.Count; i++)
            {
                ISlicer restSlicer = qsSlicers[i];
                if (restSlicer.Dimensionality.DimensionType != DimensionTypes.Measure)
                {
                    RestOfDims.Add((IAssignable)restSlicer.Dimensionality.Levels[0].Members[0]);
                }
            }

            for (int i = measuresInSlicer.Count - 1; i >= 0; i--)
            {
                MeasuredValue mv = measuresInSlicer[i];

                for (int d = 0; d < RestOfDims.Count; d++)
                {
                    if (!mv.Dimensions.Contains(((IMemberExpression)(IMember)RestOfDims[d]).ParentDimension))
                    {
                        mv.Parameters["Measured Value Members"].Value.Append(RestOfDims[d]);
                    }
                }
                IDimension mvDim = null;
                if (mv.Parameters["Measured Value Measure"].IsAssigned)
                {
                    mvDim = ((IMemberExpression)mv.Measure).ParentDimension;
                }
                else
                {
                    mvDim = ((IMetadataElement)slicer).ParentDataSource.MeasureDimensions[0];
                }

                MeasureAttributes mAttributes = GetMeasureAttributes(mv, mvDim, null);

                if (queryType == QueryType.Embedded)
                {
                    Dictionary<string, IAssignable> repository = new Dictionary<string, IAssignable>();
                    MemberSlicer memberSlicer = null;
                    if (query.HasMeasures)
                    {
                        QuerySection querySection = GetMeasuresQuerySection(query);
                        memberSlicer = (MemberSlicer)querySection.Slicers[0];
                        for (int f = 0; f < memberSlicer.Members.Count; f++)
                        {
                            IMember member = memberSlicer.Members[f];
                            repository.Add(((IUalExpression)member).ToExpression(), (IAssignable)member);
                        }
                    }
                    else
                    {
                        QuerySection msSection = new QuerySection();
                        memberSlicer = new MemberSlicer();
                        msSection.Slicers.Add(memberSlicer);
                        query.Columns.Add(msSection);
                    }

                    for (int f = 0; f < mAttributes.FundamentalMeasures.Count; f++)
                    {
                        IAssignable fundamentalMeasure = mAttributes.FundamentalMeasures[f];
                        if (!repository.ContainsKey(((IUalExpression)fundamentalMeasure).ToExpression()))
                        {
                            memberSlicer.Parameters[0].Value.Append(fundamentalMeasure);
                            repository.Add(((IUalExpression)fundamentalMeasure).ToExpression(), fundamentalMeasure);
                        }
                    }
                }
                else
                {
                    mv.Parameters["Measured Value Measure"].Unassign();
                    mv.Parameters["Measured Value Measure"].Assign(mAttributes.NewMeasure);

                    mv.Parameters["Measured Value Members"].Unassign();
                }
            }
        }

        /// <summary>
        /// The new descendants slicer reuses the replaced slicer's UniqueID.
        /// </summary>
        private void ReplaceSlicerWithDecenadantsSlicer(QuerySection querySection, ISlicer slicer)
        {
            DescendantsSlicer descendantsSlicer = new DescendantsSlicer(((IAssignable)slicer).UniqueID);

            // Real time dimensions and lookup dimensions are read from a cache column named by
            // GetEmbeddedDimensionColumn. For them, a dummy dimension is built with an All level
            // at depth 0 and one level at depth 1 named after that column, keeping the original
            // caption and unique name. Other dimensions use their first level unchanged.
            if ((slicer.Dimensionality.DimensionType == DimensionTypes.Time && slicer.Dimensionality.IsRealDimension) 
                || (slicer.Dimensionality.LookupTable != null && slicer.Dimensionality.LookupTable != ""))
            {
                string descriptiveColumn = GetEmbeddedDimensionColumn(slicer.Dimensionality); 
                DummyDimension timeDummyDimension = new DummyDimension(descriptiveColumn, ((IMetadataElement)slicer.Dimensionality).Caption, slicer.Dimensionality.UniqueName, DimensionTypes.Unknown, slicer.Dimensionality.ParentDataSource);
                DummyLevel timeDummyAllLevel = new DummyLevel(descriptiveColumn + "All", descriptiveColumn, timeDummyDimension, 0);
                DummyLevel timeDummyLevel = new DummyLevel(descriptiveColumn, descriptiveColumn, timeDummyDimension, 1);
                
                timeDummyDimension.Levels.Add(timeDummyAllLevel);
                timeDummyDimension.Levels.Add(timeDummyLevel);

                descendantsSlicer.Parameters["Levels"].Assign(timeDummyLevel);
            }
            else
            {
                // This line needs the slicer to report at least one level.
                descendantsSlicer.Parameters["Levels"].Assign(slicer.GetLevels()[0]);
            }

            // Removing and then adding places the new slicer last in the section's slicer list.
            querySection.Slicers.Remove(slicer);
            querySection.Slicers.Add(descendantsSlicer);
        }

        private void MeasuredValuesCollector(MeasuredValue measuredValue, params object[] args)
        {
            List<MeasuredValue> measuredValuesCollector = (List<MeasuredValue>)args[0];
            measuredValuesCollector.Add(measuredValue);
        }

        #endregion

        #region Query Measures

        /// <summary>
        /// Instructs the creation of the embedded query's measures table in advance to the actual query.    
        /// Processing the scope enables the ExecuteTableReader to execute the query against 
        /// </summary>
        private void ProcessMeasures(OptimizerQueryData optimizerQueryData)
        {
            // Without remote measures there is nothing to rewrite, and all three queries keep
            // their original measure slicers.
            if (!optimizerQueryData.RemoteQuery.HasMeasures)
            {
                return;
            }

            // envMemberSlicer starts empty and receives one rewritten measure per client measure
            // in the loop below. It takes the place of the embedded query's measure slicer,
            // whether that slicer sits in an axis section or in scope.
            MemberSlicer embeddedMemberSlicer = null;
            MemberSlicer envMemberSlicer = new MemberSlicer();
            // A true HasMeasures is treated as the measure slicer being on an axis, and that
            // section is replaced. Otherwise the slicer is taken from scope and swapped at the
            // same scope index, so the scope order is kept.
            if (optimizerQueryData.EmbeddedQuery.HasMeasures)
            {
                QuerySection embeddedMeasureSection = new QuerySection();
                embeddedMeasureSection.Slicers.Add(envMemberSlicer);

                QuerySection embMeasureSection = GetMeasuresQuerySection(optimizerQueryData.EmbeddedQuery);
                embeddedMemberSlicer = (MemberSlicer)embMeasureSection.Slicers[0];

                optimizerQueryData.EmbeddedQuery.ReplaceQuerySection(embeddedMeasureSection, embMeasureSection);
            }
            else
            {
                embeddedMemberSlicer = (MemberSlicer)optimizerQueryData.EmbeddedQuery.Scope.GetSlicerForMeasureDimension;
                int index = optimizerQueryData.EmbeddedQuery.Scope.IndexOf(embeddedMemberSlicer);
                optimizerQueryData.EmbeddedQuery.Scope.Remove(embeddedMemberSlicer);
                optimizerQueryData.EmbeddedQuery.Scope.Insert(index, envMemberSlicer);
            }

            // process remote query measure section
            QuerySection remMeasureSection = GetMeasuresQuerySection(optimizerQueryData.RemoteQuery);
            // The remote measure slicer is kept aside as the list of client measures to rewrite.
            // Its section is replaced by one holding the empty remQueryMemberSlicer, which is
            // filled with fundamental measures below.
            MemberSlicer remoteMemberSlicer = (MemberSlicer)remMeasureSection.Slicers[0];
            MemberSlicer remQueryMemberSlicer = new MemberSlicer();
            QuerySection remoteQuerySection = new QuerySection();
            remoteQuerySection.Slicers.Add(remQueryMemberSlicer);
            optimizerQueryData.RemoteQuery.ReplaceQuerySection(remoteQuerySection, remMeasureSection);

            MemberSlicer regMemberSlicer = null;
            MemberSlicer regQueryMemberSlicer = new MemberSlicer();
            // The registered query gets the same swap as the embedded one. Its new slicer,
            // however, is filled with the same fundamental measures as the remote one.
            if (optimizerQueryData.RegisterdQuery.HasMeasures)
            {
                QuerySection registerdMeasureSection = new QuerySection();
                registerdMeasureSection.Slicers.Add(regQueryMemberSlicer);

                QuerySection regMeasureSection = GetMeasuresQuerySection(optimizerQueryData.RegisterdQuery);
                regMemberSlicer = (MemberSlicer)regMeasureSection.Slicers[0];

                optimizerQueryData.RegisterdQuery.ReplaceQuerySection(registerdMeasureSection, regMeasureSection);
            }
            else
            {
                regMemberSlicer = (MemberSlicer)optimizerQueryData.RegisterdQuery.Scope.GetSlicerForMeasureDimension;
                int index = optimizerQueryData.RegisterdQuery.Scope.IndexOf(regMemberSlicer);
                optimizerQueryData.RegisterdQuery.Scope.Remove(regMemberSlicer);
                optimizerQueryData.RegisterdQuery.Scope.Insert(index, regQueryMemberSlicer);
            }

            // Parameters[0] of a MemberSlicer holds its members. The client's measures are read
            // from the original remote slicer.
            AssignableReadOnlyDictionary measures = remoteMemberSlicer.Parameters[0].Value.AsReadOnlyDictionary;
            Dictionary<string, IAssignable> fundamentalMeasures = new Dictionary<string, IAssignable>();
            for (int i = 0; i < measures.Count; i++)
            {
                // The embedded slicer's measure dimension is passed as the dimension under which
                // dummy and calculated measures are created.
                MeasureAttributes measureAttributes = GetMeasureAttributes(measures[i], embeddedMemberSlicer.Dimensionality, optimizerQueryData);
                optimizerQueryData.MeasureAttributes.Add(measureAttributes);

                // refactor the reference to the measure itself
                envMemberSlicer.Parameters[0].Value.Append(measureAttributes.NewMeasure);

                // Fundamental measures are de-duplicated by UAL expression across all client
                // measures. For client measures A and A+B, both source slicers end up with [A, B],
                // while the embedded slicer holds the rewrites of A and of A+B, each reading A's
                // cached column.
                for (int j = 0; j < measureAttributes.FundamentalMeasures.Count; j++)
                {
                    IAssignable fundamentalMeasure = measureAttributes.FundamentalMeasures[j];

                    if (!fundamentalMeasures.ContainsKey(((IUalExpression)fundamentalMeasure).ToExpression()))
                    {
                        remQueryMemberSlicer.Parameters[0].Value.Append(fundamentalMeasure);
                        regQueryMemberSlicer.Parameters[0].Value.Append(fundamentalMeasure);
                        fundamentalMeasures.Add(((IUalExpression)fundamentalMeasure).ToExpression(), fundamentalMeasure);
                    }
                }
            }
        }

        #region measure attributes

        /// <summary>
        /// Creates the attribute record for one client measure and rewrites it recursively. The
        /// helper fills FundamentalMeasures, which the source must compute, and EmbeddedMeasures,
        /// which are dummy measures naming cache columns. The returned expression becomes
        /// NewMeasure. optimizerQueryData is dereferenced, so callers must pass a non-null value.
        /// </summary>
        private MeasureAttributes GetMeasureAttributes(IAssignable assignable, IDimension measureDimension, OptimizerQueryData optimizerQueryData)
        {
            MeasureAttributes measureAttributes = new MeasureAttributes(assignable, measureDimension);
            measureAttributes.EmbeddedQuery = optimizerQueryData.EmbeddedQuery;
            measureAttributes.RemoteQuery = optimizerQueryData.RemoteQuery;

            IAssignable newMeasure = GetMeasureAttributesHelper(measureAttributes, assignable, assignable.UniqueID);
            measureAttributes.NewMeasure = newMeasure;

            return measureAttributes;
        }

        /// <summary>
        /// Rewrites one expression node and returns its replacement. It returns a DummyMeasure when
        /// the value is read from a cache column, a CalculatedMember or operator when it can be
        /// computed in the embedded query, or null for node types it does not handle. uniqueID
        /// becomes the identifier of dummy measures created for this node.
        /// </summary>
        private IAssignable GetMeasureAttributesHelper(MeasureAttributes measureAttributes, IAssignable assignable, string uniqueID)
        {
            #region IMeasure

            // A plain measure is fetched as-is from the source and read back through a dummy
            // measure bound to its cache column name.
            if (assignable is IMeasure)
            {
                measureAttributes.FundamentalMeasures.Add(assignable);
                string columnName = GetEmbeddedMeasureColumnName((IMeasure)assignable);
                DummyMeasure dummyMeasure = new DummyMeasure(columnName, columnName, uniqueID, measureAttributes.MeasureDim);
                dummyMeasure.AggregationType = ((IMeasure)assignable).AggregationType;

                // count aggregations are summed in the cache
                if (dummyMeasure.AggregationType == AggregationTypes.Count || dummyMeasure.AggregationType == AggregationTypes.DistinctCount)
                {
                    // Each cached row already holds a count for its group, so the embedded query
                    // must add those counts when combining rows. For example, cached counts 3 and
                    // 4 for two rows give a total of 7.
                    dummyMeasure.AggregationType = AggregationTypes.Sum;
                }

                measureAttributes.EmbeddedMeasures.Add(dummyMeasure);

                return dummyMeasure;
            }

            #endregion

            #region Number measure

            // A constant is wrapped in a calculated member whose formula is the number. That
            // member is listed as fundamental and given a dummy column, but the calculated member
            // itself is returned, so the embedded query evaluates the constant directly.
            if (assignable is StaticNumber)
            {
                StaticNumber staticNumber = (StaticNumber)assignable;

                string columnName = GetEmbeddedMeasureColumnName(staticNumber);
                CalculatedMember calculatedMember = new CalculatedMember(measureAttributes.MeasureDim.LastLevel, columnName, columnName);
                CalculationFormula calculationFormula = new CalculationFormula(measureAttributes.MeasureDim, columnName, staticNumber);
                calculatedMember.Formula = calculationFormula;
                calculatedMember.ValueIfNull = measureAttributes.ValueIfNull;
                measureAttributes.FundamentalMeasures.Add(calculatedMember);
                string dClcMesColumnName = GetEmbeddedMeasureColumnName(calculatedMember);
                DummyMeasure dummyMeasure = new DummyMeasure(dClcMesColumnName, dClcMesColumnName, uniqueID, measureAttributes.MeasureDim);
                measureAttributes.EmbeddedMeasures.Add(dummyMeasure);

                return calculatedMember;
            }

            #endregion

            #region Mesured value measure 

            // The measured value's measure is the assigned one, or the measure dimension's default
            // member when none is assigned.
            if (assignable is MeasuredValue)
            {
                MeasuredValue mv = (MeasuredValue)assignable;
                IAssignable measure = null;
                if (mv.Parameters["Measured Value Measure"].IsAssigned)
                {
                    measure = mv.Parameters["Measured Value Measure"].Value.AsCollection[0];
                }
                else
                {
                    measure = measureAttributes.MeasureDim.DefaultMember;
                }

                // When every member of the measured value passes IsMeasuredValueOptimizable, the
                // measured value is rebuilt over the rewritten inner measure and evaluated in the
                // embedded query, so only the inner measure is fetched. Otherwise the whole
                // measured value is fetched from the source as one calculated column.
                if (mv.Parameters["Measured Value Members"].IsAssigned && IsMeasuredValueOptimizable(mv, measureAttributes))
                {
                    AssignableCollection mvMembers = mv.Parameters["Measured Value Members"].Value.AsCollection;
                    IAssignable newMeasure = GetMeasureAttributesHelper(measureAttributes, measure, measure.UniqueID);
                    MeasuredValue optimizedMv = new MeasuredValue();
                    optimizedMv.Parameters["Measured Value Measure"].Assign(newMeasure);
                    optimizedMv.Parameters["Measured Value Members"].Assign(mvMembers);
                    // The calculated member and its formula are named by the optimized measured
                    // value's expression, which GetEmbeddedMeasureColumnName maps to a stable
                    // column name.
                    CalculatedMember calculatedMember = new CalculatedMember(((IMemberExpression)mv.Measure).ParentLevel, GetEmbeddedMeasureColumnName(optimizedMv), GetEmbeddedMeasureColumnName(optimizedMv));
                    CalculationFormula calculationFormula = new CalculationFormula(((IMemberExpression)optimizedMv.Measure).ParentDimension, GetEmbeddedMeasureColumnName(optimizedMv), optimizedMv);
                    calculatedMember.Formula = calculationFormula;
                    calculatedMember.ValueIfNull = measureAttributes.ValueIfNull;

                    return calculatedMember;
                }

                // Fallback: the measured value becomes a fundamental calculated member under the
                // measure's own level and dimension, and a dummy measure over its cache column is
                // returned.
                string mvColumnName = GetEmbeddedMeasureColumnName(mv);
                CalculatedMember mvCalculatedMember = new CalculatedMember(((IMemberExpression)measure).ParentLevel, mvColumnName, mvColumnName);
                CalculationFormula mvCalculationFormula = new CalculationFormula(((IMemberExpression)measure).ParentDimension, mvColumnName, mv);
                mvCalculatedMember.Formula = mvCalculationFormula;
                mvCalculatedMember.ValueIfNull = measureAttributes.ValueIfNull;
                measureAttributes.FundamentalMeasures.Add(mvCalculatedMember);
                string dMvColumnName = GetEmbeddedMeasureColumnName(mvCalculatedMember);
                DummyMeasure dummyMVMeasure = new DummyMeasure(dMvColumnName, dMvColumnName, uniqueID, measureAttributes.MeasureDim);
                // When isMultiTimeScopedQuery is set, rows of this cached measured value are
                // combined with Max.
                if (isMultiTimeScopedQuery)
                {
                    dummyMVMeasure.AggregationType = AggregationTypes.Max;
                }
                measureAttributes.EmbeddedMeasures.Add(dummyMVMeasure);

                return dummyMVMeasure;
            }

            #endregion

            #region Operators measure

            // Arithmetic operators are rebuilt as new operator objects of the same kind, keeping
            // the parenthesis flag, with each operand rewritten recursively. The operator is never
            // added to the fundamental measures, so A/B becomes dummyA/dummyB evaluated in the
            // embedded query.
            if (assignable is MinusOperator || assignable is PlusOperator || assignable is DivideOperator || assignable is MultiplyOperator)
            {
                IParameterized newOperator = null;
                if (assignable is MinusOperator)
                {
                    newOperator = new MinusOperator();
                }
                else if (assignable is PlusOperator)
                {
                    newOperator = new PlusOperator();
                }
                else if (assignable is DivideOperator)
                {
                    newOperator = new DivideOperator();
                }
                else if (assignable is MultiplyOperator)
                {
                    newOperator = new MultiplyOperator();
                }

                ((INumericFunction)newOperator).WithinParenthesis = ((INumericFunction)assignable).WithinParenthesis;
                IParameterized @operator = (IParameterized)assignable;

                IAssignable left = @operator.Parameters["Operator Left"].Value.AsIAssignable;
                IAssignable right = @operator.Parameters["Operator Right"].Value.AsIAssignable;

                IAssignable newLeft = GetMeasureAttributesHelper(measureAttributes, left, left.UniqueID);
                IAssignable newRight = GetMeasureAttributesHelper(measureAttributes, right, left.UniqueID);

                newOperator.Parameters["Operator Left"].Assign(newLeft);
                newOperator.Parameters["Operator Right"].Assign(newRight);

                return (IAssignable)newOperator;
            }

            #endregion

            #region Function measure

            if (assignable is IFunction)
            {
                IFunction function = (IFunction)assignable;

                // A function over a RangeSlicer can be evaluated in the embedded query when both
                // range ends are member functions other than All, and when the embedded query
                // enumerates the start member's dimension with a descendants slicer. In that case
                // only the function's context measure is rewritten.
                if (((IParameterized)function).Parameters.Contains("Of") && ((IParameterized)function).Parameters["Of"].Value.AsCollection[0] is RangeSlicer)
                {
                    // Extracting the start and the end members of the range
                    RangeSlicer rs = (RangeSlicer)((IParameterized)function).Parameters["Of"].Value.AsCollection[0];
                    IAssignable startMember = rs.Parameters["Start Member"].Value.AsIAssignable;
                    IAssignable endMember = rs.Parameters["End Member"].Value.AsIAssignable;

                    if (startMember is IMemberFunction && !(startMember is AllMember) && !(startMember is AllFunction) && endMember is IMemberFunction && !(endMember is AllMember) && !(endMember is AllFunction))
                    {
                        ISlicer embSlicer = measureAttributes.GetEmbeddedSlicer(((IMemberExpression)(IMemberFunction)startMember).ParentDimension);

                        if (embSlicer != null && embSlicer is DescendantsSlicer)
                        {
                            // The function object is modified in place: its Function Context
                            // parameter is reassigned to the rewritten context before the function
                            // is wrapped in a calculated member.
                            IAssignable funcContext = ((IParameterized)function).Parameters["Function Context"].Value.AsCollection[0];
                            IAssignable newFunctionContext = GetMeasureAttributesHelper(measureAttributes, funcContext, funcContext.UniqueID);
                            ((IParameterized)function).Parameters["Function Context"].Assign(newFunctionContext);

                            CalculatedMember newCalculatedMember = new CalculatedMember(measureAttributes.MeasureDim.LastLevel, GetEmbeddedMeasureColumnName(function), GetEmbeddedMeasureColumnName(function));
                            CalculationFormula newCalculationFormula = new CalculationFormula(measureAttributes.MeasureDim, GetEmbeddedMeasureColumnName(function), (INumericExpression)function);
                            newCalculatedMember.Formula = newCalculationFormula;
                            newCalculatedMember.ValueIfNull = measureAttributes.ValueIfNull;

                            return newCalculatedMember;
                        }
                    }
                }

                // Otherwise the function is fetched from the source as a fundamental calculated
                // member. The dummy measure reading it takes Max, Avg or Min aggregation for those
                // functions, so cached rows are recombined with the same operation. Other
                // functions keep the dummy measure's default aggregation.
                CalculatedMember calculatedMember = null;
                string columnName = GetEmbeddedMeasureColumnName(function);
                CalculationFormula calculationFormula = new CalculationFormula(measureAttributes.MeasureDim, columnName, (INumericExpression)function);
                calculatedMember = new CalculatedMember(measureAttributes.MeasureDim.LastLevel, columnName, columnName);
                calculatedMember.Formula = calculationFormula;
                calculatedMember.ValueIfNull = measureAttributes.ValueIfNull;
                measureAttributes.FundamentalMeasures.Add(calculatedMember);
                string funcColumnName = GetEmbeddedMeasureColumnName(calculatedMember);
                DummyMeasure dummyMeasure = new DummyMeasure(funcColumnName, funcColumnName, uniqueID, measureAttributes.MeasureDim);
                if (function is MaxFunction)
                {
                    dummyMeasure.AggregationType = AggregationTypes.Max;
                }
                else if (function is AvgFunction)
                {
                    dummyMeasure.AggregationType = AggregationTypes.Avg;
                }
                else if (function is MinFunction)
                {
                    dummyMeasure.AggregationType = AggregationTypes.Min;
                }
                measureAttributes.EmbeddedMeasures.Add(dummyMeasure);

                return dummyMeasure;
            }

            #endregion

            #region Calculated member

            // A calculated member is unwrapped to its formula root, and the rewritten root decides
            // what is returned.
            if (assignable is CalculatedMember)
            {
                // recursive drill for breaking the calculated memebers into their micro calculations
                CalculatedMember clcMember = (CalculatedMember)assignable;
                // ValueIfNull is stored on the shared attributes, so every calculated member
                // created later for this client measure carries the same null replacement. This
                // includes the members created by the recursion below.
                measureAttributes.ValueIfNull = clcMember.ValueIfNull;
                IAssignable cmMeasure = GetMeasureAttributesHelper(measureAttributes, (IAssignable)clcMember.EvaluatedFormula.NumericExpressionRootObject, uniqueID);
                CalculationFormula cmCalclationFormula = null;

                // If the formula collapsed to a single cached column, that dummy measure is
                // returned directly and the calculated member wrapper is dropped.
                if (cmMeasure is DummyMeasure)
                {
                    return cmMeasure;
                }

                // null means the formula root is of a kind the helper does not handle. The whole
                // calculated member is then fetched from the source and read through its own dummy
                // column.
                if (cmMeasure == null)
                {
                    measureAttributes.FundamentalMeasures.Add(clcMember);
                    string columnName = GetEmbeddedMeasureColumnName(clcMember);
                    DummyMeasure dummyMeasure = new DummyMeasure(columnName, columnName, clcMember.UniqueID, measureAttributes.MeasureDim);
                    measureAttributes.EmbeddedMeasures.Add(dummyMeasure);

                    return dummyMeasure;
                }

                CalculatedMember newCalculatedMember = null;

                // Otherwise the rewritten expression is wrapped again in a calculated member with
                // the original level and caption, named by uniqueID. A rewritten CalculatedMember
                // contributes its formula, and any other numeric expression gets a new formula
                // named by its UAL expression.
                if (cmMeasure is CalculatedMember)
                {
                    cmCalclationFormula = ((CalculatedMember)cmMeasure).Formula;
                }
                else if (cmMeasure is INumericExpression)
                {
                    cmCalclationFormula = new CalculationFormula(clcMember.ParentDimension, ((IUalExpression)cmMeasure).ToExpression(), (INumericExpression)cmMeasure);
                }

                newCalculatedMember = new CalculatedMember(clcMember.ParentLevel, uniqueID, clcMember.Caption);

                newCalculatedMember.Formula = cmCalclationFormula;
                newCalculatedMember.ValueIfNull = measureAttributes.ValueIfNull;

                return newCalculatedMember;
            }

            #endregion

            #region Dimension measure

            // A bare dimension used as a measure is rewritten as a SumFunction over that dimension
            // and passed through the helper again.
            if (assignable is IDimension)
            {
                SumFunction function = new SumFunction();
                function.Parameters["Of"].Assign(assignable);
                return GetMeasureAttributesHelper(measureAttributes, function, uniqueID);
            }

            #endregion

            #region default null Pointer

            // null signals an unhandled node. Only the calculated member branch checks for it.
            return null;

            #endregion
        }

        /// <summary>
        /// Returns true only when every member is a non-All member function whose dimension the
        /// embedded query enumerates with a descendants slicer and which is absent from the remote
        /// scope. A time member function plus an All member counts 1 of 2 and gives false. An empty
        /// member list gives 0 == 0 and returns true.
        /// </summary>
        private bool IsMeasuredValueOptimizable(MeasuredValue mv, MeasureAttributes measureAttributes)
        {
            AssignableCollection mvMembers = mv.Parameters["Measured Value Members"].Value.AsCollection;
            int counter = 0;

            for (int i = 0; i < mvMembers.Count; i++)
            {
                IAssignable member = mvMembers[i];
                if (member is IMemberFunction && !(member is AllFunction) && !(member is AllMember))
                {
                    ISlicer embSlicer = measureAttributes.GetEmbeddedSlicer(((IMemberExpression)(IMemberFunction)member).ParentDimension);
                    if (embSlicer != null && embSlicer is DescendantsSlicer && !measureAttributes.RemoteQuery.Scope.Dimensions.Contains(embSlicer.Dimensionality))
                    {
                        counter++;
                    }
                }
            }

            if (counter == mvMembers.Count)
            {
                return true;
            }

            return false;
        }

        private bool hasSufficientEmbeddedData(DimensionReadOnlyCollection queryDimensions, IMemberFunction memberFunction)
        {
            string memFuncBaseColumn = ((IMemberExpression)memberFunction).ParentDimension.BaseColumn;
            for (int i = 0; i < queryDimensions.Count; i++)
            {
                queryDimensions[i].BaseColumn.Equals(memFuncBaseColumn);
            }

            return false;
        }

        #endregion

        /// <summary>
        /// Picks the query's measure dimension, taking the last one if several are listed, and
        /// returns null when there is none. Otherwise it returns the first section for that
        /// dimension, looking in rows first and then in columns.
        /// </summary>
        private QuerySection GetMeasuresQuerySection(Query query)
        {
            IDimension measureDim = null;
            for (int i = 0; i < query.Dimensions.Count; i++)
            {
                if (query.Dimensions[i].DimensionType == DimensionTypes.Measure)
                {
                    measureDim = query.Dimensions[i];
                }
            }
            if (measureDim == null)
            {
                return null;
            }

            QuerySectionCollection collectionForMeasureDimArr = query.Rows.GetCollectionForDimension(measureDim);
            if (collectionForMeasureDimArr.Count == 0)
            {
                collectionForMeasureDimArr = query.Columns.GetCollectionForDimension(measureDim);
            }

            return collectionForMeasureDimArr[0];
        }

        #endregion

        #region Translation implicit handling
        /// <summary>
        /// Creates the embedded query's fact table and fills it with the remote query results.
        /// </summary>
        /// <returns>
        /// The schema of the created embedded table.
        /// </returns>
        private TableSchema RemoteQueryResultsHandler(IDbReader remoteQueryResults)
        {
            // The embedded schema is derived from the result schema. Any calculated time columns
            // it needs are also added to the reader's schema, so the inserted rows carry them.
            TableSchema resultsTableSchema = (TableSchema)remoteQueryResults.TableSchema;
            List<IDataColumn> newColumns;
            TableSchema embeddedTableSchema = CreateEmbeddedSchema((TableSchema)remoteQueryResults.TableSchema, out newColumns);

            for (int i = 0; i < newColumns.Count; i++)
            {
                IDataColumn newColumn = newColumns[i];
                remoteQueryResults.TableSchema.AddCalculatedColumn(newColumn.Name, newColumn.DataType, newColumn.DataSize, newColumn.Expression);
            }

            // The reader is closed in finally even when table creation or the insert fails.
            try
            {
                DBStatistics createTableStats;
                cacheDb.CreateTable(embeddedTableSchema.TableName, embeddedTableSchema, out createTableStats);

                DBStatistics insertTableStats;
                ((StorageDatabase)cacheDb).InsertTable(embeddedTableSchema.TableName, remoteQueryResults, (InsertTableCallback)null, true, out insertTableStats);

                // The row count comes from the insert statistics and is copied into the creation
                // statistics before they are recorded in the cached tables info table.
                createTableStats.NumberOfRows = insertTableStats.NumberOfRows;
                UpdateCachedTablesInfo(createTableStats);
            }
            finally
            {
                remoteQueryResults.Close();
            }

            return embeddedTableSchema;
        }

        /// <summary>
        /// Builds the cache table schema by copying every result column under the name the embedded
        /// query will use: dimension columns by GetEmbeddedDimensionColumn, descriptive join
        /// columns by lookup name, level columns by base column, and measure columns through the
        /// shared dictionary. Calculated DateTime columns for time dimensions are returned in
        /// newColumns.
        /// </summary>
        private TableSchema CreateEmbeddedSchema(TableSchema resultsTableSchema, out List<IDataColumn> newColumns)
        {
            // A GUID without dashes gives a 32-character table name that is unique across cached
            // tables.
            string embeddedTableName = Guid.NewGuid().ToString().Replace("-", string.Empty);
            TableSchema embeddedTableSchema = new TableSchema();
            embeddedTableSchema.TableName = embeddedTableName;

            Dictionary<string, IDataColumn> definedColumns = new Dictionary<string, IDataColumn>();
            CalculatedTimeColumns timeColumns = new CalculatedTimeColumns();
            Dictionary<string, IDataColumn> timestampColumns = new Dictionary<string, IDataColumn>();

            // The flags pair consecutive lookup-dimension columns. The first column of a pair
            // moves the flags from (false,false) to (true,false) and takes the dimension column
            // name. The next moves them to (true,true), takes the join name, and resets both. This
            // matches the section EmbeddedQueryDescriptiveJoinHandler inserts right after the
            // dimension.
            bool isNextColumnDecriColumn = false;
            bool isNextColumnDecriResultColumn = false;
            for (int i = 0; i < resultsTableSchema.DataColumns.Count; i++)
            {
                // A clone is renamed, so the result schema keeps its own names for matching
                // against the axis maps in later iterations.
                DataColumn column = resultsTableSchema.DataColumns[i].Clone();

                foreach (KeyValuePair<IDataColumn, IAssignable> kvp in resultsTableSchema.RowsAxis)
                {
                    if (column.Name.Equals(kvp.Key.Name))
                    {
                        string embeddedColumnName = null;

                        if (kvp.Value is ISlicer)
                        {
                            ISlicer slicer = (ISlicer)kvp.Value;
                            IDimension dimension = slicer.Dimensionality;

                            if (dimension.LookupTable != null && dimension.LookupTable != "")
                            {
                                if (!isNextColumnDecriColumn && !isNextColumnDecriResultColumn)
                                {
                                    isNextColumnDecriColumn = true;
                                    isNextColumnDecriResultColumn = false;
                                }
                                else if (isNextColumnDecriColumn && !isNextColumnDecriResultColumn)
                                {
                                    isNextColumnDecriColumn = true;
                                    isNextColumnDecriResultColumn = true;
                                }
                            }

                            if (!isNextColumnDecriResultColumn)
                            {
                                embeddedColumnName = GetEmbeddedDimensionColumn(slicer.Dimensionality);
                            }
                            // handling descriptive join Result Column
                            else
                            {
                                embeddedColumnName = GetEmbeddedDescriptiveJoinColumnName(dimension);

                                isNextColumnDecriColumn = false;
                                isNextColumnDecriResultColumn = false;
                            }

                            // On the rows axis, only non-real time dimensions get a calculated
                            // DateTime column built from their level columns. Timestamp dimensions
                            // are remembered by embedded name, so that a calculated column of that
                            // name is dropped later.
                            if (dimension.DimensionType == DimensionTypes.Time)
                            {
                                if (!dimension.IsRealDimension)
                                {
                                    DataColumn creatorColumn = GetDateTimeCreatorDataColumn(resultsTableSchema.RowsAxis, dimension);
                                    timeColumns.AddCalculatedTimeColumn(creatorColumn, dimension);
                                }
                            }
                            else if (dimension.DimensionType == DimensionTypes.TimeStamp)
                            {
                                timestampColumns.Add(embeddedColumnName, column);
                            }
                        }
                        else if (kvp.Value is ILevel)
                        {
                            ILevel level = (ILevel)kvp.Value;
                            embeddedColumnName = level.BaseColumn;
                        }

                        column.Name = embeddedColumnName;
                        embeddedTableSchema.RowsAxis.Add(column, kvp.Value);
                    }
                }

                foreach (KeyValuePair<IDataColumn, IAssignable> kvp in resultsTableSchema.ColumnsAxis)
                {
                    if (column.Name.Equals(kvp.Key.Name))
                    {
                        string embeddedColumnName = null;

                        if (kvp.Value is ISlicer)
                        {
                            ISlicer slicer = (ISlicer)kvp.Value;
                            IDimension dimension = slicer.Dimensionality;

                            if (dimension.LookupTable != null && dimension.LookupTable != "")
                            {
                                if (!isNextColumnDecriColumn && !isNextColumnDecriResultColumn)
                                {
                                    isNextColumnDecriColumn = true;
                                    isNextColumnDecriResultColumn = false;
                                }
                                else if (isNextColumnDecriColumn && !isNextColumnDecriResultColumn)
                                {
                                    isNextColumnDecriColumn = true;
                                    isNextColumnDecriResultColumn = true;
                                }
                            }

                            if (!isNextColumnDecriResultColumn)
                            {
                                embeddedColumnName = GetEmbeddedDimensionColumn(slicer.Dimensionality);
                            }
                            // handling descriptive join Result Column
                            else
                            {
                                embeddedColumnName = GetEmbeddedDescriptiveJoinColumnName(dimension);

                                isNextColumnDecriColumn = false;
                                isNextColumnDecriResultColumn = false;
                            }

                            // On the columns axis, the calculated DateTime column is added for any
                            // time dimension.
                            if (dimension.DimensionType == DimensionTypes.Time)
                            {
                                DataColumn creatorColumn = GetDateTimeCreatorDataColumn(resultsTableSchema.ColumnsAxis, dimension);
                                timeColumns.AddCalculatedTimeColumn(creatorColumn, dimension);
                            }
                            else if (dimension.DimensionType == DimensionTypes.TimeStamp)
                            {
                                timestampColumns.Add(embeddedColumnName, column);
                            }
                        }
                        else if (kvp.Value is ILevel)
                        {
                            ILevel level = (ILevel)kvp.Value;
                            embeddedColumnName = level.BaseColumn;
                        }

                        column.Name = embeddedColumnName;
                        embeddedTableSchema.ColumnsAxis.Add(column, kvp.Value);
                    }
                }

                // Measure columns are renamed through GetEmbeddedMeasureColumnName, the same
                // mapping that names the embedded query's dummy measures, so each dummy measure
                // resolves to its cached column.
                foreach (KeyValuePair<IDataColumn, IMember> kvp in resultsTableSchema.Measures)
                {
                    if (column.Name.Equals(kvp.Key.Name))
                    {
                        column.Name = GetEmbeddedMeasureColumnName(kvp.Value);
                        embeddedTableSchema.Measures.Add(column, kvp.Value);
                    }
                }

                // A name already used by an earlier column is replaced with a GUID, which keeps
                // column names unique. Without this, definedColumns.Add would throw on the
                // duplicate key.
                if (definedColumns.ContainsKey(column.Name))
                {
                    column.Name = Guid.NewGuid().ToString().Replace("-", "");
                }

                embeddedTableSchema.DataColumns.Add(column);
                definedColumns.Add(column.Name, column);

                // Every column gets its own single-column index. The leading "a" makes the index
                // name start with a letter even when the GUID starts with a digit.
                string columnIndexName = "a" + Guid.NewGuid().ToString().Replace("-", "");
                TableIndex columnIndex = new TableIndex(columnIndexName, embeddedTableSchema.TableName);
                columnIndex.Columns.Add(column);
                embeddedTableSchema.Indexes.Add(columnIndex);
            }

            // Calculated time columns named like a timestamp column are dropped, with i--
            // re-testing the shifted element. When a calculated column clashes with a defined
            // column, the defined one is renamed to a GUID and moved to the end so the calculated
            // column keeps the name. The axis maps hold that same object, so they follow the
            // rename.
            newColumns = timeColumns.GetCalculatedTimeColumns();
            for (int i = 0; i < newColumns.Count; i++)
            {
                IDataColumn column = newColumns[i];
                if (timestampColumns.ContainsKey(column.Name))
                {
                    newColumns.Remove(column);
                    i--;
                }
                else if (definedColumns.ContainsKey(column.Name))
                {
                    DataColumn definedColumn = (DataColumn)definedColumns[column.Name];
                    definedColumns.Remove(column.Name);
                    embeddedTableSchema.DataColumns.Remove(definedColumn);

                    definedColumn.Name = Guid.NewGuid().ToString().Replace("-", "");
                    definedColumns.Add(definedColumn.Name, definedColumn);
                    embeddedTableSchema.DataColumns.Add(definedColumn);
                }
            }

            // The calculated columns are appended after all copied columns.
            for (int i = 0; i < newColumns.Count; i++)
            {
                DataColumn column = (DataColumn)newColumns[i];
                embeddedTableSchema.DataColumns.Add(column);
            }

            return embeddedTableSchema;
        }

        /// <summary>
        /// Builds a DateTime column named after the dimension's base column, whose expression
        /// creates a date from the dimension's level columns on this axis.
        /// UpdateDimensionsInfoTable records non-real time dimensions under that same base column
        /// name.
        /// </summary>
        private DataColumn GetDateTimeCreatorDataColumn(Dictionary<IDataColumn, IAssignable> axisColumns, IDimension dim)
        {
            Dictionary<IDataColumn, LevelTypes> dimColumns = GetDimensionDataColumns(axisColumns, dim);
            DateTimeFunction dateCreatorFunction = new DateTimeFunction(DateTimeFunctionType.CreateFromLevels);

            foreach (KeyValuePair<IDataColumn, LevelTypes> kvp in dimColumns)
            {
                IDataColumn dataColumn = kvp.Key;
                LevelTypes levelType = kvp.Value;
                // Each level column becomes one parameter of the DateTime function, in the
                // dictionary's enumeration order. Columns from quarter levels are marked with
                // ColumnType.Quarters.
                SqlColumn column = new SqlColumn(dataColumn.Name, null, null);
                column.ConstantValue = 0;
                column.IsConstant = true;
                dateCreatorFunction.Parameters.Add(column);
                if (levelType == LevelTypes.Time_Quarters)
                {
                    column.Type = ColumnType.Quarters;
                }
            }
            SqlColumn dateColumn = new SqlColumn(dim.BaseColumn, null, null);
            dateColumn.NumericExpression = dateCreatorFunction;
            // Declared as SqlDbType.DateTime with size 5000. Its value comes from the Expression
            // rather than from a remote result column.
            DataColumn comuputedDateTimeColumn = new DataColumn(dateColumn.Name, dateColumn.Alias, SqlDbType.DateTime, 5000);
            comuputedDateTimeColumn.Expression = dateColumn;
            return comuputedDateTimeColumn;
        }

        /// <summary>
        /// The function gets a query axis, and the time dimension to create, and returns a dictionary of all the columns that are the measeres of the time dimension with their type.
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="dimension"></param>
        /// <returns>
        /// The function returns dictionary of all time dimension's iformation columns(week, day, month etc).
        /// </returns>
        private Dictionary<IDataColumn, LevelTypes> GetDimensionDataColumns(Dictionary<IDataColumn, IAssignable> axis, IDimension dimension)
        {
            // A column is matched to the dimension through its slicer's dimensionality, taking the
            // last level's type, or for a level entry through the level's parent dimension and own
            // level type. A quarters level leaves the dimension null, so such a level column is
            // not collected.
            Dictionary<IDataColumn, LevelTypes> dimensionDataCols = new Dictionary<IDataColumn, LevelTypes>();
            foreach (KeyValuePair<IDataColumn, IAssignable> kvp in axis)
            {
                IDataColumn column = kvp.Key;
                IAssignable slicer = kvp.Value;
                IDimension colDimension = null;
                LevelTypes colLevelType = LevelTypes.Undetermined;
				
                if (slicer is ISlicer)
                {
                    colDimension = ((ISlicer)slicer).Dimensionality;
                    colLevelType = colDimension.LastLevel.LevelType;
                }

                if (slicer is ILevel)
                {
                    //Is it happening when member was used, resulting in a column that its dimension should be used.
                    if (((ILevel)slicer).LevelType != LevelTypes.Time_Quarters)
                    {
                        colDimension = ((ILevelExpression)(ILevel)slicer).ParentDimension;
                    }
                    colLevelType = ((ILevel)slicer).LevelType;
                }

                if (colDimension != null && colDimension.Equals(dimension))
                {
                    dimensionDataCols.Add(column, colLevelType);
                }
            }

            return dimensionDataCols;
        }
        #endregion

        #region Cached Measures Info table handling

        /// <summary>
        /// Registers all columns of a <see cref="DataColumnCollection"/> with the query's measures.
        /// Without directly caching the information.
        /// The store information is available using the cached GUI.
        /// </summary>
        /// <param name="measuresInfoTableSchema">
        /// The measures information table schema to store the measures to columns information
        /// </param>
        /// <param name="queryResultsTableSchema">
        /// The query results table schema to register the results columns to measures from
        /// </param>
        private StoredMeasuresInfo RegisterMeasures(ITableSchema measuresInfoTableSchema, ITableSchema queryResultsTableSchema, List<IMember> measures)
        {
            // Keys are computed once and reused both for the returned info and for the stored
            // rows.
            List<string> measuresKeys = new List<string>();
            for (int i = 0; i < measures.Count; i++)
            {
                measuresKeys.Add(GetMeasureKey(measures[i]));
            }

            StoredMeasuresInfo storedMeasuresInfo = new StoredMeasuresInfo();

            // Rows follow the measures info column order ID, TableName, ColumnName. Measure A
            // cached in table T as column C gives the row (A's UAL expression, T, C).
            DbTable dbTable = new DbTable((TableSchema)measuresInfoTableSchema);
            for (int i = 0; i < measures.Count; i++)
            {
                string columnName = GetEmbeddedMeasureColumnName(measures[i]);
                storedMeasuresInfo.Add(measuresKeys[i], queryResultsTableSchema.TableName, columnName);
                dbTable.Rows.Add(new object[] { measuresKeys[i], queryResultsTableSchema.TableName, columnName });
            }

            DBStatistics insertTableStats;
            cacheDb.InsertTable(measuresInfoTableSchema.TableName, dbTable, null, out insertTableStats);

            return storedMeasuresInfo;
        }

        /// <summary>
        /// Creates the remote work query.
        /// The creates the query that will be executed at the remote data source, and results will be returned to the caching database.
        /// </summary>
        /// <param name="axisQuery">
        /// An axis query
        /// </param>
        /// <param name="measuresForRemoteExecution">
        /// The measures which are contained in the returned <see cref="Query"/>
        /// </param>
        /// <returns>
        /// History axis <see cref="Query"/> executed remotely
        /// </returns>
        private Query CreateRemoteExecutionQuery(Query axisQuery, List<IMember> measuresForRemoteExecution)
        {
            // Dummy measures are left out, so the placeholder added by GetMeasuresCollection
            // fetches only the axes.
            MemberSlicer ms = new MemberSlicer();

            for (int i = 0; i < measuresForRemoteExecution.Count; i++)
            {
                if (!(measuresForRemoteExecution[i] is DummyMeasure))
                {
                    ms.Parameters[0].Value.Append(measuresForRemoteExecution[i]);
                }
            }


            // The axes query is cloned, so adding the measure section leaves the caller's query
            // unchanged. When no non-dummy measure remains, no measure section is added at all.
            Query remoteExecutionQuery = axisQuery.Clone();
            if (ms.Members.Count > 0)
            {
                QuerySection mss = new QuerySection();
                mss.Slicers.Add(ms);
                remoteExecutionQuery.Columns.Add(mss);
            }

            return remoteExecutionQuery;
        }

        /// <summary>
        /// Queries the cache database for the cached table regularity information.
        /// </summary>
        /// <param name="measuresInfoTableSchema">
        /// The measures information table schema.
        /// </param>
        /// <param name="measures">
        /// A list of the respected query's measures as retrieved from <see cref="GetMeasuresCollection"/> method.
        /// </param>
        /// <param name="missingMeasures">
        /// The out measures not cached in any table in the cache database.
        /// </param> 
        /// <returns>
        /// The stored measures information of the cached measures.
        /// </returns>
        private StoredMeasuresInfo GetStoredMeasuresInfo(ITableSchema measuresInfoTableSchema, List<IMember> measures, out List<IMember> missingMeasures)
        {
            // A measure counts as missing when its key is absent from the rows read back. With
            // keys {A, B, C} requested and rows found for A and C, missingMeasures is [B].
            StoredMeasuresInfo storedMeasuresInfo = new StoredMeasuresInfo();
            List<string> foundMeasures = new List<string>();

            storedMeasuresInfo = GetStoredMeasuresInfo(measuresInfoTableSchema, measures);
            foundMeasures = storedMeasuresInfo.GetAllMeasuresKeys();

            missingMeasures = new List<IMember>();
            for (int i = 0; i < measures.Count; i++)
            {
                if (!foundMeasures.Contains(GetMeasureKey(measures[i])))
                {
                    missingMeasures.Add(measures[i]);
                }
            }

            return storedMeasuresInfo;
        }
        #endregion

        #region Cached Axes Info table handling

        /// <summary>
        /// Gets the initialized <see cref="AxesInfoValues"/> object of the query's axes.
        /// </summary>
        /// <param name="axesQuery">The query containing the axes.</param>
        /// <param name="byPass">Tells if the optimization is bypassed.</param>
        /// <returns>The axes info values.</returns>
        private AxesInfoValues GetAxesInfoTableInitValues(Query axesQuery, bool byPass)
        {
            // The axes key comes from GetQueryKey. A key seen before reuses its registered tables,
            // and a new key gets fresh ones.
            string axesKey = GetQueryKey(axesQuery);

            AxesInfoValues axesInfoValues = GetAxesInfoTableValues(axesKey);

            if (axesInfoValues == null)
            {
                axesInfoValues = UpdateAxesInfoTable(axesQuery, byPass);
            }

            return axesInfoValues;
        }

        /// <summary>
        /// Registers the query's axes in the axes info table, creating its dimensions and measures info tables.
        /// </summary>
        /// <param name="axesQuery">
        /// The axes query, as executed by the <see cref="Execute"/> method.
        /// The Query contains only the query's Axes.
        /// </param>
        /// <returns>
        /// The registered axes info values.
        /// </returns>
        private AxesInfoValues UpdateAxesInfoTable(Query axesQuery, bool byPass)
        {
            // Each new axes key gets its own GUID-named dimensions and measures info tables. The
            // time optimized members table is shared by name across all keys.
            string axesKey = GetQueryKey(axesQuery);

            ITableSchema dimensionsInfoTableSchema = CreateDimensionsInfoTable();
            UpdateDimensionsInfoTable((TableSchema)dimensionsInfoTableSchema, axesQuery, byPass);

            ITableSchema measuresInfoTableSchema = CreateMeasureInfoTable();
            ITableSchema timeOptimizedMembersTableSchema = CreateTimeOptimizedMembersTable();

            // The inserted row links the key to its newly created info tables.
            DbTable dbTable = new DbTable((TableSchema)axesInfoTableSchema);
            dbTable.Rows.Add(new object[] { axesKey, measuresInfoTableSchema.TableName, dimensionsInfoTableSchema.TableName, timeOptimizedMembersTableSchema.TableName });
            DBStatistics insertTableStats;
            cacheDb.InsertTable(axesInfoTableSchema.TableName, dbTable, null, out insertTableStats);

            AxesInfoValues axesInfoValues = new AxesInfoValues()
            {
                Name = axesKey,
                MeasuresInfoTableSchema = measuresInfoTableSchema,
                DimensionsInfoTableSchema = dimensionsInfoTableSchema
            };

            return axesInfoValues;
        }

        /// <summary>
        /// Gets the stored axes info values of the specified axes key.
        /// </summary>
        /// <param name="axesKey">
        /// The query's axes name.
        /// </param>
        /// <returns>
        /// The matched axes info values, or null if none is stored.
        /// </returns>
        private AxesInfoValues GetAxesInfoTableValues(string axesKey)
        {
            ITableSchema measuresInfoTableSchema = null;
            ITableSchema dimensionsInfoTableSchema = null;

            // Selects the info table names stored for this key. If several rows carry the key, the
            // last one read wins.
            Prism.Libraries.QuestionComposition.Databases.Translation.SqlTable axesInfoSqlTable =
                Prism.Libraries.QuestionComposition.Databases.Translation.SqlTable.WhereColumnEqualsValue
                (axesInfoTableSchema.TableName, null, AXES_INFO_TABLE_AXISKEY_FIELD, axesKey);

            axesInfoSqlTable.Columns.Add(new SqlColumn(AXES_INFO_TABLE_MEASURES_INFO_TABLE_NAME_FIELD, axesInfoSqlTable));
            axesInfoSqlTable.Columns.Add(new SqlColumn(AXES_INFO_TABLE_DIMENSIONS_INFO_TABLE_NAME_FIELD, axesInfoSqlTable));

            IDbReader reader = cacheDb.ExecuteTableReader(axesInfoTableSchema.TableName, axesInfoSqlTable);

            bool axesKeyExists = false;
            string measuresTableName = null;
            string dimensionsTableName = null;

            try
            {
                while (reader.Read())
                {
                    axesKeyExists = true;
                    measuresTableName = reader.GetString(AXES_INFO_TABLE_MEASURES_INFO_TABLE_NAME_FIELD);
                    dimensionsTableName = reader.GetString(AXES_INFO_TABLE_DIMENSIONS_INFO_TABLE_NAME_FIELD);
                }
            }
            finally
            {
                reader.Close();
            }

            // null tells the caller that the key is not registered.
            if (!axesKeyExists)
            {
                return null;
            }

            // The schemas are rebuilt from the stored table names and the constant column layouts
            // rather than read from the database.
            dimensionsInfoTableSchema = CreateDimensionsInfoTableSchema(dimensionsTableName);
            measuresInfoTableSchema = CreateMeasureInfoTableSchema(measuresTableName);

            return new AxesInfoValues() { Name = axesKey, MeasuresInfoTableSchema = measuresInfoTableSchema, DimensionsInfoTableSchema = dimensionsInfoTableSchema };
        }

        /// <summary>
        /// Gets the table schema of the axes containing information.
        /// </summary>
        /// <param name="axesTableName">The name of the axes table.</param>
        /// <returns>Temporary axes info table's structure.</returns>
        private ITableSchema GetAxesInfoTable(string axesTableName)
        {
            ITableSchema schema;

            // Creates the table when the cache lacks it; otherwise it only rebuilds the schema
            // object.
            if (!cacheDb.TableExists(axesTableName))
            {
                schema = CreateAxesInfoTable(axesTableName);
            }
            else
            {
                schema = CreateAxesInfoTableSchema(axesTableName);
            }

            return schema;
        }

        private ITableSchema CreateAxesInfoTable(string axesTableName)
        {
            TableSchema schema = CreateAxesInfoTableSchema(axesTableName);

            // Existence is checked again here, so calling this method on an existing table only
            // returns the schema.
            if (!cacheDb.TableExists(axesTableName))
            {
                DBStatistics createTableStats;
                cacheDb.CreateTable(axesTableName, schema, out createTableStats);
            }

            return schema;
        }

        private TableSchema CreateAxesInfoTableSchema(string axesTableName)
        {
            TableSchema axisTableSchema = new TableSchema()
            {
                TableName = axesTableName,
                DataColumns =
				    {
				    	{AXES_INFO_TABLE_AXISKEY_FIELD, SqlDbType.NChar, 20000},
				    	{AXES_INFO_TABLE_MEASURES_INFO_TABLE_NAME_FIELD, SqlDbType.NChar, 20000},
				    	{AXES_INFO_TABLE_DIMENSIONS_INFO_TABLE_NAME_FIELD, SqlDbType.NChar, 20000},
				    }
            };

            return axisTableSchema;
        }

        private AxesDimensionsInfoValues GetAxesDimensionsInfoValues(ITableSchema dimensionsInfoTableSchema, string axesKey)
        {
            // Returns the distinct axis column names registered for the key. Grouping by the
            // column name removes duplicates from repeated rows.
            AxesDimensionsInfoValues axesDimensionsInfoValues = new AxesDimensionsInfoValues();

            Prism.Libraries.QuestionComposition.Databases.Translation.SqlTable dimensionsInfoSqlTable =
                Prism.Libraries.QuestionComposition.Databases.Translation.SqlTable.WhereColumnEqualsValue
                (dimensionsInfoTableSchema.TableName, null, DIMENSIONS_INFO_TABLE_AXISKEY_FIELD, axesKey);

            dimensionsInfoSqlTable.Columns.Add(new SqlColumn(DIMENSIONS_INFO_TABLE_COLUMNS_FIELD, dimensionsInfoSqlTable));
            dimensionsInfoSqlTable.GroupBy.Add(new SqlColumn(DIMENSIONS_INFO_TABLE_COLUMNS_FIELD, dimensionsInfoSqlTable));

            IDbReader reader = cacheDb.ExecuteTableReader(dimensionsInfoTableSchema.TableName, dimensionsInfoSqlTable);

            try
            {
                while (reader.Read())
                {
                    axesDimensionsInfoValues.AxisColumns.Add(reader.GetString(DIMENSIONS_INFO_TABLE_COLUMNS_FIELD));
                }
            }
            finally
            {
                reader.Close();
            }

            return axesDimensionsInfoValues;
        }

        private ITableSchema CreateDimensionsInfoTable()
        {
            // Built from a GUID without dashes, so each call creates a new table.
            string dimensionsInfoTableName = Guid.NewGuid().ToString().Replace("-", string.Empty);
            TableSchema dimensionsInfoTableSchema = CreateDimensionsInfoTableSchema(dimensionsInfoTableName);

            if (!cacheDb.TableExists(dimensionsInfoTableName))
            {
                DBStatistics createTableStats;
                cacheDb.CreateTable(dimensionsInfoTableName, dimensionsInfoTableSchema, out createTableStats);
            }

            return dimensionsInfoTableSchema;
        }

        /// <summary>
        /// Registers the dimensions of the given <see cref="QuerySectionCollection"/> with the recent aggregation use
        /// in cache database.
        /// </summary>
        /// <param name="axesQuery">A query whose axes dimensions are registered.</param>
        private void UpdateDimensionsInfoTable(TableSchema dimensionsInfoTableSchema, Query axesQuery, bool byPass)
        {
            // Column axes are recorded before row axes. Non-real time dimensions are stored by
            // base column, the name of their calculated DateTime cache column; other dimensions by
            // GetEmbeddedDimensionColumn. The slicer type records whether the first slicer of the
            // dimension's section is a descendants slicer.
            string axesKey = GetQueryKey(axesQuery);

            List<string> dimensionColumns = new List<string>();
            List<SlicerTypes> columnTypes = new List<SlicerTypes>();

            for (int i = 0; i < axesQuery.Columns.Dimensions.Count; i++)
            {
                IDimension column = axesQuery.Columns.Dimensions[i];
                if (column.DimensionType == DimensionTypes.Time && !column.IsRealDimension)
                {
                    dimensionColumns.Add(column.BaseColumn);
                }
                else
                {
                    dimensionColumns.Add(GetEmbeddedDimensionColumn(column));
                }
                if (axesQuery.Columns.GetCollectionForDimension(column)[0].Slicers[0] is DescendantsSlicer)
                {
                    columnTypes.Add(SlicerTypes.Decenadants);
                }
                else
                {
                    columnTypes.Add(SlicerTypes.Filter);
                }
            }

            for (int i = 0; i < axesQuery.Rows.Dimensions.Count; i++)
            {
                IDimension column = axesQuery.Rows.Dimensions[i];


                if (column.DimensionType == DimensionTypes.Time && !column.IsRealDimension)
                {
                    dimensionColumns.Add(column.BaseColumn);
                }
                else
                {
                    dimensionColumns.Add(GetEmbeddedDimensionColumn(column));
                }
                
                if (axesQuery.Rows.GetCollectionForDimension(column)[0].Slicers[0] is DescendantsSlicer)
                {
                    columnTypes.Add(SlicerTypes.Decenadants);
                }
                else
                {
                    columnTypes.Add(SlicerTypes.Filter);
                }
            }

            for (int i = 0; i < axesQuery.Scope.Dimensions.Count; i++)
            {
                IDimension column = axesQuery.Scope.Dimensions[i];
            }

            // Writes one row per recorded column: key, column name and slicer type.
            // dimensionColumns and columnTypes are filled in step, so index i pairs them.
            DbTable dbTable = new DbTable(dimensionsInfoTableSchema);
            for (int i = 0; i < dimensionColumns.Count; i++)
            {
                dbTable.Rows.Add(new object[] { axesKey, dimensionColumns[i], columnTypes[i]});
            }

            DBStatistics insertTableStats;
            cacheDb.InsertTable(dimensionsInfoTableSchema.TableName, dbTable, null, out insertTableStats);
        }

        private TableSchema CreateDimensionsInfoTableSchema(string dimensionsInfoTableName)
        {
            TableSchema axisTableSchema = new TableSchema()
            {
                TableName = dimensionsInfoTableName,
                DataColumns =
				    {
				    	{DIMENSIONS_INFO_TABLE_AXISKEY_FIELD, SqlDbType.NChar, 20000},
				    	{DIMENSIONS_INFO_TABLE_COLUMNS_FIELD, SqlDbType.NChar, 20000},
				    	{DIMENSIONS_INFO_TABLE_COLUMNS_TYPE_FIELD, SqlDbType.Int, 50},
				    }
            };

            return axisTableSchema;
        }

        private List<IDimension> GetTimeDimensionToOptimize(Query query)
        {
            // Drills the query with CollectTimeDimensions, which keeps only time dimensions that
            // have date-time members.
            List<IDimension> timeDims = new List<IDimension>();
            IAssignableSeeker<IDimension> optTimeDimsSeeker = new IAssignableSeeker<IDimension>(CollectTimeDimensions, true);
            optTimeDimsSeeker.Drill(query, timeDims);
            return timeDims;
        }

        private void CollectTimeDimensions(IDimension dim, params object[] args)
        {
           // args[0] is the list passed to Drill.
           List<IDimension> timeDims = (List<IDimension>)args[0];
           if (dim.DimensionType == DimensionTypes.Time && ((ITimeDimension)dim).HasDateTimeMembers)
           {
               timeDims.Add(dim);
           }
        }

        private ITableSchema CreateTimeOptimizedMembersTable()
        {
            // One table with a fixed name holds time members for every axes key, and it is created
            // only when missing.
            TableSchema timeOptimizedMembersTableSchema = CreateTimeOptimizedMembersTableSchema(TIME_OPTIMIZED_MEMBERS_TABLE_NAME);

            if (!cacheDb.TableExists(TIME_OPTIMIZED_MEMBERS_TABLE_NAME))
            {
                DBStatistics createTableStats;
                cacheDb.CreateTable(TIME_OPTIMIZED_MEMBERS_TABLE_NAME, timeOptimizedMembersTableSchema, out createTableStats);
            }

            return timeOptimizedMembersTableSchema;
        }

        /// <summary>
        /// The base column is text, and the timestamp and both member columns are DateTime.
        /// </summary>
        private TableSchema CreateTimeOptimizedMembersTableSchema(string timeOptimizedMembersTableName)
        {
            TableSchema timeOptimizedMembersTableSchema = null;

            // time optimized members table schema
            timeOptimizedMembersTableSchema = new TableSchema();
            timeOptimizedMembersTableSchema.TableName = timeOptimizedMembersTableName;
            timeOptimizedMembersTableSchema.DataColumns.Add(TIME_OPTIMIZED_MEMBERS_TABLE_BASE_COLUMN_FIELD, SqlDbType.NChar, 20000);
            timeOptimizedMembersTableSchema.DataColumns.Add(TIME_OPTIMIZED_MEMBERS_TABLE_TIMESTAMP_FIELD, SqlDbType.DateTime, MAX_STRING_LENGTH);
            timeOptimizedMembersTableSchema.DataColumns.Add(TIME_OPTIMIZED_MEMBERS_TABLE_FIRST_MEMBER_FIELD, SqlDbType.DateTime, MAX_STRING_LENGTH);
            timeOptimizedMembersTableSchema.DataColumns.Add(TIME_OPTIMIZED_MEMBERS_TABLE_LAST_MEMBER_FIELD, SqlDbType.DateTime, MAX_STRING_LENGTH);

            return timeOptimizedMembersTableSchema;
        }

        private TimeOptimizedMembersValues GetTimeOptimizedMembers(ITableSchema timeOptimizedMembersTableSchema)
        {
            TimeOptimizedMembersValues timeOptimizedMembersValues = new TimeOptimizedMembersValues();
            // Reads every row of the table. Each row becomes a TimeOptimizedMemberValues keyed by
            // the dimension's base column.
            IDbReader reader = cacheDb.ExecuteTableReader(timeOptimizedMembersTableSchema, true);

            try
            {
                while (reader.Read())
                {
                    TimeOptimizedMemberValues timeOptimizedMemberValues = new TimeOptimizedMemberValues();
                    timeOptimizedMemberValues.DimensionBaseColumn = reader.GetString(TIME_OPTIMIZED_MEMBERS_TABLE_BASE_COLUMN_FIELD);
                    timeOptimizedMemberValues.TimeStamp = reader.GetDateTime(TIME_OPTIMIZED_MEMBERS_TABLE_TIMESTAMP_FIELD);
                    timeOptimizedMemberValues.FirstMember = reader.GetDateTime(TIME_OPTIMIZED_MEMBERS_TABLE_FIRST_MEMBER_FIELD);
                    timeOptimizedMemberValues.LastMember = reader.GetDateTime(TIME_OPTIMIZED_MEMBERS_TABLE_LAST_MEMBER_FIELD);
    
                    timeOptimizedMembersValues.MembersValues.Add(timeOptimizedMemberValues);
                }
            }
            finally
            {
                reader.Close();
            }

            return timeOptimizedMembersValues;
        }

        private void UpdateTimeOptimizedMembersTableOld(TableSchema timeOptimizedMembersTableSchema, Query axesQuery, bool byPass)
        {
            if (axesQuery.DataSource.TableSchema == null)
            {
                return;
            }

            List<ITimeDimension> updatedTimeDims = new List<ITimeDimension>();

            // getting time optimized members data object
            TimeOptimizedMembersValues timeOptimizedMembersValues = GetTimeOptimizedMembers(timeOptimizedMembersTableSchema);
            List<string> upToDateTimeDimensions = timeOptimizedMembersValues.GetUpToDateTimeDimensions();
            List<string> newTimeDimsCreated = new List<string>();

            for (int i = 0; i < axesQuery.Dimensions.Count; i++)
            {
                IDimension queryDim = axesQuery.Dimensions[i];

                if (queryDim.DimensionType == DimensionTypes.Time && ((ITimeDimension)queryDim).HasDateTimeMembers)
                {
                    if (!upToDateTimeDimensions.Contains(queryDim.BaseColumn))
                    {
                        if (!newTimeDimsCreated.Contains(queryDim.BaseColumn))
                        {
                            updatedTimeDims.Add((ITimeDimension)queryDim);

                            // deleting not up to date rows from time optimized members cache table
                            cacheDb.DeleteRows(timeOptimizedMembersTableSchema.TableName, TIME_OPTIMIZED_MEMBERS_TABLE_BASE_COLUMN_FIELD, queryDim.BaseColumn);

                            newTimeDimsCreated.Add(queryDim.BaseColumn);
                        }
                    }
                    else
                    {
                        // getting time optimized members data object
                        TimeOptimizedMemberValues timeOptMemVal = timeOptimizedMembersValues.GetMemberValues(queryDim.BaseColumn);

                        IMember firstMem = Member.CreateDateTimeMember(queryDim.ParentDataSource, (ITimeDimension)queryDim, timeOptMemVal.FirstMember);
                        IMember lastMem = Member.CreateDateTimeMember(queryDim.ParentDataSource, (ITimeDimension)queryDim, timeOptMemVal.LastMember);

                        queryDim.FirstMember = lastMem;
                        queryDim.LastMember = firstMem;
                    }
                }
            }

            if (updatedTimeDims.Count > 0)
            {
                string tableName = null;
                string schemaName = null;

                if(axesQuery.DataSource.Local || axesQuery.DataSource is EmbeddedDataSource)
                {
                    tableName = axesQuery.DataSource.PhysicalName;
                }
                else
                {
                    tableName = axesQuery.DataSource.TableSchema.TableName;
                    schemaName = axesQuery.DataSource.TableSchema.SchemaName;
                }
                
                SqlTable firstLastMembersTable = SqlTable.TimeDimensionsFirstLastMembers(tableName, schemaName, updatedTimeDims);

                IDbReader reader = ((AnalyticDatabase)sourceDb).ExecuteTableReader(axesQuery.DataSource.TableSchema, (ISqlTable)firstLastMembersTable);

                while (reader.Read())
                {
                    for (int i = 0; i < updatedTimeDims.Count; i++)
                    {
                        ITimeDimension timeDim = updatedTimeDims[i];
                        IMember lastDateTimeMember = Member.CreateDateTimeMember(timeDim.ParentDataSource, timeDim, reader.GetDateTime(i * 2));
                        IMember firstDateTimeMember = Member.CreateDateTimeMember(timeDim.ParentDataSource, timeDim, reader.GetDateTime((i * 2) + 1));
                        updatedTimeDims[i].FirstMember = firstDateTimeMember;
                        updatedTimeDims[i].LastMember = lastDateTimeMember;

                        DbTable dbTable = new DbTable(timeOptimizedMembersTableSchema);
                        dbTable.Rows.Add(new object[] { updatedTimeDims[i].BaseColumn, DateTime.Now, reader.GetDateTime(i * 2), reader.GetDateTime((i * 2) + 1) });
                        DBStatistics createTableStats;
                        cacheDb.InsertTable(timeOptimizedMembersTableSchema.TableName, dbTable, null, out createTableStats);

                    }
                }
            }
        }

        private void UpdateTimeOptimizedMembersTable(TableSchema timeOptimizedMembersTableSchema, Query axesQuery, List<IDimension> timeDims, bool byPass)
        {
            // Without a table schema on the data source, the source cannot be queried for first
            // and last members, so nothing is updated.
            if (axesQuery.DataSource.TableSchema == null)
            {
                return;
            }

            List<ITimeDimension> updatedTimeDims = new List<ITimeDimension>();

            // getting time optimized members data object
            TimeOptimizedMembersValues timeOptimizedMembersValues = GetTimeOptimizedMembers(timeOptimizedMembersTableSchema);
            // Which stored rows count as up to date is decided by TimeOptimizedMembersValues.
            List<string> upToDateTimeDimensions = timeOptimizedMembersValues.GetUpToDateTimeDimensions();
            List<string> newTimeDimsCreated = new List<string>();

            for (int i = 0; i < timeDims.Count; i++)
            {
                IDimension queryDim = timeDims[i];

                if (queryDim.DimensionType == DimensionTypes.Time && ((ITimeDimension)queryDim).HasDateTimeMembers)
                {
                    // A dimension whose stored row is not up to date is queued once per base
                    // column, and its stored rows are deleted now so the fresh ones inserted below
                    // replace them. newTimeDimsCreated keeps a second dimension with the same base
                    // column from being queued twice.
                    if (!upToDateTimeDimensions.Contains(queryDim.BaseColumn))
                    {
                        if (!newTimeDimsCreated.Contains(queryDim.BaseColumn))
                        {
                            updatedTimeDims.Add((ITimeDimension) queryDim);

                            // deleting not up to date rows from time optimized members cache table
                            cacheDb.DeleteRows(timeOptimizedMembersTableSchema.TableName, TIME_OPTIMIZED_MEMBERS_TABLE_BASE_COLUMN_FIELD, queryDim.BaseColumn);

                            newTimeDimsCreated.Add(queryDim.BaseColumn);
                        }
                    }
                    else
                    {
                        // getting time optimized members data object
                        TimeOptimizedMemberValues timeOptMemVal = timeOptimizedMembersValues.GetMemberValues(queryDim.BaseColumn);

                        // Up-to-date dimensions take their members from the stored dates instead
                        // of querying the source.
                        IMember firstMem = Member.CreateDateTimeMember(queryDim.ParentDataSource, (ITimeDimension)queryDim, timeOptMemVal.FirstMember);
                        IMember lastMem = Member.CreateDateTimeMember(queryDim.ParentDataSource, (ITimeDimension)queryDim, timeOptMemVal.LastMember);

                        queryDim.FirstMember = lastMem;
                        queryDim.LastMember = firstMem;
                    }
                }
            }

            if (updatedTimeDims.Count > 0)
            {
                string tableName = null;
                string schemaName = null;

                // Local and embedded sources are addressed by their physical name, and other
                // sources by the table schema's table and schema name.
                if (axesQuery.DataSource.Local || axesQuery.DataSource is EmbeddedDataSource)
                {
                    tableName = axesQuery.DataSource.PhysicalName;
                }
                else
                {
                    tableName = axesQuery.DataSource.TableSchema.TableName;
                    schemaName = axesQuery.DataSource.TableSchema.SchemaName;
                }

                SqlTable firstLastMembersTable = SqlTable.TimeDimensionsFirstLastMembers(tableName, schemaName, updatedTimeDims);

                // The reader is closed once all rows are read.
                IDbReader reader = ((AnalyticDatabase)sourceDb).ExecuteTableReader(axesQuery.DataSource.TableSchema, (ISqlTable)firstLastMembersTable);

                try
                {
                while (reader.Read())
                {
                    // Each queued dimension uses two consecutive reader columns, at i*2 and i*2+1;
                    // for the second dimension (i = 1) those are columns 2 and 3. A row stamped
                    // with DateTime.Now is inserted for each dimension.
                    for (int i = 0; i < updatedTimeDims.Count; i++)
                    {
                        ITimeDimension timeDim = updatedTimeDims[i];
                        IMember lastDateTimeMember = Member.CreateDateTimeMember(timeDim.ParentDataSource, timeDim, reader.GetDateTime(i * 2));
                        IMember firstDateTimeMember = Member.CreateDateTimeMember(timeDim.ParentDataSource, timeDim, reader.GetDateTime((i * 2) + 1));
                        updatedTimeDims[i].FirstMember = firstDateTimeMember;
                        updatedTimeDims[i].LastMember = lastDateTimeMember;

                        DbTable dbTable = new DbTable(timeOptimizedMembersTableSchema);
                        dbTable.Rows.Add(new object[] { updatedTimeDims[i].BaseColumn, DateTime.Now, reader.GetDateTime(i * 2), reader.GetDateTime((i * 2) + 1) });
                        DBStatistics createTableStats;
                        cacheDb.InsertTable(timeOptimizedMembersTableSchema.TableName, dbTable, null, out createTableStats);

                    }
                }
                }
                finally
                {
                    reader.Close();
                }
            }
        }

        #endregion

        #region Cached Info Table Handling

        /// <summary>
        /// Gets the cached-in measures store information stored in cache database.
        /// </summary>
        /// <param name="measuresInfoTableSchema">The table schema to get the table name from</param>
        /// <param name="measures">A list of target measures, if null or empty, the entire measures cache table will be looked up</param>
        /// <returns>
        /// A <see cref="StoredMeasuresInfo"/> object containing the measures to caching table and a result field value.
        /// </returns>
        private StoredMeasuresInfo GetStoredMeasuresInfo(ITableSchema measuresInfoTableSchema, List<IMember> measures)
        {
            StoredMeasuresInfo storedMeasuresInfo = new StoredMeasuresInfo();
            SqlTable measuresInfoSqlTable = null;
            // With no measures, every ID in the table is selected; otherwise only rows whose ID
            // equals one of the measure keys.
            if (measures == null || measures.Count == 0)
            {
                measuresInfoSqlTable = Prism.Libraries.QuestionComposition.Databases.Translation.SqlTable.ColumnValues(measuresInfoTableSchema.TableName, null, MEASURES_INFO_TABLE_ID_FIELD);
            }
            else
            {
                List<object> measureKeys = new List<object>();
                for (int i = 0; i < measures.Count; i++)
                {
                    measureKeys.Add(GetMeasureKey(measures[i]));
                }
                measuresInfoSqlTable = Prism.Libraries.QuestionComposition.Databases.Translation.SqlTable.WhereColumnEqualsValue
                (measuresInfoTableSchema.TableName, null, MEASURES_INFO_TABLE_ID_FIELD, measureKeys);
            }

            // TableName and ColumnName are added to the selected columns, and ID is read back as
            // the key.
            measuresInfoSqlTable.Columns.Add(new SqlColumn(MEASURES_INFO_TABLE_TABLENAME_FIELD, measuresInfoSqlTable));
            measuresInfoSqlTable.Columns.Add(new SqlColumn(MEASURES_INFO_TABLE_COLNAME_FIELD, measuresInfoSqlTable));

            IDbReader reader = cacheDb.ExecuteTableReader(measuresInfoTableSchema.TableName, measuresInfoSqlTable);

            try
            {
                while (reader.Read())
                {
                    string measureKey = reader.GetString(MEASURES_INFO_TABLE_ID_FIELD);
                    string colName = reader.GetString(MEASURES_INFO_TABLE_COLNAME_FIELD);
                    string tblName = reader.GetString(MEASURES_INFO_TABLE_TABLENAME_FIELD);

                    storedMeasuresInfo.Add(measureKey, tblName, colName);
                }
            }
            finally
            {
                reader.Close();
            }

            return storedMeasuresInfo;
        }

        private ITableSchema CreateMeasureInfoTable()
        {
            // Built from a GUID without dashes, so each call creates a new measures info table.
            string measureInfoTableName = Guid.NewGuid().ToString().Replace("-", string.Empty);
            TableSchema measureInfoTableSchema = CreateMeasureInfoTableSchema(measureInfoTableName);

            if (!cacheDb.TableExists(measureInfoTableName))
            {
                DBStatistics createTableStats;
                cacheDb.CreateTable(measureInfoTableName, measureInfoTableSchema, out createTableStats);
            }

            return measureInfoTableSchema;
        }

        private TableSchema CreateMeasureInfoTableSchema(string measureInfoTableName)
        {
            TableSchema measuresInfoTableSchema = new TableSchema()
            {
                TableName = measureInfoTableName,
                DataColumns =
				    {
				    	{MEASURES_INFO_TABLE_ID_FIELD, SqlDbType.NChar, 20000},
				    	{MEASURES_INFO_TABLE_TABLENAME_FIELD, SqlDbType.NChar, 20000},
				    	{MEASURES_INFO_TABLE_COLNAME_FIELD, SqlDbType.NChar, 20000},
				    }
            };

            return measuresInfoTableSchema;
        }

        /// <summary>
        /// Queries the cache database for the cached information of a table.
        /// </summary>
        /// <param name="tableName">
        /// The result table's name.
        /// </param> 
        /// <returns>
        /// The table's cached info value.
        /// </returns>
        private CachedTableInfoValue GetTableInfo(string tableName)
        {
            CachedTableInfoValue cachedTableInfoValues = new CachedTableInfoValue(tableName);
            TableSchema cachedTablesInfoSchema = CreateCachedTablesInfoSchema(CACHED_TABLES_INFO_TABLENAME);

            Prism.Libraries.QuestionComposition.Databases.Translation.SqlTable cachedInfoSqlTable =
                Prism.Libraries.QuestionComposition.Databases.Translation.SqlTable.WhereColumnEqualsValue
                (cachedTablesInfoSchema.TableName, null, CACHED_TABLES_INFO_TABLENAME_FIELD, tableName);

            cachedInfoSqlTable.Columns.Add(new SqlColumn(CACHED_TABLES_INFO_CREATION_TIME_FIELD, cachedInfoSqlTable));
            cachedInfoSqlTable.Columns.Add(new SqlColumn(CACHED_TABLES_INFO_NUMBER_OF_ROWS_FIELD, cachedInfoSqlTable));

            IDbReader reader = cacheDb.ExecuteTableReader(axesInfoTableSchema.TableName, cachedInfoSqlTable);

            try
            {
                while (reader.Read())
                {
                    DateTime creationTime = reader.GetDateTime(CACHED_TABLES_INFO_CREATION_TIME_FIELD);
                    int numberOfRows = reader.GetInt32(CACHED_TABLES_INFO_NUMBER_OF_ROWS_FIELD);

                    cachedTableInfoValues.CreationTime = creationTime;
                    cachedTableInfoValues.NumberOfRows = numberOfRows;
                }
            }
            finally
            {
                reader.Close();
            }

            return cachedTableInfoValues;
        }

        /// <summary>
        /// Updates the cached tables info. 
        /// Collects the creation time, number of rows, number of columns. 
        /// </summary>
        /// <param name="dbStatistics">
        /// The statistics of the cached table.
        /// </param>
        private void UpdateCachedTablesInfo(DBStatistics dbStatistics)
        {
            // Makes sure the cached tables info table exists, then adds one row: table name,
            // creation time as text, row count and the schema's column count.
            ITableSchema cachedInfoTableSchema = CreateCachedTablesInfo();
            DbTable dbTable = new DbTable((TableSchema)cachedInfoTableSchema);
            dbTable.Rows.Add(new object[] { dbStatistics.TableSchema.TableName, dbStatistics.CreationTime.ToString(), dbStatistics.NumberOfRows, dbStatistics.TableSchema.DataColumns.Count });
            DBStatistics insertTableStats;
            cacheDb.InsertTable(cachedInfoTableSchema.TableName, dbTable, null, out insertTableStats);
        }

        private ITableSchema CreateCachedTablesInfo()
        {
            TableSchema cachedTablesInfoSchema = CreateCachedTablesInfoSchema(CACHED_TABLES_INFO_TABLENAME);

            if (!cacheDb.TableExists(CACHED_TABLES_INFO_TABLENAME))
            {
                DBStatistics createTableStats;
                cacheDb.CreateTable(CACHED_TABLES_INFO_TABLENAME, cachedTablesInfoSchema, out createTableStats);
            }

            return cachedTablesInfoSchema;
        }

        private TableSchema CreateCachedTablesInfoSchema(string cachedTableInfoName)
        {
            TableSchema cachedTableInfoSchema = new TableSchema()
            {
                TableName = cachedTableInfoName,
                DataColumns =
				    {
				    	{CACHED_TABLES_INFO_TABLENAME_FIELD, SqlDbType.NChar, 20000},
				    	{CACHED_TABLES_INFO_CREATION_TIME_FIELD, SqlDbType.Timestamp, MAX_STRING_LENGTH},
				    	{CACHED_TABLES_INFO_NUMBER_OF_ROWS_FIELD, SqlDbType.Int, 50},
				    	{CACHED_TABLES_INFO_NUMBER_OF_COLUMNS_FIELD, SqlDbType.Int, 50},
				    }
            };

            return cachedTableInfoSchema;
        }

        #endregion

        #region Optimizer constant table

        private ITableSchema CreateOptimizerInfoTable()
        {
            // The table name and its only column are both the version string. The table's presence
            // is the marker CahceDbVersionCheckUp looks for.
            TableSchema optimizerInfoSchema = CreateOptimizerInfoSchema(OPTIMIZER_VERSION);

            DBStatistics createTableStats;
            cacheDb.CreateTable(OPTIMIZER_VERSION, optimizerInfoSchema, out createTableStats);

            return optimizerInfoSchema;
        }

        private TableSchema CreateOptimizerInfoSchema(string optimizerInfoTableName)
        {
            TableSchema generalInfoTableSchema = new TableSchema()
            {
                TableName = optimizerInfoTableName,
                DataColumns =
				    {
				    	{optimizerInfoTableName, SqlDbType.Int, 10},
				    }
            };

            return generalInfoTableSchema;
        }

        #endregion

        /// <summary>
        /// Sums the byte lengths of the files directly in the directory; files in subdirectories
        /// are not counted.
        /// </summary>
        private double GetOptimizerCacheSize(DirectoryInfo optimizerDirInfo)
        {
            double size = 0;

            FileInfo[] finfos = optimizerDirInfo.GetFiles();

            for (int i = 0; i < finfos.Length; i++)
            {
                size += finfos[i].Length;
            }

            return size;
        }

        /// <summary>
        /// Only SQLite caches are measured, and the directory examined is the one holding the
        /// database file.
        /// </summary>
        private void OptimizerCacheSizeHandler()
        {
            if (cacheDb == null)
            {
                return;
            }

            if (!(cacheDb is SQLiteDatabase))
            {
                return;
            }
            
            string cacheDBFileName = ((SQLiteDatabase)cacheDb).DataBaseFileName;
            FileInfo dbFileInfo = new FileInfo(cacheDBFileName);
            DirectoryInfo optimizerDirInfo = dbFileInfo.Directory;
            // Get the optimizer cache current size
            double optimizerCacheSize = GetOptimizerCacheSize(optimizerDirInfo);
            
            try
            {
                // Get available free space on drive.
                DriveInfo optimizerDrive = new DriveInfo(optimizerDirInfo.Root.Name);
                // The cache-to-free-space ratio decides cleanup. With 2 GB of cache and 15 GB free
                // it is about 0.13, above the 0.1 limit, so every file in the directory is
                // deleted; with 1 GB and 15 GB free it is about 0.07, so nothing is removed. With
                // 0 free bytes and a non-empty cache, the double division gives infinity, which
                // also exceeds the limit.
                double driveFreeSpace = optimizerDrive.AvailableFreeSpace;
                // Calculate cache size to driver free space ratio.
                double cacheSizeToDriveFreeSpaceRatio = optimizerCacheSize / driveFreeSpace;
                // Check if ratio is above the limit.
                if (cacheSizeToDriveFreeSpaceRatio > OPTIMIZER_CACH_SIZE_TO_DRIVER_FREE_SPACE_RATIO)
                {
                    // Delete all optimizer cache files.
                    FileInfo[] optimizerCacheFiles = optimizerDirInfo.GetFiles();
                    // Every file in the directory is deleted, not only the database file. A file
                    // that cannot be deleted is skipped silently.
                    for (int i = 0; i < optimizerCacheFiles.Length; i++)
                    {
                        try
                        {
                            // Delete optimizer cache file.
                            optimizerCacheFiles[i].Delete();
                        }
                        catch 
                        {
                        }
                    }
                }
            }
            // Attempted to get the optimizer's drive free space, failed.
            catch (Exception)
            {
                // Do nothing, let the optimizer do what it can.
            }
        }

        /// <summary>
        /// Check whether the measure is a static number.
        /// Returns true for:
        ///     A Static Number containing any number an Int, Float, Decimal, or Double
        ///     A Calculated Measure contained in an Embedded Measure Dimension, containing a Static Number.
        /// </summary>
        /// <param name="measure"></param>
        /// <returns>True for a Static Number, other false</returns>
        private bool IsStaticNumber(IMember measure)
        {
            //Calculated Measure is processed without calling it eas Calculated, just as it contains the static number
            CalculatedMember calcMeasure = measure as CalculatedMember;
            // A calculated member whose evaluated formula is just a static number counts as a
            // static number too.
            if (calcMeasure != null && (calcMeasure.EvaluatedFormula.NumericExpressionRootObject) is StaticNumber)
            {
                return true;
            }

            if (measure is StaticNumber)
            {
                return true;
            }
            
            return false;
        }
        
        /// <summary>
        /// Time dimensions get the last level's type appended: a base column OrderDate whose last
        /// level is Time_Quarters gives OrderDateTime_Quarters. Other dimensions use the base
        /// column alone. The same name is used for cache columns, dimensions info rows and the
        /// dummy levels of descendants slicers.
        /// </summary>
        private string GetEmbeddedDimensionColumn(IDimension dimension)
        {
            if (dimension.DimensionType == DimensionTypes.Time)
            {
                return dimension.BaseColumn + dimension.LastLevel.LevelType;
            }
            return dimension.BaseColumn;
        }

        private string GetEmbeddedDescriptiveJoinColumnName(IDimension dimension)
        {
            // Returns null when the dimension has no lookup table; otherwise
            // LookupTable_LookupResultColumn, so Products and Name give Products_Name.
            if(dimension.LookupTable == null || dimension.LookupTable == "")
                return null;

            string uniqueName = dimension.LookupTable + "_" + dimension.LookupResultColumn;
            
            return uniqueName;
        }

        /// <summary>
        /// determines if query time scopes is a Member slicer contining more than one member
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        private bool HasMultiMemberTimeScope(Query query)
        {
            // iterate over query scope
            for (int i = 0; i < query.Scope.Count; i++)
            {
                ISlicer slicer = query.Scope[i];
                if(slicer.Dimensionality.DimensionType == DimensionTypes.Time)
                {
                    if (slicer is MemberSlicer)
                    {
                        if(((MemberSlicer)slicer).Members.Count > 1)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        ///  a auxilary functions to get a query measures as a list
        /// </summary>
        /// <param name="remoteQuery"></param>
        /// <returns></returns>
        private List<IMember> GetMeasuresCollection(Query remoteQuery)
        {
            IMemberEnumerator measureList = remoteQuery.GetMeasures();
            List<IMember> measures = new List<IMember>();
            for (int m = 0; m < measureList.Count; m++)
            {
                // exclude static numbers , which dont affect the embedded query for the registered measures
                if (!IsStaticNumber(measureList[m]))
                {
                    measures.Add(measureList[m]);
                }
            }

            // When the query has non-measure axis sections but no remaining measures, a dummy
            // measure is added so the axes are still fetched and cached.
            // CreateRemoteExecutionQuery drops that dummy again.
            int rowsAndColumnsLength = remoteQuery.Rows.GetWithoutMeasures().Count + remoteQuery.Columns.GetWithoutMeasures().Count;
            if (rowsAndColumnsLength > 0 && measures.Count == 0)
            {
                measures.Add(new DummyMeasure("dummy", "dummy", "dummy", null));
            }
            
            return measures;
        }

        /// <summary>
        /// Indicates whether the asigned query contion any descriptive join axis columns.
        /// </summary>
        /// <param name="query">A client's query.</param>
        /// <returns>True if the query contines any descriptive join axis columns, other false.</returns>
        private bool HasDiscriptiveJoins(Query query)
        {
            for (int j = 0; j < query.Dimensions.Count; j++)
            {
                if (query.Dimensions[j].LookupTable != null && query.Dimensions[j].LookupTable != string.Empty)
                {
                    return true;
                }
            }

            for (int i = 0; i < query.Scope.Count; i++)
            {
                if(query.Scope[i].Dimensionality.LookupTable != null && query.Scope[i].Dimensionality.LookupTable != string.Empty)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Defrags cache tables from columns that are no longer in use.
        /// For every time a measure is cached in cache, there is an option that a table is left with the 
        /// uncached measures' columns which are no longer in use.
        /// </summary>
        /// <param name="axesKey">
        /// The key of the axes whose tables are defragged.
        /// </param>
        private void DefragTablesOfQueryAxis(string axesKey)
        {
            // Reloads the measures info of this axes key, merges all its cached tables into one
            // through a union view, and repoints each measure at the merged table.
            AxesInfoValues axesInfoValues = GetAxesInfoTableValues(axesKey);

            StoredMeasuresInfo storedMeasuresInfo = GetStoredMeasuresInfo(axesInfoValues.MeasuresInfoTableSchema, null);

            Dictionary<string, List<string>> tablesToColumns = storedMeasuresInfo.GetTablesToColumns();

            // just use the database joining power instead of manual joining over the host. 
            string viewName = Guid.NewGuid().ToString().Replace("-", "");
            // viewName names the temporary view, and tmpJoinedViewName names the table that view
            // is materialized into.
            string tmpJoinedViewName = Guid.NewGuid().ToString().Replace("-", "");
            SqlTable view = CreateJoinedSqlTable(axesInfoValues, viewName, tablesToColumns);
            cacheDb.CreateView(viewName, view, false);
            IDbReader defragReader = cacheDb.ExecuteTableReader(string.Empty, viewName, true);
            DBStatistics createTableStats;
            try
            {
                // The new table is created from the view's reader, after which the view is
                // deleted. The reader is closed in finally either way.
                cacheDb.CreateTable(tmpJoinedViewName, defragReader, null, out createTableStats);
                cacheDb.DeleteView(viewName);
            }
            finally
            {
                defragReader.Close();
            }

            UpdateCachedTablesInfo(createTableStats);

            // The old tables are removed, along with their measures info and cached tables info
            // rows, before the measures are registered again.
            List<string> tablesNames = storedMeasuresInfo.GetAllTablesNames();
            ClearTablesFromCache(axesInfoValues, tablesNames);



            // Each stored measure is re-registered with its original key and column name, now
            // pointing at the merged table. Column names survive because the view selects measure
            // columns under their existing names.
            DbTable dbTable = new DbTable((TableSchema)axesInfoValues.MeasuresInfoTableSchema);
            for (int i = 0; i < storedMeasuresInfo.Count; i++)
            {
                string columnName = storedMeasuresInfo[i].ColumnName;
                dbTable.Rows.Add(new object[] { storedMeasuresInfo[i].MeasureKey, tmpJoinedViewName, columnName });
            }

            DBStatistics insertTableStats;
            cacheDb.InsertTable(axesInfoValues.MeasuresInfoTableSchema.TableName, dbTable, null, out insertTableStats);
        }

        private void ClearTablesFromCache(AxesInfoValues axesInfoValues, List<string> tableNames)
        {
            // For each table, the measures info rows pointing at it are deleted first, then the
            // table itself, then its cached tables info rows. CreateCachedTablesInfo makes sure
            // the info table exists before rows are deleted from it.
            for (int i = 0; i < tableNames.Count; i++)
            {
                cacheDb.DeleteRows(axesInfoValues.MeasuresInfoTableSchema.TableName, MEASURES_INFO_TABLE_TABLENAME_FIELD, tableNames[i]);
                cacheDb.DeleteTable(tableNames[i]);

                ITableSchema cachedTables = CreateCachedTablesInfo();
                cacheDb.DeleteRows(cachedTables.TableName, CACHED_TABLES_INFO_TABLENAME_FIELD, tableNames[i]);
            }
        }

        /// <summary>
        /// Maps a measure's UAL expression to a GUID column name, creating and storing a new
        /// mapping on first use. The same expression therefore names the same cache column in
        /// CreateEmbeddedSchema, in dummy measures and in RegisterMeasures.
        /// </summary>
        private string GetEmbeddedMeasureColumnName(IAssignable measure)
        {
            string measureInExpression = null;

            measureInExpression = ((IUalExpression)measure).ToExpression();

            string embeddedMeasureColumnName = null;
            if (!measuresToEmbeddedMeasureColumnName.TryGetValue(measureInExpression, out embeddedMeasureColumnName))
            {
                embeddedMeasureColumnName = Guid.NewGuid().ToString().Replace("-", string.Empty);
                measuresToEmbeddedMeasureColumnName.Add(measureInExpression, embeddedMeasureColumnName);
            }

            return embeddedMeasureColumnName;
        }

        /// <summary>
        /// Gets the base query, which will be the base of the enbedded and remote queries.
        /// </summary>
        /// <param name="query">The original query.</param>
        /// <param name="fundamental">A flag indicating wether fundemental data source should be used, other embedded.</param>
        /// <returns>The base query.</returns>
        private static Query GetBaseQuery(IQuery query, bool fundamental)
        {
            // A deep clone, so the new base query shares nothing with the client's query object.
            Query tQuery = query.GetQueryObject().DeepClone(); 
            DataSource ds = null;
            // For the embedded variant, a new data source is built on a new UalConnection with the
            // same connection info and a new UalSession, keeping the metadata definition. The
            // fundamental variant keeps the clone's data source.
            if (!fundamental)
            {
                ds = new DataSource(new UalConnection(tQuery.DataSource.ParentConnection.ConnectionInfo) {Session = new UalSession()}, tQuery.DataSource.MetadataDefinition);
            }
            else
            {
                ds = tQuery.DataSource;
            }
            // Only rows, columns and scope are copied into the new query.
            Query baseQuery = new Query(ds);
            baseQuery.Rows.AddRange(tQuery.Rows);
            baseQuery.Columns.AddRange(tQuery.Columns);
            baseQuery.Scope.AddRange(tQuery.Scope);

            return baseQuery;
        }

        /// <summary>
        /// Gets a unique measures name.
        /// </summary>
        /// <param name="measure">A reference to the measure to get its name by.</param>
        /// <returns>A unique measure name.</returns>
        private string GetMeasureKey(IMember measure)
        {
            // The key is the UAL expression itself, so two measures with the same expression share
            // a key and a cached column.
            string measureExpression = ((IUalExpression)measure).ToExpression();
            return measureExpression;
        }

        /// <summary>
        /// Gets a unique query name.
        /// </summary>
        /// <param name="query">A reference to the query to get its name by.</param>
        /// <returns>A unique query name.</returns>
        private string GetQueryKey(Query query)
        {
            // The key is the scope expression wrapped as scope:{...}, omitted when scope is empty,
            // followed by the two axis expressions without measures; scope X, rows R and columns C
            // give scope:{X}RC. Because measures are excluded, queries that differ only in
            // measures share an axes key.
            string dimensions1Key = query.Rows.GetWithoutMeasures().GetUalExpression();
            string dimensions2Key = query.Columns.GetWithoutMeasures().GetUalExpression();

            if (string.Compare(dimensions1Key, dimensions2Key) > 1)
            {
                string tempKey = dimensions1Key;
                dimensions1Key = dimensions2Key;
                dimensions2Key = tempKey;
            }

            string scopeKey = string.Empty;

            if (query.Scope.Count > 0)
            {
                scopeKey = "scope:{" + query.Scope.GetUalExpression() + "}";
            }

            return scopeKey + dimensions1Key + dimensions2Key;
        }

        private string GetEmbededdQueryTable(StoredMeasuresInfo storedMeasuresInfo, AxesInfoValues axesInfoValues, string viewName)
        {
            // With exactly one table holding the measures, that table is queried directly. With
            // several, a union view over them is created under viewName and returned. With none,
            // the axes info table name is returned.
            Dictionary<string, List<string>> tablesToColumns = storedMeasuresInfo.GetTablesToColumns();

            // if there are no columns axes only embedd axes are queried
            if (tablesToColumns.Count == 0)
            {
                return AXES_INFO_TABLE_NAME;
            }

            // measures are already joined
            if (tablesToColumns.Count <= 1)
            {
                var iterator = tablesToColumns.GetEnumerator();
                iterator.MoveNext();
                return iterator.Current.Key;
            }
            SqlTable view = CreateJoinedSqlTable(axesInfoValues, viewName, tablesToColumns);
            cacheDb.CreateView(viewName, view, false);

            return viewName;
        }

        private SqlTable CreateJoinedSqlTable(AxesInfoValues axesInfoValues, string viewName, Dictionary<string, List<string>> tableToColumns)
        {
            // The axis columns registered for this key form the view's group-by.
            AxesDimensionsInfoValues axesDimensionsInfoValues = GetAxesDimensionsInfoValues(axesInfoValues.DimensionsInfoTableSchema, axesInfoValues.Name);

            SqlTable view = new SqlTable(viewName, null);

            // First pass: the distinct measure column names across all tables, in first-seen
            // order, fix the column list that every union branch must produce.
            List<string> uniqueColumns = new List<string>();

            SqlTable fromTable = null;
            foreach (KeyValuePair<string, List<string>> kvp in tableToColumns)
            {
                string tableName = kvp.Key;
                List<string> columns = kvp.Value;
                ITableSchema tableSchema = cacheDb.GetTableSchema(tableName);
                for (int i = 0; i < columns.Count; i++)
                {
                    if (!uniqueColumns.Contains(columns[i]))
                    {
                        uniqueColumns.Add(columns[i]);
                    }
                }
            }

            // Each table becomes a subquery named table+MT that selects all axis columns, then
            // each unique measure column or a NULL constant where the table lacks it. T1 {m1, m2}
            // and T2 {m3} give branches (axes, m1, m2, NULL) and (axes, NULL, NULL, m3). The union
            // is grouped by axis columns with each measure summed; since SUM skips NULLs, each
            // measure keeps its own table's values.
            foreach (KeyValuePair<string, List<string>> kvp in tableToColumns)
            {
                string tableName = kvp.Key;
                List<string> columns = kvp.Value;
                ITableSchema tableSchema = cacheDb.GetTableSchema(tableName);
                SqlTable qTable = new SqlTable(tableName + "MT", null);
                SqlTable measureTable = new SqlTable(tableName, null);
                qTable.FromTable = measureTable;
                
                for (int i = 0; i < axesDimensionsInfoValues.AxisColumns.Count; i++)
                {
                    SqlColumn axisColumn = new SqlColumn(axesDimensionsInfoValues.AxisColumns[i], measureTable);
                    qTable.Columns.Add(axisColumn);

                    // Axis columns are added to the view's select list and group-by only from the
                    // first table's subquery.
                    if (fromTable == null)
                    {
                        SqlColumn newAxisColumn = new SqlColumn(axesDimensionsInfoValues.AxisColumns[i], qTable);
                        view.Columns.Add(newAxisColumn);
                        view.GroupBy.Add(newAxisColumn);
                    }
                }

                for (int i = 0; i < uniqueColumns.Count; i++)
                {
                    if (columns.Contains(uniqueColumns[i]))
                    {
                        SqlColumn column = new SqlColumn(uniqueColumns[i], measureTable);
                        column.Key = Guid.NewGuid().ToString();
                        qTable.Columns.Add(column);
                        SqlTable table = null;
                        if (fromTable == null)
                            table = qTable;
                        else
                            table = fromTable;
                        SqlColumn sgc = new SqlColumn(uniqueColumns[i], table);
                        sgc.Aggregation = ColumnAggregation.Sum;
                        view.Columns.Add(sgc);
                    }
                    // null values for spot column (which is not exists in table) to be used in the union statement
                    else
                    {
                        SqlColumn uniqueMeasure = new SqlColumn(uniqueColumns[i], measureTable);
                        uniqueMeasure.IsConstant = true;
                        uniqueMeasure.ConstantValue = null;
                        qTable.Columns.Add(uniqueMeasure);
                    }
                }

                // The first subquery becomes the view's FROM source, and later ones are unioned
                // onto it.
                if (fromTable == null)
                {
                    fromTable = qTable;
                }
                else
                {
                    fromTable.UnionWith.Add(qTable);
                }
            }

            view.FromTable = fromTable;
            return view;
        }

        #region DB version (scema) check up

        /// <summary>
        /// Cache database version check up function to check the status of the cache database and compability to current open and functioning procedures that assume a certain database version.
        /// </summary>       
        private void CahceDbVersionCheckUp()
        {
            // The cache database is cast to SQLiteDatabase to get its file name, so this check
            // assumes a SQLite cache.
            string sqliteDBFileName = ((SQLiteDatabase)this.cacheDb).DataBaseFileName;
            // Instiante the exception handler
            ExceptionHandler exceptionHandler = new ExceptionHandler("Optimzer Cache CheckUp", true, false);
            // RunSafe returns false when the delegate failed. The file name is then attached to
            // the captured exception and reported, and execution continues.
            if (!exceptionHandler.RunSafe
                            (
                                delegate
                                {

                                    FileInfo cacheFileinfo = new FileInfo(sqliteDBFileName);

                                    // With no file yet, opening the connection and creating the
                                    // version table starts a fresh cache.
                                    if (!cacheFileinfo.Exists)
                                    {
                                        this.cacheDb.OpenConnection();
                                        CreateOptimizerInfoTable();

                                        return;
                                    }

                                    if (!this.cacheDb.IsConnected)
                                    {
                                        this.cacheDb.OpenConnection();
                                    }

                                    // A file without the current version table is discarded: the
                                    // connection is closed, the file deleted with any failure
                                    // ignored, and a fresh connection gets a new version table.
                                    if (!this.cacheDb.TableExists(OPTIMIZER_VERSION))
                                    {
                                        this.cacheDb.CloseConnection();

                                        try
                                        {
                                            cacheFileinfo.Delete();
                                        }
                                        catch
                                        {

                                        }

                                        this.cacheDb.OpenConnection();
                                        CreateOptimizerInfoTable();
                                    }

                                    return;
                                }
                            )
               )
            {
                exceptionHandler.LastExceptionWrap.AdditionalInfo = sqliteDBFileName;
                exceptionHandler.Report();
            }
        }

        #endregion

        #region Constructor
        
        /// <summary>
        /// Constructs an instance of <see cref="CachedExecutionContext"/>.
        /// </summary>
        /// <param name="cacheDb">
        /// A storage database that will be used for data caching.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// Occures when the supplied <paramref name="cacheDb"/> arguments is equal to null (Nothing in VB).
        /// </exception>
        public CachedExecutionContext(IStorageDatabase cacheDb)
        {
            // The source database is not taken here; SourceDb must be set before Execute.
            if (cacheDb == null)
            {
                throw new ArgumentNullException("cacheDb");
            }

            this.sourceDb = null;
            this.cacheDb = cacheDb;
        }
        #endregion

        #region Execution

        /// <summary>
        /// executes the cached query
        /// </summary>
        /// <param name="query">
        /// The Query to execute
        /// </param>
        /// <returns>
        /// Returns the results in <see cref="IDbReader"/>.
        /// </returns>
        /// <remarks>
        /// The method executes in three steps
        /// 1. Checks to see if one can answer the query using the cache.
        /// 2. Adjusts the query according to the cached results
        /// 3. Extracts (new) data from the raw data source
        /// </remarks>
        public IDbReader Execute(IQuery query, out bool optimizedData)
        {
            // optimizedData stays false unless the branch below finds no measure to fetch from the
            // source.
            optimizedData = false;
            // The size check runs first, before the argument checks, and may delete the cache
            // files.
            OptimizerCacheSizeHandler();

            StringBuilder executedStages = new StringBuilder(); 
            // These checks throw before the try block, so their failures are neither reported nor
            // redirected to the source.
            if (sourceDb == null)
                throw new ArgumentNullException("sourceDb");

            if (!sourceDb.IsConnected)
                throw new ArgumentNullException("sourceDb is closed");

            if (query == null)
                throw new ArgumentNullException("query");

            // a query with empty slicers is executed directly against the source
            if (((Query) query).ContainsEmptySlicers)
            {
                return sourceDb.ExecutePivotReader((Query) query);
            }

            // Runs outside the try block; its own failures are caught and reported by its
            // ExceptionHandler.
            CahceDbVersionCheckUp();
            // Perform the query using the cache
            try
            {
                #region Data preprocess for cache query
                // isEmptyResult must be reset here because GetOptimizerQueryData only ever sets it
                // to true.
                isEmptyResult = false;
                axesInfoTableSchema = GetAxesInfoTable(AXES_INFO_TABLE_NAME);
                executedStages.Append("GetAxesInfoTable(AXES_INFO_TABLE_NAME); ");
                
                // Opened on each call over the cache database; the name identifies the stored
                // expression-to-column mapping.
                measuresToEmbeddedMeasureColumnName = new DbDictionary(cacheDb, MEASURES_TO_EMBEDDED_COLUMN_NAME, -1, -1);

                OptimizerQueryData optimizerQueryData = GetOptimizerQueryData((Query) query);
                // An empty intersection in scope sends the untouched client query straight to the
                // source, and the finally block still closes the cache connection.
                if (isEmptyResult)
                {
                    return sourceDb.ExecutePivotReader((Query) query);
                }
                executedStages.Append("GetOptimizerQueryData((Query)query); ");
                IAssignableSeeker<NowFunction> nowCallSeeker = new IAssignableSeeker<NowFunction>(
                    delegate(NowFunction nF, object[] args)
                        {
                            
                        }, false);
                nowCallSeeker.HaltOnFirstMatch = true;

                // Time dimensions are gathered from the remote query, while their first and last
                // members are refreshed using the registered query's axes.
                List<IDimension> timeDims = GetTimeDimensionToOptimize(optimizerQueryData.RemoteQuery);
                UpdateTimeOptimizedMembersTable((TableSchema)CreateTimeOptimizedMembersTable(), optimizerQueryData.AxesRegisterdQuery, timeDims, optimizerQueryData.ByPass);
            
                // Finds or registers the info tables for the registered query's axes.
                AxesInfoValues axesInfoValues = GetAxesInfoTableInitValues(optimizerQueryData.AxesRegisterdQuery, optimizerQueryData.ByPass);
                List<IMember> remoteQueryMeasures = GetMeasuresCollection(optimizerQueryData.RemoteQuery);

                List<IMember> missingMeasures;
                StoredMeasuresInfo storedMeasuresInfo = GetStoredMeasuresInfo(axesInfoValues.MeasuresInfoTableSchema, remoteQueryMeasures, out missingMeasures);
                executedStages.Append("GetStoredMeasuresInfo: " + storedMeasuresInfo.Count.ToString() + "; ");

                // The tables found for these measures are dropped and the lists reset, so every
                // remote measure counts as missing. The remote branch below therefore runs
                // whenever GetMeasuresCollection returned anything, and the cache is refilled on
                // each such call.
                List<string> tablesNames = storedMeasuresInfo.GetAllTablesNames();
                ClearTablesFromCache(axesInfoValues, tablesNames);
                storedMeasuresInfo.Clear();
                missingMeasures.Clear();
                missingMeasures.AddRange(remoteQueryMeasures);
                #endregion

                #region Remote Execution And Registeration
                // The remote results become a new cache table, and the fetched measures are
                // recorded against that table in this axes key's measures info table.
                if (missingMeasures.Count > 0)
                {
                    Query remoteExecutionQuery = CreateRemoteExecutionQuery(optimizerQueryData.AxesRemoteQuery, missingMeasures);
                    IDbReader remoteQueryResults = sourceDb.ExecuteTableReader(remoteExecutionQuery);
                    executedStages.Append("sourceDb.ExecuteTableReader(remoteExecutionQuery); ");
                    TableSchema resultsTableSchema = RemoteQueryResultsHandler(remoteQueryResults);                    
                    remoteQueryResults.Close();

                    StoredMeasuresInfo remoteMeasuresToCacheMeasuresInfo = RegisterMeasures(axesInfoValues.MeasuresInfoTableSchema, resultsTableSchema, missingMeasures);
                    storedMeasuresInfo.Add(remoteMeasuresToCacheMeasuresInfo);
                }
                else
                {
                    // Reached only when the remote query yielded no measures and no placeholder.
                    optimizedData = true;
                }
                #endregion

                #region Cache Execution

                // The embedded query runs against the cache when any measure table is known or
                // when it has no empty slicers; otherwise Execute reaches the final return null.
                if (storedMeasuresInfo.Count > 0 || !(optimizerQueryData.EmbeddedQuery.ContainsEmptySlicers))
                {
                    string viewName = Guid.NewGuid().ToString().Replace("-", "");
                    string embedQueryTableName = GetEmbededdQueryTable(storedMeasuresInfo, axesInfoValues, viewName);
                    TableSchema measureTableSchema = (TableSchema)cacheDb.GetTableSchema(embedQueryTableName);
                    executedStages.Append("this.cacheDb.GetTableSchema(measureTableName); ");

                    // Pointing the embedded data source at the cache table or view makes the dummy
                    // measures and dummy levels resolve to its columns.
                    optimizerQueryData.EmbeddedQuery.DataSource.TableSchema = measureTableSchema;
                    return cacheDb.ExecutePivotReader(optimizerQueryData.EmbeddedQuery);
                }


                #endregion

            }
            #region Errors
            catch (Exception wrappee)
            {
                // executedStages lists the steps completed before the failure, and the query is
                // attached as descriptive XML. After reporting, the client query is run directly
                // against the source.
                ErrorReporting.ReportException(
                        new PrismExceptionWrap
                        (
                            wrappee,
                            true,
                            "Data.Optimizer",
                            executedStages.ToString()) { AdditionalInfo = IAssignableSeeker<IAssignable>.CreateDescriptiveXml((Query)query)
                        }
                      );

                return sourceDb.ExecutePivotReader((Query) query);
            }
            #endregion
            finally
            {
                // The cache connection is closed on every path out of the try block, including the
                // early returns.
                cacheDb.CloseConnection();
            }

            return null;
        }


        #endregion

        /// <summary>
        /// Execute cache defrag over axis within the cache, this process is lilke garbage collection for the cache as the measures within the gris itself.
        /// </summary>
        public void DefragTables()
        {
            try
            {
                // Uses axesInfoTableSchema, which only Execute assigns, so Execute must have run
                // on this instance first.
                if (!cacheDb.IsConnected)
                {
                    cacheDb.OpenConnection();
                }

                SqlTable axesKeysSqlTable =
                    Prism.Libraries.QuestionComposition.Databases.Translation.SqlTable.ColumnValues(axesInfoTableSchema.TableName, null, AXES_INFO_TABLE_AXISKEY_FIELD);
                // All axes keys are read into a list and the reader closed before any
                // defragmenting, so no reader on the axes table stays open while tables are
                // rebuilt.
                IDbReader axesKeysReader = cacheDb.ExecuteTableReader(axesInfoTableSchema.TableName, axesKeysSqlTable);
                List<string> axesKeys = new List<string>();
                try
                {
                    while (axesKeysReader.Read())
                    {
                        string axesKey = axesKeysReader.GetString(AXES_INFO_TABLE_AXISKEY_FIELD);
                        axesKeys.Add(axesKey);  
                    }
                }
                finally
                {
                    axesKeysReader.Close();
                }

                for (int i = 0; i < axesKeys.Count; i++)
                {
                    DefragTablesOfQueryAxis(axesKeys[i]);
                }

            }
            finally
            {
                cacheDb.CloseConnection();
            }
        }

        /// <summary>
        /// Gets or sets the sourceDb for the <see cref="CachedExecutionContext"/> object.
        /// </summary>
        public IAnalyticDatabase SourceDb
        {
            get { return sourceDb; }
            set { sourceDb = value; }
        }

        /// <summary>
        /// Deletes the current optimizer cache database, if there is any.
        /// </summary>
        public void DeleteOptimizerDatabase()
        {
            // Only a SQLite cache has a file to delete. A missing file or a failed delete is
            // ignored.
            if (cacheDb == null)
            {
                return;
            }

            if (!(cacheDb is SQLiteDatabase))
            {
                return;
            }

            string cacheDBFileName = ((SQLiteDatabase)cacheDb).DataBaseFileName;

            if (File.Exists(cacheDBFileName))
            {
                try
                {
                    File.Delete(cacheDBFileName);
                }
                catch 
                {
                }
            }
        }
    }
}
