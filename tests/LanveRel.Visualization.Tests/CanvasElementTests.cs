/*
 * Tests the canvas tree element, the virtual grid's cell arithmetic, the grid container's auto
 * size and the hotspots of a connectable tree. NoDisplay, read from the DISPLAY environment
 * variable, is the guard shared with the other canvas test classes: each fact checks it and calls
 * a private static body only when a display is present. Each body builds its own canvas or grid,
 * so the tests share no state and can run in any order.
 */
using System;
using System.Drawing;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Edges;
using LanveRel.Visualization.Canvas.GraphicElements.Grid;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.SIGrid;
using Xunit;

namespace LanveRel.Visualization.Tests
{
    // Jobs: tree graphic element on the canvas, virtual grid and its canvas host, edge hotspots.
    // Canvas and grid are WinForms controls: under Mono they need an X display (run the tests
    // with xvfb-run); without one these tests return at once (bodies are separate methods: Mono runs type initializers
    // that open the display when it compiles a method, before a guard could return).
    public class CanvasElementTests
    {
        /// <summary>
        /// True when DISPLAY is unset or empty; it is read on every call rather than cached.
        /// </summary>
        internal static bool NoDisplay
        {
            get { return string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")); }
        }

        [Fact]
        public void TreeShowsVisibleNodesSelectsAndScrolls()
        {
            if (!NoDisplay) TreeShowsVisibleNodesSelectsAndScrollsBody();
        }

        private static void TreeShowsVisibleNodesSelectsAndScrollsBody()
        {
            var tree = new SITree(new LanveRel.Visualization.Canvas.Canvas());
            tree.Size = new Size(200, 60);
            int selections = 0, expands = 0;
            tree.SelectionChanged += (s, e) => selections++;
            tree.BeforeNodeExpand += (s, e) => expands++;
            var a = new TreeNode("alpha", 1);
            tree.Nodes.Add(a);
            for (int i = 0; i < 10; i++) a.Nodes.Add(new TreeNode("child " + i, 100 + i));
            tree.Nodes.Add(new TreeNode("beta", 2));
            // While collapsed, only the two top nodes count as rows, so the real height is two row
            // heights even though alpha holds ten children.
            Assert.Equal(2 * tree.RowHeight, tree.RealSize.Height);

            // Expanding raises BeforeNodeExpand once and adds alpha's ten children as rows, so the
            // height becomes 2 + 10 = 12 row heights.
            a.Expand();
            Assert.Equal(1, expands);
            Assert.Equal(12 * tree.RowHeight, tree.RealSize.Height);
            Assert.NotNull(tree.GetElementByNode(a.Nodes[9]));

            // Tag 105 belongs to "child 5", since the children's tags run from 100 to 109;
            // selecting it raises SelectionChanged once and makes it the focused node.
            TreeNode found = tree.FindByTag(105);
            tree.Select(found);
            Assert.Equal(1, selections);
            Assert.Same(found, tree.FocusedNode);

            // The 60-pixel view holds only a few of the twelve rows, so showing the last child
            // must scroll down past 0.
            tree.Show(a.Nodes[9]);
            Assert.True(tree.ScrollPosition.Y > 0);
            // Drawing the scrolled tree into a bitmap of the view's size has no assertion; it
            // passes when the draw does not throw.
            using (var bmp = new Bitmap(200, 60))
            using (var g = Graphics.FromImage(bmp))
                tree.Draw(ExtendedGraphics.CreateForScreen(g, new Rectangle(0, 0, 200, 60), null));

            // After the collapse the hidden children have no graphic element, so the lookup that
            // succeeded before now returns null.
            a.Collapse();
            Assert.Null(tree.GetElementByNode(a.Nodes[9]));
            tree.ClearAllNodes();
            Assert.False(tree.HasItems);
        }

        [Fact]
        public void GridConvertsCellsToPixelsAndBack()
        {
            if (!NoDisplay) GridConvertsCellsToPixelsAndBackBody();
        }

        private static void GridConvertsCellsToPixelsAndBackBody()
        {
            var grid = new GridVirtual();
            grid.Redim(5, 3);
            // Position(2, 1) is row 2, column 1, so with default sizes its cell starts one column
            // width across and two row heights down, and is one default cell in size.
            var cell = new Rectangle(CanvasGrid.DEFAULT_COL_WIDTH, CanvasGrid.DEFAULT_ROW_HEIGHT * 2,
                CanvasGrid.DEFAULT_COL_WIDTH, CanvasGrid.DEFAULT_ROW_HEIGHT);
            Assert.Equal(cell, grid.ConvertIndexToGrid(new Position(2, 1)));
            Assert.Equal(new Position(2, 1), grid.ConvertGridToIndex(new Point(100, 50), true));
            // x = 1000 lies past the three columns; with true the result snaps to the last column,
            // 2, while false on the next line gives an empty position.
            Assert.Equal(new Position(2, 2), grid.ConvertGridToIndex(new Point(1000, 50), true));
            Assert.True(grid.ConvertGridToIndex(new Point(1000, 50), false).IsEmpty());
        }
    

        [Fact]
        public void GridContainerAutoSizesToItsGrid()
        {
            if (!NoDisplay) GridContainerAutoSizesToItsGridBody();
        }

        private static void GridContainerAutoSizesToItsGridBody()
        {
            var canvas = new LanveRel.Visualization.Canvas.Canvas();
            canvas.SizeSettings = LanveRel.Visualization.Canvas.PageSizeSettings.r800x600;
            var host = new GridContainer(canvas, "g1");
            var grid = new CanvasGrid();
            grid.Redim(4, 3);
            host.Control = grid;
            // With AutoSize set to Both after the grid is attached, the host sizes to 3 column
            // widths by 4 row heights; the assertions allow up to 20 extra pixels across and 40
            // down beyond the cells.
            host.AutoSize = Prism.Runtime.Base.AutoSizeTypes.Both;
            Assert.True(host.Width >= 3 * CanvasGrid.DEFAULT_COL_WIDTH && host.Width < 3 * CanvasGrid.DEFAULT_COL_WIDTH + 20, "width " + host.Width);
            Assert.True(host.Height >= 4 * CanvasGrid.DEFAULT_ROW_HEIGHT && host.Height < 4 * CanvasGrid.DEFAULT_ROW_HEIGHT + 40, "height " + host.Height);
        }

        [Fact]
        public void ConnectableTreeHandsOutOneHotSpotPerSide()
        {
            if (!NoDisplay) ConnectableTreeHandsOutOneHotSpotPerSideBody();
        }

        private static void ConnectableTreeHandsOutOneHotSpotPerSideBody()
        {
            var tree = new ConnectableTree(new LanveRel.Visualization.Canvas.Canvas());
            IEdgeConnector connector = tree.ConnectionsManager;
            // The tree hands out one distinct hotspot per side: GetAnyHotSpot returns the left
            // one, the right one is another object, None gives null, and a hotspot reaches back to
            // the tree through HostingConnectable.
            HotSpot any = connector.GetAnyHotSpot();
            Assert.Same(any, connector.GetHotSpot(HotSpotLocation.Left));
            Assert.NotSame(any, connector.GetHotSpot(HotSpotLocation.Right));
            Assert.Null(connector.GetHotSpot(HotSpotLocation.None));
            Assert.Same(tree, any.HostingConnectable.Host);
        }
    }
}
