using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;

using Prism.Runtime.Base.Exceptions;

using Prism.Runtime.Common.Win32;
using Prism.Runtime.Base.Win32;

namespace Prism.Runtime.AES.Host
{
    /// <summary>
    /// Provides a message filter that filters user input resulting in a waiting cursor.
    /// This class can be used when running lengthy operations so that the user doesn't
    /// try and use the application while it's busy working.  It will filter mouse and
    /// keyboard messages sent to the application.  Other apps can still function.
    /// </summary>
    /// <remarks>
    /// The best way to use this would be to call Set/ReleaseWaiting methods in code that you expect
    /// will take a while to execute.  If it's like some kind of search implementation, you might want to 
    /// make this some kind of property instead and set it asynchronously so the filtering doesn't come up immediately.
    /// </remarks>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class WaitingStateMessageFilter : IMessageFilter, IDisposable
    {
        /// <summary>
        /// Cleared by Dispose, after which only the install check in Dispose touches the filter
        /// again.
        /// </summary>
        private Environment _env;

        /// <summary>
        /// WaitingStateMessageFilter is enabled by default.
        /// </summary>
        private static bool _isEnabled = true;

        /// <summary>
        /// True only between a completed SetWaiting and ReleaseWaiting; both methods use it as a
        /// guard so repeated calls do nothing.
        /// </summary>
        private bool _installed = false;

        /// <summary>
        /// True while SetWaiting has disabled command handlers and begun a menu update that
        /// ReleaseWaiting must undo.
        /// </summary>
        private bool _menusSuspended = false;

        private const bool Default_ForceCursor = true;
        private bool _forceCursor = Default_ForceCursor;

        /// <summary>
        /// Holds the last mouse move seen while installed, retargeted to the window under the
        /// cursor. ReleaseWaiting replays it so that window sees where the mouse is once input
        /// resumes. A zero HWnd means there is nothing to replay.
        /// </summary>
        private Message _lastMouseMoveMessage;

        private const bool Default_RestrictOwnerForms = true;
        private bool _restrictOwnedForms = Default_RestrictOwnerForms;

        /// <summary>
        /// Nesting depth for the stacked calls. Only the 0 to 1 step installs the filter and only
        /// the 1 to 0 step removes it. It never goes below zero.
        /// </summary>
        private int _stack;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="env">Host Environment.</param>
        public WaitingStateMessageFilter(Environment env)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(env, "env");

            this._env = env;
        }

        /// <summary>
        /// Returns true if the message filter is installed and is filtering user input.
        /// </summary>
        public bool Installed
        {
            get { return this._installed; }
        }

        /// <summary>
        /// Gets/Sets whether or not to ensure the cursor always stays in the
        /// waiting.  The message filter filters messages, but the underlying
        /// MFC control will continue to set the cursor accordingly.  Setting
        /// this to true makes sure the waiting cursor always remains the waiting cursor.
        /// </summary>
        /// <remarks>
        /// The default value is true.
        /// </remarks>
        public bool ForceCursor
        {
            get { return this._forceCursor; }
            set { this._forceCursor = value; }
        }

        /// <summary>
        /// Determines whether or not the message filter is enabled.  Defaults to true.
        /// </summary>
        public static bool IsEnabled
        {
            get { return WaitingStateMessageFilter._isEnabled; }
            set { WaitingStateMessageFilter._isEnabled = value; }
        }

        /// <summary>
        /// Event that is raised whenever the waiting state changes.
        /// </summary>
        public event EventHandler WaitingStateChanged;

