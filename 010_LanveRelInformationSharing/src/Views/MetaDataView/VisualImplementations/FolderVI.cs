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
using LanveRel.InformationSharing.Common;
using LanveRel.InformationSharing.Common.Tooltips;

namespace LanveRel.InformationSharing.Views.MetaDataView.VisualImplementations
{
  /// <summary>
  /// Folder tiles toggle on a single left click instead of expanding on a double click.
  /// </summary>
  public class FolderVI : DefaultVI
  {
    public FolderVI()
      : base()
    {
      // By default, folders are just that, folders.
      ExpandOnDoubleClick = false;
    }

    #region Base method implementations

    /// <summary>
    /// Returns a new FolderVI bound to the same owner, if there is one.
    /// </summary>
    public override object Clone()
    {
      FolderVI result = new FolderVI();
      if (Owner != null)
        result.SetOwner(this.Owner);
      return result;
    }

    #endregion

    #region Mouse interaction

    public override void TriggerMouseClick(MouseEventArgs e)
    {
      base.TriggerMouseClick(e);

      // This is a folder tile.
      if ((e.Button == System.Windows.Forms.MouseButtons.Left) &&
          (!oMouseOverExpansionRectangle))
      {
        // Only left clicks that land outside the expansion indicator toggle the node here; clicks
        // on the indicator are left to the base handling.
        Node.Toggle();
      }
    }

    #endregion
  }
}
