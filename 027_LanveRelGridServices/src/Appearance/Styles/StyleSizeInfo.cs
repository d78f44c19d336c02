/*
 * Holds one cell's layout choices (a font, a content alignment, a data-bar flag and a value mask),
 * each paired with an integer rank, and converts alignment enums into GDI+ StringAlignment values.
 * The four Convert methods each take the row or the column part of an alignment. The two
 * AlignmentToStringFormat overloads call one horizontal and one vertical converter and write both
 * results onto a StringFormat the caller passes in. Restart writes starting values back into most
 * fields so one instance can be reused.
 */
using System.Drawing;

using Prism.Runtime.Base;
using Prism.Runtime.Common.ValueMasks;

namespace LanveRel.GridServices.Appearance.Styles
{
    public class StyleSizeInfo
    {
        #region Fields

        /// <summary>
        /// Each rank starts at -1. Nothing in this class reads the ranks; it only stores them and
        /// writes -1 back in Restart.
        /// </summary>
        public int FontNameRank = -1;
        public int FontSizeRank = -1;
        public int MaskRank = -1;
        public int AlignmentRank = -1;
        public int DataBarsRank = -1;

        public Font Font;
        /// <summary>
        /// TopCenter is both the initial value and the value Restart restores.
        /// </summary>
        public ContentAlignment Alignment = ContentAlignment.TopCenter;
        public bool ShowDataBars = false;
        public IValueMask Mask;

        #endregion Fields

        #region Constructors

        public StyleSizeInfo()
        {
        }

        #endregion Constructors

        #region Functions

        /// <summary>
        /// Font and Mask are only set to null here and nothing is disposed. The other fields return
        /// to the same values as their initialisers.
        /// </summary>
        public void Restart()
        {
            FontNameRank = -1;
            FontSizeRank = -1;
            MaskRank = -1;
            AlignmentRank = -1;
            Alignment = ContentAlignment.TopCenter;
            ShowDataBars = false;
            Mask = null;
            Font = null;
        }

        /// <summary>
        /// Maps only Top, Middle and Bottom, to Near, Center and Far. Any other value falls through
        /// the switch and keeps the initial Near, so a horizontal value such as Left reads as
        /// top-aligned.
        /// </summary>
        public static StringAlignment ConvertTextAlignmentToVerticalStringAlignment(TextAlignment alignment)
        {
            StringAlignment result = StringAlignment.Near;
            switch (alignment)
            {
                case TextAlignment.Top:
                    result = StringAlignment.Near;
                    break;
                case TextAlignment.Middle:
                    result = StringAlignment.Center;
                    break;
                case TextAlignment.Bottom:
                    result = StringAlignment.Far;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Maps only Left, Center and Right, to Near, Center and Far. Any other value keeps the
        /// initial Near, so a vertical value such as Bottom reads as left-aligned.
        /// </summary>
        public static StringAlignment ConvertTextAlignmentToHorizontalStringAlignment(TextAlignment alignment)
        {
            StringAlignment result = StringAlignment.Near;
            switch (alignment)
            {
                case TextAlignment.Left:
                    result = StringAlignment.Near;
                    break;
                case TextAlignment.Center:
                    result = StringAlignment.Center;
                    break;
                case TextAlignment.Right:
                    result = StringAlignment.Far;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Takes the row part of the nine named ContentAlignment members: Top* gives Near, Middle*
        /// gives Center and Bottom* gives Far. A value that is none of the nine, such as two
        /// members OR-ed together, matches no case and yields Near.
        /// </summary>
        public static StringAlignment ConvertContentAlignmentToVerticalStringAlignment(ContentAlignment alignment)
        {
            StringAlignment result = StringAlignment.Near;
            switch (alignment)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.TopCenter:
                case ContentAlignment.TopRight:
                    result = StringAlignment.Near;
                    break;
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.MiddleRight:
                    result = StringAlignment.Center;
                    break;
                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    result = StringAlignment.Far;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Takes the column part: *Left gives Near, *Center gives Center and *Right gives Far.
        /// Unlisted values yield Near, as in the vertical converter.
        /// </summary>
        public static StringAlignment ConvertContentAlignmentToHorizontalStringAlignment(ContentAlignment alignment)
        {
            StringAlignment result = StringAlignment.Near;
            switch (alignment)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.BottomLeft:
                    result = StringAlignment.Near;
                    break;
                case ContentAlignment.TopCenter:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.BottomCenter:
                    result = StringAlignment.Center;
                    break;
                case ContentAlignment.TopRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.BottomRight:
                    result = StringAlignment.Far;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Overwrites Alignment and LineAlignment on the given object and returns that same
        /// instance; a null format throws NullReferenceException at the first assignment. Each
        /// TextAlignment value matches only one of the two converters. So Middle gives Alignment
        /// Near with LineAlignment Center, and Right gives Far with Near.
        /// </summary>
        public static StringFormat AlignmentToStringFormat(TextAlignment alignment, StringFormat existingStrFormat)
        {
            existingStrFormat.Alignment = ConvertTextAlignmentToHorizontalStringAlignment(alignment);
            existingStrFormat.LineAlignment = ConvertTextAlignmentToVerticalStringAlignment(alignment);
            return existingStrFormat;
        }

        /// <summary>
        /// Mutates and returns the passed instance. For example, MiddleRight yields Alignment Far
        /// with LineAlignment Center, and BottomCenter yields Center with Far.
        /// </summary>
        public static StringFormat AlignmentToStringFormat(ContentAlignment alignment, StringFormat existingStrFormat)
        {
            existingStrFormat.Alignment = ConvertContentAlignmentToHorizontalStringAlignment(alignment);
            existingStrFormat.LineAlignment = ConvertContentAlignmentToVerticalStringAlignment(alignment);
            return existingStrFormat;
        }

        #endregion Functions
    }
}
