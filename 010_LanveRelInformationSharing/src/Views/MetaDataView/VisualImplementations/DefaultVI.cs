using System;

// some shortcuts
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;

using Fluent = System.Windows;
using Flu_Drawing = System.Windows.Media;

using Drawing = System.Drawing;
using Forms = System.Windows.Forms;
using System.Windows.Forms;

using Prism.Runtime.Common.Resources;
using LanveRel.InformationSharing;
using LanveRel.InformationSharing.Views.MetaDataView.VisualImplementations;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Runtime.AES.Host;

namespace LanveRel.InformationSharing.Views.MetaDataView.VisualImplementations
{
  /// <summary>
  /// DefaultVI is a default visual implementation for special functionality used in the DataExplorer.
  /// It supports:
  /// * Mouse hovering effects
  /// * Expansion notification
  /// * Mouse Interaction
  /// 
  /// Note: Since this implementation is intended for DataExplorer, it assumes there will be one.
  /// </summary>
  public class DefaultVI : TreeSmallIconImplementation
  {
    /// <summary>
    /// Solid selection fill, row-wide hover with an insert-style highlight, and a border for the
    /// selected state.
    /// </summary>
    public DefaultVI()
      : base()
    {
      SolidSelectionFill = true;

      // Hover display definitions
      HighlightWhenMouseOverEntireRow = true;
      MouseOverHighlightType = NodeHighlightType.Insert;
      SelectedStateHighlightType = NodeHighlightType.Border;
    }

    #region Properties

    /// <summary>
    /// Gets the active environment or returns null if not successful.
    /// </summary>
    public Prism.Runtime.AES.Host.Environment Env
    {
      // Goes from node to tree view to parent DataExplorer and returns null at the first missing
      // link, so callers must handle null.
      get
      {
        if (Node == null)
          return null;
        if (Node.TreeView == null)
          return null;
        DataExplorer explorer = Node.TreeView.Parent as DataExplorer;
        if (explorer == null)
          return null;
        return explorer.Env;
      }
    }

    #endregion
  }
}
