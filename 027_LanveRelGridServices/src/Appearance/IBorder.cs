/*
 * Describes a border's shared look (width, colour, dash and WinForms style), plus a default edge,
 * edge lookup by BorderEdgeType and a rank update for its edges.
 */
#region Using directives

#region .NET Framework 4

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

#endregion


#region Prism Enterprise Common Runtime Libraries

using Prism.Runtime.Base;

#endregion

#endregion

namespace LanveRel.GridServices.Appearance
{
    public interface IBorder
    {
        int Width { get; set; }
        Color Color { get; set; }
        DashStyle DashStyle { get; set; }
        BorderStyle Style { get; set; }
        IBorderEdge DefaultBorderEdge { get; set; }
        bool ContainsEdge(BorderEdgeType borderEdgeType);
        IBorderEdge GetBorderEdge(BorderEdgeType borderEdgeType);
        /// <summary>
        /// Returns object, so callers cast the copy back.
        /// </summary>
        object Clone();
        void UpdateEdgesRank(int rank);
    }
}
