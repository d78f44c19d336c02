/*
 * A query builder for a widget's calendar panel that adds the data-mark resolution step as its
 * only query operation. Otherwise it does no query work: every result counts as valid and fully
 * built, the built result is always an EmptyResult, and no follow-up query is produced.
 */
using LanveRel.IntelliAppServices.Query;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.UalClient;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Results;
using LanveRel.IntelliAppServices.Data.QueryOperations;

namespace LanveRel.IntelliAppServices.Data.Builders
{
    /// <summary>
    /// Registers ResolveDataMarksOp to run at order 0 among the pre-processing steps for query
    /// elements.
    /// </summary>
    [QueryOperation(typeof(ResolveDataMarksOp), OperationType.QueryElementPreProcess, 0)]
    public class CalendarQueryBuilder : QueryBuilder
    {
        public CalendarQueryBuilder(WidgetData host) : base(host) { }

        protected override bool IsValidResult(QueryResult result)
        {
            return true;
        }

        protected override bool IsValidPanelsConfig
        {
            get { return Host.Panels.ContainsKey("CALENDAR"); }
        }

        protected override bool IsValidPanelsState
        {
            // Requires the CALENDAR panel to hold at least one entry; it relies on the panel being
            // present, which IsValidPanelsConfig checks.
            get { return Host.Panels.Get<CalendarPanel>("CALENDAR").Count > 0; }
        }

        protected override IResult BuildResultCore(IIntelliQuery q)
        {
            return new EmptyResult(Host);
        }

        protected override bool SetResultCore(IIntelliQuery iquery, QueryResult currentResult)
        {
            return true;
        }

        protected internal override bool IsResultFullyBuilt(IIntelliQuery q)
        {
            return true;
        }

        protected override IQuery BuildNextQueryCore(IIntelliQuery q)
        {
            return null;
        }

        #region nested
        public class Session : QuerySession { }
        #endregion
    }
}
