/*
 * Builds the month view's theme settings as named sub-definitions held in Definitions: a border, a
 * fill color, a week-day background color and fonts for dates, week days and header. The plain
 * constructor creates every entry with fixed defaults. The XML constructor lets the base class
 * read entries first, then adds defaults only for keys still missing. Border and Fill look entries
 * up by key, and UpdateDefinition recolors the stored entries in place from an origin color, so it
 * relies on those keys being present.
 */
using System;
using Prism.Runtime.AES.IntelliTheme;
using System.Drawing;
using Prism.Runtime.Common.Drawing;

namespace LanveRel.Visualization.DateTimeControls.MonthView
{
    public class MonthViewDefinition : CustomThemeDefinition
    {
        /// <summary>
        /// Key under which this definition is registered with the base class; the o-prefixed string
        /// constants below are the keys of its sub-definitions.
        /// </summary>
        public const string Key = "MonthViewDefinition";

        /// <summary>
        /// Border definition key
        /// </summary>
        public const string oBorder = "border";

        /// <summary>
        /// Font for dates
        /// </summary>
        public const string oDatesFont = "datesFont";

        /// <summary>
        /// Font for week days
        /// </summary>
        public const string oDaysFont = "daysFont";

        /// <summary>
        /// Font for header
        /// </summary>
        public const string oHeaderFont = "headerFont";

        /// <summary>
        /// Fill color
        /// </summary>
        public const string oFill = "fill";

        /// <summary>
        /// WeekDays
        /// </summary>
        public const string oWeekDaysBack = "WeekDaysBack";


        /// <summary>
        /// Minimum Luminance value for colours
        /// </summary>
        private const float oMinLevel = 0.83f;

        /// <summary>
        /// Max saturation level
        /// </summary>
        private const float oMaxSaturation = 0.37f;

        //------------------------------------------------------------------------------
		/// <summary> 
		/// Constructor for the definition
        /// </summary>
        /// <param name="theme">Theme reference</param>
        public MonthViewDefinition(Theme theme) : base(theme, Key)
        {
            // Gray border with zero width and a solid dash style; UpdateDefinition later replaces
            // only its color.
            ThemeBorderDef borderDef = new ThemeBorderDef(theme, oBorder);
            Definitions.Add(borderDef);
            borderDef.Color = Color.FromArgb(255, 169, 169, 169);
            borderDef.Width = 0.0f;
            borderDef.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;

            ThemeColorDef clrFillDef = new ThemeColorDef(theme, oFill);
            clrFillDef.MainColor = Color.White;
            Definitions.Add(clrFillDef);

            ThemeColorDef clrWeekDaysBack = new ThemeColorDef(theme, oWeekDaysBack); 
            Definitions.Add(clrWeekDaysBack);

            ThemeFontDef fontDatesDef = new ThemeFontDef(theme, oDatesFont);
            Definitions.Add(fontDatesDef);
            // One 12-point Verdana Font instance is assigned to the dates, days and header fonts
            // alike.
            Font font = new System.Drawing.Font("Verdana", 12);
            fontDatesDef.Font = font;
            fontDatesDef.Color = Color.Black;

            ThemeFontDef fontDaysDef = new ThemeFontDef(theme, oDaysFont);
            Definitions.Add(fontDaysDef);
            fontDaysDef.Font = font;
            fontDaysDef.Color = Color.Black;

            ThemeFontDef fontHeaderDef = new ThemeFontDef(theme, oHeaderFont);
            Definitions.Add(fontHeaderDef);
            fontHeaderDef.Font = font;
            fontHeaderDef.Color = Color.Black;
        }

