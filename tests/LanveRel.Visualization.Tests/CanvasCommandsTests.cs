/*
 * Exercises canvas operations under WinForms. Each fact checks CanvasElementTests.NoDisplay and
 * only then calls a private static body that builds its own Canvas, so the tests share no state
 * and, without a DISPLAY variable, pass without touching any control. The bodies cover six cases:
 * keeping a selection when an empty collection is selected silently, the pixels of a hovered
 * drop-down arrow, rendering with an empty edge map, edge lookup on an empty canvas, disposing a
 * grid host that holds no control, and round-tripping a point between container and control
 * coordinates.
 */
using System.Collections.Generic;
using System.Drawing;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Edges;
using LanveRel.Visualization.Canvas.GraphicElements.Grid;
using LanveRel.Visualization.Canvas.GraphicElements;
using Prism.Runtime.Common.Drawing;
using Xunit;

namespace LanveRel.Visualization.Tests
{
    // Jobs: canvas selection, drop-down arrows, drawing elements with their edges, edge lookups and
    // the grid's canvas host. WinForms: the bodies run only with an X display, as in
    // CanvasElementTests.
    public class CanvasCommandsTests
    {
        [Fact]
        public void SilentSelectOfNoElementsKeepsTheSelection()
        {
            // The guard stays in the fact and the work in a separate method, so the canvas types
            // are only reached once a display is known to exist.
            if (!CanvasElementTests.NoDisplay) SilentSelectOfNoElementsKeepsTheSelectionBody();
        }

        private static void SilentSelectOfNoElementsKeepsTheSelectionBody()
        {
            var canvas = new LanveRel.Visualization.Canvas.Canvas();
            canvas.Add(new GridContainer(canvas, "g1"));
            // Selecting the container by its id "g1" first gives the canvas one selection before
            // the empty call below.
            canvas.SilentSelectElements(new[] { "g1" }, true);
            // An empty collection must leave the earlier selection in place: the assertion expects
            // the count to stay at 1, not drop to 0.
            canvas.SilentSelectElements(new GraphicElementsCollection(), false);
            Assert.Equal(1, canvas.Selections.Count);
        }

        [Fact]
        public void DropDownArrowDrawsWhileHovered()
        {
            if (!CanvasElementTests.NoDisplay) DropDownArrowDrawsWhileHoveredBody();
        }

        private static void DropDownArrowDrawsWhileHoveredBody()
        {
            using (var bmp = new Bitmap(20, 20))
            using (var g = Graphics.FromImage(bmp))
            {
                var eg = ExtendedGraphics.CreateForScreen(g, new Rectangle(0, 0, 20, 20), null);
                ExtendedGraphics.DrawDropDownArrow(new LanveRel.Visualization.Canvas.Canvas(), eg, MouseStatus.Hover, 10, 10);
                // Sums the alpha of the centre pixel (10,10) and its three neighbours; any
                // non-zero sum means the hovered arrow drawn at (10,10) painted at least one of
                // them, without pinning down its exact shape.
                Assert.NotEqual(0, bmp.GetPixel(10, 10).A + bmp.GetPixel(10, 11).A + bmp.GetPixel(9, 10).A + bmp.GetPixel(11, 10).A);
            }
        }

        [Fact]
        public void ElementWithoutIdDrawsWithAnEdgeMap()
        {
            if (!CanvasElementTests.NoDisplay) ElementWithoutIdDrawsWithAnEdgeMapBody();
        }

        private static void ElementWithoutIdDrawsWithAnEdgeMapBody()
        {
            var tree = new SITree(new LanveRel.Visualization.Canvas.Canvas());
            tree.Size = new Size(100, 40);
            var elements = new GraphicElementsCollection(new GraphicElementBase[] { tree });
            using (var bmp = new Bitmap(100, 40))
            using (var g = Graphics.FromImage(bmp))
            {
                var eg = ExtendedGraphics.CreateForScreen(g, new Rectangle(0, 0, 100, 40), null);
                // The tree is created without an id and the edge map passed is empty; rendering
                // must complete, and the graphics is expected to end with no Layers set.
                elements.RenderTo(eg, new Dictionary<string, List<Edge>>());
                Assert.Null(eg.Layers);
            }
        }

        [Fact]
        public void EdgeBetweenUnknownElementsDoesNotExist()
        {
            if (!CanvasElementTests.NoDisplay) EdgeBetweenUnknownElementsDoesNotExistBody();
        }

        private static void EdgeBetweenUnknownElementsDoesNotExistBody()
        {
            // A new canvas has no elements, so a lookup of an edge between the ids "a" and "b" is
            // expected to report false rather than throw.
            Assert.False(new LanveRel.Visualization.Canvas.Canvas().Edges.Exists("a", "a", "b", "b"));
        }

        [Fact]
        public void GridHostWithoutGridDisposes()
        {
            if (!CanvasElementTests.NoDisplay) GridHostWithoutGridDisposesBody();
        }

        private static void GridHostWithoutGridDisposesBody()
        {
            var host = new GridContainer(new LanveRel.Visualization.Canvas.Canvas(), "g1");
            // The host never received a Control, so Dispose runs with nothing inside it, and
            // Disposed must still turn true.
            host.Dispose();
            Assert.True(host.Disposed);
        }

        [Fact]
        public void ControlPointMapsBackToTheContainer()
        {
            if (!CanvasElementTests.NoDisplay) ControlPointMapsBackToTheContainerBody();
        }

        private static void ControlPointMapsBackToTheContainerBody()
        {
            var host = new GridContainer(new LanveRel.Visualization.Canvas.Canvas(), "g1");
            // A non-zero border makes container and control coordinates differ, so the round trip
            // checks that PointToContainer exactly undoes PointToControl for (30, 50).
            host.BorderWidth = 4;
            var p = new Point(30, 50);
            Assert.Equal(p, host.PointToContainer(host.PointToControl(p)));
        }
    }
}
