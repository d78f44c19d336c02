/*
 * Declares a grid theme as a set of named color, font and border definitions, and keeps a table of
 * theme elements that receive color updates. Both constructors pass the fixed "GridTheme" key to
 * the base definition and then call the virtual Initialize. Here Initialize only creates an empty
 * element table, and a subclass override fills it. UpdateDefinition forwards a color to each
 * element in that table.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using PrismDrawing = Prism.Runtime.Common.Drawing;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Common.Drawing.Theme;

namespace LanveRel.InformationSharing.CanvasViews
{
    /// <summary>
    /// Each declared name joins a section digit with a definition kind, such as "2" and "body" into
    /// "2body". Only digits 2 through 7 are declared, each with a body color, a font and a border,
    /// which makes 18 definitions in all.
    /// </summary>
    [DeclareDefinition(ThemeDefTypes.backgroundColor, "4body")]
    [DeclareDefinition(ThemeDefTypes.font, "6font")]
    [DeclareDefinition(ThemeDefTypes.border, "6border")]
    [DeclareDefinition(ThemeDefTypes.border, "3border")]
    [DeclareDefinition(ThemeDefTypes.font, "4font")]
    [DeclareDefinition(ThemeDefTypes.backgroundColor, "6body")]
    [DeclareDefinition(ThemeDefTypes.backgroundColor, "2body")]
    [DeclareDefinition(ThemeDefTypes.font, "2font")]
    [DeclareDefinition(ThemeDefTypes.border, "2border")]
    [DeclareDefinition(ThemeDefTypes.backgroundColor, "3body")]
    [DeclareDefinition(ThemeDefTypes.font, "3font")]
    [DeclareDefinition(ThemeDefTypes.border, "4border")]
    [DeclareDefinition(ThemeDefTypes.backgroundColor, "7body")]
    [DeclareDefinition(ThemeDefTypes.font, "7font")]
    [DeclareDefinition(ThemeDefTypes.border, "7border")]
    [DeclareDefinition(ThemeDefTypes.backgroundColor, "5body")]
    [DeclareDefinition(ThemeDefTypes.font, "5font")]
    [DeclareDefinition(ThemeDefTypes.border, "5border")]
    public class GridThemeDefinition : CustomThemeDefinition, IThemeTemplate
    {
        /// <summary>
        /// These constant values match their names: BorderDef holds "border" and FontDef
        /// holds "font".
        /// </summary>
        public const string BodyColorDef = "body";
        public const string BorderDef = "border";
        public const string FontDef = "font";
        /// <summary>
        /// class name
        /// </summary>
        public const string Key = "GridTheme";

        #region static-members
        /// <summary>
        /// These section digits are the prefixes of the definition names above; 1, 8 and 9 have no
        /// declared definitions on this class.
        /// </summary>
        public const string WholeReportKey = "1";
        public const string HeaderKey = "2";
        public const string BodyKey = "3";
        public const string ValuesKey = "4";
        public const string RowStripesKey = "5";
        public const string ColumnStripesKey = "6";
        public const string RowDimensionsKey = "7";
        public const string ColumnDimensionsKey = "8";
        public const string DataBarColorKey = "9";
        #endregion

        #region fields

        /// <summary>
        /// Initialize creates this table on both construction paths, and subclasses add entries in
        /// their override.
        /// </summary>
        protected Dictionary<int, IThemeElement> elements;
        protected GridThemeDefinition pivotDef;
        #endregion
        #region initialization
        /// <summary>
        /// Runs after the base constructor has returned, so an override can already read
        /// Definitions. An override must call this first, or the table stays null.
        /// </summary>
        protected virtual void Initialize(Theme theme)
        {
            elements = new Dictionary<int,IThemeElement>();
        }

        public GridThemeDefinition(Theme theme)
            :base(theme, Key)
        {
            Initialize(theme);
        }

        public GridThemeDefinition(Theme theme, XmlTextReader reader)
            :base(theme, Key, reader)
        {
            Initialize(theme);
        }

        #endregion
        /// <summary>
        /// Returns the "2body" definition, or null when that entry is not a ThemeColorDef.
        /// </summary>
        public ThemeColorDef TmpBody
        {
            get
            {
                return Definitions["2body"] as ThemeColorDef;
            }
        }

        #region IThemeTemplate Members

        /// <summary>
        /// Does nothing while the table is empty, as it is when only the base Initialize has run.
        /// </summary>
        public override void UpdateDefinition(Color origin)
        {
            foreach (KeyValuePair<int,IThemeElement> pair in this.elements)
            {
                pair.Value.UpdateDefinition(origin);
            }
        }

        #endregion

        #region IThemeTemplate Members


        public Dictionary<int, IThemeElement> Elements
        {
            get { return elements; }
        }

        #endregion
    }
}
