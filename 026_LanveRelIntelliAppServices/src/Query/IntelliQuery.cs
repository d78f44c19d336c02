/*
 * Wraps a queriable source (a widget, a scope container wrap or another query wrap) with its
 * current query, main result, prerequisites, session and processor, and drives one query through
 * its lifecycle. Create and CreateSimulatedQuery pick the concrete form from the source.
 * PreProcessQuery adjusts the query before it runs, and HandleQueryStart sends the widget's
 * BeginUpdate. SetResult sends each result either to the prerequisites or to the main result,
 * notifies the source and then releases readers and connections. HandleQueryEnd sends EndUpdate
 * and disposes the session, and validity and completion are derived from the query, result,
 * prerequisites or a simulated result.
 */
namespace LanveRel.IntelliAppServices.Query
{
  using System;
  using System.Collections.Generic;
  using System.Data;
  using System.Linq;

  using LanveRel.IntelliAppServices.Data;
  using LanveRel.IntelliAppServices.Data.DataMarks;
  using LanveRel.IntelliAppServices.Tools;
  using LanveRel.InformationSourceManager;
  using LanveRel.InformationSourceManager.Documents;
  using Prism.Libraries.QuestionComposition.Data;
  using Prism.Libraries.QuestionComposition.Data.Parameterization;
  using Prism.Libraries.QuestionComposition.Data.Sets;
  using Prism.Libraries.QuestionComposition.Databases;
  using Prism.Libraries.QuestionComposition.UalClient;
  using Prism.Runtime.AES.Documents;
  using Prism.Runtime.AES.IntelliApp;
  using Prism.Runtime.AES.Tools;
  using Prism.Runtime.Base.Exceptions;
  using Prism.Runtime.Base.Tools;
  using Prism.Runtime.Base.Online;

  public class IntelliQuery : IIntelliQuery
  {
    #region Fields

    /// <summary>
    /// Set once HandleQueryStart has run for a widget, even if BeginUpdate threw, and never reset.
    /// HandleQueryEnd sends EndUpdate only while it is set.
    /// </summary>
    protected bool _queryStartTriggered = false;
    protected IQuery _currentQuery;
    protected QueryResult _currentResult;
    /// <summary>
    /// A fresh GUID per instance. The Source setter replaces it with the document DID when the
    /// source is a document.
    /// </summary>
    private string _key = Guid.NewGuid().ToString();
    private IQueriable _source;
    private IntelliAppManagerDocument _iapp;
    public static int FilterOnScope_MaxMembers = 50;
    protected IntelliQueryPrerequisites _prereq = null;
    /// <summary>
    /// Lazily filled by AllAffectedIds and AllAffectingIds. They stay null, and are retried on
    /// every access, while the source is not a widget or no IntelliApp is found.
    /// </summary>
    private List<string> _affected = null;
    private List<string> _affecting = null;
    private IntelliQueryCollection _blockingQueries = null;

    #endregion Fields 

    #region Constructors

    /// <summary>
    /// WidgetV2Query's constructor runs this one implicitly, so every instance starts with its own
    /// empty QueryProcessor.
    /// </summary>
    internal IntelliQuery()
    {
      this.Processor = new QueryProcessor();
    }

    /// <summary>
    /// Create Query from wrap
    /// </summary>
    internal IntelliQuery(IQueriable source)
      : this(source, null)
    {

    }

    /// <summary>
    /// Create Query from wrap with overriden query
    /// </summary>
    internal IntelliQuery(IQueriable source, IQuery overridenQuery)
      : this()
    {
      PrismNullArgumentException.VerifyNotNull(source, "source");
      Source = source;

      // this block ignores a overriden query since a custom built query from widget make it loop forever
      if (overridenQuery == null)
      {
        // With no override, a V2 widget takes source.Query only in hybrid mode. A V2 widget with
        // null Data or in non-hybrid mode keeps a null query here; any other source uses
        // source.Query.
        if (!(source is IWidgetV2) || (((source as IWidgetV2).Data != null && ((source as IWidgetV2).Data.IsHybridMode))))
        {
          overridenQuery = source.Query;
        }
      }
      _currentQuery = overridenQuery;
    }

    #endregion Constructors 

    #region Properties

