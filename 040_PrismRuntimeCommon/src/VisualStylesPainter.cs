using System.Windows.Forms;

namespace Prism.Runtime.Common
{
    /// <summary>
    /// Lets the operating system's visual styles paint standard controls (buttons, check boxes,
    /// radio buttons, group boxes, labels) by switching their FlatStyle to System.
    /// </summary>
    public static class VisualStylesPainter
    {
        public static void SetVisualStyleSupport(Control control, bool enable)
        {
            if (control == null)
                return;

            FlatStyle style = enable ? FlatStyle.System : FlatStyle.Standard;
            if (control is ButtonBase)
                ((ButtonBase)control).FlatStyle = style;
            else if (control is GroupBox)
                ((GroupBox)control).FlatStyle = style;
            else if (control is Label)
                ((Label)control).FlatStyle = style;
        }
    }
}
