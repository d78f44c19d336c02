/*
 * Drives one widget query from validation to result and leaves the query-specific steps to
 * subclass hooks. BuildQuery checks the host's datasource and panels and returns a WidgetV2Query.
 * BeginQueryProcess clears the error and calls BuildNextQuery, which returns null once
 * IsResultFullyBuilt reports done; otherwise it builds through BuildNextQueryCore, applies paging
 * and runs the QueryPostProcess operations. SetResult either records an error or runs the
 * pre-iteration operations, SetResultCore and the post-iteration operations, turning exceptions
 * into an error, and then reports whether the result is complete. BuildResultObj returns the
 * pending error once, or else the subclass result.
 */
using System;
using System.Collections.Generic;
using Prism.Runtime.AES.Tools;
using LanveRel.InformationSourceManager.Abacus;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.Base.ObjectModel;
using System.Xml;
using Prism.Runtime.Base.Tools;
using LanveRel.InformationSourceManager;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Runtime.Base.Exceptions;
using LanveRel.IntelliAppServices.Data.QueryOperations;
using LanveRel.IntelliAppServices.Query;
using LanveRel.IntelliAppServices.Data.Results;
using LanveRel.IntelliAppServices.Data.Exceptions;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Runtime.Base;

namespace LanveRel.IntelliAppServices.Data.Builders
{
    public class QueryBuilder : BindableObject, Iobject
    {
        /// <summary>
        /// The paging window: _offset is the first row and _count the page size. _count starts from
        /// the default page size setting in the constructor, and Deserialize can overwrite both.
        /// </summary>
        Int32 _offset = 0;
        Int32 _count = 0;
        Boolean _isPagedQuery = false;
        WidgetData _host = null;
        /// <summary>
        /// The pending error, set by SetResult and returned and then cleared by BuildResultObj.
        /// BeginQueryProcess also clears it.
        /// </summary>
        IErrorResult _error = null;
        /// <summary>
        /// Only stored here, and persisted by Serialize and Deserialize.
        /// </summary>
        Perspective _scopeBlacklist = null;

        public QueryBuilder(WidgetData host)
            : base(host)
        {
            _host = host;
            _count = Settings__Data__IntelliApp.Instance.Default_Query_PageSize;
        }

        public Perspective ScopeBlacklist
        {
            get
            {
                return _scopeBlacklist;
            }
            set
            {
                _scopeBlacklist = value;
            }
        }

        public Boolean IsError
        {
            get
            {
                return _error != null;
            }
        }

        public IErrorResult ErrorResult
        {
            get
            {
                return _error;
            }
        }

        // --------------------------------------
        // Store paged/unpaged
        // --------------------------------------

        public Boolean IsPagedQuery
        {
            get
            {
                return _isPagedQuery;
            }
            set
            {
                // An unchanged value returns early, so PropertyChanged fires only on a real
                // change. The same holds for the offset and row count setters.
                if (_isPagedQuery == value) return;
                _isPagedQuery = value;
                RaisePropertyChanged("IsPagedQuery");
            }
        }

        public Int32 PagedResultPageIndex
        {
            get
            {
                // The page index is the offset divided by the page size, rounded down: offset 50
                // with 20 rows per page gives 2.5, so page 2.
                return (Int32)Math.Floor((Double)PagedResultRowOffset / (Double)PagedResultRowCount);
            }
        }

        public Int32 PagedResultRowOffset
        {
            get
            {
                return _offset;
            }
            set
            {
                if (_offset == value) return;
                _offset = value;
                RaisePropertyChanged("PagedResultRowOffset");
            }
        }

        public Int32 PagedResultRowCount
        {
            get
            {
                return _count;
            }
            set
            {
                if (_count == value) return;
                _count = value;
                RaisePropertyChanged("PagedResultRowCount");
            }
        }

        // -----------------------------
        public virtual Boolean IsEmpty { get; protected set; }

        // -----------------------------
        // Host
        // -----------------------------

        public WidgetData Host
        {
            get
            {
                return _host;
            }
        }

        // ------------------------------------
        // Query Builder methods
        // ------------------------------------

        // Xml Init
        public virtual void Init(QueryBuilderAttribute attribute) { }

        // Query metadata
        protected virtual QueryMetadata BuildQueryMetadataCore()
        {
            return QueryMetadata.BuildDefault(Host);
        }

        // Result Validation
        protected virtual Boolean IsValidResult(QueryResult result)
        {
            return true;
        }

        // Panels configuration check
        protected virtual Boolean IsValidPanelsConfig
        {
            get
            {
                return true;
            }
        }

        // Panels state check
        protected virtual Boolean IsValidPanelsState
        {
            get
            {
                return true;
            }
        }

        // ------------------------------------

        protected internal virtual Boolean IsResultFullyBuilt(IIntelliQuery q)
        {
            return true;
        }

        // Set Query Result
        protected virtual Boolean SetResultCore(IIntelliQuery iquery, QueryResult currentResult)
        {
            return true;
        }

