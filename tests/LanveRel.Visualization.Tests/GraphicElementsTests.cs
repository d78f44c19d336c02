/*
 * Tests canvas list and chart elements, the visible-row counts and cloning of canvas tree nodes,
 * and the sine gradient layer. Only the list and chart tests build a Canvas, so only they sit
 * behind the NoDisplay guard with separate bodies; the tree node and gradient tests run directly.
 * EmptyOwner supplies a zero size and an empty path, the edge case both gradient tests build on.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Layers;
using LanveRel.Visualization.Chart;
using Xunit;

namespace LanveRel.Visualization.Tests
{
    // Jobs: list, tree and chart elements on the canvas; background gradients. Canvas tests need
    // an X display under Mono, as in CanvasElementTests (bodies are separate methods).
    public class GraphicElementsTests
    {
        /// <summary>
        /// Layer owner with zero size and an empty path; each read of GraphicsPath creates a new
        /// path.
        /// </summary>
        private class EmptyOwner : ILayersOwner
        {
            public Size Size { get { return Size.Empty; } }
            public GraphicsPath GraphicsPath { get { return new GraphicsPath(); } }
        }

        [Fact]
        public void PageUpOnAnEmptyListDoesNotThrow()
        {
            if (!CanvasElementTests.NoDisplay) PageUpOnAnEmptyListDoesNotThrowBody();
        }

        private static void PageUpOnAnEmptyListDoesNotThrowBody()
        {
            var list = new SIList(new LanveRel.Visualization.Canvas.Canvas());
            list.Size = new Size(100, 60);
            var e = new System.Windows.Forms.KeyEventArgs(System.Windows.Forms.Keys.PageUp);
            // The list holds no items, so PageUp has no row to move to; it must still be marked
            // handled rather than throw.
            list.TriggerKeyDown(e);
            Assert.True(e.Handled);
        }

        [Fact]
        public void MouseUpOnAChartContainerWithoutAChartDoesNotThrow()
        {
            if (!CanvasElementTests.NoDisplay) MouseUpOnAChartContainerWithoutAChartDoesNotThrowBody();
        }

        private static void MouseUpOnAChartContainerWithoutAChartDoesNotThrowBody()
        {
            var container = new ChartContainer(new LanveRel.Visualization.Canvas.Canvas(), "c1");
            // The container never got a chart, so a left-button release at (5, 5) must pass
            // without error and Chart stays null.
            container.TriggerMouseUp(new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, 5, 5, 0));
            Assert.Null(container.Chart);
        }

        [Fact]
        public void ChildExpandedUnderACollapsedParentIsCountedOnce()
        {
            var parent = new TreeNode("parent");
            var a = new TreeNode("a");
            parent.Nodes.Add(a);
            a.Nodes.Add(new TreeNode("a1"));

            // Expanding a changes nothing visible while parent is collapsed, so the count stays 1;
            // once parent expands, the rows are parent, a and a1, so a1 is counted once for 3.
            a.Expand();
            Assert.Equal(1, parent.VisibleNodesCount);
            parent.Expand();
            Assert.Equal(3, parent.VisibleNodesCount);
        }

        [Fact]
        public void NodeInsertedUnderACollapsedNodeIsNotCounted()
        {
            var parent = new TreeNode("parent");
            var a = new TreeNode("a");
            parent.Nodes.Add(a);
            parent.Expand();

            // a is still collapsed, so inserting a1 under it leaves a at 1 row and parent at 2,
            // itself and a.
            a.Nodes.Insert(0, new TreeNode("a1"));
            Assert.Equal(1, a.VisibleNodesCount);
            Assert.Equal(2, parent.VisibleNodesCount);
        }

        [Fact]
        public void NodeCollectionClonesItsNodes()
        {
            var parent = new TreeNode("parent");
            parent.Nodes.Add(new TreeNode("a"));

            // Clone returns object, hence the cast; the copy must hold the same count and node
            // text.
            var copy = (TreeNodes)parent.Nodes.Clone();
            Assert.Equal(1, copy.Count);
            Assert.Equal("a", copy[0].Text);
        }

        [Fact]
        public void GradientOnAnEmptyOwnerDrawsNothing()
        {
            // The using block disposes the layer after Draw, so disposal with an empty owner runs
            // as well.
            using (var layer = new SinGradient(new EmptyOwner(), SinGradientType.SinPos, 0f, 255))
            {
                // Nothing is drawn, so no graphics is needed.
                layer.Draw(null);
            }
        }

        [Fact]
        public void SinBrushRunsFromFirstToSecondColor()
        {
            using (var layer = new SinGradient(new EmptyOwner(), SinGradientType.SinPos, 0f, Color.Black, Color.White))
            using (var brush = layer.GetBrush(new Rectangle(0, 0, 10, 10), Color.Black, Color.White, 0f))
            {
                // InterpolationColors lists the blend's colours in order; the ends are compared by
                // ToArgb because Color equality also compares whether a colour is named.
                Color[] colors = brush.InterpolationColors.Colors;
                Assert.Equal(Color.Black.ToArgb(), colors[0].ToArgb());
                Assert.Equal(Color.White.ToArgb(), colors[colors.Length - 1].ToArgb());
            }
        }
    }
}
