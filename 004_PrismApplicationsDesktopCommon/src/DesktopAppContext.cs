/*
 * Keeps the Windows Forms message loop running while environment windows are open and ends it when
 * the last one closes, unless DenyAppClosure holds the application open. Each registered window is
 * tracked through its Closed and Activated events. These keep the host's active environment and
 * the clipboard's copy-paste context in step with the window in use.
 */
using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Windows;
using Prism.Runtime.Base;
using Prism.Dravovex;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Prism.Applications.Desktop.Common
{
    public class DesktopAppContext : ApplicationContext
    {
        #region members

        /// <summary>
        /// When true, closing the last environment window does not end the message loop.
        /// </summary>
        private bool _denyAppClosure;
        private ApplicationInstance _host;

        #endregion

        #region constructor

        internal DesktopAppContext(ApplicationInstance host)
        {
            this._host = host;
        }

        #endregion

        #region internal properties

        internal bool IsDenyingClosure
        {
            // True only while the flag is set and no environments remain, that is, while the flag
            // alone keeps the loop running.
            get { return _denyAppClosure && _host.Environments.Count == 0; }
        }

        #endregion

        #region public properties

        public bool DenyAppClosure
        {
            get { return _denyAppClosure; }
            set
            {
                // Clearing the flag in this state leaves nothing else to end the loop, so it is
                // ended here. While environments are still open, the Closed handler of the last
                // window ends it later.
                if (!value && IsDenyingClosure)
                {
                    this.ExitThread();
                }

                _denyAppClosure = value;
            }
        }

        #endregion

        #region internal methods

        internal void RegisterEnvWindow(IEnvironmentWindow window)
        {
            if (window == null) return;
            window.Closed += new EventHandler(window_Closed);
            window.Activated += new EventHandler(EnvWindow_Activated);
        }

        #endregion

        #region private methods

        private void window_Closed(object sender, EventArgs e)
        {
            IEnvironmentWindow window = sender as IEnvironmentWindow;
            // Both handlers are detached first, so the closed window no longer keeps this context
            // referenced.
            window.Closed -= window_Closed;
            window.Activated -= EnvWindow_Activated;

            if (_host.ActiveEnvironment == window.GetEnvironment())
                _host.ActiveEnvironment = null;

            if (_host.Environments.Contains(window.GetEnvironment()))
                _host.Environments.Remove(window.GetEnvironment());

            // Another open environment becomes active. For example, closing one of two windows
            // moves the active environment and the clipboard context to the remaining one. With
            // none left, the loop ends unless closure is denied.
            if (_host.Environments.Count > 0)
            {
                Prism.Runtime.AES.Host.Environment first = _host.Environments.FirstOrDefault();

                if (first != _host.ActiveEnvironment)
                {
                    _host.ActiveEnvironment = first;
                    _host.Clipboard.UpdateCopyPasteContext(first.IntelliContext.ICopyPasteConsumer);
                }
            }
            else if (!_denyAppClosure)
                this.ExitThread();
        }

        internal void EnvWindow_Activated(object sender, EventArgs e)
        {
            IEnvironmentWindow window = sender as IEnvironmentWindow;

            // Returns early when the window is already active, so repeated activations do not
            // refresh the clipboard context.
            if (window.GetEnvironment() == _host.ActiveEnvironment)
                return;

            _host.ActiveEnvironment = window.GetEnvironment();
            _host.Clipboard.UpdateCopyPasteContext(window.GetEnvironment().IntelliContext.ICopyPasteConsumer);
        }

        #endregion
    }
}
