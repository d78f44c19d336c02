/*
 * Tests the custom tree's visible-node count and the month box's handling of a null date
 * selection; neither builds a canvas, so both run without the display guard.
 */
using LanveRel.Visualization.CustomControls.CustomTree;
using LanveRel.Visualization.DateTimeControls.MonthView;
using Xunit;

namespace LanveRel.Visualization.Tests
{
    // Job: custom tree control (nodes, expand/collapse, visible rows).
    public class CustomTreeTests
    {
        [Fact]
        public void ChildInsertedUnderCollapsedNodeIsCountedOnlyOnExpand()
        {
            var tree = new CustomTree();
            var parent = new CustomTreeNode("parent");
            tree.Nodes.Add(parent);
            // Inserted while the parent is collapsed, the child adds no visible row: the count
            // stays at 1, the parent alone, until Expand makes it 2.
            parent.Nodes.Insert(0, new CustomTreeNode("child"));

            Assert.Equal(1, parent.VisibleNodesCount);
            parent.Expand();
            Assert.Equal(2, parent.VisibleNodesCount);
        }
    }

    // Job: month calendar (day selection).
    public class MonthBoxTests
    {
        [Fact]
        public void SelectedDatesTakesNullAsNoSelection()
        {
            var box = new MonthBox();
            box.SelectedDates = new[] { box.CurrentMonth };
            // Null is expected to clear the selection to an empty collection, leaving neither null
            // nor the earlier date.
            box.SelectedDates = null;
            Assert.Empty(box.SelectedDates);
        }
    }
}