        /// <summary>
        /// Resets the error state and builds the next query through BeginQueryProcess, so
        /// BuildNextQuery runs once.
        /// </summary>
        internal virtual Prism.Libraries.QuestionComposition.Data.IQuery RestartQueryProcess(IIntelliQuery q)
        {
            return this.BeginQueryProcess(q);
        }

        protected internal virtual Prism.Libraries.QuestionComposition.Data.IQuery BeginQueryProcess(IIntelliQuery q)
        {
            // Clearing the error first matters for builders whose IsResultFullyBuilt treats any
            // error as done. Otherwise an old error would stop BuildNextQuery before a new query
            // is built.
            _error = null;
            return this.BuildNextQuery(q);
        }

        protected internal virtual void EndQueryProcess(IIntelliQuery q)
        {
        }

        // Build Next Query
        protected virtual Prism.Libraries.QuestionComposition.Data.IQuery BuildNextQueryCore(IIntelliQuery q)
        {
            return null;
        }

        // Build Result Obj
        protected virtual IResult BuildResultCore(IIntelliQuery q)
        {
            return new EmptyResult(_host);
        }

        // Query Post-Process
        protected virtual Object GetQueryPostProcessArgument(IIntelliQuery iquery, IQuery builtQuery)
        {
            // The QueryPostProcess operations receive whatever this returns, which is the built
            // query by default.
            return builtQuery;
        }

        // Pre-Iteration Action
        protected virtual Object GetResultPreIterationArgument(IIntelliQuery iquery, QueryResult queryResult)
        {
            // The pre-iteration and post-iteration operations in SetResult receive these values,
            // which are the raw QueryResult by default.
            return queryResult;
        }

        // Post-Iteration Action
        protected virtual Object GetResultPostIterationArgument(IIntelliQuery iquery, QueryResult queryResult)
        {
            return queryResult;
        }

        // Build ErrorResult
        protected virtual IErrorResult BuildErrorResult(IIntelliQuery iquery, QueryResult queryResult)
        {
            return new ErrorResult(_host, queryResult.ResultObj as QueryError);
        }

        // PreProcess Query Element
        protected virtual IAssignable PreProcess(IIntelliQuery q,
                                                    DataPanelItem item,
                                                    IAssignable assignable,
                                                    IEnumerable<QueryOperation> whiteList,
                                                    IEnumerable<QueryOperation> blackList = null)
        {
            PrismNullArgumentException.VerifyNotNull(item, "item");
            PrismNullArgumentException.VerifyNotNull(whiteList, "whiteList");

            // Operations work on a pair made of the panel item and assignable.DeepClone(true), not
            // on assignable itself.
            var result = new Tuple<DataPanelItem, IAssignable>
            (
                item,
                assignable.DeepClone(true)
            );

            // Each operation from whiteList.NotIn(blackList) that CanExecute gets the current
            // pair, and its output replaces the assignable while the item stays the same. So with
            // operations A then B, B sees A's output.
            foreach (QueryOperation op in whiteList.NotIn(blackList))
            {
                if (op.CanExecute(this.Host, q, result))
                {
                    var temp = op.Execute(this.Host, q, result);
                    result = new Tuple<DataPanelItem, IAssignable>(result.Item1, (IAssignable)temp);
                }
            }

            return result.Item2;
        }

        // PreProcess Query Element
        protected virtual IAssignable PreProcess(IIntelliQuery q,
            DataPanelItem item,
            IAssignable assignable)
        {
            // This overload takes every QueryElementPreProcess operation from the query's
            // processor and passes no blacklist.
            return this.PreProcess(q, item, assignable, q.Processor.GetOperations(OperationType.QueryElementPreProcess), null);
        }

        // -----------------==----------------
        // Interface
        // -----------------==----------------

        public QueryMetadata BuildQueryMetadata()
        {
            return BuildQueryMetadataCore();
        }

        internal IQuery BuildNextQuery(IIntelliQuery q)
        {
            if (IsResultFullyBuilt(q))
            {
                // A finished query drops its session and returns null, which tells the caller
                // there is no further query to run.
                q.Session = null;
                return null;
            }

            IQuery query = this.BuildNextQueryCore(q);

            if (this.IsPagedQuery)
            {
                // Paging requires the built query to be the concrete Query type, because the cast
                // targets it.
                PagingInfo pagingInfo = new PagingInfo(this._count, this._offset);
                ((Prism.Libraries.QuestionComposition.Data.Query)query).PagingInfo = pagingInfo;
            }

            var queryPostProcessArg =
                GetQueryPostProcessArgument(q, query);

            // Each QueryPostProcess operation that CanExecute runs on the post-process argument,
            // in the order the processor gives, and its return value is not used.
            foreach (QueryOperation op in q.Processor.GetOperations(OperationType.QueryPostProcess))
            {
                if (op.CanExecute(this.Host, q, queryPostProcessArg))
                {
                    op.Execute(this.Host, q, queryPostProcessArg);
                }
            }

            return query;
        }

