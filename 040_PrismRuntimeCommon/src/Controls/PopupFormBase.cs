using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Prism.Runtime.Common.Controls.MessageFilters;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Win32;
using Prism.Runtime.Base.Win32;
using System.Reflection;

namespace Prism.Runtime.Common.Controls
{
    /// <summary>
    /// A base class for popup forms (including tooltips, highlighted hover feedback 
    /// windows, menus, etc.)
    /// </summary>
    [Obfuscation(Exclude=true, ApplyToMembers=true)]
    public class PopupFormBase : Form, MessageFilters.IHideable, IWindow
    {
        #region member fields & construction --------------------------------

        private bool _mouseOver;
        private bool _notifyPopupOwner;
        private bool _handleAppDeactivation;
        private bool _handleHideOnClicks;
        private bool _autoSetBounds;
        private bool _isShown;
        private Pen _borderPen;
        private IPopupOwner _owner;
        private IPopupOwnerWindow _ownerWindow;
        private AutoHideMessageFilter _msgFilter;

        /// <summary>
        /// owner may be null (SmartTagForm passes null), but ownerWindow is required; the
        /// parameterless ShowPopup reads owner and so needs it non-null.
        /// </summary>
        public PopupFormBase(
            IPopupOwner owner, IPopupOwnerWindow ownerWindow)
        {
            // include both IPopupOwner and IPopupOwnerWindow so there is a back-reference
            // to both the presenting form and the property of that form to which we are
            // tied; the ownerWindow *must* be a form, because we set the owning type to
            // one of the properties of this control...
            PrismNullArgumentException.VerifyNotNull(ownerWindow, "ownerWindow");

            this._owner = owner;
            this._ownerWindow = ownerWindow;

            MinimumSize = Size.Empty;
            Visible = false;
            this.TopLevel = true;
            ShowInTaskbar = false;
            ControlBox = false;
            TopMost = false;
            
            this.SetStyle(ControlStyles.Opaque, false);
            this.SetStyle(ControlStyles.ContainerControl, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.Selectable, false);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, false);
            BackColor = Color.White;
            FormBorderStyle = FormBorderStyle.None;
            // A width of 0 draws a one-pixel line whatever the graphics transform.
            this._borderPen = new Pen(CColors.XPPanelBorderColor, 0.0F);
            this._borderPen.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
            this._msgFilter = new AutoHideMessageFilter(this);
        }

        #endregion

        #region properties --------------------------------------------------

        /// <summary>
        /// If true, the window's PopupOpen and PopupClose methods will be
        /// called. These methods generally set or restore the EnableXXX()
        /// members to appropriate values.
        /// </summary>
        public bool NotifyPopupOwner 
        {
            get { return this._notifyPopupOwner; }
            set { this._notifyPopupOwner = value; }
        }

        /// <summary>
        /// If true, we'll automatically set the bounds of this popup window using the
        /// bounds given at call time, and we'll intelligently position this popup to remain
        /// within the bounds of the monitor the presenter is on.
        /// </summary>
        public bool AutoSetBounds
        {
            get { return this._autoSetBounds; } 
            set { this._autoSetBounds = value; } 
        }

        /// <summary>
        /// If true, global form mouse-hooking is performed to hide the popup window
        /// when the user performs unprompted mouse actions.
        /// </summary>
        public bool HandleHideOnClicks
        {
            get { return this._handleHideOnClicks; } 
            set { this._handleHideOnClicks = value; }
        }

        /// <summary>
        /// If true, we'll regain focus when the application gets focus.
        /// </summary>
        public bool HandleAppDeactivation
        {
            get { return this._handleAppDeactivation; }
            set { this._handleAppDeactivation = value; }
        }

        /// <summary>
        /// Returns true if the windoww is shown; false if hidden.
        /// </summary>
        public bool IsShown
        {
            get { return this._isShown; }
        }

        /// <summary>
        /// Sets the border color of the popup window.
        /// </summary>
        public Color BorderColor
        {
            get { return this._borderPen.Color; }
            set { this._borderPen.Color = value; } 
        }

        /// <summary>
        /// Returns true if the mouse is over the popup.
        /// </summary>
        public bool MouseOver
        {
            get
            {
                return this._mouseOver;
            }
        }

        #endregion

        #region public methods ----------------------------------------------

