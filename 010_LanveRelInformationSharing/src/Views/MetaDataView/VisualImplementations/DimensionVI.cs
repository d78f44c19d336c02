/*
 * Draws a folder-like dimension node in the tree and, when the dimension is merged with others, a
 * 16x16 marker icon near the row's right edge with its own tooltip. MergedDimensionImageBounds
 * computes that icon's rectangle; Draw paints the icon into it and TriggerMouseMove tests the
 * mouse position against it. The tooltip is shown once when the mouse enters the icon and hidden
 * when it exits, and _isMouseOverMergedDimensionIcon records whether the tooltip is currently up.
 * TriggerMouseLeave repeats the hide step, so leaving the row also removes the tooltip.
 */
using System;
using System.Linq;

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
using Prism.Runtime.Common.Controls;
using LanveRel.InformationSharing.Views.MetaDataView.Nodes;

namespace LanveRel.InformationSharing.Views.MetaDataView.VisualImplementations
{
  public class DimensionVI : FolderVI
  {
    /// <summary>
    /// True while the merged-dimension tooltip is shown; it makes the show happen once per entry,
    /// lets the hide run only when needed, and keeps the caption hint off in between.
    /// </summary>
    private bool _isMouseOverMergedDimensionIcon;

    #region Constructor

    public DimensionVI()
      : base()
    {
      this.ShowExpansionIndicator = true;
    }

    #endregion

    #region Visual helpers

    /// <summary>
    /// Rectangle in element coordinates; Rectangle.Empty when the element or its tree is missing.
    /// </summary>
    private Drawing.Rectangle MergedDimensionImageBounds
    {
      get
      {
        if ((this.Owner == null) || 
            (this.Owner.Owner == null))
          return Drawing.Rectangle.Empty;

        int width = 16; // 16px
        int height = 16; // 16px
        // Example: with a client width of 300 and an element X of 20, x = 300 - 6 - 16 - 20 = 258;
        // with a row height of 25, y = round((25 - 1 - 16) / 2) = 4.
        int a_iX = this.Owner.Owner.CustomClientSize.Width - 6 - width - Owner.X;
        int a_iY = (int)Math.Round((this.Owner.Owner.RowHeight - 1 - height) / 2.0, 0);
        return new Drawing.Rectangle(a_iX, a_iY, width, height);
      }
    }

    #endregion

    #region Drawing

    /// <summary>
    /// This method is called during drawing operations on the item.  Derived versions may alter the base
    /// drawing if needed.
    /// </summary>
    /// <param name="e">Drawing event information</param>
    public override void Draw(PaintEventArgs e)
    {
      base.Draw(e);

      // Alert for merged dimensions
      DimensionNode node = (DimensionNode)Owner.Node;
      if ((node != null) &&
          (node.IsDimensionMergedWithOthers))
      {
        Drawing.Rectangle bounds = this.MergedDimensionImageBounds;
        // The source rectangle starts at the origin and has the target size, so the image's
        // top-left 16x16 pixels are drawn without scaling.
        Drawing.Rectangle source = new Drawing.Rectangle(new Drawing.Point(0, 0), bounds.Size);
        e.Graphics.DrawImage(ResourceExtractor.GetImage("merged_columns.png"), bounds, source, Drawing.GraphicsUnit.Pixel);
      }
    }

    #endregion

    #region Mouse interaction

    public override void TriggerMouseMove(MouseEventArgs e)
    {
      base.TriggerMouseMove(e);

      if (Owner.Node == null)
        return;

      DimensionNode node = (DimensionNode)Owner.Node;
      if ((node != null) &&
          (node.IsDimensionMergedWithOthers))
      {
        Drawing.Rectangle mergedImage = MergedDimensionImageBounds;

        // Mouse over expansion rectangle
        if (mergedImage.Contains(e.X, e.Y))
        {
          // Only the first move into the icon builds and shows the tooltip; later moves inside it
          // return without doing anything more.
          if (!_isMouseOverMergedDimensionIcon)
          {
            ShowCaptionHint = false;
            _isMouseOverMergedDimensionIcon = true;

            // Update the tooltip
            TooltipData data = new TooltipData("Dimension is Merged with other Dimensions.");
            data.HorizontalAlignment = TooltipHorizontallAlignment.Center;
            data.VerticalAlignment = TooltipVerticalAlignment.Bottom;
            data.SupportSwitch = false;

            data.Source = this;
            // The tooltip is anchored at the icon's horizontal centre (X + 8, half of its 16px
            // width), corrected for scroll position and element offset, at the element's top, then
            // converted to screen coordinates.
            data.Location = Owner.Owner.PointToScreen(new Drawing.Point(Owner.Owner.CustomScrollPosition.X + Owner.X + this.MergedDimensionImageBounds.X + 8, Owner.Y));

            Prism.Runtime.AES.Host.Environment oEnv = Env;
            if (oEnv != null)
            {
              oEnv.TooltipManager.Show(data);
            }
          }
          // Returning here skips the cleanup below for as long as the pointer stays on the icon.
          return;
        }
      }

      // Cleanup tooltip, if needed.
      if (_isMouseOverMergedDimensionIcon)
      {
        ShowCaptionHint = true;
        _isMouseOverMergedDimensionIcon = false;

        Prism.Runtime.AES.Host.Environment oEnv = Env;
        if (oEnv != null)
        {
          oEnv.TooltipManager.Hide();
        }
      }
    }

    public override void TriggerMouseLeave(EventArgs e)
    {
      base.TriggerMouseLeave(e);

      // Cleanup tooltip, if needed.
      if (_isMouseOverMergedDimensionIcon)
      {
        ShowCaptionHint = true;
        _isMouseOverMergedDimensionIcon = false;

        Prism.Runtime.AES.Host.Environment oEnv = Env;
        if (oEnv != null)
        {
          oEnv.TooltipManager.Hide();
        }
      }
    }

    #endregion

    #region Base method implementations

    /// <summary>
    /// The clone is bound to the same owner, but its hover flag starts at false.
    /// </summary>
    public override object Clone()
    {
      DimensionVI result = new DimensionVI();
      if (Owner != null)
        result.SetOwner(this.Owner);
      return result;
    }

    #endregion
  }
}
