/*
 * Builds the style table for table drawing. It uses the same twenty-one keys, in the same order,
 * as the list-box factory, but each entry is a TableDefaultStyle. Member rows get a White back
 * colour and 8-point text. Calculation and field-header defaults get solid fills instead of
 * Transparent. The panel highlight and select entries copy the member default's back colour, which
 * is White here. So all three panel variants end up identical apart from Behavior.
 */
using System.Drawing;
using Prism.Runtime.Common.Drawing;

namespace LanveRel.GridServices
{
    public class TableStylesFactory : StylesFactory
    {
        #region Constructors

        /// <summary>
        /// A new collection replaces the inherited styles field on every construction, and every
        /// entry and Font below is newly allocated.
        /// </summary>
        public TableStylesFactory()
        {
            // Initialize.
            styles = new StyleCollection();
            // Typed as DefaultStyle but assigned TableDefaultStyle objects. The assignment
            // type-checks only because TableDefaultStyle derives from DefaultStyle, and all
            // settings below go through DefaultStyle members.
            DefaultStyle style = null;

            // Create style and defaults.
            style = new TableDefaultStyle(MEMBERRANGE_DEFAULT_STYLE);
            // The member default uses a White back colour, a themed border and 8-point Tahoma, one
            // point smaller than most entries. This White is the value the panel highlight and
            // select entries read later.
            style.Behavior = Style.StyleBehavior.regular;
            style.BackColor = Color.White;
            style.ForeColor = Color.Black;
            style.Border.Color = ThemedColors.PanelDarkColor;
            style.Border.Width = 1;
            Font font = new Font("Tahoma", 8, FontStyle.Regular);
            style.TextFont = font;
            style.TextAlignment = ContentAlignment.MiddleLeft;
            styles.Add(style);

            style = new TableDefaultStyle(CALCULATIONRANGE_DEFAULT_STYLE);
            style.Behavior = Style.StyleBehavior.regular;
            // An opaque blue-gray fill (177, 198, 228) with italic 9-point text sets calculation
            // rows apart from the White member rows.
            style.BackColor = Color.FromArgb(177, 198, 228);
            style.ForeColor = Color.Black;
            style.Border.Color = Color.Gray;
            style.Border.Width = 1;
            style.TextAlignment = ContentAlignment.MiddleLeft;
            font = new Font("Tahoma", 9, FontStyle.Italic);
            style.TextFont = font;
            styles.Add(style);

            // Field Header
            style = new TableDefaultStyle(FIELDRANGE_DEFAULT_STYLE);
            style.Behavior = Style.StyleBehavior.regular;
            // Field headers get a solid mid-gray (108, 108, 108) fill behind White text, instead
            // of the list-box factory's Transparent fill.
            style.BackColor = Color.FromArgb(108, 108, 108);
            style.ForeColor = Color.White;
            style.Border.Color = ThemedColors.PanelDarkColor;
            style.Border.Width = 1;
            style.TextAlignment = ContentAlignment.MiddleLeft;
            font = new Font("Tahoma", 9, FontStyle.Regular);
            style.TextFont = font;
            styles.Add(style);

            style = new TableDefaultStyle(FIELDRANGESPAN_DEFAULT_STYLE);
            style.Behavior = Style.StyleBehavior.regular;
            style.BackColor = Color.White;
            style.ForeColor = Color.Black;
            style.Border.Color = ThemedColors.PanelDarkColor;
            style.Border.Width = 1;
            // Field-span text is centred in both directions and ends with a regular 9-point font.
            style.TextAlignment = ContentAlignment.MiddleCenter;
            font = new Font("Tahoma", 9, FontStyle.Bold);
            style.TextFont = font;
            font = new Font("Tahoma", 9, FontStyle.Regular);
            style.TextFont = font;
            styles.Add(style);

            // Value cells: White back colour, black text, gray border, MiddleCenter alignment, 9
            // pt.
            style = new TableDefaultStyle(VALUERANGE_DEFAULT_STYLE);
            style.Behavior = Style.StyleBehavior.regular;
            style.BackColor = Color.White;
            style.ForeColor = Color.Black;
            style.Border.Color = Color.Gray;
            style.Border.Width = 1;
            style.TextAlignment = ContentAlignment.MiddleCenter;
            font = new Font("Tahoma", 9, FontStyle.Regular);
            style.TextFont = font;
            styles.Add(style);

            // No TextAlignment is set, so slicer entries keep DefaultStyle's starting alignment.
            style = new TableDefaultStyle(SLICERRANGE_DEFAULT_STYLE);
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

            style = new TableDefaultStyle(PANELRANGE_DEFAULT_STYLE);
            style.Behavior = Style.StyleBehavior.regular;
            // White here equals the copied member-default colour used by the panel highlight and
            // select entries. Together with the shared fore and border colours, this makes all
            // three panel variants match apart from Behavior.
            style.BackColor = Color.White;
            style.ForeColor = Color.FromArgb(170, 190, 232);
            style.Border.Color = Color.FromArgb(30, 30, 60);
            style.Border.Width = 1;
            font = new Font("Tahoma", 9, FontStyle.Regular);
            style.TextFont = font;
            styles.Add(style);

            style = new TableDefaultStyle(MEMBERRANGE_HIGHLIGHT_STYLE);
            style.Behavior = Style.StyleBehavior.highlight;
            // Member highlight keeps the member default's 8-point size, so row text does not
            // change size when highlighted.
            style.BackColor = Color.FromArgb(193, 209, 255);
            style.ForeColor = SystemColors.HighlightText;
            style.Border.Color = Color.FromArgb(193, 209, 255);
            style.Border.Width = 1;
            style.TextAlignment = ContentAlignment.MiddleLeft;
            font = new Font("Tahoma", 8, FontStyle.Regular);
            style.TextFont = font;
            styles.Add(style);

            style = new TableDefaultStyle(CALCULATIONRANGE_HIGHLIGHT_STYLE);
            style.Behavior = Style.StyleBehavior.highlight;
            // Calculation highlight uses regular 8-point text, while the calculation default uses
            // italic 9 pt. Highlighting such a row therefore changes both the size and the slant
            // of its font.
            style.BackColor = Color.FromArgb(193, 209, 255);
            style.ForeColor = SystemColors.HighlightText;
            style.Border.Color = Color.FromArgb(193, 209, 255);
            style.Border.Width = 1;
            style.TextAlignment = ContentAlignment.MiddleLeft;
            font = new Font("Tahoma", 8, FontStyle.Regular);
            style.TextFont = font;
            styles.Add(style);

            // Field Header
            style = new TableDefaultStyle(FIELDRANGE_HIGHLIGHT_STYLE);
            style.Behavior = Style.StyleBehavior.highlight;
            // Field-header highlight uses the (170, 190, 232) fill with White text and border; it
            // is left-aligned like the default.
            style.BackColor = Color.FromArgb(170, 190, 232);
            style.ForeColor = Color.White;
            style.Border.Color = Color.White;
            style.Border.Width = 1;
            style.TextAlignment = ContentAlignment.MiddleLeft;
            font = new Font("Tahoma", 9, FontStyle.Regular);
            style.TextFont = font;
            styles.Add(style);

            style = new TableDefaultStyle(FIELDRANGESPAN_HIGHLIGHT_STYLE);
            style.Behavior = Style.StyleBehavior.highlight;
            // Highlight and select share these field-span settings: Red fill, SaddleBrown border
            // and no alignment.
            style.BackColor = Color.Red;
            style.ForeColor = Color.Black;
            style.Border.Color = Color.SaddleBrown;
            style.Border.Width = 1;
            font = new Font("Tahoma", 9, FontStyle.Regular);
            style.TextFont = font;
            styles.Add(style);

            style = new TableDefaultStyle(VALUERANGE_HIGHLIGHT_STYLE);
            // Alpha 60 of 255 over the system highlight colour gives roughly 24 % opacity, so the
            // value cell stays partly see-through.
            style.BackColor = Color.FromArgb(60, Color.FromKnownColor(KnownColor.Highlight));
            style.ForeColor = Color.Black;
            style.Border.Color = Color.Black;
            style.Border.Width = 1;
            style.TextAlignment = ContentAlignment.MiddleCenter;
            font = new Font("Tahoma", 9, FontStyle.Regular);
            style.TextFont = font;
            styles.Add(style);

            style = new TableDefaultStyle(SLICERRANGE_HIGHLIGHT_STYLE);
            style.Behavior = Style.StyleBehavior.highlight;
            // Slicer highlight shares the translucent fill and adds a Blue border. The slicer
            // select entry repeats the same settings.
            style.BackColor = Color.FromArgb(60, Color.FromKnownColor(KnownColor.Highlight));
            style.ForeColor = Color.Black;
            style.Border.Color = Color.Blue;
            style.Border.Width = 1;
            font = new Font("Tahoma", 9, FontStyle.Regular);
            style.TextFont = font;
            styles.Add(style);

            style = new TableDefaultStyle(PANELRANGE_HIGHLIGHT_STYLE);
            style.Behavior = Style.StyleBehavior.highlight;
            // Reads the member-range default added at the top of the constructor, so this is
            // White. Color is a struct, so later edits to that entry are not reflected here.
            style.BackColor = styles[MEMBERRANGE_DEFAULT_STYLE].BackColor;
            style.ForeColor = Color.FromArgb(170, 190, 232);
            style.Border.Color = Color.FromArgb(30, 30, 60);
            style.Border.Width = 1;
            font = new Font("Tahoma", 9, FontStyle.Regular);
            style.TextFont = font;
            styles.Add(style);

            style = new TableDefaultStyle(MEMBERRANGE_SELECT_STYLE);
            style.Behavior = Style.StyleBehavior.highlight;
            // Member selection follows the Windows selection colours and stays at 8 pt to match
            // the other member variants.
            style.BackColor = SystemColors.Highlight;
            style.ForeColor = SystemColors.HighlightText;
            style.Border.Color = Color.Gray;
            style.Border.Width = 1;
            style.TextAlignment = ContentAlignment.MiddleLeft;
            font = new Font("Tahoma", 8, FontStyle.Regular);
            style.TextFont = font;
            styles.Add(style); 

            style = new TableDefaultStyle(CALCULATIONRANGE_SELECT_STYLE);
            style.Behavior = Style.StyleBehavior.highlight;
            // Calculation selection uses a pale (202, 215, 240) fill and a black border, but with
            // 9-point regular text, unlike the 8-point highlight variant.
            style.BackColor = Color.FromArgb(202, 215, 240);
            style.ForeColor = Color.Black;
            style.Border.Color = Color.Black;
            style.Border.Width = 1;
            style.TextAlignment = ContentAlignment.MiddleLeft;
            font = new Font("Tahoma", 9, FontStyle.Regular);
            style.TextFont = font;
            styles.Add(style);

            // Field Header
            style = new TableDefaultStyle(FIELDRANGE_SELECT_STYLE);
            style.Behavior = Style.StyleBehavior.highlight;
            // Field-header selection places White text and a White border on the system highlight
            // colour.
            style.BackColor = SystemColors.Highlight;
            style.ForeColor = Color.White;
            style.Border.Color = Color.White;
            style.Border.Width = 1;
            style.TextAlignment = ContentAlignment.MiddleLeft;
            font = new Font("Tahoma", 9, FontStyle.Regular);
            style.TextFont = font;
            styles.Add(style);

            style = new TableDefaultStyle(FIELDRANGESPAN_SELECT_STYLE);
            style.Behavior = Style.StyleBehavior.highlight;
            style.BackColor = Color.Red;
            style.ForeColor = Color.Black;
            style.Border.Color = Color.SaddleBrown;
            style.Border.Width = 1;
            font = new Font("Tahoma", 9, FontStyle.Regular);
            style.TextFont = font;
            styles.Add(style);

            style = new TableDefaultStyle(VALUERANGE_SELECT_STYLE);
            // These settings are identical to the value-range highlight entry.
            style.BackColor = Color.FromArgb(60, Color.FromKnownColor(KnownColor.Highlight));
            style.ForeColor = Color.Black;
            style.Border.Color = Color.Black;
            style.Border.Width = 1;
            style.TextAlignment = ContentAlignment.MiddleCenter;
            font = new Font("Tahoma", 9, FontStyle.Regular);
            style.TextFont = font;
            styles.Add(style);

            style = new TableDefaultStyle(SLICERRANGE_SELECT_STYLE);
            style.Behavior = Style.StyleBehavior.highlight;
            style.BackColor = Color.FromArgb(60, Color.FromKnownColor(KnownColor.Highlight));
            style.ForeColor = Color.Black;
            style.Border.Color = Color.Blue;
            style.Border.Width = 1;
            font = new Font("Tahoma", 9, FontStyle.Regular);
            style.TextFont = font;
            styles.Add(style);

            style = new TableDefaultStyle(PANELRANGE_SELECT_STYLE);
            style.Behavior = Style.StyleBehavior.highlight;
            // Same copy as the panel highlight entry; it yields White because the member default
            // was added first.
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
