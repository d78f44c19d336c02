/*
 * Builds the pivot-grid default styling by creating six formats (header, body, dimension, values,
 * column stripes and row stripes) and adding them to the base list in that order, which fixes
 * their theming, preparing and matching order. Each format pairs a Style with a Modifications mask
 * that selects which of the style's properties the format applies. Header, body and values are
 * also kept in their named slots. The dimension format lives only in the list, and the two stripe
 * formats use the stripe fields.
 */
namespace LanveRel.GridServices.Appearance
{
    using LanveRel.GridServices.Appearance.Styles;
    using Prism.Runtime.Base;
    using Prism.Runtime.Common;
    using Prism.Runtime.Common.Drawing;
    using Prism.Runtime.Common.ValueMasks;
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;

    public class PivotAppearanceFormatsTemplate : AppearanceFormatsTemplate
    {
        public PivotAppearanceFormatsTemplate(Appearance appearance)
            : base(appearance)
        {
            // Base font size: the header uses 9 and the body uses one less, so 8.
            int defaultFontSize = 9;

            #region Header
            Style headerStyle = new Style();
            headerStyle.ForeColor = Color.Black;
            headerStyle.BackColor = Color.FromArgb(55, 96, 145);
            headerStyle.ForeColor = Color.White;
            headerStyle.TextAlignment = ContentAlignment.BottomLeft;
            headerStyle.TextFont = new Font("Tahoma", defaultFontSize, FontStyle.Regular);
            // The default edge starts as Top and has Bottom ORed in; explicit Top and Bottom edges
            // follow with width 1 and rank 0, and no Left or Right edge is set, so the header's
            // borders are horizontal only.
            headerStyle.Border.DefaultBorderEdge = new BorderEdge(BorderEdgeType.Top);
            headerStyle.Border.DefaultBorderEdge.Type |= BorderEdgeType.Top;
            headerStyle.Border.DefaultBorderEdge.Type |= BorderEdgeType.Bottom;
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
            // The first Modifications assignment uses = and the rest use |=, which leaves seven
            // flags: ForeColor, Alignment, Borders, FontName, FontSize, FontStyle and BackColor.
            this.headerFormat = new HeaderSmartRangeFormat(appearance, headerStyle);
            this.headerFormat.Modifications = RangeFormatModification.ForeColor;
            this.headerFormat.Modifications |= RangeFormatModification.Alignment;
            this.headerFormat.Modifications |= RangeFormatModification.Borders;
            this.headerFormat.Modifications |= RangeFormatModification.FontName;
            this.headerFormat.Modifications |= RangeFormatModification.FontSize;
            this.headerFormat.Modifications |= RangeFormatModification.FontStyle;
            this.headerFormat.Modifications |= RangeFormatModification.BackColor;
            this.formats.Add(this.headerFormat);
            #endregion

            #region Body
            // The body style sets no border, and Borders is absent from its mask, so body cells
            // take only colors, alignment and font from this format.
            Style bodyStyle = new Style();
            bodyStyle.ForeColor = Color.Black;
            bodyStyle.BackColor = Color.FromArgb(191, 210, 236);
            bodyStyle.TextAlignment = ContentAlignment.TopLeft;
            // defaultFontSize - 1 gives 8 points.
            bodyStyle.TextFont = new Font("Tahoma", defaultFontSize - 1, FontStyle.Regular);
            this.bodyFormat = new BodySmartRangeFormat(appearance, bodyStyle);
            this.bodyFormat.Modifications = RangeFormatModification.ForeColor;
            this.bodyFormat.Modifications |= RangeFormatModification.Alignment;
            this.bodyFormat.Modifications |= RangeFormatModification.FontName;
            this.bodyFormat.Modifications |= RangeFormatModification.FontSize;
            this.bodyFormat.Modifications |= RangeFormatModification.FontStyle;
            this.bodyFormat.Modifications |= RangeFormatModification.BackColor;
            this.formats.Add(this.bodyFormat);
            #endregion

            #region Dime
            // The dimension format changes alignment only; its criteria are vertical with Ending
            // usage and an EndingThreshold of 1.
            Style dimenStyle = new Style();
            dimenStyle.TextAlignment = ContentAlignment.MiddleLeft;
            DimensionCriteriasUsage verticalUsage = DimensionCriteriasUsage.Ending;
            DimensionCriterias verticalCriterias = new DimensionCriterias(LayoutDirection.vertical, verticalUsage);
            verticalCriterias.EndingThreshold = 1;
            // This format is held only in the list, so ApplyThemeTemplate, Prepare and
            // EvaluateFormats are the only ways the base class reaches it.
            DimensionSmartRangeFormat dimStyle_2 = new DimensionSmartRangeFormat(appearance, dimenStyle, verticalCriterias);
            dimStyle_2.Modifications = RangeFormatModification.Alignment;
            this.formats.Add(dimStyle_2);
            #endregion

            #region Values
            Style valueStyle = new Style();
            // Rebuilds the mask in the style's existing mask category, passing 2 as the second
            // argument, then turns on zero-decimal trimming and thousand separators on the
            // resulting NumberMask.
            valueStyle.Mask = ValueMaskFactory.CreateMask(valueStyle.Mask.Category, 2);
            ((valueStyle.Mask as NumberMask)).AutoTrimZeroDecimals = true;
            ((valueStyle.Mask as NumberMask)).UseTousandSeperators = true;
            valueStyle.TextAlignment = ContentAlignment.MiddleRight;
            this.valuesFormat = new ValueSmartRangeFormat(appearance, valueStyle);
            this.valuesFormat.Modifications = RangeFormatModification.FontSize;
            // This = sets the mask afresh, so with the ORs that follow the values format ends up
            // with BackColor, Alignment, FontName and MultiColor.
            this.valuesFormat.Modifications = RangeFormatModification.BackColor;
            this.valuesFormat.Modifications |= RangeFormatModification.Alignment;
            this.valuesFormat.Modifications |= RangeFormatModification.FontName;
            this.valuesFormat.Modifications |= RangeFormatModification.MultiColor;
            this.formats.Add(this.valuesFormat);
            #endregion


            #region Body Strip Colums
            // Column stripes draw left and right borders in the color held in sc, each width 1,
            // solid and rank 0; the explicit edges copy the default edge's DashStyle.
            Style columnBodyStrip = new Style();
            Color sc = Color.Brown;
            columnBodyStrip.Border.DefaultBorderEdge = new BorderEdge(BorderEdgeType.Left);
            columnBodyStrip.Border.DefaultBorderEdge.Type |= BorderEdgeType.Right;
            columnBodyStrip.Border.DefaultBorderEdge.Width = 1;
            columnBodyStrip.Border.DefaultBorderEdge.Color = sc;
            columnBodyStrip.Border.DefaultBorderEdge.DashStyle = DashStyle.Solid;
            columnBodyStrip.Border.DefaultBorderEdge.Rank = 0;
            columnBodyStrip.Border.LeftEdge = new BorderEdge(BorderEdgeType.Left);
            columnBodyStrip.Border.LeftEdge.Color = sc;
            columnBodyStrip.Border.LeftEdge.Width = 1;
            columnBodyStrip.Border.LeftEdge.DashStyle = columnBodyStrip.Border.DefaultBorderEdge.DashStyle;
            columnBodyStrip.Border.LeftEdge.Rank = 0;
            columnBodyStrip.Border.RightEdge = new BorderEdge(BorderEdgeType.Right);
            columnBodyStrip.Border.RightEdge.Color = sc;
            columnBodyStrip.Border.RightEdge.Width = 1;
            columnBodyStrip.Border.RightEdge.DashStyle = columnBodyStrip.Border.DefaultBorderEdge.DashStyle;
            columnBodyStrip.Border.RightEdge.Rank = 0;
            this.columnBodyStripes = new StripeSmartRangeFormat(appearance, columnBodyStrip);
            // Marks the stripes as column-wise; IsAlternating false is set on the format.
            this.columnBodyStripes.IsColumns = true;
            this.columnBodyStripes.IsAlternating = false;
            // Unlike the other formats, the mask is ORed rather than assigned, so Borders is added
            // to whatever the StripeSmartRangeFormat constructor set.
            this.columnBodyStripes.Modifications |= RangeFormatModification.Borders;
            this.formats.Add(this.columnBodyStripes);
            #endregion


            #region Body Strip Rows
            Style rowBodyStrip = new Style();
            // sc is reused for the row stripes, so the column stripes keep the earlier color.
            sc = Color.Yellow;
            rowBodyStrip.Border.DefaultBorderEdge = new BorderEdge(BorderEdgeType.Top);
            rowBodyStrip.Border.DefaultBorderEdge.Type |= BorderEdgeType.Bottom;
            // The default edge is width 2, while the explicit top and bottom edges below are width
            // 1.
            rowBodyStrip.Border.DefaultBorderEdge.Width = 2;
            rowBodyStrip.Border.DefaultBorderEdge.Color = sc;
            rowBodyStrip.Border.DefaultBorderEdge.DashStyle = DashStyle.Solid;
            rowBodyStrip.Border.DefaultBorderEdge.Rank = 0;
            rowBodyStrip.Border.TopEdge = new BorderEdge(BorderEdgeType.Top);
            rowBodyStrip.Border.TopEdge.Color = sc;
            rowBodyStrip.Border.TopEdge.Width = 1;
            rowBodyStrip.Border.TopEdge.DashStyle = DashStyle.Solid;
            rowBodyStrip.Border.TopEdge.Rank = 0;
            rowBodyStrip.Border.BottomEdge = new BorderEdge(BorderEdgeType.Bottom);
            rowBodyStrip.Border.BottomEdge.Color = sc;
            rowBodyStrip.Border.BottomEdge.Width = 1;
            rowBodyStrip.Border.BottomEdge.DashStyle = DashStyle.Solid;
            rowBodyStrip.Border.BottomEdge.Rank = 0;
            this.rowBodyStripes = new StripeSmartRangeFormat(appearance, rowBodyStrip);
            // Marks these stripes as row-wise, and again ORs Borders into the existing mask.
            this.rowBodyStripes.IsRows = true;
            this.rowBodyStripes.IsAlternating = false;
            this.rowBodyStripes.Modifications |= RangeFormatModification.Borders;
            this.formats.Add(this.rowBodyStripes);
            #endregion
        }

    }
}
