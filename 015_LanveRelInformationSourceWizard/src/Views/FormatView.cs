using System;
using System.Windows.Forms;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Views;
using Prism.Runtime.Common;

namespace LanveRel.InformationSourceWizard.Views
{
    /// <summary>
    /// Edits a value format string (registered by the package; written from that registration).
    /// LoadView takes the current format; the sample line shows today's date and 1234.5 in it;
    /// OK closes with DialogResult.OK and the format as the return value.
    /// </summary>
    public class FormatView : FloatingView
    {
        private readonly TextBox _format = new TextBox { Width = 200 };
        private readonly Label _sample = new Label { AutoSize = true };
        private readonly Button _ok = new Button { Text = "OK" };
        private readonly Button _cancel = new Button { Text = "Cancel" };

        public FormatView()
        {
        }

        public FormatView(Prism.Runtime.AES.Host.Environment env)
            : base(env)
        {
            base.FloatingFrameType = FloatingFrameType.Dialog;
            base.Title = "Format";
            base.OKButton = _ok;
            base.CancelButton = _cancel;
            var layout = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
            layout.Controls.Add(new Label { Text = "Format:", AutoSize = true });
            layout.Controls.Add(_format);
            layout.Controls.Add(_sample);
            layout.Controls.Add(_ok);
            layout.Controls.Add(_cancel);
            Controls.Add(layout);
            _format.TextChanged += (s, e) => _sample.Text = Sample(_format.Text);
            _ok.Click += (s, e) => Close(true);
            _cancel.Click += (s, e) => Close(false);
        }

        /// <summary>Today's date and 1234.5 written in the format; an invalid format says so.</summary>
        public static string Sample(string format)
        {
            try
            {
                return DateTime.Today.ToString(format) + "   " + 1234.5.ToString(format);
            }
            catch (FormatException)
            {
                return "Invalid format";
            }
        }

        public override bool LoadView(params object[] args)
        {
            if (args != null && args.Length > 0 && args[0] is string)
                _format.Text = (string)args[0];
            return base.LoadView(args);
        }

        private void Close(bool accept)
        {
            _dialogResult = accept ? new PrismDialogResultArgs(DialogResult.OK, _format.Text) : new PrismDialogResultArgs(DialogResult.Cancel);
            ParentFrame.Close();
        }
    }
}
