/*
 * Builds one measure query for the widget, reads its result through measure formatting, and
 * finishes in a single round. BuildNextQueryCore starts a fresh Session on the query, scopes the
 * query by the background panel's sets and puts the measures in its rows. SetResultCore reads the
 * returned measure values into a MeasureResult and marks the session completed, which makes
 * IsResultFullyBuilt report done. BuildResultCore then returns that stored result, so it has to
 * run while q.Session still holds the session, before the next BuildNextQuery call clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanveRel.InformationSourceManager.Abacus;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.UalClient;
using LanveRel.IntelliAppServices.Data.Panels;
using Prism.Runtime.Base.Tools;
using LanveRel.IntelliAppServices.Data.Results;
using LanveRel.IntelliAppServices.Query;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.IntelliAppServices.Data.QueryOperations;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using LanveRel.InformationSourceManager.Expressions.DataContext;
using LanveRel.InformationSourceManager.DataFormatting;
using LanveRel.InformationSourceManager.Tools;
using Prism.Runtime.Base;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace LanveRel.IntelliAppServices.Data.Builders
{
    [QueryOperation(typeof(ResolveDataMarksOp),
                    OperationType.QueryElementPreProcess,
                    0)]
    public class MeasureQueryBuilder : QueryBuilder
    {
        /// <summary>
        /// Per-query state kept on IIntelliQuery.Session: the result built by SetResultCore and the
        /// flag read by IsResultFullyBuilt. Its constructor is internal, so code outside this
        /// assembly cannot create one.
        /// </summary>
        public class Session : QuerySession
        {
            internal MeasureResult Result { get; set; }
            internal Boolean Completed { get; set; }

            internal Session() { }
        }

        private Boolean _queryResultHandled = false;

        private AssignableDictionary _resultMembers;

        public MeasureQueryBuilder(WidgetData host)
            : base(host)
        {
        }

        protected internal override Boolean IsResultFullyBuilt(IIntelliQuery q)
        {
            if (IsError == true)
            {
                // Any error came - done
                return true;
            }

            // Query session is not initialized - not done
            if (q.Session == null) return false;

            var session = q.Session as MeasureQueryBuilder.Session;
            // A fresh session starts with Completed false, so the base BuildNextQuery goes on to
            // build a query. SetResultCore sets the flag to true even when reading the result
            // fails.
            return session.Completed;
        }

        // Panels configuration check
        protected override Boolean IsValidPanelsConfig
        {
            get
            {
                // The base BuildQuery throws InvalidPanelsException when this panel key is
                // missing, or when the panel is empty as checked below.
                return Host.Panels.ContainsKey("MEASURES");
            }
        }

        // Panels state check
        protected override Boolean IsValidPanelsState
        {
            get
            {
                return Host.Panels["MEASURES"].IsEmpty == false;
            }
        }

        // Result Validation
        protected override Boolean IsValidResult(QueryResult result)
        {
            return result.ResultObj as QueryError != null
                    || result.ResultObj as UalDataReader != null;
        }

        // ---------------------- ++ ----------------------

        protected override IQuery BuildNextQueryCore(IIntelliQuery q)
        {
            // Replacing the session on every build resets Completed to false and drops any earlier
            // result.
            q.Session = new Session();

            var query = new Prism.Libraries.QuestionComposition.Data.Query(Host.Datasource.DataSource);
            query.QueryReaderType = QueryReaderType.AnchoredDataReader;

            var mSlicer = null as MemberSlicer;
            var bgPanel = Host.Panels.Get<BgPanel>();

            // Measure Background Sets

            if (bgPanel != null)
            {
                var set_slicer = null as ISlicer;
                // Each background set item is pre-processed and added to the query scope. An item
                // flagged IsMeasures also becomes the measure slicer, and the last such item wins.
                // The slicer stays null when that item's slicer is not a MemberSlicer.
                foreach (var sit in bgPanel.Items.OfType<SetItem>())
                {
                    set_slicer = PreProcess(q, sit, sit.Set.Slicer) as ISlicer;
                    query.Scope.Add(set_slicer);
                    if (sit.IsMeasures == true)
                    {
                        mSlicer = set_slicer as MemberSlicer;
                    }
                }
            }

            // Measures main composition

            var measuresPanel = Host.Panels.Get<MeasuresPanel>();
            // When the background panel has no measure set, the slicer is built from the
            // assignables of the measures panel items.
            if (mSlicer == null)
            {
                mSlicer = MemberSlicer.CreateFromMemberEnumerator
                (
                    measuresPanel.Select(mitem => mitem.Assignable)
                );
            }

            // The first parameter's value is the member list that the rest of the method edits in
            // place. An empty list gets the default member of the first measure dimension, so it
            // is not sent empty.
            var pvalue = mSlicer.Parameters[0].Value;


            if (pvalue.Count == 0)
            {
                pvalue.Append(Host.Datasource.DataSource.MeasureDimensions[0].DefaultMember);
            }

            // item is declared outside the loop and is not reset for each member. A member that is
            // not high-level is looked up among the panel items by unique ID, and a new
            // DataPanelItem is made only while item is null. The pre-processed result replaces the
            // member in the list.
            DataPanelItem item = null;
            for (int i = 0; i < pvalue.Count; i++)
            {
                if (QueryToolset.IsHighLevel(pvalue[i]) == false)
                {
                    item = measuresPanel.FirstOrDefault(m => m.Key == pvalue[i].UniqueID);
                }
                if (item == null)
                {
                    item = new DataPanelItem(measuresPanel, pvalue[i]);
                }
                pvalue[i] = PreProcess(q, item, pvalue[i]);
            }

            var measures = FormattingTools.ResolveUalMeasures(Host);

            // Measures that formatting resolves for the widget but that are missing from the list
            // are appended and marked high-level. SetResultCore then keeps their values for format
            // evaluation without turning them into result items.
            foreach (var tuple in measures.Where(tuple => !pvalue.ContainsUniqueId(tuple.Value.UniqueID)))
            {
                pvalue.Append(QueryToolset.SetHighLevel(PreProcess(q, tuple.Key, tuple.Value)));
            }

            query.Rows.Add(new QuerySection(mSlicer));

            return query;
        }

        // Set Query Result
        protected override Boolean SetResultCore(IIntelliQuery iquery, QueryResult currentResult)
        {
            var session = iquery.Session as Session;
            var result = new MeasureResult(Host);

            try
            {
                // A QueryError never reaches this point, because the base SetResult handles it
                // before calling this method.
                var reader = currentResult.ResultObj as IUalDataReader;
                var resultDict = new Dictionary<String, Double?>();
                var measuresList = new List<Tuple<MeasureItem, Double?>>();

                Double? value;
                IMember member;

                // Each member/value pair goes into resultDict under its unique ID, and only
                // members that are not high-level also become result items. For example, reading
                // M1 = 5 and a high-level H1 = 2 gives both entries in resultDict but a single
                // result item, for M1.
                while (reader.ReadMeasure(out member, out value))
                {
                    if (QueryToolset.IsHighLevel(member) == false)
                    {
                        MeasureItem mitem =
                            (MeasureItem)Host.Host.GetDataItem(member.UniqueID);

                        measuresList.Add(new Tuple<MeasureItem, Double?>(mitem, value));
                    }

                    resultDict[member.UniqueID] = value;
                }

                var measureDimension = Host.Datasource.DataSource.MeasureDimensions[0];
                // One callback is created on first need and shared by every formatted measure. It
                // maps a referenced name to a unique ID in the first measure dimension and returns
                // the value from resultDict. It returns null when the reference is not numeric, is
                // not found, or has no value.
                Func<UalRefBase, Object> callback = null;

                foreach (var tuple in measuresList)
                {
                    DataBoundStyle style = null;

                    // If formats are present, creating the measure item's own style
                    if (tuple.Item1.HasFormats == true)
                    {
                        // The formatter is disposed as soon as the style exists. Measures without
                        // formats get a null style.
                        using (DataFormatter formatter = DataFormatter.Generate(tuple.Item1.Formats))
                        {
                            if (callback == null)
                            {
                                callback = delegate(UalRefBase ualRef)
                                {
                                    Double? val;
                                    if
                                    (
                                        ualRef.DataType.IsNumeric()
                                        &&
                                        resultDict.TryGetValue
                                        (
                                            CMTools.GetUniqueId(ualRef.Name, measureDimension),
                                            out val
                                        ) == true
                                        &&
                                        val.HasValue
                                    )
                                    {
                                        return val.Value;
                                    }

                                    return null;
                                };
                            }

                            style = formatter.CreateStyle
                            (
                                new FormatEvaluationArgs(callback),
                                null
                            );
                        }
                    }

                    result.AddResultItem(tuple.Item1, tuple.Item2, style);
                }
            }
            finally
            {
                // This is set in finally, so the session is marked completed with whatever items
                // were added, even if reading or formatting throws. The exception still reaches
                // the base SetResult, which turns it into an error result.
                session.Result = result;
                session.Completed = true;
            }

            return true;
        }

        protected override IResult BuildResultCore(IIntelliQuery q)
        {
            var session = q.Session as Session;

            return session.Result;
        }
    }
}
