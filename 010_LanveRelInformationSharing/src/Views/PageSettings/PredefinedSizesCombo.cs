/*
 * Provides a combo box whose drop-down is a tree of built-in page sizes, grouped under three
 * non-selectable headings: pixel based, metric and standard. Each leaf node carries its
 * PageSizeSettings as its tag. When the combo selection changes, the first selected item's tag is
 * passed to the owning PageSize through TriggerComboSelectionChanged. The constructor wires up the
 * combo, fills the tree and preselects A4, and SelectNode lets the owner move the selection to a
 * predefined setting by caption. Dispose detaches both handlers before disposing the combo.
 */
using System;
using System.Drawing;

using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Base.Exceptions;

using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.GraphicElements.ComboContainer;

namespace LanveRel.InformationSharing.Views.PageSettings
{
	public class PredefinedSizesCombo : ElementContainer
	{
		// fields
		const string _Standardaption = "Standard";
		const string _PixelCaption	 = "Pixel based";
		const string _MetricCaption	 = "Metric (ISO)";

		private SITree	oDSTree;
		private PageSize _parent;

		//ctor
		public PredefinedSizesCombo(PageSize parent)
			: base(SIElementType.User)
		{
			// A parent is required because every selection change is forwarded to it.
			if (parent == null)
			{
				throw Exceptions.NullReference("parent");
			}

			_parent = parent;

			this.BorderPen = new Pen(ThemedColors.ControlBorder, 1f);

			// Combo...
			SIComboContainer combo = oElement as SIComboContainer;
			combo.AutoScale = false;
						
			ComboContainerMultiLineView contView = new ComboContainerMultiLineView(this, new TextLineCreator());
			combo.View = contView;

			combo.SelectionChanged += new SIComboSelectionChangedHandler(siCombo_SelectionChanged);
			combo.DropDownChanged += new EventHandler(siCombo_DropDownChanged);
			
			// The container takes the combo's height so that the control matches the field it
			// hosts.
			this.Height = combo.Height;
			
			// Tree..
			oDSTree = new SITree(this);
			oDSTree.DisplaySelection = false;
			oDSTree.HighlightEntireRow = true;
			oDSTree.ImageSize = Size.Empty;
			oDSTree.NodeDistance = 8;
			oDSTree.RowHeight = 20;

			// Add buildt-in sizes
			combo.DroppedDownElement = oDSTree;

			// Nodes are cleared and added between BeginUpdate and EndUpdate, and SelectNode runs
			// only after the tree is complete.
			oDSTree.BeginUpdate();
			oDSTree.Nodes.Clear();

			//1
			TreeNode node = new TreeNode(_PixelCaption);
				// Group headings are made non-selectable and get no tag, while the leaves carry
				// the PageSizeSettings read in siCombo_SelectionChanged.
				node.Selectable = false;
				node.Nodes.Add( new TreeNode(PageSizeSettings.r640x480.Caption, PageSizeSettings.r640x480) );
				node.Nodes.Add( new TreeNode(PageSizeSettings.r800x600.Caption, PageSizeSettings.r800x600) );
				node.Nodes.Add( new TreeNode(PageSizeSettings.r1024x768.Caption, PageSizeSettings.r1024x768) );
				node.Nodes.Add( new TreeNode(PageSizeSettings.r1280x1024.Caption, PageSizeSettings.r1280x1024) );
				node.Expand();

			oDSTree.Nodes.Add(node);
			
			//2
			node = new TreeNode(_MetricCaption);
				node.Selectable = false;
				node.Nodes.Add( new TreeNode(PageSizeSettings.A5.Caption, PageSizeSettings.A5) );
				node.Nodes.Add( new TreeNode(PageSizeSettings.A4.Caption, PageSizeSettings.A4) );
				node.Nodes.Add( new TreeNode(PageSizeSettings.A3.Caption, PageSizeSettings.A3) );
				node.Nodes.Add( new TreeNode(PageSizeSettings.A2.Caption, PageSizeSettings.A2) );
				node.Nodes.Add( new TreeNode(PageSizeSettings.A1.Caption, PageSizeSettings.A1) );
				node.Nodes.Add( new TreeNode(PageSizeSettings.B4.Caption, PageSizeSettings.B4) );
				node.Nodes.Add( new TreeNode(PageSizeSettings.B5.Caption, PageSizeSettings.B5) );
				node.Expand();
			
			oDSTree.Nodes.Add(node);
			
			//3
			node = new TreeNode(_Standardaption);
				node.Selectable = false;
				node.Nodes.Add( new TreeNode(PageSizeSettings.Ledger.Caption, PageSizeSettings.Ledger) );
				node.Nodes.Add( new TreeNode(PageSizeSettings.Letter.Caption, PageSizeSettings.Letter) );
				node.Expand();
			
			oDSTree.Nodes.Add(node);

			oDSTree.EndUpdate();

			SelectNode(PageSizeSettings.A4);
		}

		internal void SelectNode(PageSizeSettings settings)
		{
			// Non-predefined sizes have no node in the tree, so the current selection is left
			// unchanged.
			if (settings.Type != PageSizeType.Predefined)
			{
				return;
			}

			TreeNode node = null;

			for (int i=0; i<oDSTree.Nodes.Count; i++)
			{
				for (int j=0; j<oDSTree.Nodes[i].Nodes.Count; j++)
				{
					// Matching is by caption text rather than by object identity. The setting must
					// match some leaf, because node is used without a null check below.
					if (oDSTree.Nodes[i].Nodes[j].Text.Equals(settings.Caption))
					{
						node = oDSTree.Nodes[i].Nodes[j];
						break;
					}
				}

				// The inner break only leaves the child loop, so this check ends the outer scan.
				if (node != null)
				{
					break;
				}
			}

			// Selects the node in the tree and then resets the combo's displayed selection to that
			// node.
			node.Select();
			(this.Element as SIComboContainer).ResetSelection(node);
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			if (disposing && !IsDisposed)
			{
				SIComboContainer combo = oElement as SIComboContainer;
				// Both handlers are detached before the combo itself is disposed.
				combo.SelectionChanged -= new SIComboSelectionChangedHandler(siCombo_SelectionChanged);
				combo.DropDownChanged -= new EventHandler(siCombo_DropDownChanged);
				combo.Dispose();
			}
		}

		private void siCombo_SelectionChanged(object sender, SIComboSelectionChangedEventArgs e)
		{
			oDSTree.TriggerMouseLeave(new EventArgs());				// make backcolor go back to normal

			_parent.TriggerComboSelectionChanged(e.Items[0].Tag as PageSizeSettings);
		}

		private void siCombo_DropDownChanged(object sender, EventArgs e)
		{
			// Once the drop-down has closed, SetCanvas is called with this container for the tree.
			if (!(oElement as SIComboContainer).IsDroppedDown)
			{
				oDSTree.SetCanvas(this);
			}
		}
	}

}
