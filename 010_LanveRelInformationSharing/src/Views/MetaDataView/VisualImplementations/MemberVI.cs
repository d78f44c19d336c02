/*
 * Draws member nodes in the tree, using bold fonts for default members and a tooltip for
 * calculated members of calculated dimensions. The tooltip is built lazily: SetOwner and SetNode
 * discard it, TriggerMouseHover rebuilds it through RecalcTooltip when it is missing and shows it,
 * and TriggerMouseLeave hides it only if it is still the manager's current tooltip. SetNode also
 * turns the caption hint on exactly for such calculated members. The Font and HighlightFont
 * getters choose the bold variants from the IsDefault flag of the owner's node, falling back to
 * the assigned node.
 */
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
using LanveRel.InformationSharing.Common;
using LanveRel.InformationSharing.Common.Tooltips;
using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Online;

namespace LanveRel.InformationSharing.Views.MetaDataView.VisualImplementations
{
  public class MemberVI : DefaultVI
  {
    /// <summary>
    /// Bold font for a default member in its normal state; _DefaultHightlight adds underline for
    /// its highlighted state.
    /// </summary>
    private static readonly Drawing.Font _DefaultMemberFont = new Drawing.Font("Microsoft Sans Serif", 8.25f, Drawing.FontStyle.Bold);

    public static readonly Drawing.Font _DefaultHightlight = new Drawing.Font("Microsoft Sans Serif", 
                                                                       8.25f,
                                                                       Drawing.FontStyle.Bold | Drawing.FontStyle.Underline);

    /// <summary>
    /// Cached tooltip; null until the first hover on a calculated member, and reset whenever the
    /// owner or node changes.
    /// </summary>
    MemberTooltipData _tooltip;

    #region Constructor

    public MemberVI()
      : base()
    {
      this.ShowExpansionIndicator = true;
    }

    #endregion

    /// <summary>
    /// Leaves the tooltip null for a non-member node, or for a member that is not a calculated
    /// member of a calculated dimension.
    /// </summary>
    internal void RecalcTooltip()
    {
      _tooltip = null;
      if (!(Owner.Node is IMemberNode))
        return;
      var node = Owner.Node as IMemberNode;
      if ((node.Member.ParentDimension.DimensionType == DimensionTypes.Calculated) &&
          (node.Member is CalculatedMember))
        _tooltip = new MemberTooltipData(node.Member);
    }

    #region Events subscription handlers

    private void HandleClickOnMeasure(IMeasure measure)
    {
    }

    private void HandleClickOnMember(IMember member)
    {
    }

    private void HandleClickOnCalculatedMeasure(CalculatedMember member)
    {
    }

    private void HandleClickOnCalculatedMember(CalculatedMember member)
    {
    }

    #endregion

    #region Visual Implementation overrides

    /// <summary>
    /// Sets the control that this implementation is attached to.
    /// </summary>
    /// <param name="owner">CustomTree Element object</param>
    public override void SetOwner(CustomTreeNodeElement owner)
    {
      base.SetOwner(owner);

      _tooltip = null;
    }

    /// <summary>
    /// Sets the node that we will be drawing with this implementation
    /// </summary>
    /// <param name="node">Node to draw</param>
    public override void SetNode(CustomTreeNode node)
    {

      // A non-member node is reported through ErrorReporting but still assigned; only member nodes
      // update the caption hint below.
      if ((node != null) && (!(node is IMemberNode)))
        ErrorReporting.Assert(false, "MemberVI", "SetNode", node.GetType().Name);

      base.SetNode(node);

      // Reset the tooltip.
      _tooltip = null;
      if ((node != null) && (node is IMemberNode))
      {
        IMemberNode memberNode = node as IMemberNode;
        this.ShowCaptionHint = (memberNode.Member.ParentDimension.DimensionType == DimensionTypes.Calculated) &&
                               (memberNode.Member is CalculatedMember);
      }
    }
    #endregion

    #region Base method implementations

    public override object Clone()
    {
      MemberVI result = new MemberVI();
      if (Owner != null)
        result.SetOwner(this.Owner);
      return result;
    }

    /// <summary>
    /// A default member gets the bold underlined font; any other node gets Font, which for a
    /// non-default or non-member node is the base font.
    /// </summary>
    public override Drawing.Font HighlightFont
    {
      get
      {
        IMemberNode member = null;
        if ((Owner != null) && (Owner.Node != null))
          member = Owner.Node as IMemberNode;
        else if (Node != null)
          member = Node as IMemberNode;

        if (member == null || !member.IsDefault)
          return this.Font;
        else
          return _DefaultHightlight;
      }
    }

    public override Drawing.Font Font
    {
      get
      {
        IMemberNode member = null;
        if ((Owner != null) && (Owner.Node != null))
          member = Owner.Node as IMemberNode;
        else if (Node != null)
          member = Node as IMemberNode;

        if (member == null || !member.IsDefault)
          return base.Font;
        else
          return _DefaultMemberFont;
      }
    }

    #endregion

    #region Mouse interaction

    public override void TriggerMouseLeave(EventArgs e)
    {
      base.TriggerMouseLeave(e);

      Prism.Runtime.AES.Host.Environment env = Env;

      // Hides only the tooltip this element put up; a tooltip shown by another element stays
      // visible.
      if ((_tooltip == null) ||
          (env == null) ||
          (env.TooltipManager.CurrentTooltip != _tooltip))
        return;

      Env.TooltipManager.Hide();
    }

    public override void TriggerMouseHover(MouseEventArgs e)
    {
      base.TriggerMouseHover(e);

      if (Owner.Node == null)
        return;

      IMemberNode node = Owner.Node as IMemberNode;
      // For other kinds of member, a hover does nothing beyond the base handling and the caption
      // hint is left as it is.
      if ((node.Member.ParentDimension.DimensionType == DimensionTypes.Calculated) &&
          (node.Member is CalculatedMember))
      {
        this.ShowCaptionHint = false;

        if (_tooltip == null)
          RecalcTooltip();
        ShowTooltip(Env, _tooltip);
      }
    }

    public override void TriggerMouseClick(MouseEventArgs e)
    {
      base.TriggerMouseClick(e);
    }

    #endregion
  }
}
