using System.Windows.Forms;

namespace LanveRel.Visualization.Canvas.GraphicElements
{
	/// <summary>
	/// This is the root node of the entire tree.
	/// It will not be visible on the tree where the first visible node will be the
	/// second level nodes and onwards.
	/// </summary>
	internal class RootNode : TreeNode
	{
		/// <summary>
		/// Defines the RootNode node.
		/// </summary>
		/// <param name="tree">The tree that makes use of this node.</param>
		internal RootNode(SITree tree)
		{
            // Both the node and its child collection are tied to the tree, so children added later
            // belong to it.
            SetTree(tree);
            Nodes.SetTree(tree);

			// Always expanded so the second level nodes, the first ones shown, count as visible.
			oExpanded = true;
            UpdateVisibleNodes(-1);
		}

		internal override void SetCheck(bool val)
		{
			// root node doesnt check
		}

        /// <summary>
        /// Index and depth of -1 put the hidden root outside the visible numbering, so the first
        /// shown level has depth 0.
        /// </summary>
        public override int GlobalIndex
        {
            get { return -1; }
        }

        public override int Depth
		{
			get {return -1; }
		}

		public override object Clone()
		{
			// The clone gets a copy of the child collection, not the same collection object.
			return (new RootNode(TreeView) { oNodes = (TreeNodes)oNodes.Clone() });
		}
	}
}