        /// <summary>
        /// Determines whether a message should be be filtered by the filter.
        /// Returns true if the parent window or one of its subordinates has the
        /// focus and the user isn't trying to get out of the menu.
        /// </summary>
        /// <param name="m">A message.</param>
        /// <returns>True if the message should be filtered out.</returns>
        public bool PreFilterMessage(ref Message m)
        {
            // if the message window is not within our main window, then 
            // check to see the message window "belongs to" the main window.
            // e.g. if the user launched a modal dialog containing controls
            // with hwnds that are not children of the main window.

            if (this._env == null || this._env.Closed || this._env.GetEnvironmentWindow() == null)
            {
                // With no usable host window there is nothing to protect, so the filter tries to
                // release itself. The message is still swallowed.
                ReleaseWaiting();
                return (true);
            }

            // Filtering is decided by the top-level window that owns the message target, not by
            // the target itself.
            IntPtr containingFormHwnd = Hwnds.GetAncestor(m.HWnd, VWin32.GA_ROOT);
            Control containingControl = Control.FromHandle(containingFormHwnd);

            // allow mouse moves to any window in our application so users can tool-tips if they wish.
            // NOTE: the underlying MFC controls disable inputs like tooltips.
            if (containingFormHwnd == IntPtr.Zero || 
                (containingFormHwnd != this._env.GetEnvironmentWindow().Handle &&
                (containingControl == null || 
                 (containingControl != null && !_env.GetEnvironmentWindow().HasSubWindow(containingControl.GetHashCode())))))
            {
                // if this the app's window, then we don't want to allow mouse moves there.
                bool restrict = (containingControl != this._env.GetEnvironmentWindow() && containingControl != null);

                // A dialog owned, directly or through a chain of owners, by the main window or one
                // of its sub-windows counts as part of the application and is blocked like it. For
                // example, a modal dialog opened from a tool window is blocked.
                if (this._restrictOwnedForms && containingControl is Form)
                {
                    Form lpMinder = containingControl as Form;

                    // Walks the Owner chain up to a form with no owner. The loop stops at the
                    // first match.
                    while (lpMinder != null)
                    {
                        if (this._env.GetEnvironmentWindow() == lpMinder ||
                            this._env.GetEnvironmentWindow().HasSubWindow(lpMinder.GetHashCode()))
                        {
                            restrict = false;
                            break;
                        }

                        lpMinder = lpMinder.Owner;
                    }
                }

                // A window outside the application passes its input through untouched. The stored
                // mouse move is cleared so no move is later replayed into a window that was never
                // blocked.
                if (restrict)
                {
                    // reset the mouse move message because this is a new owned window and in the message handling code
                    // we don't want to dispatch mouse moves here.

                    if (m.Msg == VWin32.WM_MOUSEMOVE)
                        _lastMouseMoveMessage = Message.Create(IntPtr.Zero, 0, IntPtr.Zero, IntPtr.Zero);

                    return (false); 
                }
            }

            // Within the application only keyboard, mouse-button, wheel and mouse-move messages
            // are eaten. Paint, timer and other messages still pass so the UI keeps redrawing.
            switch (m.Msg)
            {
                case VWin32.WM_NCLBUTTONDOWN:
                case VWin32.WM_NCLBUTTONUP:
                case VWin32.WM_NCLBUTTONDBLCLK:
                case VWin32.WM_NCRBUTTONDOWN:
                case VWin32.WM_NCRBUTTONUP:
                case VWin32.WM_NCRBUTTONDBLCLK:
                case VWin32.WM_NCMBUTTONDOWN:
                case VWin32.WM_NCMBUTTONUP:
                case VWin32.WM_NCMBUTTONDBLCLK:
                case VWin32.WM_KEYDOWN:
                case VWin32.WM_KEYUP:
                case VWin32.WM_SYSKEYDOWN:
                case VWin32.WM_SYSKEYUP:
                case VWin32.WM_MOUSEMOVE:
                case VWin32.WM_LBUTTONDOWN:
                case VWin32.WM_LBUTTONUP:
                case VWin32.WM_LBUTTONDBLCLK:
                case VWin32.WM_RBUTTONDOWN:
                case VWin32.WM_RBUTTONUP:
                case VWin32.WM_RBUTTONDBLCLK:
                case VWin32.WM_MBUTTONDOWN:
                case VWin32.WM_MBUTTONUP:
                case VWin32.WM_MBUTTONDBLCLK:
                case VWin32.WM_MOUSEWHEEL:
                    {
                        if (m.Msg == VWin32.WM_MOUSEMOVE)
                        {
                            // get the current window at the mouse location
                            IntPtr currHwnd = Hwnds.WindowFromPoint(new POINT(System.Windows.Forms.Cursor.Position));

                            // if it's non-null, then store it away because right-clicking
                            // toolbars seems to cause this message filter to be removed
                            // and we don't want to move the mouse without a window to move
                            // the mouse to...
                            if (currHwnd != IntPtr.Zero)
                                this._lastMouseMoveMessage = Message.Create(currHwnd, m.Msg, m.WParam, m.LParam);
                        }

                        // Resets the cursor on every swallowed input message, because the controls
                        // underneath keep setting their own cursor.
                        if (this._forceCursor)
                            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                        return true;
                    }

                default:
                    return false;
            }
        }

