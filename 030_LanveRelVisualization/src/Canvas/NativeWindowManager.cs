using System;
using System.Windows.Forms;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Win32;
using VWin32 = Prism.Runtime.Base.Win32.VWin32;

namespace LanveRel.Visualization.Canvas
{
    /// <summary>
    /// NativeWindow wrapper that forwards the child form's non-client activation to a parent window.
    /// </summary>
    internal class NativeWindowManager : NativeWindow
    {
        private const int WM_NCACTIVATE = 0x0086;

        private IntPtr _parentHandle;
        private Form _childForm;

        /// <summary>
        /// Initializes a new instance of the <see cref="NativeWindowManager"/> class.
        /// </summary>
        /// <param name="ownerHandle">Handle of the parent NativeWindow.</param>
        /// <param name="childForm">Child form (the window where actual work is being done).</param>
        internal NativeWindowManager(IntPtr ownerHandle, Form childForm) : base()
        {
            _parentHandle = ownerHandle;
            _childForm = childForm;

            // Store this handle if the Form has been created
            if (_childForm.IsHandleCreated)
            {
                // An existing handle is attached now. Otherwise the HandleCreated handler attaches
                // it later.
                this.AssignHandle(childForm.Handle);
            }

            // Capture the "Create Handle" event
            childForm.HandleCreated += new EventHandler(this.parentForm_HandleCreated);
        }

        /// <summary>
        /// Also runs when the form recreates its handle, so the new handle is attached again.
        /// </summary>
        private void parentForm_HandleCreated(object sender, EventArgs e)
        {
            this.AssignHandle(((Form)sender).Handle);
        }

        protected override void WndProc(ref Message m)
        {
            // The child processes the message normally first.
            base.WndProc(ref m);

            // Listen for activation of the non-client area
            if ((m.Msg == WM_NCACTIVATE) && (((int)m.WParam) == 1))
            {
                // Keep the parent window's non-client area shown as active
                VWin32.SendMessage(_parentHandle, WM_NCACTIVATE, 1, IntPtr.Zero);
            }
        }
    }
}