        /// <summary>
        /// Shows the popup window at the specified location relative to the popup's
        /// current owner.
        /// </summary>
        /// <param name="ownerBounds">The bounds for the popup.</param>
        public virtual void ShowPopup(Rectangle ownerBounds)
        {
            // The size always comes from the form's current bounds; ownerBounds only supplies the
            // position, and only when AutoSetBounds is on.
            Rectangle location = this.Bounds;

            // create our handle if necessary...
            if (!this.IsHandleCreated)
                this.CreateHandle();

            // add a message filter, so we can hide on various events...
            if (this._handleHideOnClicks && !this._isShown)
                Application.AddMessageFilter(this._msgFilter);

            // if we're auto-setting our bounds, do so...
            if (this._autoSetBounds)
            {
                // determine our proper bounds...
                Rectangle relTo = ownerBounds;
                // The monitor is picked from the cursor position, not from ownerBounds.
                Rectangle screenBounds = Screen.FromPoint(Cursor.Position).Bounds;
                // By default the popup sits one pixel below the anchor, left edges aligned.
                Point popupLoc = new Point(relTo.Left, relTo.Bottom+1);
                bool shiftedLeft = false;

                // look for offscreen on right...
                if (relTo.X + location.Width > screenBounds.Right)
                {
                    // try shifting left...
                    popupLoc.X = relTo.Right - location.Width;
                    // Since popupLoc.X is now relTo.Right - width, this holds only when the anchor
                    // itself extends past the screen's right edge. Example: screen right 1024,
                    // anchor X 900 width 80, popup 200 wide: X becomes 780 and fits.
                    if (popupLoc.X + location.Width > screenBounds.Right)
                    {
                        // still off right... shift left instead...
                        shiftedLeft = true; 
                        popupLoc.X = relTo.Left - location.Width;
                    }
                }

                // look for offscreen on bottom...
                if (popupLoc.Y + location.Height > screenBounds.Bottom)
                {
                    // try shifting up...
                    if (shiftedLeft)
                        popupLoc.Y = relTo.Bottom - location.Height;
                    else
                        popupLoc.Y = relTo.Y - location.Height;
                }

                // Below-and-beside positions align the popup's bottom with the anchor's bottom;
                // otherwise the popup is placed fully above the anchor.
                location.Location = popupLoc;
            }

            // notify parent form to prepare for popup...
            if (this._notifyPopupOwner)
                this._ownerWindow.TriggerBeforePopupOpen(this); 

            // display...
            this.SetBounds(
                location.X, location.Y, location.Width, 
                location.Height, BoundsSpecified.All);
            // Showing with the owner window keeps the popup above it; HidePopup clears Owner
            // again.
            this.Show((IWin32Window)this._ownerWindow);
            // Pending messages are pumped here while _isShown is still false, so the deactivation
            // check in WndProc cannot hide the popup during this call.
            Application.DoEvents();

            // release mouse info, or form will assume little chunks of floating windows
            // as though they were all part of this one... (tooltip issue)
            VWin32.ReleaseCapture();

            // after we're shown, capture mouse events on the first
            // child control
            if (this.Controls.Count == 1)
                VWin32.SetCapture(this.Controls[0].Handle);

            // mark shown...
            this._isShown = true;
        }

        /// <summary>
        /// Shows the popup window using the standard bounds of the owner popup, if it
        /// exists.
        /// </summary>
        public virtual void ShowPopup()
        {
            ShowPopup(this._owner.PopupBounds);
        }

        #endregion

        #region protected methods -------------------------------------------

        /// <summary>
        /// Raises the <see cref="MouseEnter"/> event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            // Set after the base call, so MouseEnter handlers still see the previous MouseOver
            // value.
            this._mouseOver = true;
        }

        /// <summary>
        /// Raises the <see cref="MouseLeave"/> event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave (e);
            this._mouseOver = false;
        }

        /// <summary>
        /// Receives messages to handle hiding the window if appropriate...
        /// </summary>
        /// <param name="m">A Windows Message.</param>
        protected override void WndProc(ref Message m)
        {
            if (this._handleAppDeactivation)
            {
                // check for app activation message and lack of parent...
                if (m.Msg == 0x001C || m.Msg == 0x006)
                {
                    // a zero wParam means we are losing focus...
                    if ((int)m.WParam == 0 && _isShown)
                        HidePopup();
                }
            }

            // process normally...
            base.WndProc (ref m);
        }

        /// <summary>
        /// Releases all the resources used by this control.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                if (this._isShown && this._handleHideOnClicks)
                    Application.RemoveMessageFilter(this._msgFilter);
                if (this._borderPen != null)
                {
                    this._borderPen.Dispose();
                    this._borderPen = null;
                }
            }
        }

        /// <summary>
        /// We'll simulate a rounded rectangle by clearing the background
        /// with a color which is used on the parent page (outside this popup
        /// form) [for instance, overlay, which defaults to Color.White,
        /// looks fine on the nav pane].
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint (e);

            // The whole surface is cleared here, which is why OnPaintBackground does nothing.
            e.Graphics.Clear(this.BackColor);
            // A fully transparent BorderColor suppresses the border.
            if (this._borderPen.Color.A > 0)
                e.Graphics.DrawRectangle(this._borderPen, 0, 0, this.Width - 1, this.Height - 1);
        }

        /// <summary>
        /// Popup forms should not paint the background at all.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // popup forms should NEVER paint their own background...
        }

        #endregion

        #region public methods ----------------------------------------------

        /// <summary>
        /// Hides the Popup
        /// </summary>
        public virtual void HidePopup()
        {
            if (!this._isShown) return;

            // Cleared first so that any re-entry, such as messages raised by activating the owner,
            // returns at the guard above.
            this._isShown = false;

            // HIDE AND CLEAN UP FIRST!
            if (this._handleHideOnClicks)
                Application.RemoveMessageFilter(this._msgFilter);

            // The owner is activated before hiding so focus returns to it, not to another
            // application.
            if (this._ownerWindow is Form)
                (this._ownerWindow as Form).Activate();

            this.Hide();
            
            // call popup close...
            if (this._notifyPopupOwner)
                this._ownerWindow.TriggerAfterPopupClose(this);

            // notify the owner...
            if (this._owner != null)
                this._owner.PopupClosed(null);

            // clear the owner, so we don't get disposed when our presenter gets disposed...
            this.Owner = null;
        }

        #endregion

        public bool IsOverHideableOrChildren(Point mouseCoord)
        {
            Point localCoord = this.PointToClient(mouseCoord);
            // Inclusive on all sides: with Width 100, X values 0 through 100 count as over.
            return (localCoord.X >= 0 && localCoord.Y >= 0 && localCoord.X <= this.Width && localCoord.Y <= this.Height);
        }

        #region IWindow Members

        void IWindow.Show()
        {
            this.Show();
        }

        void IWindow.Close()
        {
            this.Close(); 
        }
        
        void IWindow.Hide()
        {
            this.Hide(); 
        }

        #endregion
    }
}
