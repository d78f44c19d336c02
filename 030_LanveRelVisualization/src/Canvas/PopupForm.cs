using System;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Drawing;

using LanveRel.Visualization.Canvas;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Win32;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Controls;

namespace LanveRel.Visualization.Canvas
{
	/// <summary>
	/// Inherits from ElementContainerForm. 
	/// Represents popup form of the canvas.
	/// </summary>
	public class PopupForm : ElementContainerForm, IPopupOwnerWindow
    {
        #region Private Members
		//holds the handle of the object (native window)
		//calling the canvas.
        private IntPtr _hostWindow;
		/// <summary>
		/// The canvas whose PopupForm property may hold this form. It is compared in WndProc to
		/// decide whether deactivation closes the popup.
		/// </summary>
		private Canvas oParentCanvas;
        #endregion

		#region Constructor
        /// <summary>
        /// Initiate highest level popup 
        /// which belongs to the parent canvas.
        /// </summary>
        /// <param name="parentCanvas">parent canvas</param>
        /// <param name="host">host handle</param>
        internal PopupForm(Canvas parentCanvas, IntPtr host): base()
		{
			// Every later call goes through the parent canvas, so a missing one is rejected at
			// construction.
			if (parentCanvas == null)
			{
				throw new NullReferenceException();
			}
            this._hostWindow = host;

			this.oParentCanvas = parentCanvas;
    
			this.Name = Title = "PopupCanvasForm";
			this.BackColor = Color.White;
			this.SetStyle(ControlStyles.Opaque, false);
			
			this.SetStyle(ControlStyles.ContainerControl, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
	
			this.SetStyle(ControlStyles.Selectable, true);
			this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, false);
		}
		#endregion

		#region Internal Methods

		/// <summary>
		/// Updates contained element.
		/// </summary>
		/// <param name="element">new ElementContainer or null</param>
		/// <param name="minSize">size or Empty</param>
		/// <param name="maxSize">size or Empty</param>
		/// <param name="title">title (not used in current implementation)</param>
		/// <param name="disposeExisting">dispose existing ElementContainer</param>
		internal void UpdateConainedElement(ElementContainer element, Size minSize, Size maxSize, string title, bool disposeExisting)
		{
			// Size.Empty means no limit. Flags are set before the base call, which receives them.
			this.oEnforceMinSize = !minSize.Equals(Size.Empty);
			this.oEnforceMaxSize = !maxSize.Equals(Size.Empty);

			base.UpdateConainedElement(element, this.oEnforceMinSize, this.oEnforceMaxSize, title, disposeExisting);

			// Limits are assigned after the base update, even when empty (0 values).
			this.MinHeight = minSize.Height;
			this.MinWidth = minSize.Width;

			this.MaxHeight = maxSize.Height;
			this.MaxWidth = maxSize.Width;
		}

		/// <summary>
		/// Sets ElementContainer to null
		/// </summary>
		internal void ResetContainedElement()
		{
			base.UpdateConainedElement(null, false, false, (string) null, true);
		}
		#endregion Internal Methods

		#region Public Properties
        #region Properties
        /// <summary>
        /// Root (highest level form) of popups.
        /// </summary>
        public Canvas RootCanvas
        {
            get
            {
                PopupForm topMost = this;
                Canvas rootCanvas = ParentCanvas;
                // Walks up through canvases hosted inside popups until it reaches a canvas whose
                // parent is not a PopupForm, and returns that outermost canvas.
                while (topMost.ParentCanvas != null)
                {
                    rootCanvas = topMost.ParentCanvas;
                    if (rootCanvas.Parent == null || !(rootCanvas.Parent is PopupForm)) break;
                    topMost = rootCanvas.Parent as PopupForm;
                }
                return rootCanvas;
            }
        }

        /// <summary>
        /// Parent canvas
        /// </summary>
        public Canvas ParentCanvas
        {
            get
            {
                return this.oParentCanvas;
            }
        }
        #endregion

        #region Internal Events Call
        internal void TriggerKeyDown(KeyEventArgs e)
        {
            this.OnKeyDown(e);
        }

        internal void TriggerKeyUp(KeyEventArgs e)
        {
            this.OnKeyUp(e);
        }

        internal void TriggerKeyPress(KeyPressEventArgs e)
        {
            this.OnKeyPress(e);
        }

        internal void TriggerMouseWheel(MouseEventArgs e)
        {
            this.OnMouseWheel(e);
        }
        #endregion
        #endregion

        #region Protected And Public Overrides
        public override void CloseForm()
        {
            // Closing is delegated to the parent canvas so that it can clear its popup state
            // rather than closing only the form.
            this.oParentCanvas.ClosePopup(Point.Empty, true);
        }

        /// <summary>
        /// Makes the ElementContainer focused
        /// </summary>
        /// <param name="e"></param>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // Focus is handed to the contained element so keyboard input goes there rather than
            // the empty form.
            if (this.ElementContainer != null) this.ElementContainer.Focus();
        }

        /// <summary>
        /// Passes events to the contained element.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (this.ElementContainer != null) this.ElementContainer.TriggerKeyDown(e);
        }

        /// <summary>
        /// Passes events to the contained element.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (this.ElementContainer != null) this.ElementContainer.TriggerKeyUp(e);
        }

        /// <summary>
        /// Passes events to the contained element.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (this.ElementContainer != null) this.ElementContainer.TriggerKeyPress(e);
        }

        /// <summary>
        /// Passes events to the contained element.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (this.ElementContainer != null) this.ElementContainer.TriggerMouseWheel(e);
        }

        /// <summary>
        /// Allows the popup only when the
        /// ElementContainer is valid object.
        /// </summary>
        /// <param name="m"></param>
        protected override void WndProc(ref Message m)
        {
            // Without a contained element, messages get default handling only, with no wheel
            // re-routing and no auto-close.
            if (this.ElementContainer == null)
            {
                base.WndProc(ref m);
                return;
            }

            if (m.Msg == Win32Messages.WM_MOUSEWHEEL)
            {
                // If the helper returns false, the wheel message is dropped and not processed
                // further.
                if (!Prism.Runtime.Base.Win32.Tools.ReEvaluateMouseWheel(this, ref m)) return;
            }

            //Popup?
            if (m.Msg == Win32Messages.WM_ACTIVATE && ((int) m.WParam) == Win32Defines.WA_INACTIVE)
            {
                if (this.oParentCanvas.PopupForm == this && !this.oParentCanvas.SuspendMessageFilter)
                {
                    this.oParentCanvas.ClosePopup(Point.Empty, true);
                }
            }

            // The message is still passed on after the close request so default activation
            // handling runs.
            base.WndProc(ref m);
        }
        #endregion Overrides

        #region IPopupOwnerWindow Members
        public void TriggerBeforePopupOpen(object window)
        {
            // Popup open/close notifications are forwarded to the form that owns the outermost
            // canvas, if that form implements the interface. Otherwise they are dropped.
            IPopupOwnerWindow win = this.RootCanvas.FindForm() as IPopupOwnerWindow;

            if (win != null) win.TriggerBeforePopupOpen(window);
        }

        public void TriggerAfterPopupClose(object window)
        {
            IPopupOwnerWindow win = this.RootCanvas.FindForm() as IPopupOwnerWindow;

            if (win != null) win.TriggerAfterPopupClose(window);
        }
        #endregion
    }
}
