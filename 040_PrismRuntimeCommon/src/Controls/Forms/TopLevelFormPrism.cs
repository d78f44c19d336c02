/*
 * Turns a borderless WinForms form into a window whose whole non-client area (caption, border and
 * caption buttons) is laid out, painted and hit-tested by a pluggable IPrismFormFrame held in
 * _picture. WndProc intercepts the non-client messages. WM_NCCALCSIZE shrinks the window rectangle
 * by the frame's ClientPadding, WM_NCPAINT paints the frame through an off-screen bitmap, and
 * WM_NCHITTEST answers first from the resize edges and then from the frame. Non-client mouse
 * moves, presses and releases drive hover and click tracking in _mouseOverButton and
 * _mouseDownButton, and a completed click is turned into a WM_SYSCOMMAND. The _hasOpenPopup flag,
 * set by the popup trigger methods, blocks default handling of deactivation while a popup is open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Win32;
using Prism.Runtime.Base.Win32;
using Prism.Runtime.Common.Controls.Interfaces;

namespace Prism.Runtime.Common.Controls.Forms
{
    /// <summary>
    /// A form which can hold a custom frame
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public partial class TopLevelFormPrism : Form, IPopupOwnerWindow, IWindow, Prism.Runtime.Common.Controls.Interfaces.ISubTitled
    {
        protected const int _BorderWidth = 4;
        protected const int _HeaderHeight = 64;
        private const int _ImagePadding = 4;
        private const int _TextPadding = 2;
        private const int _CloseBtnPadding = 4;
        private const int _CloseBtnSize = 12;
        /// <summary>
        /// Message numbers that WndProc handles directly.
        /// </summary>
        private const int WM_SETTEXT = 0x000C;
        private const int WM_NCUAHDRAWCAPTION = 0x00AE;
        private const int WM_NCLBUTTONDBLCLK = 0x00A3;
        private Image _headerImage = null;

        /// <summary>
        /// ToolForm's host constructor stores the handle it is given here.
        /// </summary>
        protected IntPtr oHostHandle;

        #region public class NonClientMouseEventArgs : MouseEventArgs
        /// <summary>
        /// Mouse arguments for non-client messages, carrying the hit-test code taken from WParam;
        /// handlers set Handled to tell WndProc the press was consumed, and WndProc checks it only
        /// for button-down.
        /// </summary>
        public class NonClientMouseEventArgs : MouseEventArgs
        {
            private int _hitTest;
            private bool _handled;
            public NonClientMouseEventArgs(MouseButtons button, int clicks, int x, int y, int delta, int hitTest)
                : base(button, clicks, x, y, delta)
            {
                _hitTest = hitTest;
            }
            public int HitTest
            {
                get { return _hitTest; }
                set { _hitTest = value; }
            }
            public bool Handled
            {
                get { return _handled; }
                set { _handled = value; }
            }
        }
        #endregion

        #region public event System.EventHandler CloseButtonClicked
        /// <summary>
        /// Raised after a completed click on the frame's close button, once the SC_CLOSE system
        /// command has been sent and has returned.
        /// </summary>
        public event System.EventHandler CloseButtonClicked;
        #endregion

        #region public class NonClientPaintEventArgs : EventArgs
        /// <summary>
        /// Built by PaintNonClientArea: Graphics draws into the off-screen copy of the window,
        /// Bounds is the window rectangle from GetWindowRect, and ClipRegion is the update region,
        /// or null when the whole frame is repainted.
        /// </summary>
        public class NonClientPaintEventArgs : EventArgs
        {
            private Rectangle _bounds;
            private Region _clipRegion;
            private Graphics _graphics;

            public NonClientPaintEventArgs(Graphics g, Rectangle bounds, Region clipRegion)
            {
                _graphics = g;
                _bounds = bounds;
                _clipRegion = clipRegion;
            }

            public Rectangle Bounds
            {
                get { return _bounds; }
            }
            public Region ClipRegion
            {
                get { return _clipRegion; }
            }
            public Graphics Graphics
            {
                get { return _graphics; }
            }
        }
        #endregion

        #region public enum FormButtons : byte
        /// <summary>
        /// Caption buttons the frame can report; None means no button, and each other value has a
        /// matching hit-test code in FormButton2HitTest.
        /// </summary>
        public enum FormButtons : byte
        {
            None,
            Minimize,
            Maximize,
            Close,
            Help,
        }
        #endregion

        #region public interface IPrismFormFrame
        /// <summary>
        /// Contract for the object that owns the frame's geometry and drawing. The form calls
        /// SetSize with each proposed window size before reading ClientPadding, asks for hit tests
        /// and button bounds in window coordinates, reports hover and presses through the Trigger
        /// methods, and disposes it with the form.
        /// </summary>
        public interface IPrismFormFrame
        {
            void Draw(Graphics g);

            string Title
            {
                get;
                set;
            }
            string SubTitle
            {
                get;
                set;
            }
            bool Active
            {
                get;
                set;
            }
            Padding ClientPadding
            {
                get;
            }
            Rectangle ClientRectangle
            {
                get;
            }
            void SetSize(Size size);
            void TriggerMouseEnterButton(FormButtons button);
            void TriggerMouseLeaveButton(FormButtons button);
            NCHITTESTResult TriggerMouseMove(int x, int y);
            FormButtons TriggerLeftButtonDown(int x, int y);
            NCHITTESTResult TriggerHittest(int x, int y);

            Rectangle GetButtonBounds(FormButtons button);
            void Dispose();
        }
        #endregion

        #region private NCHITTESTResult FormButton2HitTest(FormButtons input)
        /// <summary>
        /// Maps a button to its hit-test code; None gives HTCLIENT, which HitTest2FormButton maps
        /// back to None, so a round trip keeps None as None.
        /// </summary>
        private NCHITTESTResult FormButton2HitTest(FormButtons input)
        {
            if (input == FormButtons.Minimize)
            {
                return NCHITTESTResult.HTMINBUTTON;
            }
            if (input == FormButtons.Maximize)
            {
                return NCHITTESTResult.HTMAXBUTTON;
            }
            if (input == FormButtons.Help)
            {
                return NCHITTESTResult.HTHELP;
            }
            if (input == FormButtons.Close)
            {
                return NCHITTESTResult.HTCLOSE;
            }
            return NCHITTESTResult.HTCLIENT;
        }
        #endregion
        #region private FormButtons HitTest2FormButton(NCHITTESTResult input)
        /// <summary>
        /// Inverse of FormButton2HitTest; every hit-test code other than the four button codes,
        /// such as HTCAPTION or HTLEFT, yields None.
        /// </summary>
        private FormButtons HitTest2FormButton(NCHITTESTResult input)
        {
            if (input == NCHITTESTResult.HTMINBUTTON)
            {
                return FormButtons.Minimize;
            }
            if (input == NCHITTESTResult.HTMAXBUTTON)
            {
                return FormButtons.Maximize;
            }
            if (input == NCHITTESTResult.HTHELP)
            {
                return FormButtons.Help;
            }
            if (input == NCHITTESTResult.HTCLOSE)
            {
                return FormButtons.Close;
            }
            return FormButtons.None;
        }
        #endregion

        #region protected IPrismFormFrame _picture = null
        /// <summary>
        /// Frame that supplies padding, painting and hit tests for the non-client area; set in the
        /// constructor, then disposed and cleared in Dispose.
        /// </summary>
        protected IPrismFormFrame _picture = null;
        #endregion

        #region public TopLevelFormPrism (IPrismFormFrame frame)
        /// <summary>
        /// Creates a top level form with custom rendering
        /// </summary>
        public TopLevelFormPrism(IPrismFormFrame frame)
        {
            // A null frame, as passed by the parameterless constructor, falls back to the default
            // PrismFormFrame.
            if (frame == null)
            {
                frame = new PrismFormFrame();
            }

            // UserPaint with AllPaintingInWmPaint, Opaque and double buffering means the client
            // area is painted only in WM_PAINT, with no background erase; this matches WndProc
            // swallowing WM_ERASEBKGND.
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.Opaque, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, false);

            BackColor = Color.White;
            this.TopLevel = true;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            ControlBox = false;
            // With no standard border or control box, the whole non-client area is left to
            // _picture through WM_NCCALCSIZE and WM_NCPAINT.
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            this.Font = DrawingConstants.DefaultWinformsFont;
            _picture = frame;
        }
        #endregion
        #region public TopLevelFormPrism()
        /// <summary>
        /// Creates a default top level form with default rendering
        /// </summary>
        public TopLevelFormPrism()
            : this(null)
        {
        }
        #endregion

        #region public static TopLevelFormPrism CreateFormFor(Control child)
        /// <summary>
        /// Creates a form directly around a control. The size of the form
        /// is the size of the control plus the client padding of the frame.
        /// </summary>
        public static TopLevelFormPrism CreateFormFor(Control child)
        {
            PrismNullArgumentException.VerifyNotNull(child, "child");

            TopLevelFormPrism form = new TopLevelFormPrism();
            Padding border = form._picture.ClientPadding;
            // Example: a 300 x 200 child with padding of 4 left, 64 top, 4 right and 4 bottom
            // gives a 308 x 268 form, so the child exactly fills the client area.
            form.Size = new Size(child.Width + border.Horizontal, child.Height + border.Vertical);
            // Layout is suspended around the add and resumed without forcing a layout pass.
            form.SuspendLayout();
            form.Controls.Add(child);
            form.ResumeLayout(false);
            return form;
        }
        #endregion

        #region public void FitTo(Size contentSize)
        /// <summary>
        /// Sets this form's size to fit the specified content size
        /// </summary>
        public void FitTo(Size contentSize)
        {
            this.Size = this.GetFitSize(contentSize);
        }
        #endregion
        #region public Size GetFitSize(Size contentSize)
        /// <summary>
        /// Returns a proper size for this form to fit the provided client size.
        /// </summary>
        public Size GetFitSize(Size contentSize)
        {
            // Same arithmetic as CreateFormFor: the content size plus the frame's horizontal and
            // vertical padding.
            Padding padding = _picture.ClientPadding;
            return new Size(contentSize.Width + padding.Horizontal, contentSize.Height + padding.Vertical);
        }
        #endregion

        #region public Padding ClientPadding
        public Padding ClientPadding
        {
            get { return _picture.ClientPadding; }
        }
        #endregion

        #region public Point PointToWindow(Point screenPoint)
        /// <summary>
        /// Converts the specified screen point to a point within this window
        /// </summary>
        /// <param name="screenPoint"></param>
        /// <returns></returns>
        public Point PointToWindow(Point screenPoint)
        {
            // Subtracts the form's Location. For this top-level window that turns a screen point
            // into window coordinates, with the origin at the outer top-left corner and not at the
            // client area. All non-client handlers work in these coordinates.
            return new Point(screenPoint.X - this.Location.X, screenPoint.Y - this.Location.Y);
        }
        #endregion

        #region private void UpdateMouseCursor(NCHITTESTResult hittest)
        private void UpdateMouseCursor(NCHITTESTResult hittest)
        {
        }
        #endregion
        #region private void  OnNonClientMouseMove(MouseEventArgs args)
        private void OnNonClientMouseMove(MouseEventArgs args)
        {

            // The frame reports what lies under the pointer; a caption hit is downgraded to
            // HTBORDER when moving is disabled, the same rule OnNonClientAreaHitTest applies.
            NCHITTESTResult hitTest = _picture.TriggerMouseMove(args.X, args.Y);
            if (hitTest == NCHITTESTResult.HTCAPTION && !_allowMove)
            {
                hitTest = NCHITTESTResult.HTBORDER;
            }
            FormButtons button = HitTest2FormButton(hitTest);
            // Only when the hovered button changes are the old and new buttons notified and
            // redrawn, each clipped to its own bounds by DrawButton; moving within one button
            // repaints nothing.
            if (button != _mouseOverButton)
            {
                if (_mouseOverButton != FormButtons.None)
                {
                    _picture.TriggerMouseLeaveButton(_mouseOverButton);
                    DrawButton(_mouseOverButton);
                }
                if (button != FormButtons.None)
                {
                    _picture.TriggerMouseEnterButton(button);
                    DrawButton(button);
                }
                _mouseOverButton = button;
            }
            UpdateMouseCursor(hitTest);
        }
        #endregion
        #region private void OnNonClientMouseLeave(EventArgs args)
        private void OnNonClientMouseLeave(EventArgs args)
        {
            if (this.DesignMode)
                return;
            this.Cursor = Cursors.Default;
        }
        #endregion
        #region private void OnNonClientMouseDown(NonClientMouseEventArgs args)
        private void OnNonClientMouseDown(NonClientMouseEventArgs args)
        {
            if (this.DesignMode)
                return;
            if (args.Button != MouseButtons.Left)
            {
                return;
            }

            // Remembers which button was pressed (None for anything else); a pressed button marks
            // the event handled, so WndProc skips default processing and releases capture.
            _mouseDownButton = _picture.TriggerLeftButtonDown(args.X, args.Y);
            if (_mouseDownButton != FormButtons.None)
            {
                args.Handled = true;
            }
            UpdateMouseCursor(FormButton2HitTest(_mouseDownButton));
        }
        #endregion
        #region private void OnNonClientMouseUp(NonClientMouseEventArgs args)
        private void OnNonClientMouseUp(NonClientMouseEventArgs args)
        {
            if (this.DesignMode)
                return;
            if (args.Button != MouseButtons.Left)
            {
                return;
            }
            // A release with no prior button press, for example after pressing on the caption,
            // does nothing.
            if (_mouseDownButton == FormButtons.None)
            {
                return;
            }
            NCHITTESTResult downHitTest = FormButton2HitTest(_mouseDownButton);
            // The press is cleared before the position check, so releasing away from the pressed
            // button cancels the click instead of leaving it pending.
            _mouseDownButton = FormButtons.None;
            // The click counts only when the release lands on the same button; pressing Close and
            // releasing on Minimize sends nothing.
            if (_picture.TriggerHittest(args.X, args.Y) != downHitTest)
            {
                return;
            }
            switch (downHitTest)
            {
                case NCHITTESTResult.HTCLOSE:
                    {
                        // SC_CLOSE is sent synchronously, so the normal form closing runs, and may
                        // finish, before CloseButtonClicked is raised.
                        VWin32.SendMessage(this.Handle, Win32.WM.SYSCOMMAND, (int)Win32.SC.CLOSE, 0);
                        args.Handled = true;
                        if (CloseButtonClicked != null)
                        {
                            CloseButtonClicked(this, EventArgs.Empty);
                        }
                    }
                    break;
                case NCHITTESTResult.HTMINBUTTON:
                    {
                        VWin32.SendMessage(this.Handle, Win32.WM.SYSCOMMAND, (int)Win32.SC.MINIMIZE, 0);
                        args.Handled = true;
                    }
                    break;
                case NCHITTESTResult.HTMAXBUTTON:
                    {
                        // The maximize button toggles: a maximized window is restored, and a
                        // window in any other state is maximized.
                        int command = (this.WindowState == FormWindowState.Maximized) ? (int)Win32.SC.RESTORE : (int)Win32.SC.MAXIMIZE;
                        VWin32.SendMessage(this.Handle, Win32.WM.SYSCOMMAND, command, 0);
                        args.Handled = true;
                    }
                    break;
            }
            UpdateMouseCursor(downHitTest);
        }
        #endregion
        #region private Win32.NCHITTESTResult OnNonClientAreaHitTest(Point clientPoint)
        private NCHITTESTResult OnNonClientAreaHitTest(Point clientPoint)
        {
            if (this.DesignMode)
                return NCHITTESTResult.HTNOWHERE;
            // Resize edges are offered unless MinimumSize is non-empty and equals MaximumSize; a
            // zero component counts as resizable on that axis. Example: MinimumSize 100 x 50 with
            // MaximumSize 100 x 400 allows only vertical resizing.
            if (MinimumSize == Size.Empty || (MinimumSize != MaximumSize))
            {
                // The frame's left padding serves as the edge thickness on all four sides. With 4
                // and a 200 x 150 window, X <= 4 is the left edge, X >= 196 the right, Y <= 4 the
                // top and Y >= 146 the bottom.
                int borderWidth = _picture.ClientPadding.Left;
                bool resizableWidth = (MinimumSize.Width == 0 || (MinimumSize.Width != MaximumSize.Width));
                bool resizableHeight = (MinimumSize.Height == 0 || (MinimumSize.Height != MaximumSize.Height));
                // Left and right edges are tested first, corners included. When width is fixed
                // these tests fall through, so the top and bottom tests below still return HTTOP
                // or HTBOTTOM at the corners for height-only resizing.
                if (clientPoint.X <= borderWidth)
                {
                    if (resizableWidth)
                    {
                        if (clientPoint.Y <= borderWidth)
                        {
                            if (resizableHeight)
                            {
                                return NCHITTESTResult.HTTOPLEFT;
                            }
                        }
                        if (clientPoint.Y >= (Height - borderWidth))
                        {
                            if (resizableHeight)
                            {
                                return NCHITTESTResult.HTBOTTOMLEFT;
                            }
                        }
                        return NCHITTESTResult.HTLEFT;
                    }
                }
                if (clientPoint.X >= (Width - borderWidth))
                {
                    if (resizableWidth)
                    {
                        if (clientPoint.Y <= borderWidth)
                        {
                            if (resizableHeight)
                            {
                                return NCHITTESTResult.HTTOPRIGHT;
                            }
                        }
                        if (clientPoint.Y >= (Height - borderWidth))
                        {
                            if (resizableHeight)
                            {
                                return NCHITTESTResult.HTBOTTOMRIGHT;
                            }
                        }
                        return NCHITTESTResult.HTRIGHT;
                    }
                }
                if (clientPoint.Y <= borderWidth)
                {
                    if (resizableHeight)
                    {
                        if (clientPoint.X <= borderWidth)
                        {
                            if (resizableWidth)
                            {
                                return NCHITTESTResult.HTTOPLEFT;
                            }
                        }
                        if (clientPoint.X >= (Width - borderWidth))
                        {
                            if (resizableWidth)
                            {
                                return NCHITTESTResult.HTTOPRIGHT;
                            }
                        }
                        return NCHITTESTResult.HTTOP;
                    }
                }
                if (clientPoint.Y >= (Height - borderWidth))
                {
                    if (resizableHeight)
                    {
                        if (clientPoint.X <= borderWidth)
                        {
                            if (resizableWidth)
                            {
                                return NCHITTESTResult.HTBOTTOMLEFT;
                            }
                        }
                        if (clientPoint.X >= (Width - borderWidth))
                        {
                            if (resizableWidth)
                            {
                                return NCHITTESTResult.HTBOTTOMRIGHT;
                            }
                        }
                        return NCHITTESTResult.HTBOTTOM;
                    }
                }
            }
            // Points not on a resize edge go to the frame, which decides between caption, buttons
            // and client; caption dragging is disabled the same way as in OnNonClientMouseMove.
            NCHITTESTResult result = _picture.TriggerHittest(clientPoint.X, clientPoint.Y);
            if (result == NCHITTESTResult.HTCAPTION && !_allowMove)
            {
                result = NCHITTESTResult.HTBORDER;
            }
            return result;
        }
        #endregion

        #region private void DrawButton(FormButtons button)
        /// <summary>
        /// Repaints one button at once through the window DC, which covers the non-client area; the
        /// whole frame is drawn but clipped to the button's bounds.
        /// </summary>
        private void DrawButton(FormButtons button)
        {
            // Nothing is drawn before the handle exists or after disposal, since the window DC
            // needs a live handle.
            if (!IsHandleCreated || IsDisposed)
                return;
            IntPtr hDC = IntPtr.Zero;
            try
            {
                hDC = Win32GDI.GetWindowDC(Handle);
                if (hDC != IntPtr.Zero)
                {
                    using (Graphics g = Graphics.FromHdc(hDC))
                    {
                        Rectangle rectButton = _picture.GetButtonBounds(button);
                        using (Region rgn = new Region(rectButton))
                        {
                            g.Clip = rgn;
                            _picture.Draw(g);
                        }
                    }
                }
            }
            finally
            {
                // The DC is released even if the frame's Draw throws.
                if (hDC != IntPtr.Zero)
                {
                    Win32GDI.ReleaseDC(Handle, hDC);
                }
            }
        }
        #endregion

        #region  private FormButtons _mouseOverButton
        /// <summary>
        /// Button under the pointer in the non-client area, used so leave and enter notifications
        /// go out only on a change.
        /// </summary>
        private FormButtons _mouseOverButton = FormButtons.None;
        #endregion
        #region  private FormButtons _mouseDownButton
        /// <summary>
        /// Button pressed by the left mouse button, kept from NCLBUTTONDOWN until the next
        /// NCLBUTTONUP resets it.
        /// </summary>
        private FormButtons _mouseDownButton = FormButtons.None;
        #endregion
        #region private bool _hasOpenPopup;
        /// <summary>
        /// True between TriggerBeforePopupOpen and TriggerAfterPopupClose; as a plain flag, a
        /// single close call clears it however many opens came before.
        /// </summary>
        private bool _hasOpenPopup = false;
        #endregion

        #region private void OnNonClientAreaPaint(NonClientPaintEventArgs e)
        private void OnNonClientAreaPaint(NonClientPaintEventArgs e)
        {
            if (this.DesignMode)
                return;
            try
            {
                // The window-sized region XORed with the client rectangle leaves only the frame
                // band, so drawing cannot touch the client area. Example: a 308 x 268 window with
                // client rectangle (4, 64, 300, 200) leaves a 4-pixel band on three sides and a
                // 64-pixel header.
                using (Region rgn = new Region(new Rectangle(Point.Empty, Size)))
                {
#pragma warning disable 612, 618
                    rgn.Xor(_picture.ClientRectangle);
#pragma warning restore 612, 618
                    e.Graphics.Clip = rgn;
                    _picture.Draw(e.Graphics);
                }
            }
            catch (Exception exception)
            {
                // Paint errors are reported and swallowed so that a failing frame does not break
                // message processing.
                ErrorReporting.ReportException(new PrismExceptionWrap(exception, true, "View.NCPaing"));
            }
        }
        #endregion
        #region private void PaintNonClientArea(IntPtr hRgn)
        /// <summary>
        /// Handles WM_NCPAINT. The current window image is copied into a memory bitmap, the frame
        /// is painted over that copy, and the result is copied back in one blit. A region handle of
        /// 1 means the whole frame needs painting, so no Region is built and null is passed on.
        /// </summary>
        private void PaintNonClientArea(IntPtr hRgn)
        {
            if (this.DesignMode)
                return;
            RECT windowRect;

            windowRect = new RECT();
            if (Hwnds.GetWindowRect(Handle, ref windowRect) == 0)
            {
                return;
            }
            Rectangle rectBounds = windowRect.ToRectangle();
            // A zero-width or zero-height window is skipped before any GDI object is created.
            if (rectBounds.Width == 0 || rectBounds.Height == 0)
            {
                return;
            }
            Region rgn = null;
            if (hRgn != (IntPtr)1)
            {
                rgn = Region.FromHrgn(hRgn);
            }
            IntPtr hDC = Win32GDI.GetWindowDC(Handle);
            if (hDC == IntPtr.Zero)
            {
                return;
            }
            try
            {
                IntPtr toDC = Win32GDI.CreateCompatibleDC(hDC);
                IntPtr hBitMap = Win32GDI.CreateCompatibleBitmap(hDC, rectBounds.Width, rectBounds.Height);
                IntPtr hOldBitMap = IntPtr.Zero;
                try
                {
                    hOldBitMap = Win32GDI.SelectObject(toDC, hBitMap);
                    Win32GDI.BitBlt(toDC, 0, 0, rectBounds.Width, rectBounds.Height, hDC, 0, 0, 0xcc0020);
                    using (Graphics g = Graphics.FromHdc(toDC))
                    {
                        OnNonClientAreaPaint(new NonClientPaintEventArgs(g, rectBounds, rgn));
                    }
                    Win32GDI.BitBlt(hDC, 0, 0, rectBounds.Width, rectBounds.Height, toDC, 0, 0, 0xcc0020);
                }
                finally
                {
                    // The old bitmap is selected back into the DC before the new one is deleted,
                    // because a GDI object must not be deleted while it is still selected.
                    if (hOldBitMap != IntPtr.Zero)
                    {
                        Win32GDI.SelectObject(toDC, hOldBitMap);
                    }
                    Win32GDI.DeleteObject(hBitMap);
                    Win32GDI.DeleteDC(toDC);
                }
            }
            finally
            {
                Win32GDI.ReleaseDC(Handle, hDC);
            }
            if (rgn != null)
            {
                rgn.Dispose();
            }
        }
        #endregion
        #region private void InvalidateWindow()
        /// <summary>
        /// RDW_FRAME includes the non-client area and RDW_UPDATENOW paints it before returning, so
        /// a changed frame size or state shows immediately.
        /// </summary>
        private void InvalidateWindow()
        {
            if (!IsDisposed && IsHandleCreated)
            {
                Win32GDI.RedrawWindow(Handle, IntPtr.Zero, IntPtr.Zero, Win32GDI.RDW_FRAME | Win32GDI.RDW_UPDATENOW | Win32GDI.RDW_INVALIDATE);
            }
        }
        #endregion
        #region private void WmNCCalcSize(ref Message m)
        /// <summary>
        /// A zero WParam means LParam points to a single RECT; a WParam of 1 means an
        /// NCCALCSIZE_PARAMS whose proposed rectangle is replaced. In both cases the window
        /// rectangle shrinks by the frame padding, and the result is written back to the unmanaged
        /// memory that Windows reads as the client area.
        /// </summary>
        private void WmNCCalcSize(ref Message m)
        {
            Rectangle proposed;
            if (m.WParam == IntPtr.Zero)
            {
                proposed = ((RECT)m.GetLParam(typeof(RECT))).ToRectangle();
                OnNonClientAreaCalcSize(ref proposed, true);
                RECT rect = RECT.FromRectangle(proposed);
                Marshal.StructureToPtr(rect, m.LParam, false);
                m.Result = IntPtr.Zero;
            }
            else if (m.WParam == (IntPtr)1)
            {
                NCCALCSIZE_PARAMS nccalc_params = (NCCALCSIZE_PARAMS)m.GetLParam(typeof(NCCALCSIZE_PARAMS));
                proposed = nccalc_params.rectProposed.ToRectangle();
                OnNonClientAreaCalcSize(ref proposed, true);
                nccalc_params.rectProposed = RECT.FromRectangle(proposed);
                Marshal.StructureToPtr(nccalc_params, m.LParam, false);
            }
            // The frame is repainted after each size calculation because its drawing depends on
            // the new size.
            InvalidateWindow();
        }
        #endregion

        #region protected virtual void OnNonClientAreaCalcSize(ref Rectangle bounds, bool update)
        /// <summary>
        /// The frame is told the full window size first, since its ClientPadding is read after it;
        /// bounds then becomes the client rectangle. Example: bounds (100, 100, 308, 268) with
        /// padding 4 left, 64 top, 4 right, 4 bottom yields (104, 164, 300, 200).
        /// </summary>
        protected virtual void OnNonClientAreaCalcSize(ref Rectangle bounds, bool update)
        {
#pragma warning disable 612, 618
            _picture.SetSize(bounds.Size);
#pragma warning restore 612, 618
            Padding padding = _picture.ClientPadding;
            bounds = new Rectangle(bounds.Left + padding.Left, bounds.Top + padding.Top, bounds.Width - padding.Horizontal, bounds.Height - padding.Vertical);
        }
        #endregion

        #region public override void Refresh()
        /// <summary>
        /// Adds a frame repaint to the base refresh.
        /// </summary>
        public override void Refresh()
        {
            if (!DesignMode)
            {
                InvalidateWindow();
            }
            base.Refresh();
        }
        #endregion

        #region protected override void Dispose(bool disposing)
        /// <summary>
        /// The frame is disposed after the form's own disposal and then set to null, so members
        /// that read _picture must not run after Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing && _picture != null)
            {
                _picture.Dispose();
                _picture = null;
            }
        }
        #endregion

        #region protected override void SetClientSizeCore(int x, int y)
        protected override void SetClientSizeCore(int x, int y)
        {
            // Measures the frame padding with a 1000 x 1000 probe. With padding 4, 64, 4, 4 the
            // probe shrinks to 992 x 932, so a requested client size of 300 x 200 gives a 308 x
            // 268 window.
            Rectangle testRect = new Rectangle(0, 0, 1000, 1000);
            OnNonClientAreaCalcSize(ref testRect, true);
            Size = new Size(x + (1000 - testRect.Width), y + (1000 - testRect.Height));
            // UpdateBounds records the new window bounds together with the requested client size,
            // so ClientSize reports x and y directly.
            UpdateBounds(Location.X, Location.Y, Size.Width, Size.Height, x, y);
        }
        #endregion

        #region protected override Size SizeFromClientSize (Size clientSize)
        /// <summary>
        /// Uses the same probe as SetClientSizeCore, for WinForms conversions from client size to
        /// window size.
        /// </summary>
        protected override Size SizeFromClientSize(Size clientSize)
        {
            Rectangle testRect = new Rectangle(0, 0, 1000, 1000);
            OnNonClientAreaCalcSize(ref testRect, true);
            return new Size(clientSize.Width + (1000 - testRect.Width), clientSize.Height + (1000 - testRect.Height));
        }
        #endregion
        #region public string SubText
        public string SubText
        {
            get
            {
                // The subtitle is stored only in the frame; the form keeps no copy.
                return _picture.SubTitle;
            }
            set
            {
                _picture.SubTitle = value;
            }
        }
        #endregion
        #region public void DrawSubTitle(System.Drawing.Graphics g)
        public void DrawSubTitle(System.Drawing.Graphics g)
        {
        }
        #endregion

        #region protected override void OnHandleCreated(EventArgs e)
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (VWin32.IsVista)
            {
                // On Vista and later a desktop window manager attribute is set; this follows
                // base.OnHandleCreated because it needs the window handle.
                int p = 2;
                Hwnds.DwmSetWindowAttribute(Handle, 4, ref p, 4);
            }
        }
        #endregion

        #region protected override void OnSizeChanged(EventArgs e)
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
        }
        #endregion
        #region protected override void WndProc(ref Message m)
        /// <summary>
        /// Cases that return skip base.WndProc entirely; cases that break do their local work and
        /// then still let default handling run.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                // Swallowed so the system does not draw its own caption over the custom frame.
                case WM_NCUAHDRAWCAPTION:
                    return;
                case (int)Win32.WM.MOUSE.NCHITTEST:
                    // LParam packs the screen coordinates as low and high words, which the
                    // Point(int) constructor splits into X and Y before conversion to window
                    // coordinates.
                    m.Result = new IntPtr((int)OnNonClientAreaHitTest(this.PointToWindow(new Point(m.LParam.ToInt32()))));
                    return;
                case Win32.WM.NCCALCSIZE:
                    WmNCCalcSize(ref m);
                    return;
                case Win32.WM.NCPAINT:
                    // WParam is the update region handle; returning 1 without base processing
                    // keeps Windows from painting its own frame.
                    PaintNonClientArea(m.WParam);
                    m.Result = new IntPtr(1);
                    return;
                case WM_SETTEXT:
                    // The default handler stores the new text first; the full frame is then
                    // repainted over anything that handler drew.
                    this.DefWndProc(ref m);
                    PaintNonClientArea(((IntPtr)1));
                    return;
                case (int)Win32.WM.MOUSE.NCMOUSEMOVE:
                    {
                        Point p = this.PointToWindow(new Point(m.LParam.ToInt32()));
                        OnNonClientMouseMove(new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0));
                        m.Result = IntPtr.Zero;
                    }
                    break;
                case (int)Win32.WM.MOUSE.NCMOUSELEAVE:
                    {
                        OnNonClientMouseLeave(EventArgs.Empty);
                    }
                    break;
                case (int)Win32.WM.MOUSE.NCLBUTTONDOWN:
                    {
                        Point p = this.PointToWindow(new Point(m.LParam.ToInt32()));
                        // WParam carries the hit-test code of the press.
                        NonClientMouseEventArgs args = new NonClientMouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0, (int)m.WParam);
                        OnNonClientMouseDown(args);
                        // A press on a frame button is consumed: default processing is skipped and
                        // mouse capture is released.
                        if (args.Handled)
                        {
                            m.Result = IntPtr.Zero;
                            VWin32.ReleaseCapture();
                            return;
                        }
                    }
                    break;
                case WM_NCLBUTTONDBLCLK:
                    // Non-client double-clicks are swallowed, so a caption double-click does not
                    // maximize or restore the window.
                    m.Result = new IntPtr(1);
                    return;
                case (int)Win32.WM.MOUSE.NCLBUTTONUP:
                    {
                        Point p = this.PointToWindow(new Point(m.LParam.ToInt32()));
                        NonClientMouseEventArgs ncargs = new NonClientMouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0, (int)m.WParam);
                        OnNonClientMouseUp(ncargs);
                    }
                    break;
                case Win32.WM.ERASEBKGND:
                    // Background erase is reported as done, since the opaque paint covers the
                    // whole client area.
                    m.Result = new IntPtr(1);
                    return;
                case Win32.WM.NCACTIVATE:
                    // Active follows the activation flag in WParam but stays true when
                    // ShowDeactivatedState is false, so the frame never takes the inactive look.
                    _picture.Active = ((!_showDeactivatedState) || ((int)m.WParam == 1));
                    // While a popup is open, a deactivation is answered with 1 and neither
                    // repaints nor reaches the default handler.
                    if (_hasOpenPopup && ((int)m.WParam == 0))
                    {
                        m.Result = new IntPtr(1);
                        return;
                    }
                    // Outside the minimized state the frame is repainted in its new active state
                    // before base processing.
                    if (this.WindowState != FormWindowState.Minimized)
                    {
                        PaintNonClientArea(((IntPtr)1));
                    }
                    break;
                case Win32.WM.ACTIVATE:
                    // Same popup rule for WM_ACTIVATE: while a popup is open, a deactivation with
                    // WParam 0 is stopped here.
                    if (_hasOpenPopup && (m.WParam == (IntPtr)0))
                    {
                        m.Result = new IntPtr(1);
                        return;
                    }
                    break;
            }
            base.WndProc(ref m);
        }
        #endregion
        #region public virtual void TriggerBeforePopupOpen(object window)
        /// <summary>
        /// Called before a popup owned by this window opens; it holds off deactivation handling in
        /// WndProc until TriggerAfterPopupClose.
        /// </summary>
        public virtual void TriggerBeforePopupOpen(object window)
        {
            _hasOpenPopup = true;
        }
        #endregion
        #region public virtual void TriggerAfterPopupClose(object window)
        public virtual void TriggerAfterPopupClose(object window)
        {
            _hasOpenPopup = false;
        }
        #endregion

        #region IWindow
        /// <summary>
        /// The explicit interface members forward to the normal form methods.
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
            this.Hide();
        }
        #endregion
    }
}
