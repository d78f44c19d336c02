/*
 * Delegates query building and result handling for a V2 widget to its Data and Data.QueryBuilder,
 * while keeping the base lifecycle of start, end and result feeding. When preparing, the
 * constructor registers the builder's QueryOperationAttributes on the processor, builds metadata
 * and lets the builder start the query. Error, emptiness and completion are read from the builder,
 * the widget Data and the prerequisites rather than from a stored result, so Result is always
 * null. Main results go to Data.SetResult, whose returned query becomes the current query.
 */
namespace LanveRel.IntelliAppServices.Query
{
  using System;
  using System.Linq;
  using LanveRel.IntelliAppServices.Data;
  using Prism.Libraries.QuestionComposition.Data;
  using Prism.Libraries.QuestionComposition.UalClient;
  using Prism.Runtime.AES.Documents;
  using Prism.Runtime.Base.Exceptions;
  using LanveRel.IntelliAppServices.Data.Results;

  public class WidgetV2Query : IntelliQuery
  {
    #region Constructors

    public WidgetV2Query(IWidgetV2 source)
      : this(source, null, true)
    {
    }

    /// <summary>
    /// When prepareForQuery is true, source.Data must be non-null. When it is false, as for
    /// simulated queries, the builder is not touched. A non-null overridenQuery replaces whatever
    /// query the builder started.
    /// </summary>
    public WidgetV2Query(IWidgetV2 source, IQuery overridenQuery, bool prepareForQuery)
    {
      PrismNullArgumentException.VerifyNotNull(source, "source");
      Source = source;
      if (prepareForQuery)
      {
        foreach (QueryOperationAttribute qoa in source.Data.QueryBuilder.GetType().GetCustomAttributes(typeof(QueryOperationAttribute), false).Cast<QueryOperationAttribute>())
        {
          this.Processor.AddOperation(qoa);
        }
        this.Metadata = source.Data.QueryBuilder.BuildQueryMetadata();
        this._currentQuery = source.Data.QueryBuilder.BeginQueryProcess(this);
      }
      if (overridenQuery != null)
      {
        this._currentQuery = overridenQuery;
      }
    }

    #endregion Constructors 

    #region Properties

    /// <summary>
    /// Gets the result.
    /// </summary>
    /// <badge type="example">New</badge>
    /// <value>The result.</value>
    public override QueryResult Result
    {
      // Main results live in the widget's Data, so the base ResultObj is always null here.
      get { return null; }
    }

    public override QueryError Error
    {
      get
      {
        // Prerequisite errors win; otherwise an ErrorResult held by the widget Data is converted,
        // with its numeric ErrorType cast to QueryErrorType.
        if (Prerequisites.HasError)
        {
          return Prerequisites.Error as QueryError;
        }
        var e = this.WidgetV2.Data.QueryResult as ErrorResult;
        if (e == null)
        {
          return null;
        }
        return new QueryError(e.ErrorMessage, (QueryErrorType)e.ErrorType, new Exception(e.ErrorMessage));
      }
    }

    public override bool IsEmpty
    {
      get
      {
        // Returns the builder's IsEmpty.
        return WidgetV2.Data.QueryBuilder.IsEmpty;
      }
    }

    public override bool IsCompleted
    {
      get
      {
        // An error or a simulated result counts as completed, so a failed query does not remain
        // pending.
        if (this.IsError || this.SimulatedResult != null)
        {
          return true;
        }
        return this.WidgetV2.Data.QueryBuilder.IsResultFullyBuilt(this);
      }
    }

    public IWidgetV2 WidgetV2
    {
      get
      {
        return this.Source as IWidgetV2;
      }
    }

    #endregion Properties 

    #region Methods

    public override void HandleQueryStart()
    {
      // The widget Data is notified before the base logic raises QueryStarted and sends
      // BeginUpdate.
      WidgetV2.Data.HandleQueryStart();
      base.HandleQueryStart();
    }

    public override void HandleQueryEnd()
    {
      WidgetV2.Data.HandleQueryEnd();
      base.HandleQueryEnd();
    }

    public override void Update(IIntelliQuery newQuery)
    {
      var qr = newQuery as WidgetV2Query;
      if (qr == null)
      {
        return;
      }

      // The builder restarts its process from the incoming query. Unlike the base Update, Metadata
      // and Processor are kept from this instance.
      this._currentQuery = WidgetV2.Data.QueryBuilder.RestartQueryProcess(newQuery);
      _prereq = new IntelliQueryPrerequisites(this, qr.Prerequisites);
      if (Session != null)
      {
        Session.Dispose();
      }

      Session = newQuery.Session;
    }

    protected override void UpdateQueries_RemovePlaceholders(IQuery q)
    {
      // don't remove placeholders for widget v2.
    }

    /// <summary>
    /// Unlike the base version, it neither sets the source's error flag nor calls the source's
    /// UpdateQueriable. Prerequisite results always return null, and the query returned by
    /// Data.SetResult becomes both the current query and the return value.
    /// </summary>
    protected override IQuery UpdateQueriable(QueryResult qresult, bool isMainResult)
    {
      WidgetV2.IsDirty = true;
      WidgetV2.LastModified = DateTime.Now.ToUniversalTime().Ticks;

      if (!isMainResult)
      {
        Prerequisites.SetResult(qresult);
        return null;
      }

      this._currentQuery = WidgetV2.Data.SetResult(this, qresult);
      return _currentQuery;
    }

    #endregion Methods 
  }
}
