/*
 * Shows a tooltip describing a set when the mouse hovers over a SetNode row in a custom tree. The
 * tooltip data is built only on hover, from the node's original set, and kept in a field. It is
 * dropped whenever the owner or node changes, so a reused implementation does not keep data from
 * an earlier node. The environment, and with it the tooltip manager, comes from the tree view's
 * parent DataExplorer, and any missing link in that chain gives null.
 */
using System.Windows.Forms;
using Prism.Runtime.AES.Host;
using LanveRel.InformationSharing.Common.Tooltips;
using LanveRel.InformationSharing.Views.MetaDataView.Nodes;

using System;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Views.MetaDataView.VisualImplementations
{
	public class SetNodeImp : Visualization.CustomControls.CustomTree.TreeSmallIconImplementation
	{
		/// <summary>
		/// Cached tooltip for the current owner node; null until the first hover, or after the
		/// owner or node changes.
		/// </summary>
		Common.Tooltips.SetTooltipData _tooltip;

		public SetNodeImp()
		{
			ShowExpansionIndicator = true;
			SolidSelectionFill = true;
			HighlightWhenMouseOverEntireRow = true;
			MouseOverHighlightType = Visualization.CustomControls.CustomTree.NodeHighlightType.Standard;
			SelectedStateHighlightType = Visualization.CustomControls.CustomTree.NodeHighlightType.HorizontalStreak;
			ShowCaptionHint = false;
		}

		public Environment Env
		{
			get
			{
				// Each guard covers a node not yet attached to a tree, or a tree hosted outside a
				// DataExplorer.
				if (Node == null) return null;

				if (Node.TreeView == null) return null;

				DataExplorer mdeui =
					Node.TreeView.Parent as DataExplorer;

				if (mdeui == null) return null;

				return mdeui.Env;
			}
		}

		internal void RecalcTooltip()
		{
			// Cleared first, so that an owner whose node is not a SetNode ends with no tooltip
			// rather than an old one.
			_tooltip = null;

			if (!(Owner.Node is SetNode))
			{
				return;
			}
			_tooltip = new SetTooltipData(
				((SetNode)Owner.Node).GetOriginalSet());
		}

		public override void SetOwner(Visualization.CustomControls.CustomTree.CustomTreeNodeElement owner)
		{
			base.SetOwner(owner);
			if (_tooltip != null) Env.TooltipManager.Hide();
			_tooltip = null;
		}

		public override void SetNode(Visualization.CustomControls.CustomTree.CustomTreeNode node)
		{
			// Read before base.SetNode, because replacing the node can change what Env resolves
			// to, and the old environment is the one showing the tooltip.
			Environment envt = Env;
			base.SetNode(node);
			if (_tooltip != null && envt != null) envt.TooltipManager.Hide();
			_tooltip = null;
		}

		public override object Clone()
		{
			SetNodeImp result = new SetNodeImp();
			if (Owner != null) result.SetOwner(Owner);
			return result;
		}

		public override void TriggerMouseLeave(EventArgs e)
		{
			base.TriggerMouseLeave(e);

			Environment envt = Env;
			// Hides only when this row's tooltip is the one on screen, so leaving this row does
			// not close a tooltip opened by another row.
			if (_tooltip == null || envt == null ||
				envt.TooltipManager == null ||
				envt.TooltipManager.CurrentTooltip != _tooltip)
				return;

			envt.TooltipManager.Hide();
		}

		public override void TriggerMouseHover(MouseEventArgs e)
		{
			base.TriggerMouseHover(e);

			// The tooltip is built on the first hover after it was cleared and reused on later
			// hovers.
			if (_tooltip == null)
				RecalcTooltip();

			ShowTooltip(Env, _tooltip);
		}
	}
}
