/*
 * A data panel that accepts only StaticString assignables and wraps each one in a TextItem whose
 * host is this panel. CreateItem returns null for exactly the inputs that IsSupported rejects.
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
  /// This class is a data panel that uses TextItems as data items.
  /// </summary>
  public class TextPanel : DataPanel
  {
    /// <inherit />
    public TextPanel(WidgetData host, String id) : base(host, id, null, null)
    {

    }

    /// <inherit />
    public override DataPanelItem CreateItem(IAssignable assignable)
    {
      StaticString convert = null;
      if(assignable is StaticString) convert = (StaticString)assignable;
      // A null or non-StaticString assignable leaves convert null, so no item is created.
      if(convert == null) return null;
      return new TextItem(this, convert);
    }

    /// <inherit />
    public override Boolean IsSupported(IAssignable assignable)
    {
      return assignable is StaticString;
    }
  }
}
