/*
 * Sets up list box formatting as two range formats, added in order to the inherited formats list.
 * The body format sets colors, Tahoma 9 text, top-left alignment and a one-pixel solid border on
 * all four sides. The second format changes only alignment, to middle-left, for cells chosen by a
 * dimension criteria.
 */
using System;
using System.Drawing;

using LanveRel.GridServices.Appearance.Styles;
using Prism.Runtime.Base;

namespace LanveRel.GridServices.Appearance
{
    /// <summary>
    /// Summary description for ListBoxAppearanceFormatsTemplate.
    /// </summary>
    public class ListBoxAppearanceFormatsTemplate : AppearanceFormatsTemplate
    {
        public ListBoxAppearanceFormatsTemplate(Appearance appearance)
            : base(appearance)
        {
            Style bodyStyle = new Style();

            bodyStyle.ForeColor = Color.Black;
            bodyStyle.BackColor = Color.FromArgb(191, 210, 236);

            bodyStyle.TextAlignment = ContentAlignment.TopLeft;
            bodyStyle.TextFont = new Font("Tahoma", (float)9);

            // The default edge is replaced outright. Each side edge below then gets the same
            // width, color, dash style and rank, and its flag is ORed into the default edge's Type
            // so the side set names every side.
            bodyStyle.Border.DefaultBorderEdge = new BorderEdge(BorderEdgeType.All);
            bodyStyle.Border.DefaultBorderEdge.Type |= BorderEdgeType.All;
            bodyStyle.Border.DefaultBorderEdge.Width = 0x1;
            bodyStyle.Border.DefaultBorderEdge.Color = Color.FromArgb(55, 96, 145);
            bodyStyle.Border.DefaultBorderEdge.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            bodyStyle.Border.DefaultBorderEdge.Rank = 0;

            bodyStyle.Border.TopEdge = new BorderEdge(BorderEdgeType.Top);
            bodyStyle.Border.TopEdge.Color = Color.FromArgb(55, 96, 145);
            bodyStyle.Border.TopEdge.Width = 0x1;
            bodyStyle.Border.TopEdge.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            bodyStyle.Border.TopEdge.Rank = 0;

            bodyStyle.Border.DefaultBorderEdge.Type |= BorderEdgeType.Top;

            bodyStyle.Border.BottomEdge = new BorderEdge(BorderEdgeType.Bottom);
            bodyStyle.Border.BottomEdge.Color = Color.FromArgb(55, 96, 145);
            bodyStyle.Border.BottomEdge.Width = 0x1;
            bodyStyle.Border.BottomEdge.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            bodyStyle.Border.BottomEdge.Rank = 0;

            bodyStyle.Border.DefaultBorderEdge.Type |= BorderEdgeType.Bottom;

            bodyStyle.Border.LeftEdge = new BorderEdge(BorderEdgeType.Left);
            bodyStyle.Border.LeftEdge.Color = Color.FromArgb(55, 96, 145);
            bodyStyle.Border.LeftEdge.Width = 0x1;
            bodyStyle.Border.LeftEdge.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            bodyStyle.Border.LeftEdge.Rank = 0;

            bodyStyle.Border.DefaultBorderEdge.Type |= BorderEdgeType.Left;

            bodyStyle.Border.RightEdge = new BorderEdge(BorderEdgeType.Right);
            bodyStyle.Border.RightEdge.Color = Color.FromArgb(55, 96, 145);
            bodyStyle.Border.RightEdge.Width = 0x1;
            bodyStyle.Border.RightEdge.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            bodyStyle.Border.RightEdge.Rank = 0;

            bodyStyle.Border.DefaultBorderEdge.Type |= BorderEdgeType.Right;

            // Modifications is a flag set naming which parts of the style this format applies;
            // each following line ORs one more part in.
            bodyFormat = new BodySmartRangeFormat(appearance, bodyStyle);
            bodyFormat.Modifications = RangeFormatModification.ForeColor;
            bodyFormat.Modifications |= RangeFormatModification.Font;
            bodyFormat.Modifications |= RangeFormatModification.Borders;
            bodyFormat.Modifications |= RangeFormatModification.Alignment;
            bodyFormat.Modifications |= RangeFormatModification.ForeColor;
            bodyFormat.Modifications |= RangeFormatModification.BackColor;
            formats.Add(bodyFormat);


            // Reassigning the variable leaves the body format holding the first Style object; this
            // new style sets only alignment.
            bodyStyle = new Style();
            bodyStyle.TextAlignment = ContentAlignment.MiddleLeft;
            // Vertical direction, Ending usage and an EndingThreshold of 1 pick the cells this
            // format applies to.
            DimensionCriterias firstColumnDimensionCriterias = new DimensionCriterias(LayoutDirection.vertical, DimensionCriteriasUsage.Ending);
            firstColumnDimensionCriterias.EndingThreshold = 1;

            DimensionSmartRangeFormat labelColumnFormat = new DimensionSmartRangeFormat(appearance, bodyStyle, firstColumnDimensionCriterias);
            // Alignment is the only flag set, so MiddleLeft is the only setting this style
            // contributes.
            labelColumnFormat.Modifications = RangeFormatModification.Alignment;

            formats.Add(labelColumnFormat);
            
        }
    }
}
