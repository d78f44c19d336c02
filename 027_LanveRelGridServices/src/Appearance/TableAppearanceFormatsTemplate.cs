/*
 * Builds the table-grid default styling from three formats (header, body and a vertical dimension
 * format), added to the base list in that order. The header and body are fully boxed: each sets
 * explicit top, bottom, left and right edges plus a default edge whose type collects Internals and
 * all four sides. The subtotal, stripe and value slots are left unset, so only these three formats
 * are themed, prepared or matched.
 */
namespace LanveRel.GridServices.Appearance
{
    using LanveRel.GridServices.Appearance.Styles;
    using Prism.Runtime.Base;
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;

    public class TableAppearanceFormatsTemplate : AppearanceFormatsTemplate
    {
        public TableAppearanceFormatsTemplate(Appearance appearance)
            : base(appearance)
        {
            // One size, 8, serves both header and body; there is no reduced body size here.
            int defaultFontSize = 8;

            #region Header
            Style headerStyle = new Style();
            headerStyle.ForeColor = Color.Black;
            headerStyle.BackColor = Color.FromArgb(55, 96, 145);
            headerStyle.ForeColor = Color.White;
            headerStyle.TextAlignment = ContentAlignment.BottomLeft;
            headerStyle.TextFont = new Font("Tahoma", defaultFontSize, FontStyle.Regular);
            // The default edge type starts as Internals, and each explicit edge below ORs its side
            // in, so after the Right edge it carries Internals, Top, Bottom, Left and Right.
            headerStyle.Border.DefaultBorderEdge = new BorderEdge(BorderEdgeType.Internals);
            headerStyle.Border.DefaultBorderEdge.Type |= BorderEdgeType.Internals;
            headerStyle.Border.DefaultBorderEdge.Width = 1;
            headerStyle.Border.DefaultBorderEdge.Color = Color.FromArgb(55, 96, 145);
            headerStyle.Border.DefaultBorderEdge.DashStyle = DashStyle.Solid;
            headerStyle.Border.DefaultBorderEdge.Rank = 0;
            headerStyle.Border.TopEdge = new BorderEdge(BorderEdgeType.Top);
            headerStyle.Border.TopEdge.Color = Color.FromArgb(55, 96, 145);
            headerStyle.Border.TopEdge.Width = 1;
            headerStyle.Border.TopEdge.DashStyle = DashStyle.Solid;
            headerStyle.Border.TopEdge.Rank = 0;
            headerStyle.Border.DefaultBorderEdge.Type |= BorderEdgeType.Top;
            headerStyle.Border.BottomEdge = new BorderEdge(BorderEdgeType.Bottom);
            headerStyle.Border.BottomEdge.Color = Color.FromArgb(55, 96, 145);
            headerStyle.Border.BottomEdge.Width = 1;
            headerStyle.Border.BottomEdge.DashStyle = DashStyle.Solid;
            headerStyle.Border.BottomEdge.Rank = 0;
            headerStyle.Border.DefaultBorderEdge.Type |= BorderEdgeType.Bottom;
            headerStyle.Border.LeftEdge = new BorderEdge(BorderEdgeType.Left);
            headerStyle.Border.LeftEdge.Color = Color.FromArgb(55, 96, 145);
            headerStyle.Border.LeftEdge.Width = 1;
            headerStyle.Border.LeftEdge.DashStyle = DashStyle.Solid;
            headerStyle.Border.LeftEdge.Rank = 0;
            headerStyle.Border.DefaultBorderEdge.Type |= BorderEdgeType.Left;
            headerStyle.Border.RightEdge = new BorderEdge(BorderEdgeType.Right);
            headerStyle.Border.RightEdge.Color = Color.FromArgb(55, 96, 145);
            headerStyle.Border.RightEdge.Width = 1;
            headerStyle.Border.RightEdge.DashStyle = DashStyle.Solid;
            headerStyle.Border.RightEdge.Rank = 0;
            headerStyle.Border.DefaultBorderEdge.Type |= BorderEdgeType.Right;
            // The header mask has six flags and, unlike the pivot header, no FontStyle.
            this.headerFormat = new HeaderSmartRangeFormat(appearance, headerStyle);
            this.headerFormat.Modifications = RangeFormatModification.ForeColor;
            this.headerFormat.Modifications |= RangeFormatModification.Alignment;
            this.headerFormat.Modifications |= RangeFormatModification.Borders;
            this.headerFormat.Modifications |= RangeFormatModification.FontName;
            this.headerFormat.Modifications |= RangeFormatModification.FontSize;
            this.headerFormat.Modifications |= RangeFormatModification.BackColor;
            this.formats.Add(this.headerFormat);
            #endregion

            #region Body
            // The body uses MiddleLeft alignment and the same border scheme and color as the
            // header, so borders look the same across the header-to-body boundary.
            Style bodyStyle = new Style();
            bodyStyle.ForeColor = Color.Black;
            bodyStyle.BackColor = Color.FromArgb(191, 210, 236);
            bodyStyle.TextAlignment = ContentAlignment.MiddleLeft;
            bodyStyle.TextFont = new Font("Tahoma", defaultFontSize, FontStyle.Regular);
            // As with the header, the default edge begins as Internals and collects all four sides
            // through the ORs after each explicit edge.
            bodyStyle.Border.DefaultBorderEdge = new BorderEdge(BorderEdgeType.Internals);
            bodyStyle.Border.DefaultBorderEdge.Type |= BorderEdgeType.Internals;
            bodyStyle.Border.DefaultBorderEdge.Width = 1;
            bodyStyle.Border.DefaultBorderEdge.Color = Color.FromArgb(55, 96, 145);
            bodyStyle.Border.DefaultBorderEdge.DashStyle = DashStyle.Solid;
            bodyStyle.Border.DefaultBorderEdge.Rank = 0;
            bodyStyle.Border.TopEdge = new BorderEdge(BorderEdgeType.Top);
            bodyStyle.Border.TopEdge.Color = Color.FromArgb(55, 96, 145);
            bodyStyle.Border.TopEdge.Width = 1;
            bodyStyle.Border.TopEdge.DashStyle = DashStyle.Solid;
            bodyStyle.Border.TopEdge.Rank = 0;
            bodyStyle.Border.DefaultBorderEdge.Type |= BorderEdgeType.Top;
            bodyStyle.Border.BottomEdge = new BorderEdge(BorderEdgeType.Bottom);
            bodyStyle.Border.BottomEdge.Color = Color.FromArgb(55, 96, 145);
            bodyStyle.Border.BottomEdge.Width = 1;
            bodyStyle.Border.BottomEdge.DashStyle = DashStyle.Solid;
            bodyStyle.Border.BottomEdge.Rank = 0;
            bodyStyle.Border.DefaultBorderEdge.Type |= BorderEdgeType.Bottom;
            bodyStyle.Border.LeftEdge = new BorderEdge(BorderEdgeType.Left);
            bodyStyle.Border.LeftEdge.Color = Color.FromArgb(55, 96, 145);
            bodyStyle.Border.LeftEdge.Width = 1;
            bodyStyle.Border.LeftEdge.DashStyle = DashStyle.Solid;
            bodyStyle.Border.LeftEdge.Rank = 0;
            bodyStyle.Border.DefaultBorderEdge.Type |= BorderEdgeType.Left;
            bodyStyle.Border.RightEdge = new BorderEdge(BorderEdgeType.Right);
            bodyStyle.Border.RightEdge.Color = Color.FromArgb(55, 96, 145);
            bodyStyle.Border.RightEdge.Width = 1;
            bodyStyle.Border.RightEdge.DashStyle = DashStyle.Solid;
            bodyStyle.Border.RightEdge.Rank = 0;
            bodyStyle.Border.DefaultBorderEdge.Type |= BorderEdgeType.Right;
            this.bodyFormat = new BodySmartRangeFormat(appearance, bodyStyle);
            this.bodyFormat.Modifications = RangeFormatModification.ForeColor;
            this.bodyFormat.Modifications |= RangeFormatModification.Alignment;
            this.bodyFormat.Modifications |= RangeFormatModification.FontName;
            this.bodyFormat.Modifications |= RangeFormatModification.FontSize;
            this.bodyFormat.Modifications |= RangeFormatModification.BackColor;
            // Borders is included here, so the body's border settings are applied, unlike in the
            // pivot body.
            this.bodyFormat.Modifications |= RangeFormatModification.Borders;
            this.formats.Add(this.bodyFormat);
            #endregion

            #region Dimensions
            // Same as the pivot dimension format: vertical, Ending usage, EndingThreshold 1,
            // alignment only. It is kept only in the list.
            Style dimenStyle = new Style();
            dimenStyle.TextAlignment = ContentAlignment.MiddleLeft;
            DimensionCriteriasUsage verticalUsage = DimensionCriteriasUsage.Ending;
            DimensionCriterias verticalCriterias = new DimensionCriterias(LayoutDirection.vertical, verticalUsage);
            verticalCriterias.EndingThreshold = 1;
            DimensionSmartRangeFormat dimStyle_2 = new DimensionSmartRangeFormat(appearance, dimenStyle, verticalCriterias);
            dimStyle_2.Modifications = RangeFormatModification.Alignment;
            this.formats.Add(dimStyle_2);
            #endregion
        }
    }
}
