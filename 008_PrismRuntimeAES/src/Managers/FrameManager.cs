/*
 * Each show call picks an owner form with DrillToFindTopMost, then hands the request either to the
 * environment window's view handler (floating views) or to MessageBox (message boxes). The Type
 * overloads pass the view type on as its string form. The view handler is looked up again on every
 * call. The environment is the only state held, so calls may come in any order after construction.
 */
using System;
using System.Windows.Forms;
using Prism.Runtime.AES.Windows;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace Prism.Runtime.AES.Managers
{
    /// <summary>
    /// Shows the floating views (dialogs) and message boxes of an environment: views go through
    /// the view handler of the environment window, message boxes are owned by its top most form.
    /// </summary>
    public class FrameManager : IDisposable
    {
        private readonly Environment _env;

        public FrameManager(Environment env)
        {
            PrismNullArgumentException.VerifyNotNull(env, "env");
            _env = env;
        }

        public Environment Environment
        {
            get { return _env; }
        }

        /// <summary>
        /// Looked up on every access, not cached, so a window that is created or replaced after
        /// construction is still found. Every view call fails with InvalidOperationException while
        /// the environment has no window or the window has no view handler.
        /// </summary>
        private IViewHandler ViewHandler
        {
            get
            {
                IEnvironmentWindow window = _env.GetEnvironmentWindow();
                if (window == null || window.ViewHandler == null)
                    throw new InvalidOperationException("The environment has no window to show views in");
                return window.ViewHandler;
            }
        }

        #region Floating views
        public void ShowFloatingView(Type viewType, params object[] args)
        {
            // The cast makes this call bind to the callback overload, so null is not taken as the
            // first view argument.
            ShowFloatingView(viewType, (PrismDialogResultHandler)null, args);
        }

        public void ShowFloatingView(Type viewType, PrismDialogResultHandler callback, params object[] args)
        {
            PrismNullArgumentException.VerifyNotNull(viewType, "viewType");
            // The view handler receives views by the type's string form; for a non-generic type
            // this is its full name.
            ShowFloatingView(viewType.ToString(), callback, args);
        }

        public void ShowFloatingView(string viewType, PrismDialogResultHandler callback, params object[] args)
        {
            PrismNullArgumentException.VerifyNotNull(viewType, "viewType");
            // The non-modal path: the callback, if any, receives the result later, and nothing is
            // returned here.
            ViewHandler.ShowFloatingView(viewType, DrillToFindTopMost(), callback, args);
        }

        public PrismDialogResultArgs ShowFloatingModal(Type viewType, params object[] args)
        {
            PrismNullArgumentException.VerifyNotNull(viewType, "viewType");
            return ShowFloatingModal(viewType.ToString(), args);
        }

        public PrismDialogResultArgs ShowFloatingModal(Type viewType, IWin32Window owner, params object[] args)
        {
            PrismNullArgumentException.VerifyNotNull(viewType, "viewType");
            // An explicit owner wins; a null owner falls back to the top most form of the
            // environment.
            return ViewHandler.ShowFloatingModal(viewType.ToString(), owner ?? DrillToFindTopMost(), args);
        }

        public PrismDialogResultArgs ShowFloatingModal(string viewType, params object[] args)
        {
            PrismNullArgumentException.VerifyNotNull(viewType, "viewType");
            return ViewHandler.ShowFloatingModal(viewType, DrillToFindTopMost(), args);
        }
        #endregion

        #region Message boxes
        public DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons buttons = MessageBoxButtons.OK, MessageBoxIcon icon = MessageBoxIcon.None)
        {
            // Null when the environment window is not a Form; the box is then shown without an
            // owner.
            Form owner = DrillToFindTopMost();
            if (owner != null)
                return MessageBox.Show(owner, text, caption, buttons, icon);
            return MessageBox.Show(text, caption, buttons, icon);
        }

        public DialogResult ShowErrorMessageBox(string text, string caption, MessageBoxButtons buttons = MessageBoxButtons.OK)
        {
            return ShowMessageBox(text, caption, buttons, MessageBoxIcon.Error);
        }

        public DialogResult ShowWarningMessageBox(string text, string caption, MessageBoxButtons buttons = MessageBoxButtons.OK)
        {
            return ShowMessageBox(text, caption, buttons, MessageBoxIcon.Warning);
        }

        public DialogResult ShowQuestionMessageBox(string text, string caption, MessageBoxButtons buttons = MessageBoxButtons.YesNo)
        {
            // Unlike the other helpers, question boxes default to Yes and No buttons.
            return ShowMessageBox(text, caption, buttons, MessageBoxIcon.Question);
        }

        public DialogResult ShowInfoMessageBox(string text, string caption, MessageBoxButtons buttons = MessageBoxButtons.OK)
        {
            return ShowMessageBox(text, caption, buttons, MessageBoxIcon.Information);
        }
        #endregion

        /// <summary>
        /// The form dialogs of this environment are owned by: the environment window (when it is a
        /// form) or, going down, the last visible form it owns.
        /// </summary>
        public Form DrillToFindTopMost()
        {
            // If the environment window is not a Form, the loop is skipped and null is returned.
            Form form = _env.GetEnvironmentWindow() as Form;
            while (form != null)
            {
                Form next = null;
                // When several owned forms are visible, the last one in OwnedForms order is
                // followed. For example, window A owns a visible B and a hidden C, and B owns a
                // visible D: the walk goes A, B, D and returns D.
                foreach (Form owned in form.OwnedForms)
                    if (owned.Visible && !owned.IsDisposed)
                        next = owned;
                // A form with no visible, undisposed owned form ends the walk and is returned.
                if (next == null)
                    break;
                form = next;
            }
            return form;
        }
    
        /// <summary>
        /// Nothing is held besides the environment: views belong to the window's view handler.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
