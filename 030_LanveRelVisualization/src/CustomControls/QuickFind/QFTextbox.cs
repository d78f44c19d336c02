/*
 * Implements the popup's search box. It shows a grey placeholder while empty, defers searching
 * until a 200 ms timer fires and forwards navigation keys and mouse wheel input to the result
 * list. While the search is visible it refuses to lose focus. In Hidden mode it ignores typed
 * characters but still handles navigation keys. NewTextApplied is raised from the timer tick, or
 * directly when Enter is pressed with a term that differs from QuickFind.LastTerm.
 */
namespace LanveRel.Visualization.CustomControls.QuickFind
{
    using System;
    using System.Windows.Forms;

    using Prism.Runtime.Base.Exceptions;
    using Prism.Runtime.Common.Drawing;
    using Prism.Runtime.Common.Timers;

    /// <summary>
    /// TextBox that is used in QFForm.
    /// </summary>
    internal class QFTextbox : TextBox
    {
        private const int _TimerInterval = 200;

        internal const string _DefaultText = "Enter search term..";

        /// <summary>
        /// This flag is set while the placeholder is written, so OnTextChanged does not start a
        /// search for it.
        /// </summary>
        private bool _updatingText;

        private QFForm _parent;
        private bool _avoidKillingFocus = true;

        private Prism.Runtime.Common.Timers.UITimerWorker _textTimer;

        internal QFTextbox(QFForm parent)
        {
            PrismNullArgumentException.VerifyNotNull(parent, "parent");

            // Variables init
            _parent = parent;

            // Window style
            this.BorderStyle = System.Windows.Forms.BorderStyle.None;

            // Timer init
            _textTimer = new UITimerWorker(_TimerInterval);
            _textTimer.Tick += new EventHandler(_textTimer_Elapsed);
        }

        #region Accessors

        internal bool AvoidKillingFocus
        {
            get { return _avoidKillingFocus; }
            set { _avoidKillingFocus = value; }
        }

        #endregion

        internal void TriggerKeyDown(KeyEventArgs e)
        {
            this.OnKeyDown(e);
        }

        #region Overridables

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            // The wheel is also replayed on the list, which cannot receive focus and thus gets no
            // wheel messages of its own.
            _parent.List.TriggerMouseWheel(e);
        }
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                // Release unmanaged resources.
                if (_textTimer != null)
                {
                    _textTimer.Stop();
                    _textTimer.Tick -= new EventHandler(_textTimer_Elapsed);
                    _textTimer = null;
                }
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            this.ForeColor = System.Drawing.Color.Black;
            this.SelectionLength = 0;
            // Focus puts the caret at the end with nothing selected. The form's focus tick may
            // select all text right after.
            this.SelectionStart = this.TextLength;
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            if (this.Text == null || this.Text.Length == 0)
            {
                this.ForeColor = CColors.ControlDark;

                _updatingText = true;
                this.Text = _DefaultText;
                _updatingText = false;
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (_parent.QFTextboxLocation == QFTextboxLocation.Hidden)
            {
                return;
            }

            base.OnKeyPress(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (_parent.QFTextboxLocation == QFTextboxLocation.Hidden)
            {
                return;
            }

            base.OnKeyUp(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // The placeholder is removed on the first key down, before the key is processed, so
            // typing starts from an empty box.
            if (this.Text.Equals(_DefaultText))
            {
                this.Text = string.Empty;
            }

            if (_parent.QFTextboxLocation != QFTextboxLocation.Hidden)
            {
                base.OnKeyDown(e);
            }

            if (e.KeyData == Keys.Return)
            {
                // nothing changed since last time, treat as enter click!
                if (_parent.QuickFind.LastTerm.Equals(this.Text.ToLower()))
                {
                    if (_parent.List.Nodes.IsEmpty == false)
                    {
                        _parent.List.K_Enter(e);
                    }
                    e.Handled = true;
                }
                else
                {
                    // Fire
                    _textTimer_Elapsed(null, null);
                    e.Handled = true;
                }
            }
            else if (e.KeyData == Keys.Home)
            {
                // These keys move the selection in the list while focus stays in the textbox.
                // Marking them handled keeps the textbox from also moving its caret.
                _parent.List.K_Home(e);
                e.Handled = true;
            }
            else if (e.KeyData == Keys.End)
            {
                _parent.List.K_End(e);
                e.Handled = true;
            }
            else if (e.KeyData == Keys.Down)
            {
                _parent.List.K_Down(e);
                e.Handled = true;
            }
            else if (e.KeyData == Keys.Up)
            {
                _parent.List.K_Up(e);
                e.Handled = true;
            }
            else if (e.KeyData == Keys.PageUp)
            {
                _parent.List.K_PageUp(e);
                e.Handled = true;
            }
            else if (e.KeyData == Keys.PageDown)
            {
                _parent.List.K_PageDown(e);
                e.Handled = true;
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);

            if (this.Text.Equals(_DefaultText) == false && _updatingText == false)
            {
                // Dynamic search only with a single finder and less than 100000 items
                if (_parent.QuickFind.QuickFinders.Count == 1 && _parent.QuickFind.DefaultFinder.Items.Count < 100000)
                {
                    _textTimer.Restart();
                }
            }
        }

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // WM_KILLFOCUS
            if (m.Msg == 0x8)
            {
                // Answering 1 and skipping the base handler keeps the textbox from processing the
                // loss of focus while the search is visible. The form clears this flag for its own
                // Focus call.
                if (this._avoidKillingFocus)
                {
                    if (this._parent.QuickFind.IsVisible)
                    {
                        m.Result = new IntPtr(1);
                        return;
                    }
                }
            }

            // WM_CHAR
            if (m.Msg == 0x0102 && _parent.QFTextboxLocation == QFTextboxLocation.Hidden)
            {
                m.Result = new System.IntPtr(1);
                return;
            }

            base.WndProc(ref m);
        }
        #endregion

        /// <summary>
        /// Also called directly with null arguments on Enter. Stopping first prevents a pending
        /// tick from firing the same search again, and no event is raised once the search is
        /// hidden.
        /// </summary>
        internal void _textTimer_Elapsed(object sender, EventArgs e)
        {
            _textTimer.Stop();

            if (!this._parent.QuickFind.IsVisible)
            {
                return;
            }

            if (this.NewTextApplied != null)
            {
                this.NewTextApplied(this, EventArgs.Empty);
            }
        }

        public event EventHandler NewTextApplied;
    }
}
