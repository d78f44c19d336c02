using System;
using System.Drawing;

namespace LanveRel.Visualization
{
    /// <summary>
    /// Size conversion from WPF units (double width/height) to a WinForms size, the other
    /// direction of WpfHost.Tools.Convert.
    /// </summary>
    public static class Tools
    {
        public static Size Convert(double width, double height)
        {
            return new Size((int)Math.Round(width), (int)Math.Round(height));
        }
    }
}
