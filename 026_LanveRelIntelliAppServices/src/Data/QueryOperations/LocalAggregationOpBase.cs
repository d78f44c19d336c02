/*
 * Replaces a Min, Max, Sum or Avg calculated member over a plain measure with an aggregation
 * computed locally on the returned rows. LocalAggregationQueryOp runs while the query is built: it
 * swaps the member for a constant placeholder and stores a sessionData entry in the query session.
 * LocalAggregationResultOp runs on the PivotDataReader result: it aggregates the source measure
 * column over all rows and writes that single value into the placeholder's column in every row.
 * The two steps share state only through the session's property bag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using LanveRel.IntelliAppServices.Query;
using LanveRel.InformationSourceManager.Tools;
using Prism.Libraries.QuestionComposition.Databases;
using System.Data;

namespace LanveRel.IntelliAppServices.Data.QueryOperations
{
    public abstract class LocalAggregationOpBase : QueryOperation
    {
        /// <summary>
        /// Holds one entry per replaced member: the incoming member, its placeholder, the measure
        /// to aggregate, the aggregation kind, and the computed value, which stays 0.0 until an
        /// aggregation yields one.
        /// </summary>
        public class sessionData
        {
            public Double AggregationResult;
            public IAssignable AggregatedMeasure;
            public CalculatedMember InputMember;
            public CalculatedMember OutputMember;
            public AggregationTypes AggregationType;
        }

        /// <summary>
        /// Returns the query measure that a Min/Max/Sum/Avg member aggregates, or null. A
        /// MeasuredValue root whose members parameter is unassigned is first unwrapped to its inner
        /// calculated member. aggType is taken from AggregationTypeEx whenever the root is one of
        /// the four functions, even if null is then returned; otherwise it stays None.
        /// </summary>
        protected IAssignable TryGetAggregatedMeasure(CalculatedMember cmember, AssignableDictionary measures,
                                                      out AggregationTypes aggType)
        {
            aggType = AggregationTypes.None;
            if (cmember != null)
            {
                if (cmember.Formula.NumericExpressionRootObject is MeasuredValue) //100%
                {
                    var measured = cmember.Formula.NumericExpressionRootObject as MeasuredValue;
                    var inner = measured.Parameters["Measured Value Measure"].Value.FirstOrDefault() as
                                CalculatedMember;
                    if (inner != null)
                    {
                        if (!measured.Parameters["Measured Value Members"].IsAssigned)
                            cmember = inner;
                    }
                }

                if (cmember.Formula.NumericExpressionRootObject is MinFunction ||
                    cmember.Formula.NumericExpressionRootObject is MaxFunction ||
                    cmember.Formula.NumericExpressionRootObject is SumFunction ||
                    cmember.Formula.NumericExpressionRootObject is AvgFunction)
                {
                    // Min(Measures.BilledCases, CrossJoin(...));
                    var func = cmember.Formula.NumericExpressionRootObject as NumericFunctionBase; 
                    // check that <Function Context> is null
                    var inner = func.Parameters["Of"].Value.FirstOrDefault() as CalculatedMember;
                    var fcont = func.Parameters["Function Context"].Value.FirstOrDefault();
                    aggType = cmember.AggregationTypeEx;
                    // Only an aggregate with no function context qualifies, and its inner member
                    // must already be among the query measures. For example, Sum of a listed
                    // measure returns that measure, while the same Sum with a context returns
                    // null.
                    if (inner != null && fcont == null)
                    {
                        if (measures.Contains(inner.UniqueID))
                            return measures[inner.UniqueID];
                    }
                }
            }
            return null;
        } 

        protected virtual LocalAggregationOpBase.sessionData[] GetAggData(IIntelliQuery q)
        {
            // Each Execute stores its entry under a fresh GUID key, so every replaced member
            // contributes its own entry here.
            return q.Session.Properties.AllValues().OfType<LocalAggregationOpBase.sessionData>().ToArray();
        }
    }

    public class LocalAggregationQueryOp : LocalAggregationOpBase
    {
        public override bool CanExecute(WidgetData data, IIntelliQuery query, Object args)
        {
            // Paged queries are never rewritten.
            if (data.QueryBuilder.IsPagedQuery)
                return false;
            var tuple = args as Tuple<DataPanelItem, IAssignable>;
            if (tuple == null)
                return false;
            AggregationTypes aggType;
            return TryGetAggregatedMeasure(tuple.Item2 as CalculatedMember, query.Metadata.Measures, out aggType) != null;
        }

        public override Object Execute(WidgetData data, IIntelliQuery query, Object args)
        {
            var tuple = args as Tuple<DataPanelItem, IAssignable>;
            var expr1 = tuple.Item2 as CalculatedMember;
            // The placeholder is a constant 0.0 that takes the input's caption, unique name and
            // tag, so it stands in for the input; LocalAggregationResultOp later fills in its
            // value.
            var expr2 = CMTools.CreateDoubleFunction(data.Datasource.DataSource, 0.0);
            expr2.Caption = expr1.Caption;
            expr2.UniqueName = expr1.UniqueName;
            expr2.Tag = expr1.Tag;

            AggregationTypes aggType;
            var sdata = new sessionData { InputMember = expr1, OutputMember = expr2 };
            sdata.AggregatedMeasure = TryGetAggregatedMeasure(expr1, query.Metadata.Measures, out aggType);
            sdata.AggregationType = aggType;
            query.Session.Properties.SetValue(Guid.NewGuid().ToString(), sdata);
            return expr2;
        }
    }

    public class LocalAggregationResultOp : LocalAggregationOpBase 
    {
        /// <summary>
        /// Sum of no values gives 0, while Avg, Min and Max of no values give null, which leaves
        /// AggregationResult unchanged. An aggregation type outside these four also leaves it
        /// unchanged. For example, values 2 and 4 give Sum 6, Avg 3, Min 2 and Max 4.
        /// </summary>
        protected virtual void ApplyAggregation(IEnumerable<Double?> values, LocalAggregationOpBase.sessionData data)
        {
            Double? av = null;
            switch (data.AggregationType)
            {
                case AggregationTypes.Sum: av = values.Sum(); break;
                case AggregationTypes.Avg: av = values.Average(); break; 
                case AggregationTypes.Min: av = values.Min(); break;
                case AggregationTypes.Max: av = values.Max(); break;
            }

            if (av == null)
                return;

            data.AggregationResult = av.Value;
        }

        private void ApplyOnResult(PivotDataReader qresult, LocalAggregationOpBase.sessionData[] data)
        {
            // Rows are copied into plain object arrays, edited there, and written back to the
            // table afterwards.
            var rawTable = new List<object[]>(qresult.DataTable.Rows.Count);
            for (int i = 0; i < qresult.DataTable.Rows.Count; i++)
            {
                var objs = new object[qresult.DataTable.Columns.Count];
                qresult.DataTable.Rows[i].ItemArray.CopyTo(objs, 0);
                rawTable.Add(objs);
            }

            foreach (var d in data)
            {
                System.Data.DataColumn col = qresult.DataTable.Columns[d.AggregatedMeasure.UniqueID]; 
                System.Data.DataColumn copyto = qresult.DataTable.Columns[d.InputMember.UniqueID];
                // An entry whose measure column or placeholder column is missing from the table is
                // skipped.
                if (col == null || copyto == null)
                    continue;

                Int32 sourceColumnIndex = qresult.DataTable.Columns.IndexOf(col);
                // Null and DBNull cells are dropped and the rest are converted to double; with no
                // rows at all, no aggregation runs.
                var values = from a in rawTable.Select(r => new { row = r, value = r[sourceColumnIndex] }) 
                             where a.value != null && a.value != DBNull.Value
                             select new { v = (double?)Convert.ToDouble(a.value) };
                
                if (rawTable.Count > 0) 
                    ApplyAggregation(values.Select(o => o.v), d);
                
                Int32 copytoColumnIndex = qresult.DataTable.Columns.IndexOf(copyto);
                // The same value goes into every row. Because the arrays are shared, a later entry
                // that reads this column sees the value just written.
                foreach (var objs in rawTable)
                {
                    objs[copytoColumnIndex] = d.AggregationResult; //copy value
                }
            } 
            
            // Array i is written back to row i; this works because no row was added or removed
            // since the copy.
            qresult.DataTable.BeginLoadData();
            {
                //copy raw cells data directly to underlying pivot
                for (int i = 0; i < rawTable.Count; i++)
                {
                    qresult.DataTable.Rows[i].ItemArray = rawTable[i];
                }
                qresult.DataTable.EndLoadData();
            } 
        }

        public override bool CanExecute(WidgetData data, IIntelliQuery query, Object args)
        {
            // Runs only when the session holds at least one entry and the argument is a
            // PivotDataReader.
            return GetAggData(query).Length > 0 && args is PivotDataReader;
        }

        public override Object Execute(WidgetData data, IIntelliQuery query, Object args)
        {
            ApplyOnResult((PivotDataReader)args, GetAggData(query));
            return null;
        }
    }
}
