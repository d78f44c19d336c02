/*
 * Closes the canvas popup in response to application-wide messages. A key-down with WParam 27
 * closes it, and a mouse button press outside both the canvas client area and every popup in the
 * chain closes it and swallows the press. The filter removes itself from the application once its
 * canvas is null or disposed.
 */
using System;
using System.Windows.Forms;
using Prism.Runtime.Common.Drawing;
using LanveRel.Visualization.Canvas.GraphicElements;
using System.Drawing;
using Prism.Runtime.Common.Win32;
using VWin32 = Prism.Runtime.Base.Win32.VWin32;
using PInvoke = Prism.Runtime.Base.Win32.VWin32;

namespace LanveRel.Visualization.Canvas.Common
{
    /// <summary>
    /// Canvas popup message filter
    /// </summary>
    public class CanvasPopupMessageFilter : IMessageFilter
    {
        /// <summary>
        /// The popup currently open; while it is null every message passes through.
        /// </summary>
        private PopupForm oPopup;
        private Canvas _canvas; 

        /// <summary>
        /// CanvasPopupMessageFilter .ctor.
        /// </summary>
        /// <param name="owner">The canvas.</param>
        public CanvasPopupMessageFilter(Canvas owner)
        {
            _canvas = owner;
        }

        /// <summary>
        /// Popup
        /// </summary>
        public PopupForm Popup
        {
            get
            {
                return oPopup;
            }
            set
            {
                oPopup = value;
            }
        }

        /// <summary>
        /// PreFilterMessage
        /// </summary>
        /// <param name="m">The message.</param>
        public bool PreFilterMessage(ref Message m)
        {
            // Once the canvas is gone the filter unregisters itself, so no other code has to
            // remove it.
            if (_canvas == null || _canvas.IsDisposed)
            {
                Application.RemoveMessageFilter(this);
                _canvas = null;

                return false;
            }
            if (oPopup != null)
            {
                // While the canvas suspends filtering, every message passes through unchanged.
                if (!_canvas.SuspendMessageFilter)
                {
                    switch (m.Msg)
                    {
                        case PInvoke.WM_KEYDOWN:
                            if ((int)m.WParam == 27)
                            {
                                // If the popup is a SubCanvas with its own popup open, the key is
                                // left for that inner popup rather than closing this one.
                                bool popupVisible = (_canvas.PopupForm is SubCanvas) && ((_canvas.PopupForm as SubCanvas).ElementContainer.PopupForm != null);
                                if (!popupVisible)
                                {
                                    _canvas.ClosePopup(DrawingConstants.MinPoint, true);
                                    return true;
                                }
                            }
                            break;

                        case PInvoke.WM_NCLBUTTONDOWN:
                        case PInvoke.WM_NCRBUTTONDOWN:
                        case PInvoke.WM_NCMBUTTONDOWN:
                        case PInvoke.WM_LBUTTONDOWN:
                        case PInvoke.WM_RBUTTONDOWN:
                        case PInvoke.WM_MBUTTONDOWN:

                            // Cursor.Position and the rectangle built from PointToScreen are both
                            // in screen coordinates, so client and non-client presses are tested
                            // the same way.
                            Point mPos = Cursor.Position;
                            Point clientLoc = _canvas.PointToScreen(Point.Empty);
                            Rectangle clientRect = new Rectangle(clientLoc, _canvas.CustomClientSize);

                            if (clientRect.Contains(mPos))
                            {
                                return false;
                            }
                            else
                            {
                                // Walks from this popup through each ElementContainer.PopupForm,
                                // so a press inside any nested popup keeps the whole chain open.
                                PopupForm tmpPopup = oPopup;
                                bool found = false;

                                while (tmpPopup != null)
                                {
                                    if (tmpPopup.Bounds.Contains(mPos))
                                    {
                                        found = true;
                                        break;
                                    }
                                    else
                                    {
                                        if (tmpPopup.ElementContainer != null)
                                        {
                                            tmpPopup = tmpPopup.ElementContainer.PopupForm;
                                        }
                                        else
                                        {
                                            tmpPopup = null;
                                        }
                                    }
                                }
                                if (!found)
                                {
                                    // Cleared before ClosePopup, so any message filtered while the
                                    // popup closes sees no popup and passes through.
                                    oPopup = null;
                                    if (!_canvas.ClosePopup(mPos, true))
                                    {
                                        // When ClosePopup returns false, the press is sent
                                        // straight to its window procedure with SendMessage;
                                        // returning true below keeps the original from being
                                        // dispatched a second time.
                                        VWin32.SendMessage(m.HWnd, m.Msg, (int)m.WParam, m.LParam);
                                    }
                                    oPopup = null;
                                    return true;
                                }
                            }
                            break;
                    }
                }
            }
            return false;
        }
    }
}
