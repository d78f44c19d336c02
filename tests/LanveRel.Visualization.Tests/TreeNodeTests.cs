/*
 * Tests the expand and collapse bookkeeping of the canvas tree node's VisibleNodesCount and
 * NextVisibleNode, and that check and select work on a node that belongs to no tree.
 */
using LanveRel.Visualization.Canvas.GraphicElements;
using Xunit;

namespace LanveRel.Visualization.Tests
{
    // Job: tree element (nodes, expand/collapse, visible rows) used by SITree.
    public class TreeNodeTests
    {
        [Fact]
        public void ExpandAndCollapseKeepVisibleRowCounts()
        {
            var parent = new TreeNode("parent");
            var a = new TreeNode("a");
            var b = new TreeNode("b");
            parent.Nodes.Add(a);
            parent.Nodes.Add(b);
            a.Nodes.Add(new TreeNode("a1"));

            // A collapsed node counts only itself; expanding parent adds a and b for 3, and a's
            // child stays hidden until a expands, giving 4.
            Assert.Equal(1, parent.VisibleNodesCount);
            parent.Expand();
            Assert.Equal(3, parent.VisibleNodesCount);
            Assert.Same(a, parent.NextVisibleNode);
            Assert.Same(b, a.NextVisibleNode);

            a.Expand();
            Assert.Equal(4, parent.VisibleNodesCount);
            Assert.Equal("a1", a.NextVisibleNode.Text);
            // a second Expand does not count the rows twice
            a.Expand();
            Assert.Equal(4, parent.VisibleNodesCount);

            // Collapsing the parent hides all three descendants at once, so the count returns to
            // 1.
            parent.Collapse();
            Assert.Equal(1, parent.VisibleNodesCount);
            Assert.False(parent.IsExpanded);
        }

        [Fact]
        public void CheckAndSelectWorkOutsideATree()
        {
            var node = new TreeNode("n", "tag");
            node.Check();
            node.Select();
            Assert.True(node.Checked);
            Assert.True(node.Selected);
            node.ToggleCheck();
            Assert.False(node.Checked);
            // Check and Select set their flags with no TreeView attached, and TreeView stays null.
            Assert.Null(node.TreeView);
        }
    }
}
