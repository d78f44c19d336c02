/*
 * Builds a small time hierarchy from captioned member sets. It checks the preorder drill walk with
 * a stop condition, the last leaf lookup, the parent links, and an empty hierarchy.
 */
using System.Collections.Generic;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.iMenu.WidgetDrills;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Xunit;

namespace LanveRel.IntelliAppServices.Tests
{
    // Hierarchy navigation: drill targets are found by a preorder walk that a stop condition can prune.
    public class HierarchyTests
    {
        private static HierarchyItem Item(string caption, params HierarchyItem[] children)
        {
            var item = new HierarchyItem(new Set(new MemberSlicer()) { Caption = caption });
            foreach (var child in children)
                item.Children.Add(child);
            return item;
        }

        [Fact]
        public void DrillDownWalksPreorderAndSkipsStoppedBranches()
        {
            // The tree is Year with Quarter (holding Month) and Week (holding Day). The walk
            // visits Year, Quarter and Month. When it reaches Week the stop condition is true, so
            // Week is not visited and neither is Day. The last leaf of the whole tree is still
            // Day.
            HierarchyItem root = Item("Year", Item("Quarter", Item("Month")), Item("Week", Item("Day")));
            var hierarchy = new Hierarchy("Time", root);
            var visited = new List<string>();

            root.DrillDownHelper(i => visited.Add(i.Caption), i => i.Caption == "Week");

            Assert.Equal(new[] { "Year", "Quarter", "Month" }, visited);
            Assert.Equal("Day", hierarchy.GetLastLeaf().Caption);
            Assert.Same(root, root.Children[0].Parent);
            Assert.Null(new Hierarchy("Empty").GetLastLeaf());
        }
    }
}
