using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.Exceptions;
using Prism.Dravovex;

namespace Prism.Applications.Desktop.Common.Execution.UI
{
	public class SplashForm : LayeredForm
	{
		public SplashForm(Image bg, Image logo, String title, String copyright, Point versionoffset)
		{
            Text = title;
            Copyright = copyright;
            VersionOffset = versionoffset;

            // Bounds must come first, because Render lays out against Width and Height and
            // SetBitmap uses Left and Top.
            UpdateBounds(bg);
            UpdateImage(bg, logo);
		}

        public Point VersionOffset { get; set; }

        public String Copyright { get; private set; }

        private void UpdateBounds(Image bg)
        {
            Screen activeScreen = Screen.FromPoint(Control.MousePosition);

            Size = bg.Size;
            // Example: a screen at X 0 that is 1920 wide, with a 600-pixel image, gives a left
            // edge of (1920 - 600) / 2 = 660. The vertical position is worked out the same way.
            Location = new Point(activeScreen.Bounds.X + (activeScreen.Bounds.Width - Width) / 2, activeScreen.Bounds.Y + (activeScreen.Bounds.Height - Height) / 2);
        }

		private void UpdateImage(Image bg, Image logo)
		{
			try
			{
				// The bitmap matches the background's pixel size and is fixed at 96 DPI before
				// anything is drawn on it.
				using (Bitmap background = new Bitmap(bg.Width, bg.Height))
				{
					background.SetResolution(96, 96);

					using (Graphics gfx = Graphics.FromImage(background))
					{
                        Render(gfx, bg, logo);
					}

					SetBitmap(background, (byte)248, Left, Top);
				}
			}
			catch (Exception ex)
			{
				// Any failure while composing is reported and swallowed, so the constructor still
				// completes.
				ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "SplashForm.UpdateBackground"));
			}
		}

        private void Render(Graphics g, Image background, Image logo)
        {
            g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            g.SmoothingMode = SmoothingMode.AntiAlias;

            if (background != null)
                g.DrawImageUnscaled(background, 0, 0);

            String softVersion = "Prism 10X - build " + CommonConstants.Version;

            if (CommonConstants.IsDebug)
                softVersion += " (debug)";

            // The text is right-aligned in a box that stops VersionOffset.X pixels short of the
            // right edge. With Width 600 and offset (40, 300), the box is (0, 300, 560, 20), so
            // the text ends at x 560.
            Rectangle rect = new Rectangle(0, VersionOffset.Y, Width - VersionOffset.X, 20);
           
            using (StringFormat sf = new StringFormat(StringFormatFlags.NoWrap))
            {
                sf.LineAlignment = StringAlignment.Near;
                sf.Alignment = StringAlignment.Far;

                g.DrawString(softVersion, DrawingConstants.DefaultFontSmall, CBrushes.GetSolidBrush(Color.FromArgb(64, 64, 64)), rect, sf);
            }


            if (logo != null)
            {
                // The logo is drawn at its own pixel size, at this fixed offset from the top-left
                // corner.
                int x = 26;
                int y = 16;

                g.DrawImage(logo, new Rectangle(x, y, logo.Width, logo.Height), new Rectangle(0, 0, logo.Width, logo.Height), GraphicsUnit.Pixel);
                
                using (StringFormat sf = new StringFormat(StringFormatFlags.NoWrap))
                {
                    sf.LineAlignment = StringAlignment.Near;
                    sf.Alignment = StringAlignment.Center;

                    // The caption is centred across the full width, 32 pixels below the logo's
                    // bottom edge, and is drawn only when a logo is given.
                    g.DrawString("loading", GdiFontService.GetFont("Ariel", 9.5f, FontStyle.Bold),
                        CBrushes.GetSolidBrush(Color.FromArgb(56, 56, 56)), new Rectangle(0, y + logo.Height + 32, Width, 32), sf);
                }
            }

            if (!String.IsNullOrEmpty(Copyright))
            {
                // The strip is one line of the small font plus 8 pixels above and below. With a
                // 13-pixel font it is 29 pixels tall and starts 29 pixels above the bottom.
                int height = DrawingConstants.DefaultFontSmall.Height + 8 + 8;
                rect = new Rectangle(0, Height - height, Width, height);

                using (StringFormat sf = new StringFormat(StringFormatFlags.NoWrap))
                {
                    sf.LineAlignment = StringAlignment.Near;
                    sf.Alignment = StringAlignment.Center;

                    g.DrawString(Copyright, DrawingConstants.DefaultFontSmall, CBrushes.GetSolidBrush(Color.FromArgb(76, 76, 76)), rect, sf);
                }
            }
        }
	}
}
