/*
 * Checks that DialogBackground.RenderPicture returns an opaque bitmap of the requested size whose
 * centre pixel is light, with blue at least as strong as red.
 */
using System.Drawing;
using Prism.Runtime.Common.Controls;
using Xunit;

namespace Prism.Runtime.Common.Tests
{
    public class DialogBackgroundTests
    {
        [Fact]
        public void RenderPicture_PaintsBackgroundStretchedToSize()
        {
            using (Bitmap bmp = DialogBackground.RenderPicture(new Size(120, 80)))
            {
                Assert.Equal(new Size(120, 80), bmp.Size);
                Color center = bmp.GetPixel(60, 40);
                Assert.Equal(255, center.A);
                Assert.True(center.R > 200 && center.B >= center.R, center.ToString());
            }
        }
    }
}
