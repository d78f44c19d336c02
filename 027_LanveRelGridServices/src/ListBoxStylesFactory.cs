/*
 * Builds the style table for list-box drawing. The constructor replaces the inherited styles
 * collection with a new one and adds twenty-one DefaultStyle entries: a default, a highlight and a
 * select variant for each of seven range kinds (member, calculation, field, field span, value,
 * slicer and panel). Each entry is keyed by an inherited constant and gets back and fore colours,
 * a border colour, a border width of 1, a Tahoma font and, for most kinds, a text alignment. The
 * panel highlight and select entries copy the back colour of the member-range default, so the
 * order of the Add calls matters.
 */
using System.Drawing;
using Prism.Runtime.Common.Drawing;

namespace LanveRel.GridServices
{
    public class ListBoxStylesFactory : StylesFactory
    {
        #region Constructors

        /// <summary>
        /// Each construction allocates its own StyleCollection, Style objects and Font objects, so
        /// no instance is shared between factories.
        /// </summary>
        public ListBoxStylesFactory()
        {
            // Initialize.
            styles = new StyleCollection();
            // A single local variable is reused for every entry. Each new style is fully
            // configured before Add, and only then is the variable pointed at the next new object,
            // so the collection keeps the earlier ones unchanged.
            DefaultStyle style = null;

            // Create style and defaults.
            style = new DefaultStyle(MEMBERRANGE_DEFAULT_STYLE);
            // Back and border colours are Transparent (alpha 0). Text is black 9-point Tahoma with
            // MiddleLeft alignment, meaning left-aligned and vertically centred.
            style.Behavior = Style.StyleBehavior.regular;
            style.BackColor = Color.Transparent;
            style.ForeColor = Color.Black;
            style.Border.Color = Color.Transparent;
            style.Border.Width = 1;
            // This Font constructor measures size in points, so 9 means 9 pt. Every entry creates
            // its own Font rather than sharing this one.
            Font font = new Font("Tahoma", 9, FontStyle.Regular);
            style.TextFont = font;
            style.TextAlignment = ContentAlignment.MiddleLeft;
            styles.Add(style);

            // Calculation rows differ from member rows only in a gray border and an italic font.
            style = new DefaultStyle(CALCULATIONRANGE_DEFAULT_STYLE);
            style.Behavior = Style.StyleBehavior.regular;
            style.BackColor = Color.Transparent;
            style.ForeColor = Color.Black;
            style.Border.Color = Color.Gray;
            style.Border.Width = 1;
            style.TextAlignment = ContentAlignment.MiddleLeft;
            font = new Font("Tahoma", 9, FontStyle.Italic);
            style.TextFont = font;
            styles.Add(style);

            // Field Header
            style = new DefaultStyle(FIELDRANGE_DEFAULT_STYLE);
            style.Behavior = Style.StyleBehavior.regular;
            style.BackColor = Color.Transparent;
            // White text on a Transparent back colour. The border colour comes from the
            // ThemedColors palette, as in the field-span default.
            style.ForeColor = Color.White;
            style.Border.Color = ThemedColors.PanelDarkColor;
            style.Border.Width = 1;
            style.TextAlignment = ContentAlignment.MiddleLeft;
            font = new Font("Tahoma", 9, FontStyle.Regular);
            style.TextFont = font;
            styles.Add(style);

            style = new DefaultStyle(FIELDRANGESPAN_DEFAULT_STYLE);
            style.Behavior = Style.StyleBehavior.regular;
            style.BackColor = Color.White;
            style.ForeColor = Color.Black;
            style.Border.Color = ThemedColors.PanelDarkColor;
            style.Border.Width = 1;
            // Field-span and value entries centre their text in both directions (MiddleCenter),
            // whereas member, calculation and field entries align left.
            style.TextAlignment = ContentAlignment.MiddleCenter;
            font = new Font("Tahoma", 9, FontStyle.Bold);
            style.TextFont = font;
            font = new Font("Tahoma", 9, FontStyle.Regular);
            style.TextFont = font;
            styles.Add(style);

            style = new DefaultStyle(VALUERANGE_DEFAULT_STYLE);
            style.Behavior = Style.StyleBehavior.regular;
            style.BackColor = Color.White;
            style.ForeColor = Color.Black;
            style.Border.Color = Color.Gray;
            style.Border.Width = 1;
            style.TextAlignment = ContentAlignment.MiddleCenter;
            font = new Font("Tahoma", 9, FontStyle.Regular);
            style.TextFont = font;
            styles.Add(style);

            // Slicer entries set no TextAlignment, so they keep whatever value DefaultStyle starts
            // with. The same holds for every panel and field-span highlight or select entry.
            style = new DefaultStyle(SLICERRANGE_DEFAULT_STYLE);
            style.Behavior = Style.StyleBehavior.regular;
            style.BackColor = Color.White;
            style.ForeColor = Color.Black;
            style.Border.Color = Color.Gray;
            style.Border.Width = 1;
            font = new Font("Tahoma", 9, FontStyle.Bold);
            style.TextFont = font;
            font = new Font("Tahoma", 9, FontStyle.Regular);
            style.TextFont = font;
            styles.Add(style);

            style = new DefaultStyle(PANELRANGE_DEFAULT_STYLE);
            style.Behavior = Style.StyleBehavior.regular;
            style.BackColor = Color.White;
            // The fore colour is opaque (170, 190, 232) and the border is (30, 30, 60). All three
            // panel variants repeat these two values and differ only in Behavior and back colour.
            style.ForeColor = Color.FromArgb(170, 190, 232);
            style.Border.Color = Color.FromArgb(30, 30, 60);
            style.Border.Width = 1;
            font = new Font("Tahoma", 9, FontStyle.Regular);
            style.TextFont = font;
            styles.Add(style);

            style = new DefaultStyle(MEMBERRANGE_HIGHLIGHT_STYLE);
            // Highlight entries switch Behavior to highlight. For member and calculation rows the
            // border matches the light (193, 209, 255) back colour, so no separate edge colour
            // shows. SystemColors.HighlightText follows the current Windows theme.
            style.Behavior = Style.StyleBehavior.highlight;
            style.BackColor = Color.FromArgb(193, 209, 255);
            style.ForeColor = SystemColors.HighlightText;
            style.Border.Color = Color.FromArgb(193, 209, 255);
            style.Border.Width = 1;
            style.TextAlignment = ContentAlignment.MiddleLeft;
            font = new Font("Tahoma", 9, FontStyle.Regular);
            style.TextFont = font;
            styles.Add(style);

            style = new DefaultStyle(CALCULATIONRANGE_HIGHLIGHT_STYLE);
            style.Behavior = Style.StyleBehavior.highlight;
            style.BackColor = Color.FromArgb(193, 209, 255);
            style.ForeColor = SystemColors.HighlightText;
            style.Border.Color = Color.FromArgb(193, 209, 255);
            style.Border.Width = 1;
            style.TextAlignment = ContentAlignment.MiddleLeft;
            font = new Font("Tahoma", 9, FontStyle.Regular);
            style.TextFont = font;
            styles.Add(style);

            // Field Header
            style = new DefaultStyle(FIELDRANGE_HIGHLIGHT_STYLE);
            style.Behavior = Style.StyleBehavior.highlight;
            style.BackColor = Color.FromArgb(170, 190, 232);
            style.ForeColor = Color.White;
            style.Border.Color = Color.White;
            style.Border.Width = 1;
            style.TextAlignment = ContentAlignment.MiddleLeft;
            font = new Font("Tahoma", 9, FontStyle.Regular);
            style.TextFont = font;
            styles.Add(style);

            style = new DefaultStyle(FIELDRANGESPAN_HIGHLIGHT_STYLE);
            style.Behavior = Style.StyleBehavior.highlight;
            // The field-span highlight and select entries use identical settings: a Red back
            // colour, black text and a SaddleBrown border.
            style.BackColor = Color.Red;
            style.ForeColor = Color.Black;
            style.Border.Color = Color.SaddleBrown;
            style.Border.Width = 1;
            font = new Font("Tahoma", 9, FontStyle.Regular);
            style.TextFont = font;
            styles.Add(style);

            style = new DefaultStyle(VALUERANGE_HIGHLIGHT_STYLE);
            // FromArgb(60, baseColor) keeps the system highlight RGB but sets alpha to 60 of 255,
            // about 24 % opacity, so a painted cell stays partly see-through. The slicer highlight
            // and select entries use the same back colour.
            style.BackColor = Color.FromArgb(60, Color.FromKnownColor(KnownColor.Highlight));
            style.ForeColor = Color.Black;
            style.Border.Color = Color.Black;
            style.Border.Width = 1;
            style.TextAlignment = ContentAlignment.MiddleCenter;
            font = new Font("Tahoma", 9, FontStyle.Regular);
            style.TextFont = font;
            styles.Add(style);

            style = new DefaultStyle(SLICERRANGE_HIGHLIGHT_STYLE);
            style.Behavior = Style.StyleBehavior.highlight;
            style.BackColor = Color.FromArgb(60, Color.FromKnownColor(KnownColor.Highlight));
            style.ForeColor = Color.Black;
            style.Border.Color = Color.Blue;
            style.Border.Width = 1;
            font = new Font("Tahoma", 9, FontStyle.Regular);
            style.TextFont = font;
            styles.Add(style);

            style = new DefaultStyle(PANELRANGE_HIGHLIGHT_STYLE);
            style.Behavior = Style.StyleBehavior.highlight;
            // Copies whatever back colour the member-range default holds at this point
            // (Transparent in this factory), so that entry must be added before this one. Color is
            // a struct, so changing the member default afterwards does not change this copy.
            style.BackColor = styles[MEMBERRANGE_DEFAULT_STYLE].BackColor;
            style.ForeColor = Color.FromArgb(170, 190, 232);
            style.Border.Color = Color.FromArgb(30, 30, 60);
            style.Border.Width = 1;
            font = new Font("Tahoma", 9, FontStyle.Regular);
            style.TextFont = font;
            styles.Add(style);

            // Select entries also use Behavior highlight; only their key and colours tell them
            // apart from the highlight entries. Member selection takes SystemColors.Highlight and
            // HighlightText, so a selected row follows the Windows selection colours.
            style = new DefaultStyle(MEMBERRANGE_SELECT_STYLE);
            style.Behavior = Style.StyleBehavior.highlight;
            style.BackColor = SystemColors.Highlight;
            style.ForeColor = SystemColors.HighlightText;
            style.Border.Color = Color.Gray;
            style.Border.Width = 1;
            style.TextAlignment = ContentAlignment.MiddleLeft;
            font = new Font("Tahoma", 9, FontStyle.Regular);
            style.TextFont = font;
            styles.Add(style);

            style = new DefaultStyle(CALCULATIONRANGE_SELECT_STYLE);
            style.Behavior = Style.StyleBehavior.highlight;
            // Calculation selection uses an opaque pale blue (202, 215, 240) with a black border
            // and black text, not the system colours.
            style.BackColor = Color.FromArgb(202, 215, 240);
            style.ForeColor = Color.Black;
            style.Border.Color = Color.Black;
            style.Border.Width = 1;
            style.TextAlignment = ContentAlignment.MiddleLeft;
            font = new Font("Tahoma", 9, FontStyle.Regular);
            style.TextFont = font;
            styles.Add(style);

            // Field Header
            style = new DefaultStyle(FIELDRANGE_SELECT_STYLE);
            style.Behavior = Style.StyleBehavior.highlight;
            // Field-header selection pairs the system highlight back colour with White text and a
            // White border.
            style.BackColor = SystemColors.Highlight;
            style.ForeColor = Color.White;
            style.Border.Color = Color.White;
            style.Border.Width = 1;
            style.TextAlignment = ContentAlignment.MiddleLeft;
            font = new Font("Tahoma", 9, FontStyle.Regular);
            style.TextFont = font;
            styles.Add(style);

            style = new DefaultStyle(FIELDRANGESPAN_SELECT_STYLE);
            style.Behavior = Style.StyleBehavior.highlight;
            style.BackColor = Color.Red;
            style.ForeColor = Color.Black;
            style.Border.Color = Color.SaddleBrown;
            style.Border.Width = 1;
            font = new Font("Tahoma", 9, FontStyle.Regular);
            style.TextFont = font;
            styles.Add(style);

            style = new DefaultStyle(VALUERANGE_SELECT_STYLE);
            // These settings are identical to the value-range highlight entry, including the
            // 60-alpha back colour.
            style.BackColor = Color.FromArgb(60, Color.FromKnownColor(KnownColor.Highlight));
            style.ForeColor = Color.Black;
            style.Border.Color = Color.Black;
            style.Border.Width = 1;
            style.TextAlignment = ContentAlignment.MiddleCenter;
            font = new Font("Tahoma", 9, FontStyle.Regular);
            style.TextFont = font;
            styles.Add(style);

            style = new DefaultStyle(SLICERRANGE_SELECT_STYLE);
            style.Behavior = Style.StyleBehavior.highlight;
            style.BackColor = Color.FromArgb(60, Color.FromKnownColor(KnownColor.Highlight));
            style.ForeColor = Color.Black;
            style.Border.Color = Color.Blue;
            style.Border.Width = 1;
            font = new Font("Tahoma", 9, FontStyle.Regular);
            style.TextFont = font;
            styles.Add(style);

            style = new DefaultStyle(PANELRANGE_SELECT_STYLE);
            style.Behavior = Style.StyleBehavior.highlight;
            // Same copy as the panel highlight entry: this is Transparent here, which depends on
            // the member-range default being added first.
            style.BackColor = styles[MEMBERRANGE_DEFAULT_STYLE].BackColor;
            style.ForeColor = Color.FromArgb(170, 190, 232);
            style.Border.Color = Color.FromArgb(30, 30, 60);
            style.Border.Width = 1;
            font = new Font("Tahoma", 9, FontStyle.Regular);
            style.TextFont = font;
            styles.Add(style);
        }

        #endregion Constructors
    }
}
