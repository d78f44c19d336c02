namespace LanveRel.Visualization.CustomControls.QuickFind
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    using Prism.Runtime.Base.Exceptions;
    using Prism.Runtime.Base.Win32;

    /// <summary>
    /// Filters all messages in the application to detect hiding events.
    /// </summary>
    public class QFMsgFilter : IMessageFilter
    {
        /// <summary>
        /// This filter sees messages for the whole application. Returning true drops a message
        /// before any control receives it.
        /// </summary>
        private QuickFind _qf;

        /// <summary>
        /// Creates new message filter for specified QuickFind owner.
        /// </summary>
        /// <param name="owner">The owner that owns filter. (Quick finder)</param>
        public QFMsgFilter(QuickFind owner)
        {
            PrismNullArgumentException.VerifyNotNull(owner, "owner");

            _qf = owner;
        }

        #region IMessageFilter Members

        /// <summary>
        /// Filters all messages in the application to detect hiding events.
        /// </summary>
        /// <param name="m">The message to filter.</param>
        /// <returns>True if the message is swallowed, false otherwise.</returns>
        public bool PreFilterMessage(ref Message m)
        {
            Point tmp = Point.Empty;

            // While the popup is hidden or disposed, every message passes through untouched.
            if (_qf == null || _qf.IsVisible == false || _qf.Disposed == true)
            {
                return false;
            }

            switch (m.Msg)
            {
                case VWin32.WM_KEYDOWN:
                    // Escape?
                    if ((int)m.WParam == 0x1B)
                    {
                        // Escape is consumed so that it does not also reach the control that has
                        // focus.
                        _qf.Hide();
                        return true;
                    }
                    break;

                case VWin32.WM_MOUSEMOVE:
                case VWin32.WM_MOUSEWHEEL:
                    // Block all except form
                    if (_qf.Thread.IsBusy)
                    {
                        // While a search runs, mouse input is dropped everywhere except the
                        // textbox.
                        if (m.HWnd != _qf.Form.Textbox.Handle)
                        {
                            return true;
                        }
                    }
                    break;

                case VWin32.WM_NCLBUTTONDOWN:
                case VWin32.WM_LBUTTONDOWN:
                    // QF busy?
                    if (_qf.Thread.IsBusy)
                    {
                        // Block all except form
                        if (m.HWnd != _qf.Form.Textbox.Handle)
                        {
                            return true;
                        }
                    }

                    // Cursor.Position is in screen coordinates. Because of the strict comparisons,
                    // a point at exactly Width or Height still counts as inside.
                    tmp = _qf.Form.PointToClient(Cursor.Position);
                    if (tmp.X < 0 || tmp.Y < 0 || tmp.X > _qf.Form.Width || tmp.Y > _qf.Form.Height)
                    {
                        _qf.Hide();

                        // Swallow the click on the control that triggered QF
                        if (_qf.Owner.AbsBounds.Contains(Cursor.Position))
                        {
                            // Without this, the click that closed the popup would also reach the
                            // owner control after the hide.
                            return true;
                        }
                    }
                    break;

                case VWin32.WM_NCRBUTTONDOWN:
                case VWin32.WM_NCMBUTTONDOWN:
                case VWin32.WM_RBUTTONDOWN:
                case VWin32.WM_MBUTTONDOWN:
                    // QF busy?
                    if (_qf.Thread.IsBusy)
                    {
                        // Block all except form
                        if (m.HWnd != _qf.Form.Textbox.Handle)
                        {
                            return true;
                        }
                    }


                    // Right and middle clicks outside the popup hide it, but they are still passed
                    // on.
                    tmp = _qf.Form.PointToClient(Cursor.Position);
                    if (tmp.X < 0 || tmp.Y < 0 || tmp.X > _qf.Form.Width || tmp.Y > _qf.Form.Height)
                    {
                        _qf.Hide();
                    }
                    break;
            }

            return false;
        }

        #endregion
    }
}
