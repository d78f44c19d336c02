using System.Drawing;
using System.Drawing.Drawing2D;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Layers;
using Xunit;

namespace LanveRel.Visualization.Tests
{
    // Job: background layers and gradients.
    public class LayerTests
    {
        private class Owner : ILayersOwner
        {
            public Size Size { get { return new Size(100, 10); } }
            public GraphicsPath GraphicsPath
            {
                get { var p = new GraphicsPath(); p.AddRectangle(new Rectangle(0, 0, 100, 10)); return p; }
            }
        }

        // The canvas factory methods read Canvas settings (which needs a display under Mono); the
        // layer only needs the Graphics, so a plain ExtendedGraphics wraps the bitmap.
        private class BitmapGraphics : ExtendedGraphics
        {
            public BitmapGraphics(Graphics g) : base(g, new Rectangle(0, 0, 100, 10), null) { }
        }

        private static int MiddleRed(SinGradientType type)
        {
            using (var bmp = new Bitmap(100, 10))
            using (var g = Graphics.FromImage(bmp))
            using (var layer = new SinGradient(new Owner(), type, 0f, Color.Black, Color.White))
            {
                layer.Draw(new BitmapGraphics(g));
                return bmp.GetPixel(50, 5).R;
            }
        }

        [Fact]
        public void SinGradientRisesFastOrSlowByType()
        {
            // sine from 0 to 90 degrees is past 70% at the middle, the 270..360 curve below 30%
            int pos = MiddleRed(SinGradientType.SinPos);
            int neg = MiddleRed(SinGradientType.SinNeg);
            Assert.True(pos > 150, "SinPos middle " + pos);
            Assert.True(neg < 110, "SinNeg middle " + neg);
        }
    }
}