    public QueryProcessor Processor { get; set; }
    public QueryMetadata Metadata { get; set; }
    public QueryResult SimulatedResult { get; set; }
    /// <summary>
    /// Resolved lazily. The scope-container and widget branches cache the app in _iapp, but the
    /// query-wrap branch returns the environment's first document's app without caching it, so that
    /// lookup repeats on every access.
    /// </summary>
    public IntelliAppManagerDocument IntelliApp
    {
      get
      {
        if (_iapp == null)
        {
          if (IsGlobalScopeQuery)
          {
            var root = ((ScopeContainerQueryWrap)Source).Host.Host.Root as IIntelliApp;
            if (root != null)
            {
              _iapp = root.IntelliApp;
            }
          }
          else if (IsWidgetQuery)
          {
            var root = SourceWidget.Root as IIntelliApp;
            if (root != null)
            {
              _iapp = root.IntelliApp;
            }
          }
          else if (this._source is QueryWrapBase)
          {
            var env = ((QueryWrapBase)this._source).GetEnvironment();
            if (env != null)
            {
              if (env.RDT.EnvironmentDocsCount > 0)
              {
                var root = env.RDT.GetEnvironmentDocument(0) as IIntelliApp;
                if (root != null)
                {
                  return root.IntelliApp;
                }
              }
            }
          }
        }
        return _iapp;
      }
    }
    public bool IsGlobalScopeQuery
    {
      get
      {
        return this._source is ScopeContainerQueryWrap;
      }
    }
    public bool IsWidgetQuery
    {
      get
      {
        return this._source is IWidget;
      }
    }
    public bool HasDatasource
    {
      get
      {
        // True only for a non-null, non-empty DataSourceDID.
        return this._source.DataSourceDID != null && !this._source.DataSourceDID.Equals(string.Empty);
      }
    }
    public IWidget SourceWidget
    {
      get
      {
        return this._source as IWidget;
      }
    }
    public QuerySession Session { get; set; }

    public string Key
    {
      get
      {
        return _key;
      }
    }

    public IQueriable Source
    {
      get
      {
        return _source;
      }
      protected set
      {
        // Because the key becomes the document DID, two queries over the same document report the
        // same Key.
        _source = value;
        if (value is IDocument)
        {
          _key = ((IDocument)value).DID;
        }
      }
    }

    #endregion Properties 

    #region Methods

    public static IIntelliQuery Create(IQueriable queriable)
    {
      return Create(queriable, null);
    }

    /// <summary>
    /// A plain widget whose LinkedWidget is V2 is handled through the linked widget. A V2 widget
    /// with null Data gets a plain IntelliQuery with no query. In hybrid mode, the source's own
    /// query is used or else the builder's, and in non-hybrid mode the builder's result is returned
    /// as is. Any other source gets a plain IntelliQuery with the override.
    /// </summary>
    public static IIntelliQuery Create(IQueriable queriable, IQuery overridenQuery)
    {
      IIntelliQuery query = null;
      IWidget widget = queriable as IWidget;
      var widget2 = queriable as IWidgetV2;

      if (widget != null && widget.LinkedWidget is IWidgetV2 && widget2 == null)
      {
        widget2 = widget.LinkedWidget as IWidgetV2;
      }

      if (widget2 != null)
      {
        if (widget2.Data == null)
        {
          return new IntelliQuery(widget2, null); //by pass deprecated logic
        }
        else if (widget2.Data.IsHybridMode)
        {
          IQuery q = queriable.Query;
          if (q != null)
          {
            query = new IntelliQuery(queriable, q);
          }
          else
          {
            // BuildQuery returns a whole IIntelliQuery, and its query, metadata, session and
            // processor are copied onto the new wrapper below. A null return leaves a wrapper
            // without a query.
            var qbest = widget2.Data.QueryBuilder.BuildQuery();

            if (qbest == null)
            {
              query = new IntelliQuery(queriable, null);
            }
            else
            {
              query = new IntelliQuery(queriable, qbest.Query);
              query.Metadata = qbest.Metadata;
              query.Session = qbest.Session;
              query.Processor = qbest.Processor;
            }
            ((IntelliQuery)query)._source = widget;
          }
        }
        else
        {
          query = widget2.Data.QueryBuilder.BuildQuery();
        }
      }
      else
      {
        query = new IntelliQuery(queriable, overridenQuery);
      }
      return query;

    }