        //------------------------------------------------------------------------------
		/// <summary> 
		/// Constructor from xml
        /// </summary>
        /// <param name="theme">Theme reference</param>
        /// <param name="reader">Xml reader</param>
        public MonthViewDefinition(Theme theme, System.Xml.XmlTextReader reader) : base(theme, Key, reader)
        {
            // Default font shared by the days and dates entries if they have to be created; the
            // header default uses its own 14-point font.
            Font df = new System.Drawing.Font("Verdana", 12);
            // The base constructor has already loaded whatever entries the XML supplied; each
            // block below adds a default only for a key that is still absent, so values read from
            // XML are kept.
            if (!Definitions.Contains(oBorder))
            {
                ThemeBorderDef borderDef = new ThemeBorderDef(theme, oBorder);
                Definitions.Add(borderDef);
                borderDef.Color = Color.FromArgb(255, 169, 169, 169);
                borderDef.Width = 0.0f;
                borderDef.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            }
            
            if (!Definitions.Contains(oFill))
            {
                ThemeColorDef clrFillDef = new ThemeColorDef(theme, oFill);
                clrFillDef.MainColor = Color.White;
                Definitions.Add(clrFillDef);
            }

            if (!Definitions.Contains(oDaysFont))
            {
                ThemeFontDef fontDef = new ThemeFontDef(theme, oDaysFont);
                Definitions.Add(fontDef);
                fontDef.Font = df;
                fontDef.Color = Color.Black;
            }

            if (!Definitions.Contains(oDatesFont))
            {
                ThemeFontDef fontDef = new ThemeFontDef(theme, oDatesFont);
                Definitions.Add(fontDef);
                fontDef.Font = df;
                fontDef.Color = Color.Black;
            }

            // In this constructor, a week-day background that has to be created is given white
            // explicitly.
            if (!Definitions.Contains(oWeekDaysBack))
            {
                ThemeColorDef clrWeekDaysBack = new ThemeColorDef(theme, oWeekDaysBack);
                clrWeekDaysBack.MainColor = Color.White;                    
                Definitions.Add(clrWeekDaysBack);
            }

            if (!Definitions.Contains(oHeaderFont))
            {
                ThemeFontDef fontDef = new ThemeFontDef(theme, oHeaderFont);
                Definitions.Add(fontDef);
                Font fh = new System.Drawing.Font("Calibr", 14);
                fontDef.Font = fh;
                fontDef.Color = Color.Black;
            }

        }
        //------------------------------------------------------------------------------
		/// <summary> 
		/// Border component as a property for direct access
        /// </summary>
        public ThemeBorderDef Border
        {
            get
            {
                // The as cast yields null if the entry under this key is not a ThemeBorderDef.
                return Definitions[oBorder] as ThemeBorderDef;
            }
        }

        //------------------------------------------------------------------------------
		/// <summary> 
		/// Fill color component as a property for direct access
        /// </summary>
        public ThemeColorDef Fill
        {
            get
            {
                // Same lookup as Border, yielding null when the stored entry is not a
                // ThemeColorDef.
                return Definitions[oFill] as ThemeColorDef;
            }
        }


        //------------------------------------------------------------------------------
		/// <summary> 
		/// Update definition according to original color
        /// </summary>
        /// <param name="origin">Original color</param>
        public override void UpdateDefinition(Color origin)
        {
            // When CColors.IsWhiteOrBlended returns true for the origin, the fixed white-theme
            // colors from Theme are used instead of derived shades.
            if (CColors.IsWhiteOrBlended(origin))
            {
                (Definitions[oWeekDaysBack] as ThemeColorDef).MainColor = Theme.WhiteTheme_PanelBackground;
                (Definitions[oHeaderFont] as ThemeFontDef).Color = Theme.WhiteTheme_DefaultForeground;
                (Definitions[oFill] as ThemeColorDef).MainColor = Color.White;
                (Definitions[oDaysFont] as ThemeFontDef).Color = Theme.WhiteTheme_DefaultForeground;
                (Definitions[oBorder] as ThemeBorderDef).Color = Theme.WhiteTheme_DefaultBorder;
            }
            else
            {
                // Otherwise every color is a shade of the origin's hue, derived by adjusting
                // saturation and lightness in HSL space.
                HSL hsl = HSL.RGB_to_HSL(origin);
                // Simplifies to S' = 0.07 + 0.37*S, squeezing any saturation into the range 0.07
                // to 0.44; for example, S = 0.5 gives 0.255.
                hsl.S = 1 - (0.63f + (1 - hsl.S) * 0.37f) + 0.07;
                // Simplifies to L' = 0.80 + 0.17*L, a pale range of 0.80 to 0.97; for example, L =
                // 0.5 gives 0.885 for the fill.
                hsl.L = 0.83f + hsl.L * (1 - 0.83f) - 0.03f;
                (Definitions[oFill] as ThemeColorDef).MainColor = HSL.HSL_to_RGB(hsl);
                // The week-day background and the header text share a shade 0.2 darker, so 0.885
                // becomes 0.685; the next line floors it at 0.
                hsl.L -= 0.2f;
                hsl.L = hsl.L > 0 ? hsl.L : 0; 
                (Definitions[oWeekDaysBack] as ThemeColorDef).MainColor = HSL.HSL_to_RGB(hsl);
                (Definitions[oHeaderFont] as ThemeFontDef).Color = HSL.HSL_to_RGB(hsl);
                // The days font color depends on the adjusted saturation: black below 0.48, the
                // 0.72 threshold checked otherwise, and between the two values it keeps its
                // current color.
                if (hsl.S < 0.48f)
                {
                    (Definitions[oDaysFont] as ThemeFontDef).Color = Color.Black;
                }
                else 
                    if (hsl.S > 0.72f)
                {
                    (Definitions[oDaysFont] as ThemeColorDef).MainColor = Color.White;
                }
                // The border is darker still by 0.17, so 0.685 becomes 0.515.
                hsl.L -= 0.17f;
                (Definitions[oBorder] as ThemeBorderDef).Color = HSL.HSL_to_RGB(hsl);
            }
        }

    }
}
