/*
 * Builds a pivot query for a widget from its named panels. Items in the background panel "BG" are
 * pre-processed into the query scope. Items in "ROWS" and "COLUMNS" become row and column
 * sections, with expanded or drilled items recursing through their children. The measures slicer
 * comes from those panels, or from the first measure dimension's default member when no panel
 * holds one. Its first parameter is then filled from the "MEASURES" panel when empty, each entry
 * is pre-processed, a measures scope operation runs, and resolved measures not yet listed are
 * appended as high-level. The result side is minimal: an EmptyResult, and the result counts as
 * built once a session exists.
 */
using System.Collections.Generic;
using System.Linq;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.IntelliAppServices.Data.QueryOperations;
using LanveRel.IntelliAppServices.Data.Results;
using LanveRel.IntelliAppServices.Query;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Runtime.Base.Tools;

namespace LanveRel.IntelliAppServices.Data.Builders
{
	using Query = Prism.Libraries.QuestionComposition.Data.Query;

	/// <summary>
	/// Three query operations are registered with indices 0, 1 and 2: two run as query-element
	/// pre-processing and one after result iteration.
	/// </summary>
	[QueryOperation(typeof(LocalAggregationQueryOp), OperationType.QueryElementPreProcess, 0)]
	[QueryOperation( typeof( ResolveDataMarksOp ), OperationType.QueryElementPreProcess, 1 )]
	[QueryOperation( typeof( LocalAggregationResultOp ), OperationType.ResultPostIteration, 2 )]
	public class PivotQueryBuilder : QueryBuilder
	{
		#region Constructors

		public PivotQueryBuilder( WidgetData host )
			: base( host )
		{ }

		#endregion;

		#region Methods set

		/// <summary>
		/// PP'on Measures
		/// </summary>
		/// <param name="builtQuery"></param>
		/// <param name="iquery"></param>
		/// <param name="measures"></param>
		protected virtual void PostProcessMeasures( Query builtQuery, IIntelliQuery iquery, MemberSlicer measures )
		{ }

		/// <summary>
		/// Virtual hook that gives the pre-processed slicer a section of its own in the row or
		/// column collection.
		/// </summary>
		protected virtual void AppendSlicerToForegroundCore( IIntelliQuery iquery, SetItem item, ISlicer preProcessedSlicer, QuerySectionCollection affectedSection )
		{
			affectedSection.Add( new QuerySection( preProcessedSlicer ) );
		}

		/// <summary>
		/// Recursive: for an expanded or drilled item, every scope slicer with the same
		/// dimensionality is removed and replaced by the drill scope. A drilled item adds no
		/// foreground section. Its children are still visited, and their return values are ignored.
		/// </summary>
		protected virtual ISlicer AppendSlicer( IIntelliQuery iquery, SetItem item, Query q, QuerySectionCollection affectedSection )
		{
			ISlicer ret;
			if( item.IsExpanded || item.IsDrilled )
			{
				// ToArray copies the matches first, so the scope is not changed while the LINQ
				// query is still enumerating it.
				var existing = q.Scope.OfType<ISlicer>().Where( s => s.Dimensionality == item.Dimensionality ).ToArray();
				Prism.Runtime.Base.Tools.Collections.ForEach( existing, s => q.Scope.Remove( s ) );
				var drilled = item.DrilledSlicer;
				if( drilled != null )
					q.Scope.Add( QueryToolset.SetDrillScope( ( ISlicer )PreProcess( iquery, item, drilled ) ) );
            }

            ret = item.Set.Slicer;
			if( !item.IsDrilled )
			{
                // Only non-drilled items are pre-processed; for a drilled item the raw set slicer
                // is returned.
                ret = ( ISlicer )PreProcess( iquery, item, ret );

                AppendSlicerToForegroundCore( iquery, item, ret, affectedSection );
            }

            if( !item.IsLeaf )
			{
				foreach( var child in item.Children.OfType<SetItem>() )
                    AppendSlicer( iquery, child, q, affectedSection );

			}

            return ret;
		}

		protected virtual void ApplyBackground( IIntelliQuery iquery, Query query, ref MemberSlicer measures )
		{
			// Apply Background Panel
			ISlicer preProcessedSlicer = null;
			// Every BG item goes into the scope. If several are measures, the last one processed
			// becomes the measures slicer.
			foreach( var item in Host.Panels[ "BG" ].OfType<SetItem>() )
			{
				preProcessedSlicer = ( ISlicer )PreProcess( iquery, item, item.Set.Slicer );
				query.Scope.Add( preProcessedSlicer );
                if (item.IsMeasures)
					measures = preProcessedSlicer as MemberSlicer;
			}
		}

