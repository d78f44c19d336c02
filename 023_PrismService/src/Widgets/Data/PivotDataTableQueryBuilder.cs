using System;
using System.Data;
using System.Linq;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Builders;
using LanveRel.IntelliAppServices.Query;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Runtime.Base.Exceptions;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.IntelliAppServices.Data.QueryOperations;

namespace Prism.Service.Widgets.Data
{
	/// <summary>
	/// Represents a query builder that runs queries resulting in 
	/// <see cref="DataTableResult"/> instance.
	/// </summary>
	[QueryOperation(typeof(DataTableLocalAggregationQueryOp), OperationType.Get, 0)]
	[QueryOperation(typeof(ResolveDataMarksOp), OperationType.Get, 1)]
	[QueryOperation(typeof(DataTableLocalAggregationResultOp), OperationType.Build, 2)]
	public class PivotDataTableQueryBuilder : PivotQueryBuilder, IDataTableBuilder
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PivotDataTableQueryBuilder"/> class.
		/// </summary>
		/// <param name="host">A <see cref="WidgetData"/> instance hosting the builder.</param>
		public PivotDataTableQueryBuilder( WidgetData host )
			: base( host )
		{
		}

		/// <summary>
		/// Per-build state shared by the build steps of one query: the result table being filled
		/// and whether its rows have been read.
		/// </summary>
		public class Session : QuerySession
		{
			#region Constructors

			internal Session( DataTableResult result )
			{
				Result = result;
			}

			#endregion

			#region Properties

			internal DataTableResult Result { get; private set; }
			internal bool Completed { get; set; }

			#endregion
		}

		#region IDataTableBuilder Members

		/// <summary>
		/// The session must come from BuildNextQueryCore on this builder; the cast throws for any
		/// other session type. EndLoadData is called here and in BuildResultCore, so both paths
		/// leave the table out of load mode.
		/// </summary>
		DataTableResult IDataTableBuilder.GetDataTable( IIntelliQuery query )
		{
			var qresult = ( ( Session ) query.Session ).Result;
			PrismNullArgumentException.VerifyNotNull( qresult, "qresult" );
			qresult.EndLoadData();
			return qresult;
		}

		#endregion

		/// <summary>
		/// Sets SQL sorting from a row field only when the columns hold exactly one set and it is
		/// measures, and no sort has been set yet. Drilled sets are passed over. A sorted item that
		/// keeps groups while sharing its panel with other items leaves the query unsorted. An empty
		/// columns panel (measures in their own panel) leaves it unsorted too.
		/// </summary>
		protected virtual void TryApplyRowFieldSort( Query builtQuery, SetsPanel rows, SetsPanel columns, IIntelliQuery iquery )
		{
			// Rule 0: the sort is already applied
			if ( builtQuery.SQLSortInfo != null ) return;

			// Rule 1: One measures on column
			if ( columns.Count != 1 || columns.OfType<SetItem>().All( item => item.IsMeasures == false ) )
				return;

			// Rule 2: One sorted row field
			var sortedItem = ( from item in rows.Enumerate()
							   where item.SortInfo != null && item.SortInfo.Type != SortTypes.nat
							   && ( item is SetItem == false || ( ( SetItem ) item ).IsDrilled == false )
							   select item ).FirstOrDefault();
			if ( sortedItem == null ) return;

			// Rule 2a
			// Don't keep group when it's a multiple dimension level item
			if ( sortedItem.Host.Count > 1 && sortedItem.SortInfo.IsKeepingGroups )
				return;

			// The second argument is the inverse of keeping groups, so a group-keeping sort is
			// passed as false.
			builtQuery.SQLSortInfo = new SortInfo( sortedItem.Dimensionality,
											!sortedItem.SortInfo.IsKeepingGroups,
											sortedItem.SortInfo.Type.ToSortingType() );
		}

