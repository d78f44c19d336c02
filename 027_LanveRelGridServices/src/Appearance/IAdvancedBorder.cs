/*
 * Extends IBorder with a settable edge object per side, BorderEdgeType-keyed calls to apply or
 * remove one edge, and a call that clears them all.
 */
#region Using directives

#region .NET Framework 4

using System.Drawing.Drawing2D;
using System.Windows.Forms;

#endregion


#region Prism Enterprise Common Runtime Libraries

using Prism.Runtime.Base;

#endregion

#endregion

namespace LanveRel.GridServices.Appearance
{
    public interface IAdvancedBorder : IBorder
    {
        IBorderEdge LeftEdge { get; set; }
        IBorderEdge RightEdge { get; set; }
        IBorderEdge TopEdge { get; set; }
        IBorderEdge BottomEdge { get; set; }
        void ClearEdges();
        void ApplyBorderEdge(BorderEdgeType borderEdgeType);
        void RemoveEdge(BorderEdgeType borderEdgeType);
    }
}
