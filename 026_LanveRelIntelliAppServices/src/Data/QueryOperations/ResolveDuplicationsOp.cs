/*
 * Gives an assignable a new GUID as its UniqueID when its set item's key appears on more than one
 * foreground item of the widget's panels. The static ENABLED flag turns the operation on or off
 * for every instance.
 */
namespace LanveRel.IntelliAppServices.Data.QueryOperations
{
  using Prism.Libraries.QuestionComposition.Data.Parameterization;
  using Prism.Libraries.QuestionComposition.Data;
  using LanveRel.IntelliAppServices.Data.Panels.Items;
  using LanveRel.IntelliAppServices.Query;
  using System;
  using System.Linq;
  using Prism.Runtime.Base.Exceptions;

  public class ResolveDuplicationsOp: QueryOperation
  {
    public static bool ENABLED = true;

    public override bool CanExecute(WidgetData data, IIntelliQuery query, object args)
    {
      return ENABLED;
    }
    public override object Execute(WidgetData data, IIntelliQuery query, object args)
    {
      // Args must be a Tuple of the item and its assignable; the assignable is returned whether or
      // not it was changed.
      var itemAndAssignable = args as Tuple<DataPanelItem, IAssignable>;

      if (itemAndAssignable.Item1 is SetItem)
      {
        if (data.Panels.EnumerateNonBackgroundItems().OfType<SetItem>().Where(item => item.Key == itemAndAssignable.Item1.Key).Count() > 1)
        {
          itemAndAssignable.Item2.UniqueID = Guid.NewGuid().ToString();
        }
      }
      return itemAndAssignable.Item2;
    }

  }
}
