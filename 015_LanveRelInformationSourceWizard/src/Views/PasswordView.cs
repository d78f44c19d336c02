/*
 * Collects a password in a small dialog. The constructor that takes an environment builds a
 * top-down layout and wires both buttons to Close. LoadView can replace the prompt text before the
 * base view loads. Close stores the dialog result, with the typed text only on OK, and then closes
 * the parent frame.
 */
using System;
using System.Windows.Forms;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Views;
using Prism.Runtime.Common;

namespace LanveRel.InformationSourceWizard.Views
{
    /// <summary>
    /// Asks for a password the stored connection lacks (registered by the package; written from
    /// that registration). LoadView takes an optional prompt; OK closes with DialogResult.OK and
    /// the entered password as the return value.
    /// </summary>
    public class PasswordView : FloatingView
    {
        private readonly Label _prompt = new Label { Text = "Password:", AutoSize = true };
        private readonly TextBox _password = new TextBox { UseSystemPasswordChar = true, Width = 200 };
        private readonly Button _ok = new Button { Text = "OK" };
        private readonly Button _cancel = new Button { Text = "Cancel" };

        /// <summary>
        /// Places and wires no controls; the dialog layout and button handlers come only from the
        /// environment constructor.
        /// </summary>
        public PasswordView()
        {
        }

        public PasswordView(Prism.Runtime.AES.Host.Environment env)
            : base(env)
        {
            base.FloatingFrameType = FloatingFrameType.Dialog;
            base.Title = "Password";
            base.OKButton = _ok;
            base.CancelButton = _cancel;
            var layout = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
            layout.Controls.Add(_prompt);
            layout.Controls.Add(_password);
            layout.Controls.Add(_ok);
            layout.Controls.Add(_cancel);
            Controls.Add(layout);
            _ok.Click += (s, e) => Close(true);
            _cancel.Click += (s, e) => Close(false);
        }

        public override bool LoadView(params object[] args)
        {
            // Only a non-empty args whose first item is a string replaces the default "Password:"
            // prompt; any other arguments keep it and still pass to the base.
            if (args != null && args.Length > 0 && args[0] is string)
                _prompt.Text = (string)args[0];
            return base.LoadView(args);
        }

        private void Close(bool accept)
        {
            // Cancel carries no text, so a caller can read the password only from an OK result.
            _dialogResult = accept ? new PrismDialogResultArgs(DialogResult.OK, _password.Text) : new PrismDialogResultArgs(DialogResult.Cancel);
            ParentFrame.Close();
        }
    }
}