		protected virtual void ApplyVisiblePanel( IIntelliQuery iquery, Query query, Panels.DataPanel panel, QuerySectionCollection queryPanel, ref MemberSlicer measures)
		{
			// Cast throws InvalidCastException if the panel holds anything other than a SetItem,
			// while the BG loop uses OfType and silently skips such items.
			foreach( var item in panel.Cast<SetItem>() )
			{
				ISlicer slicer;
				if( item.IsMeasures )
				{
                    // A measures item is deep-cloned instead of pre-processed and replaces any
                    // measures reference found earlier. Because COLUMNS is applied after ROWS,
                    // measures in COLUMNS win over those in ROWS or BG.
                    slicer = item.Set.Slicer.DeepClone(true);
					measures = (MemberSlicer)slicer;
					AppendSlicerToForegroundCore( iquery, item, slicer, queryPanel );


				}
				else
					slicer = AppendSlicer( iquery, item, query, queryPanel );
				
			}
		}

		#endregion//;

		#region Methods storm

		protected override bool IsValidPanelsConfig
		{
			// All three panels must exist. "MEASURES" is fetched later without being checked here.
			get { return Host.Panels.ContainsKey( "ROWS" ) && Host.Panels.ContainsKey( "COLUMNS" ) && Host.Panels.ContainsKey( "BG" ); }
		}

		protected override bool IsValidPanelsState
		{
			// At least one of the two axes must hold an item.
			get { return !Host.Panels[ "ROWS" ].IsEmpty || !Host.Panels[ "COLUMNS" ].IsEmpty; }
		}

		protected override bool IsValidResult( QueryResult result )
		{
			return result.ResultObj is QueryError || result.ResultObj is PivotDataReader;
		}

		protected override IQuery BuildNextQueryCore( IIntelliQuery q )
		{
			var query = new Query( Host.Datasource.DataSource );
			query.QueryReaderType = QueryReaderType.Pivot;
			query.IsFilteringMeasures = false;

			MemberSlicer measures = null;
			// A session is created on the first build, which is what makes IsResultFullyBuilt
			// report true afterwards.
			if( q.Session == null )
				q.Session = new QuerySession();

			ApplyBackground( q, query, ref measures );
			ApplyVisiblePanel( q, query, Host.Panels[ "ROWS" ], query.Rows, ref measures );
			ApplyVisiblePanel( q, query, Host.Panels[ "COLUMNS" ], query.Columns, ref measures );

			var measuresPanel = Host.Panels.Get<MeasuresPanel>( "MEASURES" );
			// With no measures in any panel, the default member of the first measure dimension is
			// placed on the columns.
			if( measures == null )
			{
				measures = MemberSlicer.CreateFromMember( ( IMemberExpression )Host.Datasource.DataSource.MeasureDimensions[ 0 ].DefaultMember );
				query.Columns.Add( new QuerySection( measures ) );
			}

			// The first parameter of the measures slicer holds the measure list. When it is empty,
			// it is seeded from the measures panel.
			var pvalue = ( ( SlicerBase )measures ).Parameters[ 0 ].Value;
			if( pvalue.Count == 0 )
				pvalue.Append( measuresPanel.GetAssignables() );

			DataPanelItem panelItem = null;
			for( var i = 0; i < pvalue.Count; i++ )
			{
				// For an entry that is not high-level, the panel item is looked up by its unique
				// ID. If no panel item is found, a new DataPanelItem is made so that PreProcess
				// always gets an item.
				if( !QueryToolset.IsHighLevel( pvalue[ i ] ) )
					panelItem = measuresPanel.FirstOrDefault( m => m.Key == pvalue[ i ].UniqueID );

				if( panelItem == null )
					panelItem = new DataPanelItem( measuresPanel, pvalue[ i ] );

				pvalue[ i ] = PreProcess( q, panelItem, pvalue[ i ] );
			}

			var scopeOp = new ApplyMeasuresScopeOp();
			if( scopeOp.CanExecute( Host, q, measures ) )
				scopeOp.Execute( Host, q, measures );

			// Resolution keeps non-measure items and only those measure items already in the list.
			// Any resolved measure whose ID is not yet listed is pre-processed, marked high-level
			// and appended.
			var resolved = FormattingTools.ResolveUalMeasures( Host, d => !( d is MeasureItem ) || pvalue.ContainsUniqueId( d.Key ) );
			foreach( var pair in resolved.Where( t => !pvalue.ContainsUniqueId( t.Value.UniqueID ) ) )
				pvalue.Append( new IAssignable[] { QueryToolset.SetHighLevel( PreProcess( q, pair.Key, pair.Value ) ) } );

			PostProcessMeasures( query, q, measures );
			return query;
		}

		protected internal override bool IsResultFullyBuilt( IIntelliQuery q )
		{
			// An error counts as fully built, so no further queries are built.
			if( IsError )
				return true;

			return q.Session != null;
		}

		protected override IResult BuildResultCore( IIntelliQuery q )
		{
			return new EmptyResult( Host );
		}

		protected override bool SetResultCore( IIntelliQuery iquery, QueryResult currentResult )
		{
			return true;
		}

		#endregion;
	}
}
