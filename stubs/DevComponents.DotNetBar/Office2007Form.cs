// Stand-in for DevComponents DotNetBar: Office2007Form, a Form with Office-style caption options.
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class Office2007Form : Form
    {
        public bool EnableGlass { get; set; }
        public bool CaptionVisible { get => FormBorderStyle != FormBorderStyle.None; set { if (!value) FormBorderStyle = FormBorderStyle.None; } }
        public bool FlattenMDIBorder { get; set; }
        public bool RenderFormIcon { get; set; } = true;
        public bool RenderFormText { get; set; } = true;
    }
}
