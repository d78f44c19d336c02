/*
 * Hosts the quick-find popup: a borderless, topmost tool window that lays out a search textbox, a
 * busy button and a result list, and passes their events on to the owning QuickFind.
 * UpdateElements recomputes the layout whenever the size or the textbox location changes, and
 * OnPaint draws the border and separator lines around the positions it produced. When the form
 * becomes visible, a short timer later moves keyboard focus into the textbox. The form hides its
 * owner's search as soon as the window or the application is deactivated.
 */
namespace LanveRel.Visualization.CustomControls.QuickFind
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    using Prism.Runtime.AES.IntelliTheme;
    using Prism.Runtime.Base.Exceptions;
    using Prism.Runtime.Common.Controls;
    using Prism.Runtime.Common.Drawing;
    using LanveRel.Visualization.Canvas.Themes;
    using Timer = System.Windows.Forms.Timer;

    /// <summary>
    /// Search box form containing textbox, button and result list.
    /// </summary>
    public class QFForm : System.Windows.Forms.Form, IWindow
    {
        internal static readonly Size _MinSize = new Size(220, 200);

        private const int _ListMargin = 2;
        private const int _TextboxVMargin = 3;
        private const int _TextboxHMargin = 4;
        private const int _TextOnBottomListMargin = 3;
        private const int _TextOnTopListMargin = 4;

        private QuickFind _qf;
        private QFList _list;
        private QFTextbox _textbox;
        private Pen _borderPen;
        private bool _disposed;
        private Theme _theme;
        private ItemMouseOverDefinition _itemMouseOverDef;
        private ItemSelectionDefinition _itemSelectedDef;
        private Timer _focusTimer;
        private QFTextboxLocation _textboxLocation = QFTextboxLocation.Top;
        private QFButton _button;

        internal QFForm(QuickFind qf)
        {
            PrismNullArgumentException.VerifyNotNull(qf, "qf");

            // Layout is suspended while the three child controls are created and added, and
            // ResumeLayout(false) does not force a layout pass.
            SuspendLayout();

            // Init vars
            _qf = qf;
            // A zero-width pen draws a single-pixel line. Inset alignment keeps that line inside
            // the rectangle that OnPaint passes.
            _borderPen = new Pen(Color.Black, 0);
            _borderPen.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;

            // Window style
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Visible = false;
            this.ShowInTaskbar = false;
            this.ControlBox = false;
            this.TopMost = true;

            // Use double buffer
            this.SetStyle(System.Windows.Forms.ControlStyles.Opaque, false);
            this.SetStyle(System.Windows.Forms.ControlStyles.ContainerControl, true);
            this.SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(System.Windows.Forms.ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(System.Windows.Forms.ControlStyles.Selectable, false);
            this.SetStyle(System.Windows.Forms.ControlStyles.UserPaint, true);
            this.SetStyle(System.Windows.Forms.ControlStyles.SupportsTransparentBackColor, false);

            // Controls
            _list = new QFList(this);
            // Clicks and Enter in the list end up in _list_NewSelectionApplied, which hands the
            // chosen QFItem to QuickFind.
            _list.NewSelectionApplied += new CustomControls.CustomTree.CustomTreeNodeHandler(_list_NewSelectionApplied);

            _button = new QFButton(this);

            _textbox = new QFTextbox(this);
            // The textbox raises NewTextApplied after its typing timer elapses or when Enter is
            // pressed with a new term.
            _textbox.NewTextApplied += new EventHandler(_textbox_NewTextApplied);

            this.Controls.Add(_button);
            this.Controls.Add(_textbox);
            this.Controls.Add(_list);

            // Timers
            _focusTimer = new Timer();
            // The 5 ms focus timer defers the focus change until after the form has been shown. It
            // is started in OnVisibleChanged and stops itself on its first tick.
            _focusTimer.Interval = 5;
            _focusTimer.Tick += new EventHandler(_focusTimer_Tick);

            ResumeLayout(false);
        }

        #region Methods


        /// <summary>
        /// Updates element sizes/positions.
        /// </summary>
        private void UpdateElements()
        {
            // The layout works on these four starting values, which the textbox location then
            // adjusts. Example with Width 220, Height 200, a 20 px textbox, a 20 px button and Top
            // location: the textbox sits at (4,3) with width 220-12-20=188, the button at
            // x=220-4-20=196, the list at y=3+20+4=27 with size 216 x (200-2-3-20-4)=171.
            Point textPos = new Point(_TextboxHMargin, _TextboxVMargin);
            Point listPos = new Point(_ListMargin, _ListMargin);
            Size textSize = new Size(Width - _TextboxHMargin * 3 - _button.Width, _textbox.Height);
            Size listSize = new Size(Width - _ListMargin * 2, Height - _ListMargin - _TextboxVMargin);
            int listMargin;

            // In Bottom mode with the same sizes, the list stays at y=2 with height 195-20-3=172
            // and ends at 174, and the textbox moves to y=200-3-20-1=176. The row between them,
            // y=175, is where OnPaint draws its line.
            if ((_textboxLocation == QFTextboxLocation.Hidden) == false)
            {
                _textbox.Visible = true;
                _button.Visible = true;
                listMargin = 0;

                if (_textboxLocation == QFTextboxLocation.Top)
                {
                    listMargin = _TextOnTopListMargin;
                    listPos.Y = _TextboxVMargin + _textbox.Height + _TextOnTopListMargin;
                }
                else if (_textboxLocation == QFTextboxLocation.Bottom)
                {
                    listMargin = _TextOnBottomListMargin;
                    textPos.Y = Height - _TextboxVMargin - _textbox.Height - 1;
                }

                listSize.Height = listSize.Height - _textbox.Height - listMargin;

                // Textbox
                if (_textbox.Left != textPos.X || _textbox.Top != textPos.Y)
                {
                    _textbox.Location = textPos;
                }
                if (_textbox.Width != textSize.Width || _textbox.Height != textSize.Height)
                {
                    _textbox.Size = textSize;
                }

                // Button
                Point boxPos = new Point(Width - _TextboxHMargin - _button.Width, textPos.Y);
                if (_button.Left != boxPos.X || _button.Top != boxPos.Y)
                {
                    _button.Location = boxPos;
                }
            }
            else
            {
                // In Hidden mode the list keeps its full height of Height-5. The textbox stays
                // visible and still receives keys, but QFTextbox drops typed characters in this
                // mode.
                _textbox.Visible = true; // show for keyboard input support
                _button.Visible = false;
                _textbox.Location = DrawingConstants.MinPoint;
            }

            // List
            if (_list.Left != listPos.X || _list.Top != listPos.Y)
            {
                _list.Location = listPos;
            }
            if (_list.Width != listSize.Width || _list.Height != listSize.Height)
            {
                _list.Size = listSize;
            }
        }

        #endregion


        #region Accessors

        /// <summary>
        /// Like QFTextboxLocation, this throws ObjectDisposedException once Dispose(true) has run.
        /// </summary>
        internal Color BorderColor
        {
            get
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException("QFForm");
                }

                return _borderPen.Color;
            }
            set
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException("QFForm");
                }

                _borderPen.Color = value;
            }
        }

        /// <summary>
        /// Position of the inputbox. Default is top.
        /// </summary>
        public QFTextboxLocation QFTextboxLocation
        {
            get
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException("QFForm");
                }

                return _textboxLocation;
            }

            set
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException("QFForm");
                }

                // Setting a location relayouts the controls at once. OnPaint picks up the new
                // separator position on the next paint.
                _textboxLocation = value;
                this.UpdateElements();
            }
        }

        internal QFButton QFButton
        {
            get { return _button; }
        }

        /// <summary>
        /// The listpart of the form. Removing is disallowed.
        /// </summary>
        internal QFList List
        {
            get { return _list; }
        }

        /// <summary>
        /// The input text of the form.
        /// </summary>
        internal QFTextbox Textbox
        {
            get { return _textbox; }
        }

        internal Theme Theme
        {
            get { return _theme; }
            // Every assignment first resets the border color and both item definitions to their
            // defaults. A null theme or an unsupported entry therefore leaves the definitions null
            // and the border at the XP panel color.
            set
            {
                _theme = value;
                _itemSelectedDef = null;
                _itemMouseOverDef = null;
                _borderPen.Color = CColors.XPPanelBorderColor;

                // Update theme for list
                _list.Theme = value;

                if (_theme != null)
                {
                    _theme = _theme.Host.ThemeRoot.Theme;
                    if (_theme.IsSupported(ThemeBorderDefs.Widget))
                    {
                        _borderPen.Color = _theme[ThemeBorderDefs.Widget].Color;
                    }
                    if (_theme.IsSupported("ItemMouseOverDefinition"))
                    {
                        // The as cast leaves the field null if the theme entry has another type.
                        _itemMouseOverDef = _theme["ItemMouseOverDefinition"] as ItemMouseOverDefinition;
                    }
                    if (_theme.IsSupported("ItemSelectionDefinition"))
                    {
                        _itemSelectedDef = _theme["ItemSelectionDefinition"] as ItemSelectionDefinition;
                    }
                }
            }
        }

        internal QuickFind QuickFind
        {
            get { return _qf; }
        }

        internal ItemMouseOverDefinition MouseOverThemeDef
        {
            get { return _itemMouseOverDef; }
        }

        internal ItemSelectionDefinition SelectionThemeDef
        {
            get { return _itemSelectedDef; }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // WS_EX_TOOLWINDOW keeps the popup out of the task switcher, matching
                // ShowInTaskbar = false.
                cp.Style |= unchecked((int)0x80000000); // WS_POPUP
                cp.ExStyle |= 0x00000080; // WS_EX_TOOLWINDOW

                return cp;
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            // Focus timer
            if (Visible)
            {
                // The form only starts the timer here. Focus is set in _focusTimer_Tick, which
                // first checks that QuickFind is still visible.
                _focusTimer.Start();
            }
        }
        #endregion

        #region IDisposable Members

        protected override void Dispose(bool disposing)
        {
            // The base dispose runs on every call. The pen and the timer are released only on the
            // first call with disposing true, and the accessors check _disposed afterwards.
            base.Dispose(disposing);

            // Protect multiple disposes
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                // Release unmanaged resources.
                if (_borderPen != null)
                {
                    _borderPen.Dispose();
                    _borderPen = null;
                }
                if (_focusTimer != null)
                {
                    _focusTimer.Dispose();
                    _focusTimer.Tick -= new EventHandler(_focusTimer_Tick);
                    _focusTimer = null;
                }

                _disposed = true;
            }
        }
        #endregion

        #region Overridables

        protected override void OnSizeChanged(EventArgs e)
        {
            this.UpdateElements();

            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Painting relies on AllPaintingInWmPaint and double buffering, and OnPaint clears the
        /// whole surface itself, so no separate background erase is needed.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Dont use default clearing.. 
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // draw border
            e.Graphics.Clear(Color.White);
            e.Graphics.DrawRectangle(_borderPen, 0, 0, Width - 1, Height - 1);

            // Line above list
            if (_textboxLocation == QFTextboxLocation.Bottom)
            {
                // The separator sits one pixel outside the list, on the gap that UpdateElements
                // leaves between list and textbox. For example, the line is at y=175 in the Bottom
                // layout example and at y=26 for Top.
                e.Graphics.DrawLine(Pens.Silver, 3, _list.Bottom + 1, Width - 4, _list.Bottom + 1);
            }
            else if (_textboxLocation == QFTextboxLocation.Top)
            {
                e.Graphics.DrawLine(Pens.Silver, 3, _list.Top - 1, Width - 4, _list.Top - 1);
            }

            // Separator left of button
            e.Graphics.DrawLine(Pens.Silver, _button.Left - 2, _button.Top + 2, _button.Left - 2, _button.Bottom - 1);
        }

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // On WM_ACTIVATEAPP / WM_ACTIVATE
            if (m.Msg == 0x001C || m.Msg == 0x0006)
            {
                // A wParam of zero means this window or application is being deactivated. Clicking
                // another application or window therefore closes the search.
                if (((int)m.WParam == 0) && _qf.IsVisible)
                {
                    // Hide
                    _qf.Hide();
                }
            }

            base.WndProc(ref m);
        }

        #endregion

        #region Events

        private void _textbox_NewTextApplied(object sender, EventArgs e)
        {
            _qf.TriggerNewTextApplied(_textbox.Text);
        }

        private void _list_NewSelectionApplied(object sender, CustomControls.CustomTree.CustomTreeNodeArgs e)
        {
            // The node tag is the QFItem that QFList stored when it created the node. A node with
            // a different tag type yields null.
            _qf.TriggerNewSelectionApplied(e.TreeNode.Tag as QFItem);
        }

        private void _focusTimer_Tick(object sender, EventArgs e)
        {
            this._focusTimer.Stop();
            if (this._qf.IsVisible == false)
            {
                return;
            }

            if (_textboxLocation == QFTextboxLocation.Hidden)
            {
                // In Hidden mode the textbox is moved back to DrawingConstants.MinPoint before
                // focusing, because it must still take keyboard input.
                _textbox.Location = DrawingConstants.MinPoint;
            }

            if (_textbox.Text.Length == 0)
            {
                _textbox.Text = QFTextbox._DefaultText;
            }

            // While AvoidKillingFocus is true and the search is visible, QFTextbox swallows
            // WM_KILLFOCUS. The flag is lowered only around this Focus call and then raised again.
            _textbox.AvoidKillingFocus = false;
            _textbox.Focus();
            _textbox.AvoidKillingFocus = true;

            // Without an initial term, the whole text, such as the placeholder, is selected so the
            // first keystroke replaces it. An initial term keeps the caret at the end, where
            // OnGotFocus placed it.
            if (_qf.InitialSearchTerm == null)
            {
                _textbox.SelectAll();
            }
        }
        #endregion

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
