/*
 * Top-level WinForms window that keeps a host window handle, hides its taskbar entry, icon and
 * minimize/maximize boxes, and lets the user drag it from anywhere in its client area. Popup
 * owners call TriggerBeforePopupOpen and TriggerAfterPopupClose around a popup's lifetime. While
 * the flag those calls set is on, WndProc swallows deactivation messages so the form keeps its
 * active appearance.
 */
using System;
using System.Windows.Forms;

using System.Reflection;
using System.Windows;
using System.Windows.Interop;
using System.Drawing;

using Prism.Runtime.Common.Drawing;


namespace Prism.Runtime.Common.Controls.Forms
{

    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class TopLevelForm : System.Windows.Forms.Form, IPopupOwnerWindow, IWindow
	{
		 #region Private Variables

		/// <summary>
		/// Set by the public constructor. The protected parameterless constructor leaves it at
		/// IntPtr.Zero and applies none of the window settings.
		/// </summary>
		private System.IntPtr oHostHandle;
        /// <summary>
        /// Only the two Trigger methods set and clear this flag, and WndProc reads it. It is a
        /// plain bool, so one close call clears it even after several open calls.
        /// </summary>
        private bool _hasOpenPopup;

        private const int WM_ACTIVATE = 0x0006;
        private const int WM_NCHITTEST = 0x0084;
        private const int WM_NCACTIVATE = 0x0086;
        private const int HTCLIENT = 1;
        private const int HTCAPTION = 2;

		#endregion

		#region Constructor / Destructor


		/// <summary>
		/// Constructor
		/// </summary>
		protected TopLevelForm()
		{
			
		}
		internal const float _DragOpacity = 0.6f;

		/// <summary>
		/// ResizeRedraw repaints the whole form on every resize, and OptimizedDoubleBuffer paints
		/// through an off-screen buffer to reduce flicker.
		/// </summary>
		public TopLevelForm(IntPtr host)
		{
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);

			TopLevel = true;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowIcon = false;
			ShowInTaskbar = false;
			oHostHandle = host;
            Font = DrawingConstants.DefaultWinformsFont;
		}

		#endregion

		#region Properties

		public IntPtr HostHandle
		{
			get
			{
				return oHostHandle;
			}
		}

		#endregion

		#region Form Events

		protected override void OnResizeBegin(System.EventArgs e)
		{
			base.OnResizeBegin(e);
		}

		protected override void OnResizeEnd(System.EventArgs e)
		{
			base.OnResizeEnd(e);
		}
		#endregion

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
                {
                    // If the non-client area is being deactivated while a
                    // popup is open, return without calling the base
                    // window proc so the window keeps its active look.
                    case WM_NCACTIVATE:
                        if ((this._hasOpenPopup) && (((int) m.WParam) == 0))
                        {
                            m.Result = new System.IntPtr(1); // means WM_NCACTIVATE was processed
                             return;
                        }
			            break;

                    // If the window is being deactivated while a popup is
                    // open, return without calling the base window proc.
                    case WM_ACTIVATE:
				        if ((this._hasOpenPopup) && (m.WParam == System.IntPtr.Zero))
                        {
					        m.Result = new System.IntPtr(1);
					        return;
                        }
		                break;
                    
                    case WM_NCHITTEST:
                        // base.WndProc fills in the hit-test result before m.Result is read.
                        base.WndProc(ref m);
                        // Windows treats a press on an area reported as HTCAPTION as a press on
                        // the title bar. Mapping every client hit to the caption therefore lets
                        // the form be dragged from its client area, while other results such as
                        // borders keep their value.
                        if (m.Result.ToInt32() == HTCLIENT)
                            m.Result = new System.IntPtr(HTCAPTION);
                        return;
                }

		    base.WndProc(ref m);
        }
 
        public virtual void TriggerBeforePopupOpen(object window)
        {
             this._hasOpenPopup = true;
        }

        public virtual void TriggerAfterPopupClose(object window)
        {
              this._hasOpenPopup = false;
        }

        #region IWindow Members

        void IWindow.Show()
        {
            base.Show();
        }

        void IWindow.Close()
        {
            // Inside the class, this.Close() binds to the public Form.Close and not back to this
            // explicit interface member, so the call does not recurse.
            this.Close();
        }


        void IWindow.Hide()
        {
            this.Hide();
        }


        #endregion
    }
}
