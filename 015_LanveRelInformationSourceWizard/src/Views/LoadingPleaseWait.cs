using System.Drawing;
using System.Windows.Forms;

namespace LanveRel.InformationSourceWizard.Views
{
    /// <summary>
    /// The "loading, please wait" panel the wizard views (database, spreadsheet, CSV, data source
    /// properties) show over their content while a source is read: a title and a subtitle line.
    /// </summary>
    public class LoadingPleaseWait : UserControl
    {
        private readonly Label _title = new Label { AutoSize = true, Font = new Font(FontFamily.GenericSansSerif, 11f, FontStyle.Bold) };
        private readonly Label _subTitle = new Label { AutoSize = true };

        public LoadingPleaseWait()
        {
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(12) };
            panel.Controls.Add(_title);
            panel.Controls.Add(_subTitle);
            Controls.Add(panel);
        }

        public string Title
        {
            get { return _title.Text; }
            set { _title.Text = value; }
        }

        public string SubTitle
        {
            get { return _subTitle.Text; }
            set { _subTitle.Text = value; }
        }
    }
}
