using System;
using System.Windows.Forms;
using Prism.Runtime.Base.Win32;

namespace Prism.Runtime.Common.Controls.MessageFilters
{
    /// <summary>
    /// Once installed, it sees every message of this thread's message loop, so UnInstall must be
    /// called when the popup is gone or it keeps hiding and swallowing input.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class AutoHideMessageFilter : IMessageFilter
    {
        private IHideable _hideable = null;

        public AutoHideMessageFilter(IHideable hideable) : this()
        {
            _hideable = hideable;
        }

        public AutoHideMessageFilter()
        {

            HandleEscKey = true;
            HandleMouseEvents = true;
        }

        public void Install()
        {
            Application.AddMessageFilter(this);
        }

        public void UnInstall()
        {
            Application.RemoveMessageFilter(this);
        }

        /// <summary>
        /// When true the message filter will set handled to true for the esc key, otherwise it will pass the key onto the underlying control
        /// </summary>
        public bool HandleEscKey { get; set; }

        /// <summary>
        /// When true the message filter will intercept mouse events that are outside our area and hide the popup.
        /// When false the mouse events will pass on through to the underlying control
        /// </summary>
        public bool HandleMouseEvents { get; set; }

        public IHideable Hideable { get { return _hideable; } set { _hideable = value; } }

        public bool PreFilterMessage(ref Message m)
        {
            // With no target, every message passes through untouched.
            if (_hideable == null)
                return false;

            switch (m.Msg)
            {
                case VWin32.WM_KEYDOWN:// keydown
                    // Escape hides the popup and is consumed, so the focused control never sees
                    // it.
                    if(HandleEscKey && m.WParam == (IntPtr)27)
                    {
                        _hideable.HidePopup();
                        return true;
                    }
                    break;
                case VWin32.WM_MOUSEMOVE: // mouse movement:
                    // Cursor.Position gives screen coordinates; the message's lParam would be
                    // relative to whichever window received it. Moves outside the popup are
                    // swallowed so windows beneath get no hover.
                    if(HandleMouseEvents && !_hideable.IsOverHideableOrChildren(Cursor.Position))
                    {
                        return true; // totally suppress the mouse move - allow no movement off of the hide window.
                    }
                    break;
                // Non-client presses outside hide the popup but still pass through, so caption and
                // border actions elsewhere still work.
                case VWin32.WM_NCLBUTTONDOWN: // mouse down - non client
                case VWin32.WM_NCRBUTTONDOWN:
                case VWin32.WM_NCMBUTTONDOWN:
                    if (HandleMouseEvents && !_hideable.IsOverHideableOrChildren(Cursor.Position))
                    {
                        _hideable.HidePopup();
                    }
                    break;
                // Client presses outside hide the popup and are consumed, so the click does not
                // also act on the control beneath.
                case VWin32.WM_LBUTTONDOWN: //left mouse down
                case VWin32.WM_RBUTTONDOWN: // right
                case VWin32.WM_MBUTTONDOWN: // middle
                    if (HandleMouseEvents && !_hideable.IsOverHideableOrChildren(Cursor.Position))
                    {
                        _hideable.HidePopup();
                        return true;
                    }
                    break;
           }
            return false;
        }
    }
}