		/// <summary>
		/// Counts rows before the first measures row, or, if no row holds measures, adds the count
		/// of columns before a measures column. Each loop tests only the first row or column, so
		/// the result is either 0 or the full count walked. For example, 3 rows whose first is not
		/// measures and 2 columns whose first is measures gives 3.
		/// </summary>
		private static int GetMeasuresIndex( Query q )
		{
			bool isMsrsRow = false;
			int index = 0;
			for ( int i = 0; i < q.Rows.Count; i++ )
			{
				if ( q.Rows[0].Slicers[0].Dimensionality.DimensionType == DimensionTypes.Measure )
				{
					isMsrsRow = true;
					break;
				}
				index++;
			}
			if ( !isMsrsRow )
			{
				for ( int i = 0; i < q.Columns.Count; i++ )
				{
					if ( q.Columns[0].Slicers[0].Dimensionality.DimensionType == DimensionTypes.Measure )
						break;
					index++;
				}
			}
			return index;
		}

		/// <summary>
		/// Post process measures such that the MeasurePanel is recognized as 1 dimension for the x-axis in the DataTableResult    
		/// </summary>
		protected override void PostProcessMeasures( Query builtQuery, IIntelliQuery iquery, MemberSlicer measures )
		{
			// The base processing runs first. Columns are then added to the result in the same
			// order as the measure members.
			base.PostProcessMeasures( builtQuery, iquery, measures );

			var session = ( Session ) iquery.Session;

			DataPanelItem item = null;

			var result = session.Result;
			var rows = Host.Panels.Get<RowsPanel>( "ROWS" );
			var columns = Host.Panels.Get<MeasuresPanel>( "MEASURES" );

			SetItem measurePanel = Host.Panels.EnumerateAll().OfType<SetItem>()
				.Where( set => set.IsMeasures && set.Host.ID == "COLUMNS" )
				.FirstOrDefault();
			// A measure's sort is copied into the query only when the COLUMNS panel holds that one
			// measures set alone. When several measures are sorted, the last one in member order
			// wins.
			bool hasJustOneMeasurePanel = measurePanel != null && measurePanel.Host.Count == 1;
			int index = GetMeasuresIndex( builtQuery );

			foreach (var measure in measures.Parameters["Members Of The Same Dimension"].Value.OfType<IMember>())
			{
				item = null;
				// High-level measures never match a panel item, so each gets a new item with no
				// sort.
				if (!QueryToolset.IsHighLevel(measure))
					item = columns.FirstOrDefault(m => m.Key == measure.UniqueID);
				if (item == null)
					item = new MeasureItem(columns, measure);
				if (hasJustOneMeasurePanel && item.SortInfo != null && item.SortInfo.Type != SortTypes.nat)
					builtQuery.SQLSortInfo = new SortInfo(measure, true, item.SortInfo.Type.ToSortingType());

				result.AddColumn(item, measure);
			}
		}

		/// <summary>
		/// An empty slicer adds nothing to the query and no result column, so the result columns
		/// stay in step with the query's foreground.
		/// </summary>
		protected override void AppendSlicerToForegroundCore( IIntelliQuery iquery, SetItem item, ISlicer preProcessedSlicer, QuerySectionCollection affectedSection )
		{
			// Exceptions were being thrown by ResolvingVisitor when the resolvedSlicer
			// was empty
			if (item.Set.Slicer is EmptySlicer)
				return;

			// To set foreground slices into the query
			base.AppendSlicerToForegroundCore( iquery, item, preProcessedSlicer, affectedSection );

			// For the finishing table builder
			( ( Session ) iquery.Session ).Result.AddColumn( item, preProcessedSlicer );
		}

