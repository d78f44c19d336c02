/*
 * Event data for ParseTree.OnNodeAdded, carrying the added node and its index in the tree's node
 * list.
 */
namespace Prism.Runtime.Common.Parsing
{
	public class ParseTreeEventArgs : System.EventArgs
	{
		private ParseTreeNode node;
		private int nodeIndex;

		public ParseTreeEventArgs(ParseTreeNode node, int nodeIndex)
		{
			this.node = node;
			this.nodeIndex = nodeIndex;
		}

		public ParseTreeNode Node
		{
			get
			{
				return this.node;
			}
		}

		public int NodeIndex
		{
			get
			{
				return this.nodeIndex;
			}
		}
	}
}