        /// <summary>
        /// Configures waiting state.
        /// <param name="forceCursor">True to force the cursor to remain the wait cursor.</param>
        /// <param name="suspendMenus">True to suspend menu updates while in waiting state.</param>
        /// <param name="restrictOwnedForms">True to restrict owned forms.</param>
        /// </summary>
        public void SetWaiting(bool forceCursor, bool suspendMenus, bool restrictOwnedForms)
        {
            // The global switch and a missing host window both turn this into a no-op. Neither the
            // stack nor _installed is touched.
            if (!IsEnabled || _env.GetEnvironmentWindow() == null)
                return;

            // check to see if this needs to be marshalled.
            if (this._env.InvokeRequired)
            {
                // Runs again on the host's UI thread with the same arguments. The filter and the
                // cursor must be set on that thread.
                this._env.Invoke(new SetWaitingHandler(SetWaiting), forceCursor, suspendMenus, 
                                 restrictOwnedForms);
                return;
            }

            // Already waiting; the new options are ignored rather than merged.
            if (this._installed) return;
            if (_env.Closed) return;

            // suspend menus if necessary
            if (suspendMenus)
            {
                // Command handlers are disabled before BeginUpdate so no handler runs while menus
                // are frozen. ReleaseWaiting undoes both only when they were done here.
                _env.CommandManager.AllHandlersDisabled = true;
                _env.CommandManager.BeginUpdate();
                this._menusSuspended = true;
            }

            // disable interaction
            this._installed = true;
            // These are set only after the early returns, so a refused call leaves the previous
            // options in place.
            this._forceCursor = forceCursor;
            this._restrictOwnedForms = restrictOwnedForms;

            // get the window at the current mouse location.
            // if it belongs to the app, then send it a mouse-leave to
            // cause the app to lose the capture or whatever mouse-leave says.
            {
                // A mouse-leave is sent to the window under the cursor, if it belongs to the
                // application, before input is cut off. This lets it drop hover or capture state
                // it would otherwise keep until release.
                IntPtr currHwnd = Hwnds.WindowFromPoint(new POINT(System.Windows.Forms.Cursor.Position));

                if (currHwnd != IntPtr.Zero)
                {
                    IntPtr containingFormHwnd = Hwnds.GetAncestor(currHwnd, VWin32.GA_ROOT);
                    Control containingControl = Control.FromHandle(containingFormHwnd);

                    if (containingFormHwnd == this._env.GetEnvironmentWindow().Handle ||
                        (containingControl != null && _env.GetEnvironmentWindow().HasSubWindow(containingControl.GetHashCode())))
                    {
                        VWin32.SendMessage(currHwnd, VWin32.WM_MOUSELEAVE, 0, 0);
                    }
                }
            }

            // set the application's wait cursor too
            if (System.Windows.Application.Current != null)
                Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

            // prepare the mouse move dispatch
            this._lastMouseMoveMessage = Message.Create(IntPtr.Zero, 0, IntPtr.Zero, IntPtr.Zero);

            // setup messages filter, set the mouse pointer to wait
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            // The filter is added last, after all state is ready, because PreFilterMessage reads
            // _forceCursor, _restrictOwnedForms and _lastMouseMoveMessage.
            System.Windows.Forms.Application.AddMessageFilter(this);

            // notify the app that we've changed
            OnWaitingStateChanged();
        }

