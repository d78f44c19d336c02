using System;
using System.Threading;
using Prism.Runtime.UAS.Providers;
using Prism.Runtime.Base;
using PrismData = Prism.Libraries.QuestionComposition.Data;

namespace Prism.Libraries.QuestionComposition.UalClient
{
  /// <summary>
  /// Allows to execute each one with its overloading and actions
  /// </summary>
  public class UalCommandGroup3
  {
    #region variables
    /// <summary>
    /// Holds one wait handle per query. It is never assigned in the code shown.
    /// </summary>
    private EventWaitHandle[] queryState;

    #endregion variables
    #region private methods
    private void Reset()
    {
    }
    #endregion private methods
    #region public methods

    #region ctor
    public UalCommandGroup3()
    {
    }
    #endregion ctor 

    /// <summary>       
    /// Execute the Uqap query array 
    /// </summary>
    /// <param name="queries">UASQuery array to be executed</param>        
    public void Execute(PrismData.QueryCollection queries)
    {
      throw new NotImplementedException();
    }

    /// <summary>       
    /// Execute the Uqap query array 
    /// </summary>
    /// <param name="queries">UASQuery array to be executed</param>        
    public void Execute(PrismData.IQuery[] queries)
    {
      throw new NotImplementedException();
    }

    /// <summary>
    /// Cancels the query command.
    /// </summary>
    public void Cancel()
    {
      throw new NotImplementedException();
    }

    /// <summary>
    /// Gets the ResultTable for the Execute calls
    /// </summary>
    /// <param name="queryResults">Get the query result</param>
    public bool GetResults(out QueryResult[] queryResults)
    {
      throw new NotImplementedException();
    }
    #endregion public methods
  }
}
