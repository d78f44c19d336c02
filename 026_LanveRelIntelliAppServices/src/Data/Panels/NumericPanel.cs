/*
 * A data panel that accepts only StaticNumber assignables and wraps each one in a NumericItem
 * hosted by this panel. IsSupported and CreateItem apply the same type test, so CreateItem returns
 * null exactly when IsSupported returns false.
 */
using System;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data;


namespace LanveRel.IntelliAppServices.Data.Panels
{
  /// <summary>
  /// This class is a data panel that uses NumericItems as data items.
  /// </summary>
  public class NumericPanel : DataPanel
  {
    /// <inherit />
    public NumericPanel(WidgetData host, String id) : base(host, id, null, null)
    {

    }

    /// <inherit />
    public override DataPanelItem CreateItem(IAssignable assignable)
    {
      StaticNumber number = null;
      if(assignable is StaticNumber) number = (StaticNumber)assignable;
      // A null or non-number assignable fails the type test above, so it yields no item rather
      // than an exception.
      if(number == null) return null;
      return new NumericItem(this, number);
    }

    /// <inherit />
    public override Boolean IsSupported(IAssignable assignable)
    {
      return assignable is StaticNumber;
    }
  }
}
