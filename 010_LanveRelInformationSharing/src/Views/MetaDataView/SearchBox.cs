/*
 * A search field control that hosts a borderless TextBox with placeholder hint text. It paints its
 * own frame and a clickable clear button on the right, and it filters the host DataView's explorer
 * tree as the user types. Each text change cancels any pending TimerService run for this control
 * and schedules HandleTextChanged 250 ms later, which calls Tree.Filter with Term. The _isEmpty
 * flag marks when the box shows the hint rather than user input. Escape, Tab, Return, Up and Down
 * hand focus over to the tree.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Resources;

namespace LanveRel.InformationSharing.Views.MetaDataView
{
    public class SearchBox
        : Control
    {

        /// <summary>
        /// Vertical gap around the TextBox; the control's height is the TextBox height plus twice
        /// this value.
        /// </summary>
        private const int _vpadding = 3;
        /// <summary>
        /// Horizontal gap used for the TextBox's left offset and on each side of the clear image.
        /// </summary>
        private const int _hpadding = 4;
        private const int _xpadding = 4;
        
        /// <summary>
        /// Set while SetTerm writes the box text, so the TextChanged handler returns before it
        /// schedules a filter run.
        /// </summary>
        private bool        _freezeUpdate;
        /// <summary>
        /// True while the box shows the hint text instead of a real term; Term then reports an
        /// empty string.
        /// </summary>
        private bool        _isEmpty;
        private bool        _isMouseOver;
        /// <summary>
        /// Last known clear-button hover state, compared with the new state so that a repaint
        /// happens only when it flips.
        /// </summary>
        private bool        _isMouseOverClearButton;
        
        private TextBox     _box;
        /// <summary>
        /// Clear-button image; its width also determines ClearButtonMargin.
        /// </summary>
        private Image       _x;

        //============================================================
        //	Constructor(s)
        //============================================================

        #region Constructor(s)

        internal SearchBox(DataView host)
        {
            PrismNullArgumentException.VerifyNotNull(host, "host");

            // With Opaque set and OnPaintBackground left empty, OnPaint has to cover the whole
            // surface itself.
            SetStyle(ControlStyles.Opaque, true);
            _x = ResourceExtractor.GetImage("cross_small.png");

            Host = host;
            _box = new TextBox();
            _box.AcceptsTab = true;
            _box.Location = new Point(_hpadding, _vpadding);
            _box.BorderStyle = BorderStyle.None;

            //Wire Events
            _box.MouseEnter += HandleBoxMouseEnter;
            _box.MouseLeave += HandleBoxMouseLeave;
            _box.TextChanged += HandleBoxTextChanged;
            _box.GotFocus += HandleBoxGotFocus;
            _box.LostFocus += HandleBoxLostFocus;
            _box.KeyDown += HandleBoxKeyDown;

            //Wire Children
            Controls.Add(_box);

            // For example, a 20-pixel TextBox with _vpadding 3 gives a 26-pixel control.
            Height = _box.Height + 2 * _vpadding;

            // The control starts unfocused, so the empty box receives the hint text and _isEmpty
            // becomes true.
            ReEvaluateTextboxHint(false);
        }

        #endregion Constructor(s)

        /// <summary>
        /// Width reserved on the right for the clear button; a 16-pixel image with _hpadding 4
        /// gives 16 + 8 = 24 pixels.
        /// </summary>
        private int ClearButtonMargin
        {
            get 
            { 
                return _x.Width + 2 * _hpadding;
            }
        }

        //============================================================
        //	Properties
        //============================================================
        #region Properties

        public DataView Host { get; set; }

        public string Term
        {
            get
            {
                // Hides the hint, so callers never receive it as a search term.
                if (_isEmpty)
                    return string.Empty;

                return _box.Text; 
            }
        }

        #endregion Properties
        //============================================================
        //	Method(s)
        //============================================================

        public void ResetTerm()
        {
            // After SetTerm(null), Term is empty, the tree is filtered with that empty term, and
            // the hint returns when the control is not focused.
            SetTerm(null);
        }

        public void SetTerm(string term)
        {
            // Writing Text raises TextChanged at once; the flag makes that handler stop after
            // killing any pending timer, and the filter is then applied directly below.
            _freezeUpdate = true;
            // Cleared before the write so that Term returns the new text rather than an empty
            // string.
            _isEmpty = false;
            _box.Text = term;
            _freezeUpdate = false;
            HandleTextChanged(null);
            ReEvaluateTextboxHint(this.Focused);
        }

        public void SetFocus()
        {
            _box.Focus();
            // Puts the caret at the end of the existing text.
            _box.Select(_box.Text.Length, 0);
        }

        //============================================================
        //	Helper(s)
        //============================================================
        private void SetBackColor(Color c)
        {
            // Gives the TextBox and its host the same colour, so the two paint as one field.
            _box.BackColor = BackColor = c;
        }
        private void ReEvaluateBackColor(bool isMouseOver, bool isFocused)
        {
            if (isMouseOver || isFocused)
            {
                // Compares before assigning so the same colour is not set again on every event.
                if (!CColors.Equals(this.BackColor, ThemedColors.Office2007GroupHighlightColors[3]))
                    SetBackColor(ThemedColors.Office2007GroupHighlightColors[3]);
            }
            else if (!CColors.Equals(this.BackColor, Color.White))
                SetBackColor(Color.White);
        }
        private void ReEvaluateTextboxHint(bool isFocused)
        {
            // Only an unfocused, empty box shows the hint; gaining focus removes it.
            if (!isFocused && string.IsNullOrEmpty(_box.Text))
            {
                // This write raises TextChanged before _isEmpty is set, which is why
                // HandleBoxTextChanged also compares Term with this exact string.
                _box.Text = "Enter search term...";
                _box.ForeColor = CColors.ControlDarkDark;
                _isEmpty = true;
            }
            else
            {
                // Removes the hint only if it was showing; a real term is kept. Because _isEmpty
                // is still true here, the TextChanged raised by this write returns early.
                if (_isEmpty)
                    _box.Text = null;

                _box.ForeColor = Color.Black;
                _isEmpty = false;
            }
        }
        private void ReEvaluateMouseStatus(bool isOverClearButton)
        {
            if (isOverClearButton)
            {
                // Cursor changes and repaints happen only on a change of state, so moving within
                // one region causes no extra redraws.
                if (!_isMouseOverClearButton)
                {
                    Cursor = Cursors.Hand;
                    Invalidate();
                }
            }
            else
            {
                if (_isMouseOverClearButton)
                {
                    Cursor = Cursors.Default;
                    Invalidate();
                }
            }
            _isMouseOverClearButton = isOverClearButton;
        }

        //============================================================
        //	Overrides
        //============================================================
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            /* ignore */
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (e.ClipRectangle.IsEmpty) return;

            e.Graphics.Clear(Color.White);

            // Here x holds the vertical offset and y the horizontal one; with hp 0 and vp 2, the
            // frame spans the full width with a 2-pixel inset at top and bottom.
            int hp = 0;
            int vp = 2;
            int x = vp;
            int y = hp;
            int height = Height - vp * 2 - 1;
            int width = Width - hp * 2 - 1;
            // Left edge of the clear-button strip; for example, a 200-pixel-wide control with a
            // 24-pixel margin gives 176.
            int remainingWidth = Width - hp - ClearButtonMargin;
            int maxY = x + height;

            // boxBounds covers the text area, borderBounds the whole frame, and xBounds the strip
            // to the right of remainingWidth.
            Rectangle boxBounds = new Rectangle(hp, x, remainingWidth, height),
                      borderBounds = new Rectangle(hp, vp, width, height),
                      xBounds = new Rectangle(remainingWidth, vp, Width - remainingWidth, height);

            // Draws nothing when the control is too small to leave a text area.
            if (boxBounds.Width > 1 && boxBounds.Height > 1)
            {
                //draw background
                e.Graphics.FillRectangle(CBrushes.GetSolidBrush(this.BackColor), boxBounds);

                //draw x
                if (_isMouseOverClearButton)
                {
                    using (LinearGradientBrush b = new LinearGradientBrush(xBounds, 
                        Color.White, ControlPaint.Light(Color.Silver), 90))
                    {
                        // Shrinks the hover highlight so it stays inside the border and the
                        // divider.
                        xBounds.X += 2;
                        xBounds.Y += 2;
                        xBounds.Width -= 4;
                        xBounds.Height -= 3;
                        e.Graphics.FillRectangle(b, xBounds);
                    }
                }

                //draw borders
                e.Graphics.DrawRectangle(CPens.GetPen(1, ControlPaint.LightLight(ThemedColors.ControlBorder)), borderBounds);
                // Divider between the text area and the clear button.
                e.Graphics.DrawLine(CPens.GetPen(1, ControlPaint.LightLight(ThemedColors.ControlBorder)), remainingWidth, x, remainingWidth, maxY);

                //draw image
                Rectangle sourceRect = new Rectangle(Point.Empty, _x.Size),
                      targetRect = new Rectangle(y + remainingWidth + _hpadding, x + (height - _x.Height) / 2, _x.Width, _x.Height);
                // The image is centred vertically and placed _hpadding to the right of the
                // divider.
                e.Graphics.DrawImage(_x, targetRect, sourceRect, GraphicsUnit.Pixel);
            }
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && !IsDisposed)
            {
                // Detaches the child and its handlers before disposing it; _box is null
                // afterwards.
                this.Controls.Remove(_box);
                _box.MouseEnter -= HandleBoxMouseEnter;
                _box.MouseLeave -= HandleBoxMouseLeave;
                _box.TextChanged -= HandleBoxMouseLeave;
                _box.GotFocus -= HandleBoxGotFocus;
                _box.LostFocus -= HandleBoxLostFocus;
                _box.KeyDown -= HandleBoxKeyDown;
                _box.Dispose();
                _box = null;
            }

            base.Dispose(disposing);
        }
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // Centres the TextBox vertically and narrows it so that the clear-button margin and
            // padding on both sides stay free.
            _box.SetBounds(_hpadding, (this.Height - _box.Height) / 2, Width - ClearButtonMargin - 2 * _hpadding, _box.Height, BoundsSpecified.All);
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Focus moves to the tree before the reset, so the emptied box ends up showing the
            // hint.
            if (_isMouseOverClearButton && e.Button == MouseButtons.Left)
            {
                Host.DataExplorer.Tree.Focus();
                ResetTerm();
            }
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Any pointer position inside the right-hand ClearButtonMargin strip counts as over
            // the clear button.
            if (e.X >= Width - ClearButtonMargin)
                ReEvaluateMouseStatus(true);
            else ReEvaluateMouseStatus(false);
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            ReEvaluateMouseStatus(false);
        }

        //============================================================
        //	Event Handler(s)
        //============================================================
        
        #region Event Handler(s)

        void HandleBoxMouseEnter(object sender, EventArgs e)
        {
            // The hover state is kept so that focus changes can recompute the highlight with the
            // current hover.
            _isMouseOver = true;
            ReEvaluateBackColor(true, _box.Focused);
        }
        void HandleBoxMouseLeave(object sender, EventArgs e)
        {
            _isMouseOver = false;
            ReEvaluateBackColor(false, _box.Focused);
        }
        void HandleBoxGotFocus(object sender, EventArgs e)
        {
            ReEvaluateBackColor(_isMouseOver, true);
            ReEvaluateTextboxHint(true);
        }
        void HandleBoxLostFocus(object sender, EventArgs e)
        {
            ReEvaluateBackColor(_isMouseOver, false);
            ReEvaluateTextboxHint(false);
        }
        void HandleBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                ResetTerm();
                Host.DataExplorer.Tree.Focus();
            }
            else if (e.KeyData == Keys.Tab || e.KeyCode == Keys.Return 
                || e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
            {
                // Hands navigation to the tree and selects the first top-level node the filter
                // left visible, if there is one.
                Host.DataExplorer.Tree.Focus();

                var node = Host.DataExplorer.Tree.Nodes.FirstOrDefault(n => !n.IsFiltered);
                if (node != null)
                {
                    Host.DataExplorer.Tree.Select(node);
                    Host.DataExplorer.Tree.SelectedNodes.FocusedNode = node;
                } 
            }
        }
        void HandleBoxTextChanged(object sender, EventArgs e)
        {
            // Each change cancels the pending run, so filtering happens 250 ms after the last
            // keystroke.
            if (TimerService.IsRunning(this))
                TimerService.Kill(this);

            if (_freezeUpdate)
                return;

            if (_isEmpty)
                return;

            if (Term.Equals("Enter search term..."))
                return;

            // No run is scheduled without a connected active data source.
            if (Host.DataExplorer == null 
                || Host.DataExplorer.ActiveDatasource == null
                || !Host.DataExplorer.ActiveDatasource.IsConnected)
                return;

            TimerService.Run(TimeSpan.FromMilliseconds(250), HandleTextChanged, this);
        }
        bool HandleTextChanged(object timerArgs)
        {
            // Checked again because the control may be disposed, or the source disconnected,
            // during the delay; SetTerm also calls this directly.
            if (IsDisposed 
                || Host.DataExplorer.ActiveDatasource == null 
                || !Host.DataExplorer.ActiveDatasource.IsConnected)
                return false;

            Host.DataExplorer.Tree.Filter(Term);
            return false;
        }

        #endregion Event Handler(s)
    }
}
