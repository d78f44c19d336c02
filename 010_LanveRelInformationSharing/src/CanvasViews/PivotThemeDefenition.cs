/*
 * Fills the inherited grid element table for a pivot grid with five elements: header, body,
 * values, row stripes and column stripes. Each element is built from the color, font and border
 * definitions of one section digit, looked up by name in Definitions. The base constructor calls
 * Initialize, so the elements exist as soon as either constructor returns, and the constructors
 * themselves add nothing.
 */
using System.Xml;
using PrismDrawing = Prism.Runtime.Common.Drawing;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Common.Drawing.Theme;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    public class PivotThemeDefenition : GridThemeDefinition
    {
        protected override void Initialize(Theme theme)
        {
            // Creates the empty table first; an Add before this would run against a null
            // dictionary.
            base.Initialize(theme);
            IThemeElement element = null;

    
            // Element keys run one below the section digit: key 1 takes "2body", "2font" and
            // "2border", and key 5 takes the "6" definitions. The "as" casts give null for any
            // entry of another type, and the "7" definitions are not used here.
            element = new GridThemeElement(GridThemeElementNames.Header,
                                                Definitions["2body"] as ThemeColorDef,
                                                Definitions["2font"] as ThemeFontDef,
                                                Definitions["2border"] as ThemeBorderDef
                                                );
            elements.Add(1, element);

            element = new GridThemeElement(GridThemeElementNames.Body,
                                         Definitions["3body"] as ThemeColorDef,
                                         Definitions["3font"] as ThemeFontDef,
                                         Definitions["3border"] as ThemeBorderDef
                                         );
            elements.Add(2, element);

            element = new GridThemeElement(GridThemeElementNames.Values,
                                         Definitions["4body"] as ThemeColorDef,
                                         Definitions["4font"] as ThemeFontDef,
                                         Definitions["4border"] as ThemeBorderDef
                                         );
            elements.Add(3, element);

            element = new GridThemeElement(GridThemeElementNames.RowStripes,
                                         Definitions["5body"] as ThemeColorDef,
                                         Definitions["5font"] as ThemeFontDef,
                                         Definitions["5border"] as ThemeBorderDef
                                         );
            elements.Add(4, element);

            element = new GridThemeElement(GridThemeElementNames.ColumnStripes,
                                        Definitions["6body"] as ThemeColorDef,
                                                Definitions["6font"] as ThemeFontDef,
                                                Definitions["6border"] as ThemeBorderDef
                                                );
            elements.Add(5, element);
        }

        public PivotThemeDefenition(Theme theme)
            : base(theme)
        {
        }

        public PivotThemeDefenition(Theme theme, XmlTextReader reader)
            : base(theme, reader)
        {
        }
    }
}