    /// <summary>
    /// Creates a simulated query.
    /// </summary>
    /// <badge type="example">New</badge>
    /// <seealso cref="QueryResult"/>
    public static IIntelliQuery CreateSimulatedQuery(IWidget w, QueryResult result)
    {
      IIntelliQuery query = null;
      // Same linked-widget resolution as Create. A non-hybrid V2 widget gets a WidgetV2Query built
      // with prepareForQuery false, so its query builder is never started; everything else gets a
      // plain IntelliQuery over w.
      IWidgetV2 widget = w as IWidgetV2;

      if (w != null && w.LinkedWidget is IWidgetV2 && widget == null)
      {
        widget = w.LinkedWidget as IWidgetV2;
      }

      if (widget != null && widget.Data != null && !widget.Data.IsHybridMode)
      {
        query = new WidgetV2Query(widget, result.Query, false);
      }
      else
      {
        query = new IntelliQuery(w, result.Query);
      }
      // SimulatedResult is set only when the result carries a query. Once it is set, IsValid and
      // IsCompleted return true without further checks. result itself must be non-null here.
      if (result.Query != null)
      {
        query.SimulatedResult = result;
      }
      return query;
    }

    public DataSourceDocument Datasource
    {
      get
      {
        // With a query, the data source comes from the query's DataSource id; otherwise the source
        // itself is cast to IIntelliDataObject for the lookup.
        if (this.Query != null)
        {
          return InformationSourceManagerDocument
                          .GetManager()
                          .GetDataSource(this.Query.DataSource);
        }
        else
        {
          return InformationSourceManagerDocument
                          .GetManager()
                          .GetDataSource((IIntelliDataObject)this._source);
        }
      }
    }

    public virtual QueryResult Result
    {
      get
      {
        return this._currentResult;
      }
    }

    public virtual object ResultObj
    {
      get
      {
        if (this.Result == null)
        {
          return null;
        }
        return this.Result.ResultObj;
      }
    }

    public virtual QueryError Error
    {
      get
      {
        // An error carried by the main result takes precedence; otherwise the prerequisites'
        // error, which may be null, is returned.
        if (this.ResultObj is QueryError)
        {
          return this.Result.ResultObj as QueryError;
        }
        return Prerequisites.Error;
      }
    }

    public virtual bool IsError
    {
      get
      {
        return this.Error != null;
      }
    }

    public IntelliQueryPrerequisites Prerequisites
    {
      get
      {
        // Created on first use; Update replaces it with one built from the incoming query's
        // prerequisites.
        if (_prereq == null)
        {
          _prereq = new IntelliQueryPrerequisites(this);
        }
        return _prereq;
      }
    }

    public IntelliQueryCollection BlockingQueries
    {
      get
      {
        if (_blockingQueries == null)
        {
          _blockingQueries = new IntelliQueryCollection();
        }
        return _blockingQueries;
      }
    }

    public List<string> AllAffectingIds
    {
      get
      {
        // Cached after the first successful computation. Union removes ids that appear both as
        // input widgets and as enclosing scope hosts.
        if (_affecting == null)
        {
          var w = this.Source as IWidget;
          if (w != null && IntelliApp != null)
          {
            //adds the explicit scope hosts among the parents to the ids, if any
            _affecting = IntelliApp.GetInputWidgetsDIDS(w).Union(
                w.EnumerateParents().OfType<IScopeHost>().Select(sch => ScopeContainer.GetQueryId(sch)).ToArray()).ToList();

          }
        }
        return _affecting;
      }
    }

    public List<string> AllAffectedIds
    {
      get
      {
        if (_affected == null)
        {
          var w = this.Source as IWidget;
          if (w != null && IntelliApp != null)
          {
            // The output widget ids are merged with the explicitly connected ids, and Union drops
            // duplicates.
            _affected = IntelliApp.GetOutputWidgetsIds(w);

            if (w is IExplicitlyConnected)
            {
              _affected = _affected.Union(((IExplicitlyConnected)w).GetAffectedIds()).ToList();
            }
          }
        }
        return _affected;
      }
    }

    /// <summary>
    /// Gets the query.
    /// </summary>
    /// <badge type="example">New</badge>
    /// <value>The query.</value>
    /// <seealso cref="CreateSimulatedQuery"/>
    /// <seealso cref="SetResult(QueryResult)"/>
    public virtual IQuery Query
    {
      get
      {
        return _currentQuery;
      }
    }

