using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.IntelliAppServices.Data.QueryOperations;
using LanveRel.IntelliAppServices.Data.Results;
using LanveRel.IntelliAppServices.Query;
using LanveRel.InformationSourceManager.DataFormatting;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.InformationSourceManager.Expressions.DataContext;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Base.Tools;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using LanveRel.IntelliAppServices.Resources;

namespace LanveRel.IntelliAppServices.Data.Builders
{
    [QueryOperationAttribute(typeof(ApplyAggregationContextOp), OperationType.QueryElementPreProcess, 0)]
    [QueryOperationAttribute(typeof(ResolveDataMarksOp), OperationType.QueryElementPreProcess, 1)]
    public class ListBuilder
        : QueryBuilder
    {
        #region Instance Classes

        public class Session
            : QuerySession
        {
            internal List<IQuery> Queries;
            internal List<SetItem> Pending;
            internal int Currset;
            internal int Currquery;
            internal DataFormatter Formatter;

            internal Dictionary<IQuery, Action<IIntelliQuery, Session, UalDataReader>> ResultHandlers;
            internal ArrayResult Result;


            public override void Dispose()
            {
                base.Dispose();
                if (Formatter != null)
                    Formatter.Dispose();
            }
        }

        internal bool _isShowingSets = true;

        #endregion

        #region Object Model

        public ListBuilder(WidgetData host)
            : base(host)
        {
            ShowMemberContributionToSet = true;
        }

        public bool HasMetadataMeasures
        {
            get
            {
                var panel = Host.Panels.Get<MeasuresPanel>(PanelNames.MEASURES);
                return panel != null && !panel.IsEmpty;
            }
        }

        public bool ShowMemberContributionToSet { get; set; }

        public bool IsShowingSets
        {
            get { return _isShowingSets; }
            set
            {
                if (UpdateOnChangeAndRaise(ref _isShowingSets, value, u => this.IsShowingSets))
                {
                    var result = Host.QueryResult as ArrayResult;

                    if (result != null)
                    {
                        if (value)
                        {
                            var rows = Host.Panels.Get<ListPanel>(PanelNames.ROWS);

                            if (!HasMetadataMeasures && rows.Count == 1)
                            {
                                result.InsertResultItem(0, rows[0].Assignable.DeepClone(), ownerItem: (SetItem)rows[0]);
                                Host.SimulateQuery();
                            }
                            else
                                Host.Refresh(false, true);
                        }
                        else
                        {
                            result.RemoveResultItems(a => a.IsSetItem);
                            Host.SimulateQuery();
                        }
                    }
                }
            }
        }

        #endregion

        #region Query Building

        IQuery CreateSetQuery(IIntelliQuery iquery, Session session, SetItem set, MemberSlicer measures, BgPanel bgpanel)
        {
            var result = new Prism.Libraries.QuestionComposition.Data.Query(set.Set.DataSource);

            if (bgpanel != null)
                bgpanel.Items.OfType<SetItem>().Where(item => item.Dimensionality != set.Dimensionality)
                    .Select(item => PreProcess(iquery, item, item.Set.Slicer)).Cast<ISlicer>().ForEach(
                        s => result.Scope.Add(s));

            result.Scope.Add((ISlicer)PreProcess(iquery, set, set.Set.Slicer));
            if (measures != null)
                result.Columns.Add(new QuerySection(measures.DeepClone(true)));


            return result;
        }

        IQuery CreateSetMembersQuery(IIntelliQuery iquery, Session session, SetItem set, MemberSlicer measures, BgPanel bgpanel)
        {
            var result = new Prism.Libraries.QuestionComposition.Data.Query(set.Set.DataSource);

            if (bgpanel != null)
                bgpanel.Items.OfType<SetItem>()
                    .Select(item => PreProcess(iquery, item, item.Set.Slicer)).Cast<ISlicer>().ForEach(
                        s => result.Scope.Add(s));

            result.Rows.Add(new QuerySection((ISlicer)PreProcess(iquery, set, set.Set.Slicer)));

            //for the measures
            if (measures != null)
                result.Columns.Add(new QuerySection(measures.DeepClone(true)));

            return result;

        }

        protected virtual void SimulateMeasuresQuery(SetItem measures)
        {
            var result = new ArrayResult(Host, PanelNames.ROWS, Enumerable.Empty<ArrayItem>());

            foreach (var mbr in measures.Set.Members.Parameters["Members Of The Same Dimension"].Value.OfType<IMemberExpression>())
                result.AddResultItem(mbr, ownerItem: measures);

            Host.SimulateQuery(result);
        }

        void IterateSetResult(IIntelliQuery query, Session session, UalDataReader reader)
        {
            if (!IsShowingSets)
                return;

            if (session.Pending[session.Currset].Set.IsSingleMember)
                return;

            var set = session.Pending[session.Currset];

            double? setValue = null;

            _currMemberValues = new Dictionary<string, double?>();

            var formatter =
                new FormatEvaluationArgs(
                    ualref =>
                    {
                        double? result = null;

                        if (ualref != null &&
                            _currMemberValues != null &&
                            ualref.DataType.IsNumeric() &&
                            _currMemberValues.TryGetValue(
                                (ualref.Name).GetUniqueId(
                                    Host.Datasource.DataSource.MeasureDimensions[0]), out result))
                            return result.Value;

                        return null;
                    });

            Read(reader,
                 (mems, measure, value) =>
                 {
                     setValue = value;
                     _currMemberValues[measure.UniqueID] = value;
                 },
                 (mems, measure, value) => { _currMemberValues[measure.UniqueID] = value; },
                 (mems, measure) => { });

            session.Result.AddResultItem(set.Set.DeepClone(), setValue, session.Formatter.CreateStyle(formatter), set);

            _currMemberValues = null;
        }

        void IterateSetMembersResult(IIntelliQuery query, Session session, UalDataReader reader)
        {
            var sitem = session.Pending[session.Currset];
            ArrayItem currentItem = null;

            if (!session.Result.IsEmpty)
                currentItem = session.Result[(session.Result.Count - 1)];

            if (IsShowingSets)
                if (currentItem == null || !currentItem.IsSetItem || ((Set)currentItem.ResultObject).UniqueID != sitem.Set.UniqueID)
                    //if showing sets then add the set itself
                    if (!session.Pending[session.Currset].Set.IsSingleMember)
                        session.Result.AddResultItem(
                            sitem.Set.DeepClone(),
                            ownerItem: sitem);

            string displayMeasure = null;

            _currMemberValues = new Dictionary<string, double?>();

            var dbfhandler = new FormatEvaluationArgs(ResolveDataboundFormattingValue);

            Read(reader,
                (mems, measure, value) =>
                {
                    displayMeasure = measure.UniqueID;
                    _currMemberValues[measure.UniqueID] = value;
                },
                (mems, measure, value) => { _currMemberValues[measure.UniqueID] = value; },
                (mems, measure) =>
                {
                    double? v = null;

                    if (displayMeasure != null)
                        _currMemberValues.TryGetValue(displayMeasure, out v);

                    session.Result.AddResultItem(
                        mems.First(),
                        v,
                        session.Formatter.CreateStyle(dbfhandler),
                        sitem);

                    _currMemberValues = new Dictionary<string, double?>();
                });

            _currMemberValues = null;
        }

        #endregion


        protected internal override IQuery BeginQueryProcess(IIntelliQuery q)
        {
            var rows = Host.Panels.Get<ListPanel>();
            Session session;

            if (rows.Count == 1 && rows.HasMeasures)
            {
                SimulateMeasuresQuery((SetItem) rows.Items.First());
                return null;
            }

            session = new Session
                          {
                              Result = new ArrayResult(Host, PanelNames.ROWS),
                              Queries = new List<IQuery>(),
                              Pending = new List<SetItem>(),
                              ResultHandlers =
                                  new Dictionary<IQuery, Action<IIntelliQuery, Session, UalDataReader>>(),
                              Formatter = DataFormatter.Generate(Host.ExtractNonBackgroundFormats())
                          };
            q.Session = session;

            var bgpanel = Host.Panels.Get<BgPanel>(PanelNames.BG);

            var mspanel = Host.Panels.Get<MeasuresPanel>(PanelNames.MEASURES);
            var measuresSlicer =
                new MemberSlicer(Host.Datasource.DataSource.MeasureDimensions[0]);

            var memSlicerParameter = measuresSlicer.Parameters["Members Of The Same Dimension"];

            if (mspanel != null)
            {
                memSlicerParameter.Assign(
                    from m in mspanel.OfType<MeasureItem>()
                    select PreProcess(q, m, m.Measure,
                                      new[]
                                          {
                                              new ResolveDataMarksOp(),

                                          }));
            }

            var nonBgMeasuresSlicer = (MemberSlicer) measuresSlicer.DeepClone(true);
            var extendedMeasuresParam =
                nonBgMeasuresSlicer.Parameters[
                    "Members Of The Same Dimension"];

            //get measures from Extended Measures Panel
            foreach (var tuple in FormattingTools.ResolveUalMeasures(Host).Where(
                tuple => !extendedMeasuresParam.Value.ContainsUniqueId(tuple.Value.UniqueID)))
            {
                var processedMeasure = QueryToolset.SetHighLevel(PreProcess(q, tuple.Key, tuple.Value));

                if (processedMeasure is CalculatedMember)
                    ((CalculatedMember) processedMeasure).ValueIfNull = 0;

                extendedMeasuresParam.Value.Append(processedMeasure);
            }

            if (!memSlicerParameter.IsAssigned)
                measuresSlicer = null;

            if (!extendedMeasuresParam.IsAssigned)
                nonBgMeasuresSlicer = null;

            //we need a measure slicer to get the counts of contributions.           
            if (nonBgMeasuresSlicer != null)
                if (extendedMeasuresParam.Value.OfType<CalculatedMember>().FirstOrDefault() == null)
                {
                    var count = nonBgMeasuresSlicer.DataSource.CreateDoubleFunction(0.0);

                    if (!extendedMeasuresParam.Value.ContainsUniqueId(count.UniqueID))
                    {
                        //make cardinal count measure
                        extendedMeasuresParam.Value.Append(
                            QueryToolset.SetHighLevel(count));
                    }
                }


            foreach (var item in rows.OfType<SetItem>())
            {
                if (item.IsMeasures) //if it's measures don't make another query for it!
                    continue;

                if (measuresSlicer != null)
                {
                    if (IsShowingSets || ShowMemberContributionToSet)
                    {
                        var setQuery = CreateSetQuery(q, session, item, measuresSlicer, bgpanel);

                        session.Queries.Add(setQuery);
                        session.ResultHandlers.Add(setQuery, IterateSetResult);
                    }
                }

                var setMembersQuery = CreateSetMembersQuery(q, session, item, nonBgMeasuresSlicer, bgpanel);

                session.Queries.Add(setMembersQuery);
                session.ResultHandlers.Add(setMembersQuery, IterateSetMembersResult);
                session.Pending.Add(item);
            }

            return base.BeginQueryProcess(q);
        }

        protected override bool IsValidResult(QueryResult result)
        {
            return result != null && (result.ResultObj as UalDataReader) != null;
        }

        protected internal override bool IsResultFullyBuilt(IIntelliQuery q)
        {
            if (IsError)
                return true;

            var query = (Session) q.Session;

            return query.Currquery == query.Queries.Count;
        }

        protected override IQuery BuildNextQueryCore(IIntelliQuery q)
        {
            return ((Session) q.Session).Queries[((Session) q.Session).Currquery];
        }

        protected override IResult BuildResultCore(IIntelliQuery q)
        {
            var session = (Session) q.Session;

            return session.Result;
        }

        protected override bool IsValidPanelsConfig
        {
            get { return Host.Panels.ContainsKey(PanelNames.ROWS); }
        }

        protected override bool IsValidPanelsState
        {
            get
            {
                var rows = Host.Panels.Get<ListPanel>(PanelNames.ROWS);

                if (rows.Count <= 0)
                    return false;

                return true;
            }
        }

        protected override bool SetResultCore(IIntelliQuery iquery, QueryResult currentResult)
        {
            var qsession = (Session) iquery.Session;
            var handler = qsession.ResultHandlers[currentResult.Query];

            handler(iquery, qsession, (UalDataReader) currentResult.ResultObj);

            if (handler == IterateSetMembersResult)
                qsession.Currset++;

            qsession.Currquery++;
            return (qsession.Currquery == qsession.Queries.Count);
        }

        public static void Read(IUalDataReader reader,
                                Action<IEnumerable<IMember>, IMember, double?> resultHandler,
                                Action<IEnumerable<IMember>, IMember, double?> highlevelResultHandler,
                                Action<IEnumerable<IMember>, IMember> progressedHandler)
        {
            double? value = null;
            IMember measure = null;
            List<IMember> last = null;


            while (reader.Read())
            {
                var prevState = last;
                var prevMeasure = measure;

                if (reader.ForegroundMembers == null || reader.ForegroundMembers.Length == 0)
                    continue;

                bool isHighLevelMeasure;
                ReadValue(reader, out last, out measure, out value, out isHighLevelMeasure);

                if (!Prism.Runtime.Base.Tools.Collections.IsEqual(last, prevState) && prevState != null)
                    progressedHandler(prevState, prevMeasure);

                if (isHighLevelMeasure)
                    highlevelResultHandler(last, measure, value);
                else
                    resultHandler(last, measure, value);
            }

            if (last != null)
                progressedHandler(last, measure);
        }

        public static void ReadValue(IUalDataReader reader, out List<IMember> members, out IMember measure,
                                     out double? value, out bool isHighLevelMeasure)
        {
            value = null;
            measure = null;

            var mems = new List<IMember>();

            members = mems;

            foreach (var mbr in reader.ForegroundMembers)
                if (mbr.ParentDimension.DimensionType == DimensionTypes.Measure)
                    measure = mbr;
                else
                    mems.Add(mbr);

            if (measure == null)
                measure = reader.DataSource.MeasureDimensions[0].DefaultMember;

            isHighLevelMeasure = QueryToolset.IsHighLevel(measure);
            value = reader.ResolveDoubleValue(measure);
        }


        private Dictionary<string, double?> _currMemberValues;
        
        private object ResolveDataboundFormattingValue(UalRefBase ualref)
        {
            double? result=null;

            if (ualref != null &&
                _currMemberValues != null &&
                ualref.DataType.IsNumeric() &&
                _currMemberValues.TryGetValue(
                    (ualref.Name).GetUniqueId(
                        Host.Datasource.DataSource.MeasureDimensions[0]), out result))
                return result.Value;

            return null;
        }

        #region IO

        public override void GetAttributes(Dictionary<string, string> attributes)
        {
            attributes.Add("contribution", ShowMemberContributionToSet.GetStringValue());
            attributes.Add("isShowingSets", IsShowingSets.GetStringValue());
        }

        public override void Deserialize(XmlTextReader reader, Dictionary<string, string> attributes, string ssid)
        {
            ShowMemberContributionToSet = attributes["contribution"].GetBoolValue();

            if (attributes.ContainsKey("isShowingSets"))
                _isShowingSets = attributes["isShowingSets"].GetBoolValue();
        }

        public override void Serialize(XmlTextWriter writer, string ssid)
        {
            // noop
        }

        #endregion
    }
}
