// Stand-in for DevComponents DotNetBar: ButtonX push button.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    /// <summary>
    /// A plain WinForms Button here: ColorTable, Style and the other added properties are only
    /// stored and change nothing drawn, unlike DotNetBar's self-drawn ButtonX.
    /// </summary>
    public class ButtonX : Button
    {
        public eButtonColor ColorTable { get; set; }
        public eDotNetBarStyle Style { get; set; }
        public eImagePosition ImagePosition { get; set; }
        public bool AutoExpandOnClick { get; set; }
        public bool SplitButton { get; set; }
        public bool Checked { get; set; }
        public eButtonTextAlignment TextAlignment { get; set; }
        public string Tooltip { get; set; }
        public eShortcut Shortcuts { get; set; }
    }
}
