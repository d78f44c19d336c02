using System;
using System.Drawing;
using System.Windows.Forms;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Menus;

namespace LanveRel.Visualization.CustomControls.CustomTree
{
	/// <summary>
	/// How one node of a custom tree looks and reacts to the mouse; each node element holds a
	/// clone of the tree's (or the node's) implementation.
	/// </summary>
	public interface ICustomTreeNodeImplementation : ICloneable
	{
		event System.Windows.Forms.PaintEventHandler AfterPaint;
		event System.Windows.Forms.MouseEventHandler MouseUp;
		void Invalidate();
		Rectangle Bounds { get; }
		CustomTreeNodeElement Owner { get; }
		CustomTreeNode Node { get; }
		int MinWidth { get; }
		Font Font { get; set; }
		bool MouseOver { get; }
		void Draw(PaintEventArgs e);
		void SetNode(CustomTreeNode node);
		void SetOwner(CustomTreeNodeElement owner);
		void TriggerMouseEnter(EventArgs e);
		void TriggerMouseLeave(EventArgs e);
		void TriggerMouseMove(MouseEventArgs e);
		void TriggerMouseClick(MouseEventArgs e);
		bool TriggerMouseDown(MouseEventArgs e);
		void TriggerMouseUp(MouseEventArgs e);
		void TriggerMouseHover(MouseEventArgs e);
	}

	/// <summary>
	/// Decides which nodes may be selected together, builds the context menu of a selection and
	/// holds the drag commands offered for it.
	/// </summary>
	public interface ISelectionFilter : IDictionaryElement
	{
		void GenerateContextMenu(CustomTree tree, PrismCustomContextMenuItems items);
		void FilterSelection(CustomSelectedNodes selectedNodes, CustomTreeNodeCollection nodes);
		void Deactivate();
		void RemovedFromSelection(CustomTreeNode node);
		ICommand CurrentDragCommand { get; set; }
		ICommandCollection DragCommands { get; }
		ICommandCollection AvailableDragCommands { get; }
		object GeneratedSelection { get; }
	}

	/// <summary>
	/// A command of a custom tree (drag commands of selection filters), kept in dictionaries by key.
	/// </summary>
	public interface ICommand : IDictionaryElement
	{
		string Caption { get; set; }
		object Execute(ISelectionFilter filter);
	}

	/// <summary>
	/// Creates the child nodes of a node when it is expanded (lazy loading), registered in
	/// CustomTree.Readers under the node's ReaderKey.
	/// </summary>
	public interface IDataReader : IDictionaryElement
	{
		bool Asynch { get; }
		void CreateNodes(CustomTreeNode parent, EventHandler callback);
	}
}
