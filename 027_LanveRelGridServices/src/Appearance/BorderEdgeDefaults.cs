/*
 * Mutable static defaults for new edges (width 0, black, solid), read by the BorderEdge and Border
 * constructors when they run.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
namespace LanveRel.GridServices.Appearance
{
    /// <summary>
    /// Summary description for BorderEdgeDefaults.
    /// </summary>
    public class BorderEdgeDefaults
    {
        public static int DEFAULTWIDTH = default(int);
        public static Color DEFAULTCOLOR = Color.Black;
        public static DashStyle DEFAULTDASHSTYLE = DashStyle.Solid;
    }
}
