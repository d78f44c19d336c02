/*
 * Query builder for a pie chart that runs the same three query operations as the basic chart
 * builder. It maps panels by id: the "color" panel as X, the "size" panel's items as measures, and
 * "filters". It returns no Y or color panel.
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
    [QueryOperation(typeof(DataTableLocalAggregationQueryOp), OperationType.Query, 0)]
    [QueryOperation(typeof(ResolveDataMarksOp), OperationType.Query, 1)]
    [QueryOperation(typeof(DataTableLocalAggregationResultOp), OperationType.RelativeResult, 2)]
    public class PieChartQueryBuilder : ChartQueryBuilder
    {
        public PieChartQueryBuilder(WidgetData host)
            : base(host)
        {
        }

        protected override QueryMetadata BuildQueryMetadataCore() => new GenericQueryMetadata(Host);

        /// <summary>
        /// The panel with id "color" plays the X role here, which is why GetColorPanel returns
        /// null.
        /// </summary>
        protected override DataPanel GetXPanel() => Host.Panels["color"];

        protected override DataPanel GetYPanel() => null;

        protected override DataPanel GetColorPanel() => null;

        /// <summary>
        /// Measures come only from the "size" panel, copied into a new array on each call.
        /// </summary>
        protected override DataPanelItem[] GetMeasures() => Host.Panels["size"].Items.ToArray();

        protected override DataPanel GetFiltersPanel() => Host.Panels["filters"];
    }
}
