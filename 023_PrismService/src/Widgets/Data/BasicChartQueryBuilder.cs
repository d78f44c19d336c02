/*
 * Query builder for a basic chart. It maps the widget's panels by id onto ChartQueryBuilder's
 * roles: x, color, measures and filters, with no Y panel. The attributes number three query
 * operations: local aggregation (0) and data-mark resolution (1) at query time, then local
 * aggregation of the relative result (2).
 */
using System.Linq;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.IntelliAppServices.Data.QueryOperations;
using LanveRel.IntelliAppServices.Data.Results;
using LanveRel.IntelliAppServices.Resources;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Tools;

namespace Prism.Service.Widgets.Data
{
    [QueryOperation(typeof(DataTableLocalAggregationQueryOp), OperationType.Query, 0)]
    [QueryOperation(typeof(ResolveDataMarksOp), OperationType.Query, 1)]
    [QueryOperation(typeof(DataTableLocalAggregationResultOp), OperationType.RelativeResult, 2)]
    public class BasicChartQueryBuilder : ChartQueryBuilder
    {
        public BasicChartQueryBuilder(WidgetData host)
            : base(host)
        {
        }

        protected override QueryMetadata BuildQueryMetadataCore()
        {
            // Query metadata comes from GenericQueryMetadata over the whole host, not from
            // ChartQueryMetadata.
            return new GenericQueryMetadata(Host);
        }

        protected override DataPanel GetXPanel()
        {
            return Host.Panels["x"];
        }

        protected override DataPanel GetYPanel()
        {
            // Returning null tells the base builder there is no Y panel.
            return null;
        }

        protected override DataPanel GetColorPanel()
        {
            return Host.Panels["color"];
        }

        protected override DataPanelItem[] GetMeasures()
        {
            // The measures are copied into a new array on each call.
            return Host.Panels["measures"].Items.ToArray();
        }

        protected override DataPanel GetFiltersPanel()
        {
            return Host.Panels["filters"];
        }
    }
}
