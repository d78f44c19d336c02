/*
 * The filter view shows a FilterViewArgs in four fields and writes the edited values back into
 * that same object only when OK is pressed. LoadView must receive the args first; Close then sets
 * the dialog result and closes the parent frame. The parameterless constructor builds only the
 * controls, without the dialog frame, title and buttons that the environment constructor sets.
 */
using System;
using System.Windows.Forms;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Views;

namespace LanveRel.InformationSourceWizard.Views.Filter
{
    /// <summary>Row filter of a spreadsheet table (SpreadSheetFile): rows skipped at the top and bottom, and rows excluded by their text.</summary>
    public class FilterViewArgs
    {
        public int IgnoreFirstRows { get; set; }
        public int IgnoreLastRows { get; set; }
        public string ExcludeIfBegin { get; set; }
        public string ExcludeIfContain { get; set; }
    }

    /// <summary>
    /// Dialog that edits a FilterViewArgs in place: OK writes the entered values into the args and
    /// closes with DialogResult.OK, Cancel leaves them unchanged.
    /// </summary>
    public class FilterView : FloatingView
    {
        /// <summary>
        /// The upper limit lets any int be shown, and it keeps the cast of Value back to int in
        /// Close in range.
        /// </summary>
        private readonly NumericUpDown _ignoreFirst = new NumericUpDown { Maximum = int.MaxValue };
        private readonly NumericUpDown _ignoreLast = new NumericUpDown { Maximum = int.MaxValue };
        private readonly TextBox _excludeIfBegins = new TextBox();
        private readonly TextBox _excludeIfContains = new TextBox();
        private readonly Button _ok = new Button { Text = "OK" };
        private readonly Button _cancel = new Button { Text = "Cancel" };
        private FilterViewArgs _args;

        public FilterView()
        {
            Build();
        }

        public FilterView(Prism.Runtime.AES.Host.Environment env)
            : base(env)
        {
            base.FloatingFrameType = FloatingFrameType.Dialog;
            Build();
            base.Title = "Filter Rows";
            base.OKButton = _ok;
            base.CancelButton = _cancel;
        }

        private void Build()
        {
            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true };
            layout.Controls.Add(new Label { Text = "Ignore first rows:", AutoSize = true }, 0, 0);
            layout.Controls.Add(_ignoreFirst, 1, 0);
            layout.Controls.Add(new Label { Text = "Ignore last rows:", AutoSize = true }, 0, 1);
            layout.Controls.Add(_ignoreLast, 1, 1);
            layout.Controls.Add(new Label { Text = "Exclude rows beginning with:", AutoSize = true }, 0, 2);
            layout.Controls.Add(_excludeIfBegins, 1, 2);
            layout.Controls.Add(new Label { Text = "Exclude rows containing:", AutoSize = true }, 0, 3);
            layout.Controls.Add(_excludeIfContains, 1, 3);
            layout.Controls.Add(_ok, 0, 4);
            layout.Controls.Add(_cancel, 1, 4);
            Controls.Add(layout);
            _ok.Click += (s, e) => Close(true);
            _cancel.Click += (s, e) => Close(false);
        }

        public override bool LoadView(params object[] args)
        {
            // A missing or wrongly typed first argument stops loading with an exception.
            if (args == null || args.Length == 0 || !(args[0] is FilterViewArgs))
                throw new ArgumentException("No filter arguments recieved to the Filter View.");

            _args = (FilterViewArgs)args[0];
            // Negative counts are raised to 0, because assigning a value below the control's
            // minimum of 0 would throw.
            _ignoreFirst.Value = Math.Max(0, _args.IgnoreFirstRows);
            _ignoreLast.Value = Math.Max(0, _args.IgnoreLastRows);
            // A null filter text is shown as empty, so OK then writes back an empty string instead
            // of null.
            _excludeIfBegins.Text = _args.ExcludeIfBegin ?? string.Empty;
            _excludeIfContains.Text = _args.ExcludeIfContain ?? string.Empty;
            return base.LoadView(args);
        }

        private void Close(bool accept)
        {
            // If LoadView never ran, _args is null and only the dialog result is set.
            if (accept && _args != null)
            {
                _args.IgnoreFirstRows = (int)_ignoreFirst.Value;
                _args.IgnoreLastRows = (int)_ignoreLast.Value;
                _args.ExcludeIfBegin = _excludeIfBegins.Text;
                _args.ExcludeIfContain = _excludeIfContains.Text;
            }
            // The result is set on the existing _dialogResult object; no new one is created.
            _dialogResult.DialogResult = accept ? DialogResult.OK : DialogResult.Cancel;
            ParentFrame.Close();
        }
    }
}