    public virtual bool IsValid
    {
      get
      {
        // A simulated result short-circuits every check, including data source connectivity.
        if (this.SimulatedResult != null)
        {
          return true;
        }
        return IsValidQuery(this._source, this.Query);
       
      }
    }

    public virtual bool IsEmpty
    {
      get
      {
        // Empty only when there is no query and the prerequisites are empty too.
        return this.Query == null && Prerequisites.IsEmpty;
      }
    }

    public virtual bool IsCompleted
    {
      get
      {
        if (this.SimulatedResult != null)
        {
          return true;
        }
        // Requires a query, a stored main result and completed prerequisites all together.
        return this.Query != null && this.Result != null && Prerequisites.IsCompleted;
      }
    }

    public static bool IsSingleStaticMemberSlicer(IQuery query)
    {
      // A grouping Set whose scope is empty. ShouldSimulateQuery uses exactly this test.
      return
          query != null && query is Set && (query as Set).IsGroup && query.Scope.Count == 0;

    }

    public static bool ShouldSimulateQuery(IQuery query)
    {
      if (IsSingleStaticMemberSlicer(query))
      {
        return true;
      }

      return false;
    }

    public static bool IsValidQuery(IQueriable queriable, IQuery query)
    {
      // Checks run in order and the first failure returns false: null query, source being removed,
      // unknown data source, failed connection check, empty query.
      if (query == null)
      {
        return false;
      }
      if (queriable != null && queriable is IDocument && ((IDocument)queriable).IsInRemoveProcess)
      {
        return false;
      }
      DataSourceDocument datasource = InformationSourceManagerDocument
                      .GetManager()
                      .GetDataSource(query.DataSource);

      if (datasource == null)
      {
        return false;
      }
      // For sources that are not documents, the connection check receives a null environment.
      Prism.Runtime.AES.Host.Environment env = null;
      if (queriable != null && queriable is IDocument)
      {
        env = ((IDocument)queriable).GetEnvironment();
      }
      if (!datasource.CheckConnection(env))
      {
        return false;
      }
      if (QueryTools.IsEmpty(query))
      {
        return false;
      }

      return true;
    }

    public virtual void HandleQueryStart()
    {
      // Only widget queries bracket execution, and the bracket opens once per instance.
      if (!IsWidgetQuery)
      {
        return;
      }

      if (!_queryStartTriggered)
      {
        // QueryStarted is raised before BeginUpdate is sent.
        QueryInfo info = QueryTools.GetQueryInfo(SourceWidget, true);
        if (info != null)
        {
          info.InvokeQueryStarted();
        }


        try
        {
          SourceWidget
                     .CreateContextCommand("IntelliApp.BeginUpdate")
                     .Execute();
        }
        catch (Exception ex)
        {
          // A BeginUpdate failure is reported and swallowed; the flag below is still set, so
          // HandleQueryEnd will send the matching EndUpdate.
          ErrorReporting.ReportException(PrismExceptionWrap.CreateAndAppendStackTrace(ex, "BeginUpdate." + _source.GetType().Name, true));
        }
        _queryStartTriggered = true;
      }
    }

    public virtual void HandleQueryEnd()
    {
      // For non-widget or disposed widget sources it returns early, so the session is not disposed
      // on that path.
      if (!IsWidgetQuery || SourceWidget.Disposed)
      {
        return;
      }

      // QueryEnded is raised on every call, whether or not HandleQueryStart ran.
      QueryInfo info = QueryTools.GetQueryInfo(SourceWidget, false);
      if (info != null)
      {
        info.InvokeQueryEnded(this);
      }

      if (_queryStartTriggered)
      {
        try
        {
          SourceWidget
           .CreateContextCommand("IntelliApp.EndUpdate")
           .Execute();

        }
        catch (Exception ex)
        {
          ErrorReporting.ReportException(PrismExceptionWrap.CreateAndAppendStackTrace(ex, "EndUpdate." + _source.GetType().Name, true));
          if (!SourceWidget.Disposed)
          {
            _source.InQueryErrorState = true;
          }
        }
      }
      if(Session != null)
      {
        // The session is disposed but the reference is kept; Update disposes the old session again
        // before taking the new one.
        Session.Dispose();
      }
    }

