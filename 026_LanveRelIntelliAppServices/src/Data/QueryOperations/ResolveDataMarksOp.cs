/*
 * A query-element operation that resolves a panel item's data marks onto its member expression or
 * slicer and then returns that same assignable.
 */
using System;
using System.Linq;
using Prism.Libraries.QuestionComposition.Data;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.IntelliAppServices.Data.Results;
using LanveRel.IntelliAppServices.Query;
using LanveRel.IntelliAppServices.Data.DataMarks;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace LanveRel.IntelliAppServices.Data.QueryOperations
{
    public class ResolveDataMarksOp : QueryOperation
    {
        /// <summary>
        /// QueryProcessor creates operations through a parameterless constructor, so this
        /// constructor is required.
        /// </summary>
        public ResolveDataMarksOp()
        {

        }

        public override bool CanExecute(WidgetData data, IIntelliQuery query, Object args)
        {
            var tuple = args as Tuple<DataPanelItem, IAssignable>;
            return tuple != null && (tuple.Item2 is IMemberExpression || tuple.Item2 is ISlicer);
        }

        public override Object Execute(WidgetData data, IIntelliQuery query, Object args)
        {
            var tuple = args as Tuple<DataPanelItem, IAssignable>;
            // have to resolve datamarks
            if (data.DataMarks.TryGetDataMarks(tuple.Item1).Count() > 0)
            {
                // Reached only when the panel item has at least one data mark.
                data.DataMarks.ResolveDataMarks(tuple.Item1, tuple.Item2);
            }
            // The same assignable object is returned either way, so the next operation receives
            // it.
            return tuple.Item2;
        }
    }
}
