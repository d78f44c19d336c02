/*
 * Defines two WinForms controls. LayeredForm is a borderless tool window that shows no taskbar
 * entry, and its whole look comes from a 32bpp ARGB bitmap pushed to the window through
 * UpdateLayeredWindow in SetBitmap, with per-pixel alpha and an overall opacity. The layered
 * extended style added in CreateParams must be in place for that call to take effect.
 * HorizontalLine is a user control that draws one horizontal line across its full width on every
 * Paint.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using Prism.Runtime.Common.Win32;
using Prism.Runtime.Base.Win32;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Controls.MessageFilters;

namespace Prism.Runtime.Common.Controls
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)] 
    public class LayeredForm : Form, IWindow, IWin32Window
    {
        /// <summary>
        /// Removes the border, taskbar entry, caption buttons and text, so only the bitmap passed
        /// to SetBitmap shows on screen.
        /// </summary>
        public LayeredForm()
        {
            this.FormBorderStyle = FormBorderStyle.None;
            this.ShowInTaskbar = false;
            ControlBox = false;
            MinimizeBox = false;
            MaximizeBox = false;
            Text = string.Empty;
        }

        public void SetBitmap(Bitmap bitmap, byte opacity, int x, int y)
        {
            // A null bitmap is ignored, and the window keeps whatever it showed before.
            if(bitmap == null) return;

            // Only 32bpp ARGB is accepted because the blend below uses per-pixel alpha. Any other
            // format throws before any GDI handle is taken.
            if(bitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb)
                throw new ApplicationException("The bitmap must be 32ppp with alpha-channel.");

            // The idea of this is very simple,
            // 1. Create a compatible DC with screen;
            // 2. Select the bitmap with 32bpp with alpha-channel in the compatible DC;
            // 3. Call the UpdateLayeredWindow.

            IntPtr screenDC = Win32GDI.GetDC(IntPtr.Zero);
            // This memory DC is compatible with the screen and holds the source bitmap that
            // UpdateLayeredWindow reads from.
            IntPtr memDC = Win32GDI.CreateCompatibleDC(screenDC);
            // Both handles start as zero so the finally block can tell whether GetHbitmap ever
            // succeeded.
            IntPtr hBitmap= IntPtr.Zero;
            IntPtr oldBitmap= IntPtr.Zero;

            try
            {
                // The background argument is fully transparent black.
                hBitmap = bitmap.GetHbitmap(Color.FromArgb(0)); // grab a GDI handle from this GDI+ bitmap
                // The previously selected object is kept so it can be selected back before the
                // bitmap is deleted, because a GDI bitmap should not be deleted while it is
                // selected into a DC.
                oldBitmap=Win32GDI.SelectObject(memDC, hBitmap);

                SIZE size= new SIZE(bitmap.Width,bitmap.Height);
                POINT pointSource = new POINT(0,0);
                POINT topPos = new POINT(x, y);
                BLENDFUNCTION blend= new BLENDFUNCTION();
                blend.BlendOp=Win32GDI.AC_SRC_OVER;
                blend.BlendFlags=0;
                // Scales every pixel's alpha. For example, 255 keeps the bitmap's own alpha
                // unchanged, while 128 halves it.
                blend.SourceConstantAlpha=opacity;
                // AC_SRC_ALPHA tells the blend that the bitmap carries per-pixel alpha.
                blend.AlphaFormat=Win32GDI.AC_SRC_ALPHA;

                // Moves the window to (x, y), resizes it to the bitmap size, and replaces its
                // contents in one call, reading from point (0,0) of the memory DC.
                Hwnds.UpdateLayeredWindow(Handle,screenDC,ref topPos,ref size,memDC,ref pointSource,0,ref blend,Win32GDI.ULW_ALPHA);

            }
            finally
            {
                // Runs even if GetHbitmap or the update throws. The old object is restored before
                // the bitmap is deleted, and the memory DC is deleted last.
                Win32GDI.ReleaseDC(IntPtr.Zero,screenDC);
                if(hBitmap != IntPtr.Zero) 
                {
                    Win32GDI.SelectObject(memDC, oldBitmap);
                    Win32GDI.DeleteObject(hBitmap);
                }
                Win32GDI.DeleteDC(memDC);
            }
        }

        protected override CreateParams CreateParams
        {
            get 
            {
                // layered tool window
                CreateParams cp = base.CreateParams;
                // WS_EX_LAYERED is required for UpdateLayeredWindow to apply. WS_EX_TOOLWINDOW
                // keeps the window out of the taskbar and Alt+Tab.
                cp.ExStyle |= 0x00080000 | 0x00000080; // WS_EX_LAYERED | WS_EX_TOOLWINDOW
                return cp;
            }
        }

        /// <summary>
        /// These explicit IWindow members simply forward to the Form's own Show, Close and Hide.
        /// </summary>
        void IWindow.Show()
        {
            base.Show();
        }

        void IWindow.Close()
        {
            Close();
        }

        void IWindow.Hide()
        {
            Hide();
        }
    }

    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class HorizontalLine : System.Windows.Forms.UserControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public HorizontalLine()
        {
            InitializeComponent();
            Invalidate();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
              {
                  if (components != null)
                  {
                      components.Dispose();
                  }
              }
            base.Dispose(disposing);
        }
    
            #region Component Designer generated code
            /// <summary> 
            /// Required method for Designer support - do not modify 
            /// the contents of this method with the code editor.
            /// </summary>
            private void InitializeComponent()
            {
            this.Name = "HorizontalLine";
            this.Size = new System.Drawing.Size(336, 8);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.HorizontalLine_Paint);

        }
            #endregion

        private void HorizontalLine_Paint(object sender, PaintEventArgs e)
        {
            // Repaints the line on every Paint, passing 0, the control's current width and 1.
            CommonDrawingFunctions.DrawHorizontalXPLine(e.Graphics, 0, this.Width, 1);
        }
   }
}
