/*
 * Query builder for a range chart. It maps the x and filters panels by id and merges the measures,
 * min and max panels into a single measure list. It returns no Y or color panel, and its three
 * query operations match those of the other chart builders.
 */
using System.Linq;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.IntelliAppServices.Data.QueryOperations;
using LanveRel.IntelliAppServices.Data.Results;
using LanveRel.IntelliAppServices.Resources;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Service.Widgets.Data
{
    /// <summary>
    /// The attributes are listed out of order, but their third arguments give the same 0, 1, 2
    /// numbering as the other chart builders.
    /// </summary>
    [QueryOperation(typeof(DataTableLocalAggregationQueryOp), OperationType.Query, 0)]
    [QueryOperation(typeof(DataTableLocalAggregationResultOp), OperationType.RelativeResult, 2)]
    [QueryOperation(typeof(ResolveDataMarksOp), OperationType.Query, 1)]
    public class RangeChartQueryBuilder : ChartQueryBuilder
    {
        public RangeChartQueryBuilder(WidgetData host)
            : base(host)
        {
        }

        protected override QueryMetadata BuildQueryMetadataCore()
        {
            return new GenericQueryMetadata(Host);
        }

        protected override DataPanel GetXPanel()
        {
            return Host.Panels["x"];
        }

        protected override DataPanel GetYPanel()
        {
            return null;
        }

        protected override DataPanel GetColorPanel()
        {
            return null;
        }

        protected override DataPanelItem[] GetMeasures()
        {
            // Union drops items that are equal by default equality and keeps first-seen order:
            // measures, then min, then max. For example, measures [a, b], min [c] and max [b] give
            // [a, b, c].
            return Host.Panels["measures"].Items.Union(Host.Panels["min"].Items).Union(Host.Panels["max"].Items).ToArray();
        }

        protected override DataPanel GetFiltersPanel()
        {
            return Host.Panels["filters"];
        }
    }
}