        public Boolean SetResult(IIntelliQuery iquery, QueryResult currentResult)
        {
            // reset error flag
            _error = null;

            // process error
            if (currentResult.ResultObj as QueryError != null)
            {
                // An error result skips validation, both operation stages and SetResultCore.
                _error = this.BuildErrorResult(iquery, currentResult);
            }
            else
            {
                // verify result type
                if (IsValidResult(currentResult) == false)
                {
                    // This is thrown outside the try below, so it reaches the caller instead of
                    // becoming an error result. The pre-iteration operations also run outside that
                    // try.
                    throw new InvalidResultException
                    (
                        String.Format("{0} got unexpected result", this.GetType().Name)
                    );
                }

                var preArg = GetResultPreIterationArgument(iquery, currentResult);

                foreach (QueryOperation op in iquery.Processor.GetOperations(OperationType.ResultPreIteration))
                {
                    if (op.CanExecute(this.Host, iquery, preArg))
                    {
                        op.Execute(this.Host, iquery, preArg);
                    }
                }

                try
                {
                    SetResultCore(iquery, currentResult);

                    var postArg = GetResultPostIterationArgument(iquery, currentResult);

                    // result postprocess
                    foreach (QueryOperation op in iquery.Processor.GetOperations(OperationType.ResultPostIteration))
                    {
                        if (op.CanExecute(this.Host, iquery, postArg))
                        {
                            op.Execute(this.Host, iquery, postArg);
                        }
                    }
                }
                catch (Exception iex)
                {
                    // A failure in SetResultCore or in a post-iteration operation becomes an
                    // unclassified QueryError wrapped in an ErrorResult. If SetResultCore throws,
                    // the post-iteration operations are skipped.
                    _error = new ErrorResult
                    (
                        Host,
                        new QueryError
                        (
                            iex.Message,
                            QueryErrorType.Unclassified,
                            iex
                        )
                    );
                }
            }

            // Even after an error this asks the builder whether it is done; MeasureQueryBuilder
            // answers true on any error.
            return IsResultFullyBuilt(iquery);
        }

        public IResult BuildResultObj(IIntelliQuery q)
        {
            IResult result = null;
            if (_error != null)
            {
                // The error is returned once and cleared, so a later call goes to BuildResultCore.
                result = _error;
                _error = null;
            }
            else
            {
                result = this.BuildResultCore(q);
            }
            return result;
        }

        public IIntelliQuery BuildQuery()
        {
            // Datasource is empty - nothing to query
            if (_host.HasDatasource == false)
            {
                // With no datasource this returns null without checking the panels. A bad panel
                // configuration or state throws InvalidPanelsException, with a message naming the
                // concrete builder type.
                return null;
            }

            // Panels are not configured - query can not be built
            if (this.IsValidPanelsConfig == false)
            {
                throw new InvalidPanelsException
                (
                    String.Format("{0} could not find expected panel(s) configuration", this.GetType().Name)
                );
            }

            // Panels are configured, but they are in empty state - no needs in query
            if (this.IsValidPanelsState == false)
            {
                throw new InvalidPanelsException
                (
                    String.Format("{0} found matching panels, but in unexpected state", this.GetType().Name)
                );
            }

            // No IQuery is built here; that happens in BuildNextQuery.
            return new WidgetV2Query(this._host.Host);
        }

        // -----------------==----------------

        public virtual void Deserialize(XmlTextReader reader, Dictionary<String, String> attributes, String ssid)
        {
            // Each attribute is optional, and a missing one keeps the current value. Values go
            // straight to the fields, so no PropertyChanged is raised.
            if (attributes.ContainsKey("PagedResultRowOffset"))
            {
                _offset = IobjectTools.GetIntValue(attributes["PagedResultRowOffset"]);
            }

            if (attributes.ContainsKey("PagedResultRowCount"))
            {
                _count = IobjectTools.GetIntValue(attributes["PagedResultRowCount"]);
            }

            if (attributes.ContainsKey("IsPagedQuery"))
            {
                _isPagedQuery = IobjectTools.GetBoolValue(attributes["IsPagedQuery"]);
            }

            // The blacklist is read only when the reader sits on the element that Serialize
            // writes. The Read calls step the reader around the nested Perspective XML.
            if (reader.Name.Equals("QueryBuilder.ScopeBlacklist"))
            {
                reader.Read();
                _scopeBlacklist = (Perspective)XmlAble.Create(reader.ReadXElement(), false);
                reader.Read();
            }
        }

        public virtual void GetAttributes(Dictionary<String, String> attributes)
        {
            // These are the three keys that Deserialize reads. The scope blacklist is written as a
            // child element by Serialize instead.
            attributes["IsPagedQuery"] = IobjectTools.GetStringValue(this.IsPagedQuery);
            attributes["PagedResultRowCount"] = IobjectTools.GetStringValue(this.PagedResultRowCount);
            attributes["PagedResultRowOffset"] = IobjectTools.GetStringValue(this.PagedResultRowOffset);
        }

        public virtual void Serialize(XmlTextWriter writer, String ssid)
        {
            // The element is written only when a blacklist is set, which matches the optional read
            // in Deserialize.
            if (this._scopeBlacklist != null)
            {
                writer.WriteStartElement("QueryBuilder.ScopeBlacklist");
                writer.WriteFrom(_scopeBlacklist.GetXml());
                writer.WriteEndElement();
            }
        }
    }

}
