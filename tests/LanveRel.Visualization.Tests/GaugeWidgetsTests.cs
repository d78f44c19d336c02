/*
 * Tests the half-circle gauge's values and threshold areas, and hit testing on a grid with no
 * columns. Each fact is guarded by CanvasElementTests.NoDisplay and keeps its work in a separate
 * body method.
 */
using System.Drawing;
using LanveRel.Visualization.SIGrid;
using LanveRel.Visualization.Widgets;
using LanveRel.Visualization.Widgets.Indicators.CircularGauges;
using Xunit;

namespace LanveRel.Visualization.Tests
{
    // Jobs: gauge widgets (values and threshold bands) and pointer hit testing on an empty grid.
    // Both need an X display under Mono, as in CanvasElementTests (bodies are separate methods).
    public class GaugeWidgetsTests
    {
        [Fact]
        public void GaugeTakesMoreValuesThanBefore()
        {
            if (!CanvasElementTests.NoDisplay) GaugeTakesMoreValuesThanBeforeBody();
        }

        private static void GaugeTakesMoreValuesThanBeforeBody()
        {
            var gauge = new HalfCircle();
            gauge.Values = new double[] { 40 };
            // The second array is longer than the first, so the gauge must accept a grown value
            // set and return it unchanged as 40 then 60.
            gauge.Values = new double[] { 40, 60 };
            Assert.Equal(new double[] { 40, 60 }, gauge.Values);
        }

        [Fact]
        public void NarrowThresholdBandIsDrawn()
        {
            if (!CanvasElementTests.NoDisplay) NarrowThresholdBandIsDrawnBody();
        }

        private static void NarrowThresholdBandIsDrawnBody()
        {
            var gauge = new HalfCircle();
            var band = new RangeArea();
            // The band spans only half a unit, 99.5 to 100, in one colour; there is no assertion,
            // so the test passes when UpdateView draws it without throwing.
            band.Min = 99.5f;
            band.Max = 100f;
            band.StartColor = Color.Red;
            band.EndColor = Color.Red;
            gauge.Areas = new RangeArea[] { band };
            gauge.UpdateView();
        }

        [Fact]
        public void PointerOverAGridWithoutColumnsHitsNoCell()
        {
            if (!CanvasElementTests.NoDisplay) PointerOverAGridWithoutColumnsHitsNoCellBody();
        }

        private static void PointerOverAGridWithoutColumnsHitsNoCellBody()
        {
            var grid = new GridVirtual();
            // A new GridVirtual has no rows or columns, so any point, here (5, 5), maps to an
            // empty position rather than a cell.
            Assert.True(grid.ConvertControlToIndex(new Point(5, 5)).IsEmpty());
        }
    }
}
