/*
 * Tests three groups of canvas code. For page settings it checks pixel sizes, rotation, the
 * serialize round trip and the resize rules. For easing functions it checks their values and range
 * checks. For the designer element model it checks a per-side size veto and XML loading that
 * bypasses that veto.
 */
using System;
using System.Windows;
using System.Xml.Linq;
using Prism.Dravovex.Functions;
using Prism.Dravovex.ViewModels;
using Prism.Dravovex.WpfCanvas;
using Xunit;

namespace Prism.Dravovex.Tests
{
    // Page sizes of the zoomable design page (WpfCanvas.PageSizeSettings).
    public class PageSizes
    {
        [Fact]
        public void PredefinedPageIsSizedInPixelsByUnitAndOrientation()
        {
            var a4 = PageSizeSettings.A4;
            Assert.Equal(new Size(824, 1168), a4.SizeInPixels);

            // Rotating swaps width and height and sets the orientation to landscape.
            var landscape = a4.Rotate90();
            Assert.Equal(PageOrientation.Landscape, landscape.PageOrientation);
            Assert.Equal(new Size(1168, 824), landscape.SizeInPixels);
            Assert.Equal(new Size(918, 1122), PageSizeSettings.Letter.SizeInPixels);
        }

        [Fact]
        public void SavedPageLoadsBack()
        {
            // The rectangle is given in portrait order (148 × 210 mm) with a landscape
            // orientation.
            var page = new PageSizeSettings(GraphicsUnit.Millimeter, PageOrientation.Landscape, PageSizeType.Predefined, new Rect(0, 0, 148, 210), "A5");
            var loaded = PageSizeSettings.Deserialize(page.Serialize());

            Assert.Equal(GraphicsUnit.Millimeter, loaded.SizeUnits);
            Assert.Equal(PageOrientation.Landscape, loaded.PageOrientation);
            Assert.Equal("A5", loaded.Caption);
            // For this page each millimetre gives four pixels, with the sides swapped for
            // landscape: 210 × 4 = 840 wide and 148 × 4 = 592 high.
            Assert.Equal(new Size(840, 592), loaded.SizeInPixels);
            Assert.Null(PageSizeSettings.Deserialize(""));
        }

        [Fact]
        public void OnlyAutoSizePixelPagesCanBeResized()
        {
            // An auto-size page must be measured in pixels, so an inch unit is rejected.
            Assert.Throws<ArgumentException>(() => new PageSizeSettings(GraphicsUnit.Inch, PageOrientation.Portrait, PageSizeType.AutoSize, new Rect(0, 0, 5, 5), "x"));
            // A predefined page refuses resizing. The check uses a clone so the shared A4 instance
            // is left untouched.
            Assert.Throws<InvalidOperationException>(() => PageSizeSettings.A4.Clone().UpdatePageRectangle(0, 0, 10, 10, true));

            var auto = new PageSizeSettings(GraphicsUnit.Pixel, PageOrientation.Portrait, PageSizeType.AutoSize, new Rect(0, 0, 400, 300), "ignored");
            int raised = 0;
            auto.PageRectangleModified += (s, e) => raised++;

            // An auto-size page replaces the caption it was given with "Auto-size".
            Assert.Equal("Auto-size", auto.Caption);
            Assert.True(auto.UpdatePageRectangle(0, 0, 500, 700, true));
            // Setting the same rectangle a second time returns false and does not raise the event,
            // so the count stays at one.
            Assert.False(auto.UpdatePageRectangle(0, 0, 500, 700, true));
            Assert.Equal(1, raised);
            Assert.Equal(new Size(500, 700), auto.SizeInPixels);
            Assert.Equal(new Size(300, 300), auto.MinSizeInPixels);
        }
    }

    // Easing functions used by the animations (Functions.*).
    public class Easing
    {
        [Fact]
        public void FunctionsMapAndChain()
        {
            Assert.Equal(0.0, sin0to90.Instance.GetValue(0), 6);
            Assert.Equal(1.0, sin0to90.Instance.GetValue(1), 6);
            // Halfway through the quarter sine is sin 45°, which is √0.5.
            Assert.Equal(Math.Sqrt(0.5), sin0to90.Instance.GetValue(0.5), 6);
            Assert.Equal(-0.5, new mirror().GetValue(0.5));
            // `linear(0.3)` gives 0.3 at input 1.0, and `revert` turns that into 1 − 0.3 = 0.7.
            // Likewise `toPercent` turns 0.5 into 50.
            Assert.Equal(0.7, new revert(new linear(0.3)).GetValue(1.0), 6);
            Assert.Equal(50.0, new toPercent(new linear(0.5)).GetValue(1.0), 6);
        }

        [Fact]
        public void RangeChecksRejectInputOutsideZeroToOne()
        {
            // With no inner function, `revert` rejects the input 1.5 itself.
            Assert.Throws<InvalidValueException>(() => new revert().GetValue(1.5));
            // reverse checks the raw input, revert the inner function's output
            Assert.Throws<InvalidValueException>(() => new reverse(new linear(0.1)).GetValue(2.0));
            // The input 0.5 is in range, but `linear(3.0)` turns it into 1.5, and `revert` rejects
            // that output.
            Assert.Throws<InvalidValueException>(() => new revert(new linear(3.0)).GetValue(0.5));
        }
    }

    // Position and size model of a designer element (ViewModels.vmLmnt).
    public class DesignerElementModel
    {
        [Fact]
        public void SizeChangeCanBeVetoedPerSide()
        {
            var element = new vmLmnt { Width = 80, Height = 40 };
            // The handler refuses any proposed width over 100.
            element.BeforeSizeChanged += (s, e) => e.Cancel = e.Args.Width > 100;

            element.Size = new Size(150, 60);

            Assert.Equal(80, element.Width);
            // The height of 60 is applied even though the width of 150 was refused, so each side
            // is decided on its own.
            Assert.Equal(60, element.Height);
        }

        [Fact]
        public void SavedBoundsLoadWithoutVeto()
        {
            var element = new vmLmnt { Width = 5, Height = 5 };
            // The handler refuses every change, so any bound that changes below must come from the
            // load bypassing the veto.
            element.BeforeSizeChanged += (s, e) => e.Cancel = true;

            element.LoadXml(XElement.Parse("<vmLmnt X=\"10\" Y=\"20\" W=\"30\" />"));

            // loading writes the fields directly; a missing attribute keeps the current value
            Assert.Equal(new Rect(10, 20, 30, 5), element.Bounds);
            // Loading leaves the element out of its updating state.
            Assert.False(element.IsUpdating);
        }
    }
}