		/// <summary>
		/// Apply all visible items in a <see cref="DataPanel"/> to specified <see cref="Query"/>. If specified panel 
		/// does not present in query panel set, autocreate it there; if specified panel present in query panel set,
		/// but has its sections collapsed, expand it.
		/// </summary>
		/// <param name="query">A(n) <see cref="Query"/> instance to which the panel should be applied.</param>
		/// <param name="panel">A <see cref="DataPanel"/> to apply from.</param>
		/// <param name="queryPanel">A <see cref="QuerySectionCollection"/> instance corresponding to specified panel.</param>
		protected override void ApplyVisiblePanel( IIntelliQuery iquery, Query query, DataPanel panel, QuerySectionCollection queryPanel, ref MemberSlicer measures )
		{
			foreach (SetItem item in panel.Cast<SetItem>())
			{
				if (item.IsMeasures)
				{
					// A fresh slicer over the first measure dimension is handed back through the
					// ref parameter so PostProcessMeasures can later list its members.
					measures = new MemberSlicer(query.DataSource.MeasureDimensions[0]);
					AppendSlicerToForegroundCore(iquery, item, measures, queryPanel);
				}
				else
				{
					AppendSlicer(iquery, item, query, queryPanel);
				}
			}
		}

		/// <summary>
		/// User-defined build logic. The returned IQuery object will be applied calculations and aliases, and then run synchronously
		/// on query thread. Only one asynchronous query is running at the same time.
		/// If IIntelliQuery.Args is an instance of QuerySessionBase, the returned query and further builds are in the same session.
		/// </summary>
		/// <param name="q">The IntelliQuery object invoking the call.</param>
		/// <returns>An IQuery object, either an instance of Query for data query, or MetaQuery for metadata query; null if nothing is returned.</returns>
		protected override IQuery BuildNextQueryCore( IIntelliQuery q )
		{
			// The session must be set before the base build runs, because overrides called during
			// the build cast q.Session to Session and write columns into its result.
			var newSession = new Session( new DataTableResult( Host, new DataTable( Host.Host.DID ) ) );
			q.Session = newSession;

			var baseQ = ( Query ) base.BuildNextQueryCore( q );
			// Time level columns are turned off and rows are read through a data reader, which is
			// the only data result IsValidResult accepts.
			baseQ.ReturnTimeLevelColumns = false;
			baseQ.QueryReaderType = QueryReaderType.DataReader;

			// Try to find a row field that is sorted and apply Query.SQLSort.
			TryApplyRowFieldSort( baseQ, Host.Panels.Get<RowsPanel>(), Host.Panels.Get<ColumnsPanel>(), q );

			return baseQ;
		}

		protected override object GetResultPostIterationArgument( IIntelliQuery iquery, QueryResult builtQuery )
		{
			return ( ( Session ) iquery.Session ).Result;
		}

		protected override bool IsResultFullyBuilt( IIntelliQuery q )
		{
			if (this.IsError) return true;
			// An error counts as fully built so that no more queries are run for it.
			return q.Session != null && ( ( Session ) q.Session ).Completed;
		}

		protected override IResult BuildResultCore( IIntelliQuery q )
		{
			var result = ( ( Session ) q.Session ).Result;
			result.EndLoadData();
			return result;
		}

		protected override bool IsValidResult( QueryResult result )
		{
			return ( result.ResultObj is DataReaderResult || result.ResultObj is QueryError );
		}

		protected override bool SetResultCore( IIntelliQuery iquery, QueryResult currentResult )
		{
			var session = ( Session ) iquery.Session;
			var result = session.Result;
			try
			{
				// The result is cast to a reader without a check, so a QueryError result throws
				// here; Completed is still set in finally so the build does not wait forever.
				var reader = ( ( DataReaderResult ) currentResult.ResultObj ).Reader;
				result.BeginLoadData();
				// One buffer is reused for every row, so AddRow must copy the values rather than
				// keep the array.
				var vals = new object[reader.FieldCount];
				while (reader.Read())
				{
					reader.GetValues( vals );
					result.AddRow( vals );
				}
			}
			finally
			{
				session.Completed = true;
			}

			return true;
		}
	}
}
