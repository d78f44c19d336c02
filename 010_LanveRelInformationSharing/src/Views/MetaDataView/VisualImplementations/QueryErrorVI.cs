/*
 * Draws query error nodes in the tree without highlight or expansion indicator and shows the
 * error's details as a tooltip on hover. SetNode rejects anything but a QueryErrorNode with an
 * InvalidOperationException. Both SetNode and SetOwner drop the cached tooltip, so the next hover
 * rebuilds it from the node's QueryError through RecalcTooltip. TriggerMouseLeave hides the
 * tooltip only while it is still the one the manager is showing, and Env finds the environment
 * through the tree's parent DataExplorer.
 */
using System;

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
using Prism.Runtime.Common.Controls;
using LanveRel.InformationSharing.Common;
using LanveRel.InformationSharing.Common.Tooltips;
using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;

namespace LanveRel.InformationSharing.Views.MetaDataView.VisualImplementations
{
  public class QueryErrorVI : TreeSmallIconImplementation
  {
    /// <summary>
    /// Cached tooltip for the current node; rebuilt on demand after any change of owner or node.
    /// </summary>
    TooltipData _tooltip;

    #region Constructor

    public QueryErrorVI()
      : base()
    {
      // Both highlight types are set to None below, so the row shows no border or insert marker on
      // hover or selection.
      this.HighlightWhenMouseOverEntireRow = false;
      this.ShowExpansionIndicator = false;
      this.SolidSelectionFill = true;

      // Hover display definitions
      this.SelectedStateHighlightType = NodeHighlightType.None;
      this.MouseOverHighlightType = NodeHighlightType.None;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets the active environment or returns null if not successful.
    /// </summary>
    public Prism.Runtime.AES.Host.Environment Env
    {
      // Returns null as soon as the node, its tree or a DataExplorer parent is missing.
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

    /// <summary>
    /// Any node that is not a QueryErrorNode leaves the tooltip null.
    /// </summary>
    internal void RecalcTooltip()
    {
      _tooltip = null;
      if (!(Owner.Node is QueryErrorNode))
        return;
      var node = Owner.Node as QueryErrorNode;
      _tooltip = new QueryErrorTooltipData(node.QueryError);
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
      // A null node is still accepted, which detaches the current node.
      if ((node != null) &&
          (!(node is QueryErrorNode)))
        throw new InvalidOperationException("QueryErrorVI support only QueryErrorNode assignments");

      base.SetNode(node);

      // Reset the tooltip.
      _tooltip = null;
    }

    #endregion

    #region Base method implementations

    public override object Clone()
    {
      QueryErrorVI result = new QueryErrorVI();
      if (Owner != null)
        result.SetOwner(this.Owner);
      return result;
    }

    #endregion

    #region Mouse interaction

    public override void TriggerMouseLeave(EventArgs e)
    {
      base.TriggerMouseLeave(e);

      // Leaves alone a tooltip that some other element has since put up.
      if ((_tooltip == null) ||
          (Env.TooltipManager.CurrentTooltip != _tooltip))
        return;

      Env.TooltipManager.Hide();
    }

    public override void TriggerMouseHover(MouseEventArgs e)
    {
      base.TriggerMouseHover(e);

      if (Owner.Node == null)
        return;

      // The caption hint is switched off on every hover over a node, and nothing in this class
      // turns it back on.
      this.ShowCaptionHint = false;

      if (_tooltip == null)
        RecalcTooltip();
      ShowTooltip(Env, _tooltip);
    }

    #endregion
  }
}
