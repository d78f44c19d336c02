// Stand-in for DevComponents DotNetBar: RibbonBar (a titled group of items) and MessageBoxEx.
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class RibbonBar : ItemControl
    {
        public RibbonBar()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }

        public bool AutoOverflowEnabled { get; set; }
        public ElementStyle BackgroundMouseOverStyle { get; } = new ElementStyle();
        public ElementStyle TitleStyle { get; } = new ElementStyle();
        public ElementStyle TitleStyleMouseOver { get; } = new ElementStyle();
        public bool TitleVisible { get; set; } = true;
        public string LicenseKey { get; set; }
    }

    /// <summary>Message box with DotNetBar styling; shows the system message box.</summary>
    public static class MessageBoxEx
    {
        /// <summary>
        /// Each overload forwards straight to the Windows Forms MessageBox, so DotNetBar's own
        /// styled dialog form is never used.
        /// </summary>
        public static DialogResult Show(string text) => System.Windows.Forms.MessageBox.Show(text);
        public static DialogResult Show(string text, string caption) => System.Windows.Forms.MessageBox.Show(text, caption);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons) => System.Windows.Forms.MessageBox.Show(text, caption, buttons);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => System.Windows.Forms.MessageBox.Show(text, caption, buttons, icon);
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => System.Windows.Forms.MessageBox.Show(owner, text, caption, buttons, icon);
    }
}
