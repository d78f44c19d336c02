using System.Collections.Generic;

namespace LanveRel.IntelliAppServices.Collections
{
  /// <summary>
  /// Collection for sorted AnalyticalPanels
  /// </summary>
  public class IAnalyticalPanels : List<IAnalyticalPanel>
  {
    /// <summary>
    /// property which gives the information whether a collection is empty
    /// </summary>
    public bool IsEmpty
    {
      // True only when the list holds no panels.
      get
      {
        return (Count == 0);
      }
    }
  }
}
