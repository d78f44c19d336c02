using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Prism.Runtime.Base.Win32;

namespace LanveRel.Visualization.CustomControls
{
	/// <summary>
	/// Off-screen rendering of the rich text (used by RichEditTools to draw and capture rich edit
	/// elements): the background image is drawn first, then the text is formatted into the
	/// target device context with EM_FORMATRANGE, in twips of the control's client area.
	/// </summary>
	public partial class TransparentRichTextBox
	{
		private const int EM_FORMATRANGE = 0x0400 + 57;
		private const float TwipsPerInch = 1440f;

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref FORMATRANGE lParam);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

		/// <summary>Vertical pixels of the screen converted to twips.</summary>
		public int ToVTwips(float pixels)
		{
			using (Graphics g = CreateGraphics())
				return (int)Math.Round(pixels * TwipsPerInch / g.DpiY);
		}

		/// <summary>Horizontal pixels of the screen converted to twips.</summary>
		public int ToHTwips(float pixels)
		{
			using (Graphics g = CreateGraphics())
				return (int)Math.Round(pixels * TwipsPerInch / g.DpiX);
		}

		/// <summary>Draws the background (scaled) and the formatted text into g.</summary>
		public void RenderTo(Graphics g, Image backgroundImage, float backgroundImageScale)
		{
			if (backgroundImage != null)
				g.DrawImage(backgroundImage, 0, 0, backgroundImage.Width * backgroundImageScale, backgroundImage.Height * backgroundImageScale);

			IntPtr hdc = g.GetHdc();
			try
			{
				FORMATRANGE fr = new FORMATRANGE();
				fr.hdc = fr.hdcTarget = hdc;
				fr.rc.right = ToHTwips(ClientSize.Width);
				fr.rc.bottom = ToVTwips(ClientSize.Height);
				fr.rcPage = fr.rc;
				fr.chrg.cpMin = 0;
				fr.chrg.cpMax = -1;
				SendMessage(Handle, EM_FORMATRANGE, new IntPtr(1), ref fr);
				// Frees the cached format information.
				SendMessage(Handle, EM_FORMATRANGE, IntPtr.Zero, IntPtr.Zero);
			}
			finally
			{
				g.ReleaseHdc(hdc);
			}
		}

		/// <summary>Bitmap of the control's size at the given resolution.</summary>
		public Image RenderToBitmap(Image backgroundImage, float dpix, float dpiy)
		{
			Bitmap bmp = new Bitmap(Math.Max(1, (int)Math.Ceiling(ClientSize.Width * dpix / 96f)),
				Math.Max(1, (int)Math.Ceiling(ClientSize.Height * dpiy / 96f)));
			bmp.SetResolution(dpix, dpiy);
			using (Graphics g = Graphics.FromImage(bmp))
				RenderTo(g, backgroundImage, dpix / 96f);
			return bmp;
		}

		/// <summary>Metafile (vector) capture of the control's client area.</summary>
		public Image RenderToMetafile(Image backgroundImage, float backgroundImageScale)
		{
			Metafile mf;
			using (Graphics screen = CreateGraphics())
			{
				IntPtr refDc = screen.GetHdc();
				try
				{
					mf = new Metafile(refDc, new RectangleF(0, 0, ClientSize.Width, ClientSize.Height), MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
				}
				finally
				{
					screen.ReleaseHdc(refDc);
				}
			}
			using (Graphics g = Graphics.FromImage(mf))
				RenderTo(g, backgroundImage, backgroundImageScale);
			return mf;
		}
	}
}