    /// <summary>
    /// Sets the result.
    /// </summary>
    /// <badge type="example">New</badge>
    /// <param name="qresult">The qresult.</param>
    /// <returns>The resulting Query from this operation.  This can change the query.</returns>
    /// <seealso cref="I:QueryResult" />
    /// <seealso cref="IntelliQuery.Query" />
    /// <seealso cref="IntelliQuery.ResultObj" />
    public virtual IQuery SetResult(QueryResult qresult)
    {
      if (qresult == null)
      {
        return null;
      }
      if (_source == null || (_source is IDocument && ((IDocument)_source).Disposed))
      {
        return null;
      }
      // Both casts are taken before the try, so the original reader is still closed in the finally
      // block even if qresult is replaced during recovery.
      IDataReader reader = qresult.ResultObj as IDataReader;
      QueryError error = qresult.ResultObj as QueryError;
      IQuery resultingQuery = null;
      // A result whose query belongs to the prerequisites feeds them; any other result is treated
      // as the main result.
      bool isMain = !Prerequisites.ContainsQuery(qresult.Query);

      try
      {
        QueryTools.ReportError(error, qresult.Query, "Query.Execution." + _source.GetType().Name);
        resultingQuery = UpdateQueriable(qresult, isMain); 
      }
      catch (Exception ex)
      {   // Exception happened on UpdateQueriable, try to recover
        // Recovery replaces the result with an Unexpected error that wraps the exception, so the
        // source can be fed an error state instead.
        qresult = new QueryResult(qresult.Query, null, new QueryError(ex.Message, QueryErrorType.Unexpected, ex));
        PrismExceptionWrap exw = new PrismExceptionWrap(ex, true, "Query.Feed." + _source.GetType().Name);

        // document disposed during UpdateQueriable
        if (_source is IDocument && ((IDocument)_source).Disposed)
        {
          exw.AdditionalInfo = "Document Disposed on Feed.";
          ErrorReporting.ReportException(exw);
          return null;
        }

        ErrorReporting.ReportException(exw);

        try
        {
          // The second feed only pushes the error into the source; its return value is discarded
          // and a further failure is only reported.
          UpdateQueriable(qresult, isMain);
          resultingQuery = null;
        }
        catch (Exception ex2)
        {
          ErrorReporting.ReportException(new PrismExceptionWrap(ex2, true, "Query.Feed#2." + _source.GetType().Name));
        }
      }
      finally
      {
        if (reader != null)
        {
          reader.Close();
        }
        if (qresult.Database != null)
        {
          qresult.Database.CloseConnection();
        }
        if (qresult.ResultObj is IDbReader)
        {
          ((IDbReader)qresult.ResultObj).Close();
        }
        DataReaderResult dre;
        if ((dre = qresult.ResultObj as DataReaderResult) != null)
        {
          dre.Reader.Dispose();
          dre.Command.Dispose();
        }
      }

      return resultingQuery;
    }

    virtual protected IQuery UpdateQueriable(QueryResult qresult, bool isMainResult)
    {
      // Widgets are marked dirty and stamped with the current UTC ticks.
      if (IsWidgetQuery)
      {
        SourceWidget.IsDirty = true;
        SourceWidget.LastModified = DateTime.Now.ToUniversalTime().Ticks;
      }
      // The error flag is recomputed from every result, so a later successful result clears an
      // earlier error.
      _source.InQueryErrorState = qresult.ResultObj is QueryError;

      IQuery resultingQuery = null;


      // Prerequisite results return the current query only when there is no error and all
      // prerequisites are complete, which tells SetResult's caller that query is ready; main
      // results return null.
      if (!isMainResult)
      {
        Prerequisites.SetResult(qresult);
        if (!_source.InQueryErrorState && Prerequisites.IsCompleted)
        {
          resultingQuery = _currentQuery;
        }
      }
      else
      {
        _currentResult = qresult;
      }

      // The source is notified for both prerequisite and main results.
      _source.UpdateQueriable(this, qresult);

      return resultingQuery;
    }

    public virtual void Update(IIntelliQuery newQuery)
    {
      // Only another IntelliQuery is accepted; any other implementation is ignored.
      var qr = newQuery as IntelliQuery;
      if (qr == null)
      {
        return;
      }

      this._currentQuery = qr.Query;
      // Prerequisites are rebuilt from the incoming query's prerequisites, and the old session is
      // disposed before the new session, metadata and processor are adopted.
      _prereq = new IntelliQueryPrerequisites(this, qr.Prerequisites);
      if (Session != null)
      {
        Session.Dispose();
      }

      Session = newQuery.Session;
      Metadata = newQuery.Metadata;
      Processor = newQuery.Processor;
    }

