/*
 * Base for operations on a widget's data and query: CanExecute reports whether Execute applies to
 * the same data, query and args, and Order and Type can only be set from inside the assembly.
 */
namespace LanveRel.IntelliAppServices.Data
{
  using LanveRel.IntelliAppServices.Data.Panels;
  using Prism.Libraries.QuestionComposition.Data;
  using LanveRel.IntelliAppServices.Data.Panels.Items;
  using System;
  using LanveRel.IntelliAppServices.Query;
  using LanveRel.IntelliAppServices.Data.Results;

  public abstract class QueryOperation
  {
    public int Order { get; internal set; }
    public OperationType Type { get; internal set; }
    #region constructors
    protected QueryOperation() { }
    #endregion
    #region methods
    public abstract bool CanExecute(WidgetData data, IIntelliQuery query, object args);
    public abstract object Execute(WidgetData data, IIntelliQuery query, object args);
    #endregion
  }
}
