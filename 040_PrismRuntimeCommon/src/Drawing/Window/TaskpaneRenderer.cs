using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Rendering;

namespace Prism.Runtime.Common.Drawing.Window
{
    /// <summary>
    /// Renderer of the task pane's navigation bar for a colour scheme (the window chrome look).
    /// </summary>
    public class TaskpaneRenderer : Office2007Renderer
    {
        public TaskpaneRenderer(ThemeColor scheme)
        {
            Scheme = scheme;
        }

        public ThemeColor Scheme { get; private set; }
    }

    /// <summary>
    /// DotNetBar colour schemes of window-chrome parts, in the colours of <see cref="Colors"/>.
    /// </summary>
    public static class Schemes
    {
        /// <summary>The task pane title panel: light title text on the dark top-bar gradient.</summary>
        public static ColorScheme TaskpaneTitle
        {
            get
            {
                return new ColorScheme
                {
                    PanelText = Colors.FormTitle,
                    PanelBackground = Colors.TopBackgroundLight,
                    PanelBackground2 = Colors.TopBackgroundDark
                };
            }
        }
    }
}