        /// <summary>
        /// Releases waiting state.
        /// </summary>
        public void ReleaseWaiting()
        {
            // Releasing when not installed does nothing. Once installed, the filter is always
            // removed, even if the host has closed or lost its window.
            if ((!IsEnabled || _env.GetEnvironmentWindow() == null) && !this._installed)
                return;

            // check to see if this needs to be marshalled.
            if (this._env.InvokeRequired)
            {
                // Removal must happen on the thread the filter was added on.
                this._env.Invoke(new MethodInvoker(ReleaseWaiting));
                return;
            }

            if (!this._installed) return;

            // reset state vars
            this._installed = false;

            // release the message filter
            System.Windows.Forms.Application.RemoveMessageFilter(this);

            if (_env.Closed || _env.GetEnvironmentWindow() == null) return;

            // reset the cursor from accumulated messages that may
            // have been waiting while the filter was installed.
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;

            // fake a mouse move message
            // reset the mouse capture and send the last mouse move msg
            if (_lastMouseMoveMessage.HWnd != IntPtr.Zero)
            {
                // Capture is taken around the replay so the fake move goes to the stored window,
                // then released straight away.
                VWin32.SetCapture(_lastMouseMoveMessage.HWnd);
                VWin32.SendMessage(_lastMouseMoveMessage.HWnd, _lastMouseMoveMessage.Msg, _lastMouseMoveMessage.WParam, _lastMouseMoveMessage.LParam);
                VWin32.ReleaseCapture();
            }

            this._lastMouseMoveMessage = Message.Create(IntPtr.Zero, 0, IntPtr.Zero, IntPtr.Zero);

            // resume menu updates if necessary
            if (this._menusSuspended)
            {
                this._menusSuspended = false;
                _env.CommandManager.AllHandlersDisabled = false;
                // Pairs with BeginUpdate in SetWaiting.
                _env.CommandManager.EndUpdate();
            }

            // reset the wait cursor to let mouse control pass back to the MFC app.
            if (System.Windows.Application.Current != null)
                Mouse.OverrideCursor = null;

            // notify the app that we've changed
            OnWaitingStateChanged();
        }

        /// <summary>
        /// Ensures resource and unmanaged code is properly released.
        /// </summary>
        public void Dispose()
        {
            // take off if still installed
            if (this._installed)
                System.Windows.Forms.Application.RemoveMessageFilter(this);

            // Does not clear Mouse.OverrideCursor or the command manager state. Release the
            // waiting state first if it must be undone.
            _env = null;
        }

        /// <summary>
        /// Enters the waiting state if it is not already entered through a stacked call
        /// and increments the waiting count.
        /// </summary>
        /// <param name="forceCursor">True to force the cursor to remain the wait cursor.</param>
        /// <param name="suspendMenus">True to suspend menu updates while in waiting state.</param>
        /// <param name="restrictOwnedForms">True to restrict owned forms.</param>
        public void SetWaitingStacked(bool forceCursor, bool suspendMenus = true, bool restrictOwnedForms = true)
        {
            if (this._env.InvokeRequired)
            {
                this._env.Invoke(new SetWaitingHandler(SetWaitingStacked), forceCursor, suspendMenus,
                                 restrictOwnedForms);
                return;
            }

            // Keeps the count and the matching Set or Release call atomic when stacked calls come
            // from several threads.
            lock (this)
            {
                if (_stack == 0)
                    SetWaiting(forceCursor, suspendMenus, restrictOwnedForms);

                _stack++;
            }
        }

        /// <summary>
        /// Enters the stacked waiting state with all options enabled.
        /// </summary>
        public void SetWaitingStacked()
        {
            SetWaitingStacked(true, true, true);
        }

        /// <summary>
        /// Decrements the waiting count and releases the waiting state when it reaches zero.
        /// </summary>
        public void ReleaseWaitingStacked()
        {
            if (this._env.InvokeRequired)
            {
                this._env.Invoke(new MethodInvoker(ReleaseWaitingStacked));
                return;
            }

            lock (this)
            {
                // An extra release is ignored rather than letting the count go negative.
                if (_stack <= 0)
                    return;

                _stack--;

                if (_stack == 0)
                    ReleaseWaiting();
            }
        }

        // This delegate enables async calls for setting the wait.
        private delegate void SetWaitingHandler(bool forceCursor, bool suspendMenus, bool restrictOwnedForms);

        void OnWaitingStateChanged()
        {
            if (this.WaitingStateChanged != null)
                this.WaitingStateChanged(this, EventArgs.Empty);
        }
    }
}
