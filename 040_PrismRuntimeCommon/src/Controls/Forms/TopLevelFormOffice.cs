using System;
using System.ComponentModel;
using System.Windows.Forms;
using Prism.Runtime.Common.Drawing;

using System.Drawing;
using DevComponents.DotNetBar;
using System.Reflection;

namespace Prism.Runtime.Common.Controls.Forms
{
    /// <summary>
    /// A top-level Office style form owned by a host window.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class TopLevelFormOffice : DevComponents.DotNetBar.Office2007Form, IPopupOwnerWindow, IWindow
    {
        /// <summary>
        /// Stays IntPtr.Zero when the protected designer constructor is used.
        /// </summary>
        private IntPtr oHostHandle = IntPtr.Zero;
        private bool _hasOpenPopup = false;

        #region Constructors

        /// <summary>
        /// Do not remove this constructor.  The designer uses it.
        /// </summary>
        protected TopLevelFormOffice()
        {
        }

        /// <summary>
        /// host is only stored and exposed through HostHandle; this class never uses it itself.
        /// </summary>
        public TopLevelFormOffice(IntPtr host)
        {
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

            // The form stays top level and out of the taskbar, and it cannot be minimized or
            // maximized.
            TopLevel = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;

            oHostHandle = host;

            FormBorderStyle = FormBorderStyle.Sizable;

            //Set default font
            this.Font = Prism.Runtime.Common.Drawing.DrawingConstants.DefaultWinformsFont;
        }

        #endregion

        public IntPtr HostHandle
        {
            get { return oHostHandle; }
        }

        // These two get called when we size move
        protected override void OnResizeBegin(EventArgs e)
        {
            base.OnResizeBegin(e);
        }

        // These two get called when we size move
        protected override void OnResizeEnd(EventArgs e)
        {
            base.OnResizeEnd(e);
        }

        protected override void WndProc(ref Message m)
        {
            const Int32 WM_NCACTIVATE = 0x0086;
            const Int32 WM_ACTIVATE = 0x0006;
            const Int32 WM_NCHITTEST = 0x0084;
            const Int32 WM_NCLBUTTONDBCLICK = 0x00A3;

            switch (m.Msg)
            {
                case WM_NCACTIVATE:
                    // While a popup is open, a deactivate here returns 1 without calling the base,
                    // so the frame keeps its active look when focus moves into the popup.
                    if (_hasOpenPopup && (int)m.WParam == 0)
                    {
                        // Returning nonzero lets the deactivation go ahead while the frame is not
                        // repainted as inactive.
                        m.Result = new IntPtr(1);
                        return;
                    }
                    break;
                case WM_ACTIVATE:
                    // Unlike the nonclient case, this still falls through to base.WndProc, which
                    // handles the deactivation.
                    if (_hasOpenPopup && (m.WParam == new IntPtr(0)))
                    {
                        m.Result = new IntPtr(1);
                    }
                    break;
                // Runs base.WndProc first, so m.Result holds the hit-test result the default
                // handler computes.
                case WM_NCHITTEST:
                    base.WndProc(ref m);
                    if (m.Result.ToInt32() == 1)
                    {
                        m.Result = new IntPtr(2);
                    }
                    return;
                // No handling here; the message goes on to the base like any other.
                case WM_NCLBUTTONDBCLICK:
                    break;
            }
            base.WndProc(ref m);
        }


        public virtual void TriggerBeforePopupOpen(object window)
        {
            // Stays true until TriggerAfterPopupClose runs, and there is no count, so with two
            // open popups the first close clears it.
            _hasOpenPopup = true;
        }

        public void TriggerAfterPopupClose(object window)
        {
            _hasOpenPopup = false;
        }

        #region Designer code

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();

            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "TopLevelFormOffice";
        }
        #endregion

        #endregion


        #region IWindow Members

        void IWindow.Show()
        {
            Show();
        }

        void IWindow.Close()
        {
            Close();
        }

        void IWindow.Hide()
        {
            Hide();
        }

        #endregion
    }
}
