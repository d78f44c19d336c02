/*
 * The ODBC view builds an OdbcConnectionStringControl from the arguments on each LoadView and
 * places it above a bottom button row. Close turns the control's state into the dialog result: OK
 * gives values only when the control has a result string, otherwise Cancel.
 */
using System;
using System.Windows.Forms;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Views;
using Prism.Runtime.Common;

namespace LanveRel.InformationSourceWizard.Views.ODBC
{
    /// <summary>
    /// Dialog around OdbcConnectionStringControl (written from its callers): LoadView takes an
    /// OdbcConnectionStringArgs; OK closes with DialogResult.OK and the return values
    /// { connection string, DSN } (the DSN is empty in DSN-less mode).
    /// </summary>
    public class OdbcConnectionStringView : FloatingView
    {
        private OdbcConnectionStringControl _control;
        private readonly Button _ok = new Button { Text = "OK" };
        private readonly Button _cancel = new Button { Text = "Cancel" };
        /// <summary>
        /// The row lays out right to left, so Cancel, added first, sits at the right edge with OK
        /// to its left.
        /// </summary>
        private readonly FlowLayoutPanel _buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };

        public OdbcConnectionStringView()
        {
        }

        public OdbcConnectionStringView(Prism.Runtime.AES.Host.Environment env)
            : base(env)
        {
            base.FloatingFrameType = FloatingFrameType.Dialog;
            base.Title = "ODBC Connection";
            base.OKButton = _ok;
            base.CancelButton = _cancel;
            _buttons.Controls.Add(_cancel);
            _buttons.Controls.Add(_ok);
            Controls.Add(_buttons);
            _ok.Click += (s, e) => Close(true);
            _cancel.Click += (s, e) => Close(false);
        }

        public override bool LoadView(params object[] args)
        {
            if (args == null || args.Length == 0 || !(args[0] is OdbcConnectionStringArgs))
                throw new ArgumentException("No ODBC connection string arguments recieved.");

            // The control gets the view's environment and fills the space left above the button
            // row; BringToFront keeps it from covering the buttons.
            _control = new OdbcConnectionStringControl((OdbcConnectionStringArgs)args[0]) { Dock = DockStyle.Fill, Env = _env };
            Controls.Add(_control);
            _control.BringToFront();
            return base.LoadView(args);
        }

        private void Close(bool accept)
        {
            // An OK with an empty ResultingString is treated the same as Cancel.
            if (accept && _control != null && !String.IsNullOrEmpty(_control.ResultingString))
            {
                // Only Dsn mode yields a DSN name; every other mode returns an empty string in its
                // place.
                string dsn = _control.ConnectivityType == OdbcConnectionStringArgs.ConnectivityType.Dsn ? _control.DSN : string.Empty;
                // The returned connection string is ResultingConnectionString, not the
                // ResultingString checked above.
                _dialogResult = new PrismDialogResultArgs(DialogResult.OK, _control.ResultingConnectionString, dsn);
            }
            else
            {
                _dialogResult.DialogResult = DialogResult.Cancel;
            }
            ParentFrame.Close();
        }
    }
}
