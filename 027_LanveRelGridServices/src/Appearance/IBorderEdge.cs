/*
 * One border side with its own width, colour, dash style, WinForms style and integer rank, tagged
 * by BorderEdgeType; Clone returns object, so copies need a cast.
 */
#region Using directives

#region .NET Framework 4

using System;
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
    public interface IBorderEdge
    {
        int Width { get; set; }
        Color Color { get; set; }
        BorderEdgeType Type { get; set; }
        DashStyle DashStyle { get; set; }
        BorderStyle Style { get; set; }
        int Rank { get; set; }
        object Clone();
    }
}
