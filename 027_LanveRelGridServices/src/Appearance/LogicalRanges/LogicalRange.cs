/*
 * Holds start and end matrix ranges plus a border style and value mask. Start has no setter, so
 * only a subclass can set it through the protected field; a new instance has both ranges and the
 * mask null.
 */
using System.Windows.Forms;

using Prism.Runtime.Common.ValueMasks;

namespace LanveRel.GridServices.Appearance.LogicalRanges
{
  /// <summary>
  /// Summary description for LogicalRange.
  /// </summary>
  public class LogicalRange
  {
    public LogicalRange() { }

    public IMatrixRange Start
    {
      get { return startRange; }
    }

    public IMatrixRange End
    {
      get { return endRange; }
      set { endRange=value; }
    }

    public BorderStyle BorderStyle
    {
      get { return borderStyle; }
      set { borderStyle = value; }
    }

    public IValueMask ValueMask
    {
      get { return valueMask; }
      set { valueMask=value; }
    }

    protected BorderStyle borderStyle;
    protected IValueMask valueMask;
    protected IMatrixRange startRange;
    protected IMatrixRange endRange;


  }
}
