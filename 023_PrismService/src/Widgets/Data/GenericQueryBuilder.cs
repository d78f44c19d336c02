/*
 * Turns a widget's data panels into one UAL query and gathers the data-reader output into a
 * DataTableResult. BuildNextQueryCore creates the query and a Session holding an empty table, then
 * ApplyPanels visits each panel. Row and column set items become query sections and table columns,
 * background items become scope slicers, and measures collect into one column section.
 * SetResultCore streams the reader rows into the session table and marks it completed for
 * IsResultFullyBuilt; BuildResultCore and GetDataTable then end loading and return the table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Builders;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.IntelliAppServices.Data.QueryOperations;
using LanveRel.IntelliAppServices.Query;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Service.Widgets.Data
{
	///<summary>
	///The generic operation will use all availiable panels to compose and resolve
	///a generic ual query.
	///</summary>
	[QueryOperationAttribute(typeof(DataTableLocalAggregationQueryOp),
		OperationType.Result, 0)]
	[QueryOperationAttribute(typeof(ResolveDuplicationsOp),
		OperationType.Result, 1)]
	[QueryOperationAttribute(typeof(ResolveDataMarksOp),
		OperationType.Result, 2)]
	[QueryOperationAttribute(typeof(DataTableLocalAggregationResultOp), OperationType.Post, 3)]
	public class GenericQueryBuilder : QueryBuilder, IDataTableBuilder
	{
		///<summary>
		///The sesion object for the generic operation
		///</summary>
		public class Session : QuerySession
		{
			internal Session(DataTableResult result)
			{
				Result = result;
			}
			internal DataTableResult Result { get; private set; }

			/// <summary>
			/// Set by SetResultCore even when reading throws, so IsResultFullyBuilt stops waiting.
			/// </summary>
			internal bool Completed { get; set; }
		}

		private GenericQueryBuilderAttribute _attribute;

		public GenericQueryBuilder(WidgetData host) : base(host) { }

		///<summary>
		///Implementation of the IDataTableBuilder interface. It will returns a DataTable-representation
		///of the generated data
		///</summary>
		DataTableResult IDataTableBuilder.GetDataTable(IIntelliQuery query)
		{
			var qresult = ((Session)query.Session).Result;
			PrismNullArgumentException.VerifyNotNull(qresult, "qresult");
			// Ends the bulk load begun in SetResultCore before the table is handed out.
			qresult.EndLoadData();

			return qresult;
		}

		protected override object GetResultPostIterationArgument(IIntelliQuery iquery, QueryResult queryResult)
		{
			var session = (Session)iquery.Session;
			return session.Result;
		}

		protected override bool IsValidPanelsConfig
		{
			// True when at least one non-background data panel holds items; filters alone never
			// make a query.
			get { return Host.Panels.OfType<DataPanel>().Any(p => !(p is BgPanel) && !p.IsEmpty); }
		}

		protected override bool IsValidPanelsState
		{
			get { return Host.Panels.OfType<DataPanel>().Any(p => !(p is BgPanel) && !p.IsEmpty); }
		}

		protected override bool IsValidResult(QueryResult result)
		{
			return result.ResultObj is QueryError || result.ResultObj is DataReaderResult;
		}

		/// <summary>
		/// Errors count as fully built so the builder stops waiting; otherwise the result is ready
		/// once SetResultCore has loaded the session's rows and set Completed.
		/// </summary>
		protected override bool IsResultFullyBuilt(IIntelliQuery q)
		{
			//in case of errors
			if (IsError)
				return true;

			// the result is ready once the session's rows have been loaded
			var session = q.Session as Session;
			return session != null && session.Completed;
		}

		public override void Init(QueryBuilderAttribute attribute)
		{
			// Stays null when the attribute is not a GenericQueryBuilderAttribute, which turns off
			// the SortingPanel default sorting below.
			_attribute = attribute as GenericQueryBuilderAttribute;
		}

		/// <summary>
		/// Walks up the Parent chain by panel ID and reports the panel as ignored once any
		/// non-empty ancestor has no drilled or expanded set item. All() is true for an ancestor
		/// holding no SetItems, so such an ancestor also causes ignoring. For example, a panel
		/// under an x panel whose single item is collapsed is ignored. The walk ends with false
		/// when a parent ID is empty or not found.
		/// </summary>
		private bool IsIgnoring(DataPanel panel)
		{
			while (!String.IsNullOrEmpty(panel.Parent))
			{
				var parent = Host.Panels[panel.Parent];

				if (parent == null)
					break;

				if (!parent.IsEmpty &&
					parent.Items.OfType<SetItem>().All(item => !item.IsDrilled && !item.IsExpanded))
					return true;

				panel = parent;
			}

			return false;
		}

		private void ApplySlicer(IIntelliQuery iquery, SetItem item, Query ualQuery, QuerySectionCollection affectedSection, Dictionary<String, DataPanelItem> dpis)
		{
			if (IsIgnoring(item.Host))
				return;

			// Drilling or expanding removes every scope slicer of the same dimensionality, then
			// adds the drilled slicer unless it is null or a DescendantsSlicer.
			if (item.IsExpanded || item.IsDrilled)
			{
				foreach (var pitem in ualQuery.Scope.OfType<ISlicer>().Where(s => s.Dimensionality == item.Dimensionality).ToArray())
					ualQuery.Scope.Remove(pitem);
				var ds = item.DrilledSlicer;
				if (ds != null && !(ds is DescendantsSlicer))
					ualQuery.Scope.Add((ISlicer)PreProcess(iquery, item, (IAssignable)ds));
			}
			{
				var slicer = item.Set.Slicer;
				// A drilled item adds no section or column of its own. Each undrilled item adds
				// its own section, a table column and a dpis entry before its children are
				// visited, so columns follow depth-first order.
				if (!item.IsDrilled)
				{
					slicer = (ISlicer)PreProcess(iquery, item, (IAssignable)slicer);
					affectedSection.Add(new QuerySection(new[] { slicer }));
					((Session)iquery.Session).Result.AddColumn(item, slicer);
					dpis[item.Key] = item;
				}
				if (!item.IsLeaf)
				{
					foreach (var childItem in item.Children.OfType<SetItem>())
						ApplySlicer(iquery, childItem, ualQuery, affectedSection, dpis);
				}
				// The item's own non-natural sort wins over the attribute's panel default. Each
				// call overwrites SQLSortInfo, so the last sorted item processed, measures
				// included, decides the order.
				if (item.SortInfo != null && item.SortInfo.Type != SortTypes.nat)
				{
					ualQuery.SQLSortInfo = new SortInfo(item.Dimensionality, true, item.SortInfo.Type.ToSortingType());
				}
				else if (_attribute != null && (_attribute.SortingPanel == item.Host.ID && _attribute.Sort != SortTypes.nat))
				{
					ualQuery.SQLSortInfo = new SortInfo(item.Dimensionality, true, _attribute.Sort.ToSortingType());
				}
			}
		}

		private void ApplyVisiblePanel(DataPanel panel, IIntelliQuery q, Query ualQuery,
									   QuerySectionCollection targetQueryPanel, Dictionary<String, IAssignable> measures, Dictionary<String, DataPanelItem> dpis)
		{
			foreach (var item in panel.Items)
			{
				if (item is SetItem)
				{
					if (item.Dimensionality.DimensionType != DimensionTypes.Measure)
						ApplySlicer(q, (SetItem)item, ualQuery, targetQueryPanel, dpis);
				}
				else if (item is MeasureItem)
				{
					var measure = PreProcess(q, item, (IAssignable)item.Assignable);
					// A repeated measure ID gets a fresh GUID, so the same measure dropped twice
					// yields two entries instead of one overwriting the other.
					if (measures.ContainsKey(measure.UniqueID))
						measure.UniqueID = Guid.NewGuid().ToString();
					measures[measure.UniqueID] = measure;
					dpis[measure.UniqueID] = item;
				}
			}
		}

		private void ApplyBackgroundPanel(DataPanel panel, IIntelliQuery q, Query ualQuery, Dictionary<String, DataPanelItem> dpis)
		{
			foreach (var item in panel.Items.OfType<SetItem>().Where(item => item.Dimensionality.DimensionType != DimensionTypes.Measure))
			{
				// Keeps the first item seen for a key, whereas ApplySlicer overwrites it.
				if (!dpis.ContainsKey(item.Key))
					dpis.Add(item.Key, item);
				// Background slicers only narrow the scope; they add no section and no column.
				ualQuery.Scope.Add((ISlicer)PreProcess(q, item, (IAssignable)item.Set.Slicer));
			}
		}

		private void ApplyPanels(Session session, IIntelliQuery q, Query ualQuery)
		{
			var measures = new Dictionary<String, IAssignable>();
			var dpis = new Dictionary<String, DataPanelItem>();
			// Panels are visited in Host.Panels order, which sets the order of sections and of
			// table columns.
			foreach (var panel in Host.Panels)
			{
				if (panel.TargetUalPanel == PanelType.NA)
					continue;
				switch (panel.TargetUalPanel)
				{
					case PanelType.Rows:
						ApplyVisiblePanel(panel, q, ualQuery, ualQuery.Rows, measures, dpis);
						break;
					case PanelType.Columns:
						ApplyVisiblePanel(panel, q, ualQuery, ualQuery.Columns, measures, dpis);
						break;
					case PanelType.Background:
						ApplyBackgroundPanel(panel, q, ualQuery, dpis);
						break;
				}
			}

			// Measures that ResolveUalMeasures returns but no panel supplied are preprocessed,
			// marked high-level and added under their UniqueID.
			var formattedMeasures = FormattingTools.ResolveUalMeasures(Host, d => !(d is MeasureItem) || measures.ContainsKey((d).Key));
			foreach (var tuple in formattedMeasures.Where(tuple => !measures.ContainsKey(tuple.Value.UniqueID)))
			{
				var assignable = PreProcess(q, tuple.Key, tuple.Value);
				measures.Add(assignable.UniqueID, QueryToolset.SetHighLevel(assignable));
			}

			foreach (var measure in measures.Values.OfType<IMember>())
			{
				DataPanelItem item = null;
				// Panel measures map back to their item through dpis. High-level ones have no
				// panel item, so a MeasureItem on a new DataPanel carries their column.
				if (!QueryToolset.IsHighLevel((IAssignable)measure))
					item = dpis[((IAssignable)measure).UniqueID];
				if (item == null)
					item = new MeasureItem(new DataPanel(Host), measure);
				if (item.SortInfo != null && item.SortInfo.Type != SortTypes.nat && measure != null)
				{
					ualQuery.SQLSortInfo = new SortInfo(measure, true, item.SortInfo.Type.ToSortingType());
				}
				else if (_attribute != null && (_attribute.SortingPanel == item.Host.ID && _attribute.Sort != SortTypes.nat))
				{
					ualQuery.SQLSortInfo = new SortInfo(measure, true, _attribute.Sort.ToSortingType());
				}

				session.Result.AddColumn(item, (IMemberExpression)measure);
			}

			// All measures share one column section, which is added only when at least one measure
			// exists.
			if (measures.Count > 0)
				ualQuery.Columns.Add(new QuerySection(new[] { MemberSlicer.CreateFromMemberEnumerator(measures.Values) }));
		}

		protected override QueryMetadata BuildQueryMetadataCore()
		{
			return new GenericQueryMetadata(Host);
		}

		protected override IQuery BuildNextQueryCore(IIntelliQuery q)
		{
			var ualQuery = new Query(Host.Datasource.DataSource)
						 {
							 ReturnTimeLevelColumns = false,
							 IsFilteringMeasures = false,
							 QueryReaderType = QueryReaderType.DataReader
						 };
			// The table is named after the hosting document's DID. The session must be attached
			// before ApplyPanels, because slicers add their columns through it.
			var session = new Session(new DataTableResult(Host, new DataTable(((IDocument)Host.Host).DID)));
			q.Session = session;
			ApplyPanels(session, q, ualQuery);
			return ualQuery;
		}

		protected override bool SetResultCore(IIntelliQuery iquery, QueryResult currentResult)
		{
			var session = ((Session)iquery.Session);
			var dt = session.Result;
			try
			{
				var dr = ((DataReaderResult)currentResult.ResultObj).Reader;
				dt.BeginLoadData();
				// One buffer sized to the reader's field count is refilled for each row.
				var vals = new Object[dr.FieldCount];
				while (dr.Read())
				{
					dr.GetValues(vals);
					dt.AddRow(vals);
				}
			}
			finally
			{
				session.Completed = true;
			}
			return true;
		}

		protected override IResult BuildResultCore(IIntelliQuery q)
		{
			var session = ((Session)q.Session);
			session.Result.EndLoadData();
			return session.Result;
		}
	}

	///<summary>
	///The metdata for the generic query builder
	///</summary>
	public class GenericQueryMetadata : QueryMetadata
	{
		public GenericQueryMetadata(WidgetData data)
		{
			EnumerateData(data);
		}
	}
}
