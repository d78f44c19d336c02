using System.Drawing;
using System.Drawing.Drawing2D;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Rendering;

namespace Prism.Runtime.Common.Drawing.Window
{
    /// <summary>
    /// Renderer of the application window chrome for a colour scheme; its statics paint tool and
    /// status bars in the window colours (<see cref="Colors"/>), for Bar.PreRender handlers that
    /// cancel the default painting.
    /// </summary>
    public class WindowRenderer : Office2007Renderer
    {
        public WindowRenderer(ThemeColor theme)
        {
            Theme = theme;
        }

        public ThemeColor Theme { get; private set; }

        /// <summary>Tool bar: light-to-dark border gradient.</summary>
        public static void RenderToolbar(RenderBarEventArgs e)
        {
            if (e.Bounds.Width <= 0 || e.Bounds.Height <= 0)
                return;
            using (var brush = new LinearGradientBrush(e.Bounds, Colors.ToolbarLightBorder, Colors.ToolbarDarkBorder, LinearGradientMode.Vertical))
            {
                e.Graphics.FillRectangle(brush, e.Bounds);
            }
        }

        /// <summary>Status bar: the status label background.</summary>
        public static void RenderStatusbar(RenderBarEventArgs e)
        {
            using (var brush = new SolidBrush(Colors.StatusBarLabelBackground))
            {
                e.Graphics.FillRectangle(brush, e.Bounds);
            }
        }
    }
}
