/*
 * Gathers shared text and layout defaults: font names and sizes, ready-made Font and StringFormat
 * objects, TextFormatFlags for list text, and extreme size and point values. The static
 * constructor creates each readonly object once, and every reader gets the same instance, so
 * callers must not dispose or modify them.
 */
using System.Reflection;
using System.Drawing;

namespace Prism.Runtime.Common.Drawing
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class DrawingConstants
    {

        /// <summary>
        /// The fonts built below pass the literal 8.25f rather than this constant, so changing this
        /// value alone does not resize them.
        /// </summary>
        public const float DefaultFontSize = 8.25f;

        /// <summary>WM_NCHITTEST result that passes mouse input to the window underneath.</summary>
        public const int HTTRANSPARENT = -1;

        public const float DefaultWpfFontSize = 9.5f;

        public const string DefaultWpfFontName = "Tahoma";

        public const string DefaultFontName = "Microsoft Sans Serif";

        public const string DefaultHeaderFontName = "Arial";

        public const int MaxHintLength = 1024;

        public static readonly System.Drawing.StringFormat EllipsisStringFormat;

        public static readonly System.Drawing.StringFormat DefaultStringFormat;

        public static readonly System.Drawing.StringFormat DefaultRTLStringFormat;

        public static readonly System.Drawing.StringFormat DefaultRightAlignedStringFormat;

        public static readonly System.Drawing.StringFormat DefaultMultiLineStringFormat;

        public static readonly System.Windows.Forms.TextFormatFlags ListFormatFlags;

        public static readonly System.Windows.Forms.TextFormatFlags ListMultilineFormatFlags;

        public static readonly System.Drawing.Rectangle MaxsizeRectangle;

        public static readonly Size MaxSize;

        public static readonly Point MinPoint;

        public static readonly PointF MinPointF;

        public static readonly Size WidgetMinSize;

        public static readonly System.Drawing.Font DefaultFontSmall;

        public static readonly System.Drawing.Font DefaultFont;

        public static readonly System.Drawing.Font DefaultWinformsFont;

        public static readonly System.Drawing.Font DefaultWinformsHyperlinkFont;

        public static readonly System.Drawing.Font DefaultHyperlinkFont;

        public static readonly System.Drawing.Font DefaultHyperlinkFontBold;

        public static readonly System.Drawing.Font DefaultBoldFont;

        public static readonly System.Drawing.Font DefaultItalicFont;

        public static readonly System.Drawing.Font DefaultHighlightFont;

        public static readonly System.Drawing.Font DefaultHeaderFont;

        public static readonly System.Drawing.Font DefaultLargeFont;
        static DrawingConstants()
        {
            // Only the right-to-left flag is set; alignment, trimming and wrapping stay at the
            // StringFormat defaults.
            DrawingConstants.DefaultRTLStringFormat = new System.Drawing.StringFormat(System.Drawing.StringFormatFlags.DirectionRightToLeft);
            // These flags are for TextRenderer. NoPrefix draws '&' literally, SingleLine keeps
            // text on one line, and the two Preserve flags keep the clip region and translation
            // already set on the Graphics. The multiline set below drops the first two flags, so
            // its text can wrap and '&' marks a mnemonic.
            DrawingConstants.ListFormatFlags = (System.Windows.Forms.TextFormatFlags.NoPrefix | System.Windows.Forms.TextFormatFlags.SingleLine | System.Windows.Forms.TextFormatFlags.PreserveGraphicsClipping | System.Windows.Forms.TextFormatFlags.PreserveGraphicsTranslateTransform);
            DrawingConstants.ListMultilineFormatFlags = (System.Windows.Forms.TextFormatFlags.PreserveGraphicsClipping | System.Windows.Forms.TextFormatFlags.PreserveGraphicsTranslateTransform);
            // The rectangle starts at -1073741823 on both axes with a span of 2147483647, so Right
            // and Bottom come to 1073741824 and no edge overflows int.
            DrawingConstants.MaxsizeRectangle = new System.Drawing.Rectangle(-1073741823, -1073741823, 2147483647, 2147483647);
            DrawingConstants.MaxSize = new Size(2147483647, 2147483647);
            // This point uses int.MinValue on both axes; the PointF below uses float.MinValue.
            DrawingConstants.MinPoint = new Point(-2147483648, -2147483648);
            DrawingConstants.MinPointF = new PointF(-3.40282347E+38f, -3.40282347E+38f);
            DrawingConstants.WidgetMinSize = new Size(64, 48);
            // Font(name, size) measures in points, so these sizes are point sizes.
            DrawingConstants.DefaultFontSmall = new System.Drawing.Font(DrawingConstants.DefaultFontName, 7.25f);
            DrawingConstants.DefaultFont = new System.Drawing.Font(DrawingConstants.DefaultFontName, 8.25f);
            DrawingConstants.DefaultWinformsFont = new System.Drawing.Font(DrawingConstants.DefaultFontName, 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 177);
            DrawingConstants.DefaultWinformsHyperlinkFont = new System.Drawing.Font(DrawingConstants.DefaultFontName, 8.25f, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point);
            DrawingConstants.DefaultHyperlinkFont = new System.Drawing.Font(DrawingConstants.DefaultFontName, 8.25f, System.Drawing.FontStyle.Underline);
            DrawingConstants.DefaultHyperlinkFontBold = new System.Drawing.Font(DrawingConstants.DefaultFontName, 8.25f, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline);
            DrawingConstants.DefaultBoldFont = new System.Drawing.Font(DrawingConstants.DefaultFontName, 8.25f, System.Drawing.FontStyle.Bold);
            DrawingConstants.DefaultItalicFont = new System.Drawing.Font(DrawingConstants.DefaultFontName, 8.25f, System.Drawing.FontStyle.Italic);
            DrawingConstants.DefaultHighlightFont = new System.Drawing.Font(DrawingConstants.DefaultFontName, 8.25f, System.Drawing.FontStyle.Underline);
            DrawingConstants.DefaultHeaderFont = new System.Drawing.Font(DrawingConstants.DefaultHeaderFontName, 9f, System.Drawing.FontStyle.Bold);
            // This font uses the literal "Arial" rather than DefaultHeaderFontName, so changing
            // that constant does not change this font.
            DrawingConstants.DefaultLargeFont = new System.Drawing.Font("Arial", 12f, System.Drawing.FontStyle.Bold);
            // NoWrap together with EllipsisCharacter trimming keeps text on one line and, when it
            // is too wide, ends it with an ellipsis at a character boundary. HotkeyPrefix.None
            // draws '&' as it is.
            DrawingConstants.DefaultStringFormat = new System.Drawing.StringFormat(System.Drawing.StringFormatFlags.NoWrap);
            DrawingConstants.DefaultStringFormat.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
            DrawingConstants.DefaultStringFormat.LineAlignment = System.Drawing.StringAlignment.Near;
            DrawingConstants.DefaultStringFormat.Alignment = System.Drawing.StringAlignment.Near;
            DrawingConstants.DefaultStringFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
            // The clone is taken after the settings above, so it inherits no-wrap, ellipsis
            // trimming, Near line alignment and no hotkey prefix; only the horizontal alignment
            // becomes Far. Changes made later to DefaultStringFormat do not reach the clone.
            DrawingConstants.DefaultRightAlignedStringFormat = (DrawingConstants.DefaultStringFormat.Clone() as System.Drawing.StringFormat);
            DrawingConstants.DefaultRightAlignedStringFormat.Alignment = System.Drawing.StringAlignment.Far;
            // The default flags allow wrapping, and the text is centred both ways in its layout
            // rectangle.
            DrawingConstants.DefaultMultiLineStringFormat = new System.Drawing.StringFormat();
            DrawingConstants.DefaultMultiLineStringFormat.LineAlignment = System.Drawing.StringAlignment.Center;
            DrawingConstants.DefaultMultiLineStringFormat.Alignment = System.Drawing.StringAlignment.Center;
            // The clone means the ellipsis trimming is set on a private copy, which keeps
            // GenericTypographic's layout without the default format's extra padding.
            DrawingConstants.EllipsisStringFormat = (System.Drawing.StringFormat.GenericTypographic.Clone() as System.Drawing.StringFormat);
            DrawingConstants.EllipsisStringFormat.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
        }
    }
}
