// Stand-in for DevComponents DotNetBar (Rendering namespace): renderers, the global renderer and Office 2007 color tables.
using System.Drawing;

namespace DevComponents.DotNetBar.Rendering
{
    public class BaseRenderer
    {
    }

    public class Office2007Renderer : BaseRenderer
    {
        public Office2007ColorTable ColorTable { get; set; } = new Office2007ColorTable();
    }

    public class Office2007ColorTable
    {
        /// <summary>
        /// Only the DataGridView part of the library's colour table exists in this stub, and it
        /// holds fixed colours. The library's table also covers its other controls.
        /// </summary>
        public Office2007DataGridViewColorTable DataGridView { get; set; } = new Office2007DataGridViewColorTable();
    }

    public class LinearGradientColorTable
    {
        public LinearGradientColorTable() { }
        public LinearGradientColorTable(Color start, Color end) { Start = start; End = end; }
        public LinearGradientColorTable(Color start, Color end, int angle) : this(start, end) { GradientAngle = angle; }
        public Color Start { get; set; }
        public Color End { get; set; }
        public int GradientAngle { get; set; } = 90;
    }

    public class Office2007DataGridViewColorTable
    {
        public LinearGradientColorTable ColumnHeaderNormalBackground { get; set; } = new LinearGradientColorTable(Color.FromArgb(249, 252, 253), Color.FromArgb(211, 219, 233));
        public Color ColumnHeaderNormalBorder { get; set; } = Color.FromArgb(158, 182, 206);
        public LinearGradientColorTable ColumnHeaderSelectedBackground { get; set; } = new LinearGradientColorTable(Color.FromArgb(249, 217, 159), Color.FromArgb(241, 193, 95));
        public Color ColumnHeaderSelectedBorder { get; set; } = Color.FromArgb(242, 149, 54);
        public LinearGradientColorTable ColumnHeaderMouseOverBackground { get; set; } = new LinearGradientColorTable(Color.FromArgb(223, 226, 228), Color.FromArgb(188, 197, 210));
        public Color ColumnHeaderPressedBorder { get; set; } = Color.FromArgb(194, 118, 43);
        public Color ColumnHeaderMouseOverBorder { get; set; } = Color.FromArgb(154, 198, 255);
    }

    /// <summary>Holds the renderer every control uses unless it has its own.</summary>
    public static class GlobalManager
    {
        public static BaseRenderer Renderer { get; set; } = new Office2007Renderer();
    }
}