    virtual protected void UpdateQueries_RemovePlaceholders(IQuery q)
    {
      // Sources that are V2 widgets, or widgets linked to one, keep their placeholders.
      if (this.Source is IWidgetV2 || (this.Source is IWidget && ((IWidget)this.Source).LinkedWidget is IWidgetV2))
      {
        return;
      }
      List<IAssignable> toClear = new List<IAssignable>();

      // An assignable query clears itself. A full Query clears its scope items and the slicers of
      // its row and column sections, and any other query type clears nothing.
      if (q is IAssignable)
      {
        toClear.Add(q as IAssignable);
      }
      else if (q is Query)
      {
        Query cq = (Query)q;
        toClear.AddRange(cq.Scope.OfType<IAssignable>());
        toClear.AddRange(cq.Rows.OfType<QuerySection>().SelectMany(qs => qs.Slicers.OfType<IAssignable>()));
        toClear.AddRange(cq.Columns.OfType<QuerySection>().SelectMany(qs => qs.Slicers.OfType<IAssignable>()));
      }
      foreach (IAssignable a in toClear)
      {
        DataMarksManager.RemoveDataMarks(q.DataSource, a);
      }
    }

    protected void UpdateQueries_EnforceGloablLimit(IQuery query)
    {
      // don't touch with null source or no limit set.

      if (!ProvidersService.IsAbacusProvider(query.DataSource) ||
            Settings__Data__IntelliApp.Instance.GlobalRowLimit < 1
            || (query.PagingInfo != null && !query.PagingInfo.IsEmpty))
      {
        return;
      }

      // Paging is added only when none exists; for example, with a limit of 500 and no paging,
      // PagingInfo(500, 0) is set. Existing empty paging stays as it is.
      if (query.PagingInfo == null)
      {
        query.PagingInfo = new PagingInfo(Settings__Data__IntelliApp.Instance.GlobalRowLimit, 0);
      }
    }

    virtual protected void UpdateQueries_Scope(IQuery query)
    {
      if (query == null)
      {
        return;
      }
      IDocument linkedDocument = SourceWidget;
      // Walks from the source widget up through its parents, applying each scope host's scope on
      // the way. The walk stops at a null parent or at a document that is its own parent.
      if (_source != null && _source.IsInScopeHierarchy)
      {
        while (linkedDocument != null)
        {
          var sch = linkedDocument as IScopeHost;
          if (sch != null)
          {
            sch.ScopeContainer.ApplyScopeOn(this.Source, query, SourceWidget.DID);
          }
          if (linkedDocument == linkedDocument.Parent)
          {
            break;
          }
          else
          {
            linkedDocument = linkedDocument.Parent;
          }
        }
      }

      var iapp = this.IntelliApp;
      var app = iapp;
      if (iapp != null)
      {
        if (app.UserContext != null)
        {
          // A failure while applying the user context is logged and does not stop query
          // preprocessing.
          try
          {
            app.UserContext.ApplyContext(query, this);
          }
          catch (Exception ex)
          {
            Logger.Instance.AppendException(ex, "IntelliQuery_UserContext_ApplyContext");
          }
        }
      }
    }

    public void PreProcessQuery(IQuery query)
    {
      //we don't pre process empty source queries
      if (QueryTools.IsEmpty(query))
      {
        return;
      }

      if (query == null)
      {
        return;
      }

      // Order matters: placeholders are cleared, then scope and user context are applied, then the
      // row limit is enforced. Any exception is reported, not rethrown, so the query may be left
      // partly processed.
      try
      {
        UpdateQueries_RemovePlaceholders(query);
        UpdateQueries_Scope(query);
        UpdateQueries_EnforceGloablLimit(query);

        // The configured join type applies only to concrete Query instances.
        if (query is Query)
        {
          ((Query)query).JoinType = Settings__Data__IntelliApp.Instance.QueryJoinType;
        }
      }
      catch (Exception ex)
      {
        ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "IntelliQuery." + _source.GetType().Name + ".PreProcessQuery"));
      }
    }

    #endregion Methods 
  }
}
