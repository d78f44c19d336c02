/*
 * Defines the string keys for grid styles and gives out styles in two ways. Static Get…Style
 * helpers build a new DefaultStyle on every call, some by taking a base style and replacing its
 * font. The pivot, list box and table getters each create one subclass instance on first use and
 * keep it in a static field. Later calls return that instance's collection or one entry from it.
 * Subclass constructors fill the protected styles field; the Styles property only reads it.
 */
namespace LanveRel.GridServices
{
    using System.Drawing;
    using Prism.Runtime.Common.Drawing;
    using LanveRel.GridServices.Appearance;
    using Prism.Runtime.Base;

    /// <summary>
    /// Base for the per-grid factories. Its constructor is protected and empty, so instances exist
    /// only as subclasses, and each subclass must assign styles itself.
    /// </summary>
    public class StylesFactory
    {
        #region Constants

        // pivot
        public const string MEMBERRANGE_DEFAULT_STYLE = "MEMBERRANGE_DEFAULT_STYLE";
        public const string CALCULATIONRANGE_DEFAULT_STYLE = "CALCULATIONRANGE_DEFAULT_STYLE";
        public const string FIELDRANGE_DEFAULT_STYLE = "FIELDRANGE_DEFAULT_STYLE";
        public const string FIELDRANGESPAN_DEFAULT_STYLE = "FIELDRANGESPAN_DEFAULT_STYLE";
        public const string VALUERANGE_DEFAULT_STYLE = "VALUERANGE_DEFAULT_STYLE";
        public const string SLICERRANGE_DEFAULT_STYLE = "SLICERRANGE_DEFAULT_STYLE";
        public const string LEVELRANGE_DEFAULT_STYLE = "LEVELRANGE_DEFAULT_STYLE";
        public const string DIMENSIONRANGE_DEFAULT_STYLE = "DIMENSIONRANGE_DEFAULT_STYLE";
        public const string PANELRANGE_DEFAULT_STYLE = "PANELRANGE_DEFAULT_STYLE";

        public const string MEMBERRANGE_HORIZ_DEFAULT_STYLE = "MEMBERRANGE_HORIZ_DEFAULT_STYLE";
        public const string CALCULATIONRANGE_HORIZ_DEFAULT_STYLE = "CALCULATIONRANGE_HORIZ_DEFAULT_STYLE";
        public const string FIELDRANGE_HORIZ_DEFAULT_STYLE = "FIELDRANGE_HORIZ_DEFAULT_STYLE";
        public const string FIELDRANGESPAN_HORIZ_DEFAULT_STYLE = "FIELDRANGESPAN_HORIZ_DEFAULT_STYLE";
        public const string VALUERANGE_HORIZ_DEFAULT_STYLE = "VALUERANGE_DHORIZ_DEFAULT_STYLE";
        public const string SLICERRANGE_HORIZ_DEFAULT_STYLE = "SLICERRANGE_HORIZ_DEFAULT_STYLE";
        public const string LEVELRANGE_HORIZ_DEFAULT_STYLE = "LEVELRANGE_HORIZ_DEFAULT_STYLE";
        public const string DIMENSIONRANGE_HORIZ_DEFAULT_STYLE = "DIMENSIONRANGE_HORIZ_DEFAULT_STYLE";
        public const string PANELRANGE_HORIZ_DEFAULT_STYLE = "PANELRANGE_HORIZ_DEFAULT_STYLE";

        public const string MEMBERRANGE_HIGHLIGHT_STYLE = "MEMBERRANGE_HIGHLIGHT_STYLE";
        public const string CALCULATIONRANGE_HIGHLIGHT_STYLE = "CALCULATIONRANGE_HIGHLIGHT_STYLE";
        public const string FIELDRANGE_HIGHLIGHT_STYLE = "FIELDRANGE_HIGHLIGHT_STYLE";
        public const string FIELDRANGESPAN_HIGHLIGHT_STYLE = "FIELDRANGESPAN_HIGHLIGHT_STYLE";
        public const string VALUERANGE_HIGHLIGHT_STYLE = "VALUERANGE_HIGHLIGHT_STYLE";
        public const string SLICERRANGE_HIGHLIGHT_STYLE = "SLICERRANGE_HIGHLIGHT_STYLE";
        public const string LEVELRANGE_HIGHLIGHT_STYLE = "LEVELRANGE_HIGHLIGHT_STYLE";
        public const string DIMENSIONRANGE_HIGHLIGHT_STYLE = "DIMENSIONRANGE_HIGHLIGHT_STYLE";
        public const string PANELRANGE_HIGHLIGHT_STYLE = "PANELRANGE_HIGHLIGHT_STYLE";

        public const string MEMBERRANGE_HORIZ_HIGHLIGHT_STYLE = "MEMBERRANGE_HORIZ_HIGHLIGHT_STYLE";
        public const string CALCULATIONRANGE_HORIZ_HIGHLIGHT_STYLE = "CALCULATIONRANGE_HORIZ_HIGHLIGHT_STYLE";
        public const string FIELDRANGE_HORIZ_HIGHLIGHT_STYLE = "FIELDRANGE_HORIZ_HIGHLIGHT_STYLE";
        public const string FIELDRANGESPAN_HORIZ_HIGHLIGHT_STYLE = "FIELDRANGESPAN_HORIZ_HIGHLIGHT_STYLE";
        public const string VALUERANGE_HORIZ_HIGHLIGHT_STYLE = "VALUERANGE_HORIZ_HIGHLIGHT_STYLE";
        public const string SLICERRANGE_HORIZ_HIGHLIGHT_STYLE = "SLICERRANGE_HORIZ_HIGHLIGHT_STYLE";
        public const string LEVELRANGE_HORIZ_HIGHLIGHT_STYLE = "LEVELRANGE_HORIZ_HIGHLIGHT_STYLE";
        public const string DIMENSIONRANGE_HORIZ_HIGHLIGHT_STYLE = "DIMENSIONRANGE_HORIZ_HIGHLIGHT_STYLE";
        public const string PANELRANGE_HORIZ_HIGHLIGHT_STYLE = "PANELRANGE_HORIZ_HIGHLIGHT_STYLE";

        public const string MEMBERRANGE_SELECT_STYLE = "MEMBERRANGE_SELECT_STYLE";
        public const string CALCULATIONRANGE_SELECT_STYLE = "CALCULATIONRANGE_SELECT_STYLE";
        public const string FIELDRANGE_SELECT_STYLE = "FIELDRANGE_SELECT_STYLE";
        public const string FIELDRANGESPAN_SELECT_STYLE = "FIELDRANGESPAN_SELECT_STYLE";
        public const string VALUERANGE_SELECT_STYLE = "VALUERANGE_SELECT_STYLE";
        public const string SLICERRANGE_SELECT_STYLE = "SLICERRANGE_SELECT_STYLE";
        public const string LEVELRANGE_SELECT_STYLE = "LEVELRANGE_SELECT_STYLE";
        public const string DIMENSIONRANGE_SELECT_STYLE = "DIMENSIONRANGE_SELECT_STYLE";
        public const string PANELRANGE_SELECT_STYLE = "PANELRANGE_SELECT_STYLE";

        public const string MEMBERRANGE_HORIZ_SELECT_STYLE = "MEMBERRANGE_HORIZ_SELECT_STYLE";
        public const string CALCULATIONRANGE_HORIZ_SELECT_STYLE = "CALCULATIONRANGE_HORIZ_SELECT_STYLE";
        public const string FIELDRANGE_HORIZ_SELECT_STYLE = "FIELDRANGE_HORIZ_SELECT_STYLE";
        public const string FIELDRANGESPAN_HORIZ_SELECT_STYLE = "FIELDRANGESPAN_HORIZ_SELECT_STYLE";
        public const string VALUERANGE_HORIZ_SELECT_STYLE = "VALUERANGE_HORIZ_SELECT_STYLE";
        public const string SLICERRANGE_HORIZ_SELECT_STYLE = "SLICERRANGE_HORIZ_SELECT_STYLE";
        public const string LEVELRANGE_HORIZ_SELECT_STYLE = "LEVELRANGE_HORIZ_SELECT_STYLE";
        public const string DIMENSIONRANGE_HORIZ_SELECT_STYLE = "DIMENSIONRANGE_HORIZ_SELECT_STYLE";
        public const string PANELRANGE_HORIZ_SELECT_STYLE = "PANELRANGE_HORIZ_SELECT_STYLE";
        #endregion


        #region Variables

        // ListBox
        static ListBoxStylesFactory listBoxStylesFactory = null;

        // Pivot
        static PivotStylesFactory pivotStylesFactory = null;

        // Table
        static TableStylesFactory tableStylesFactory = null;

        /// <summary>
        /// The base constructor leaves this unassigned, so a subclass that does not set it makes
        /// Styles return null.
        /// </summary>
        protected StyleCollection styles;

        #endregion

        #region Constructor

        protected StylesFactory()
        {
            
        }
        #endregion


        #region Public Method


        /// <summary>
        /// Read access to the collection built by the subclass constructor; the static collection
        /// getters return this property for their cached instance.
        /// </summary>
        public StyleCollection Styles
        {
            get { return styles; }
        }

        /// <summary>
        /// Return the Style defined for DataBars
        /// </summary>
        /// <returns>Style</returns>
        public static Style GetDefaultDataBarStyle()
        {

            // Uses DefaultStyle's parameterless constructor and sets nothing further, so the data
            // bar look is whatever that constructor gives.
            return new DefaultStyle();
        }

        /// <summary>
        /// Return the Style defined for Calculated Member
        /// </summary>
        /// <returns>Style</returns>
        public static Style GetCalculatedMemberRangeStyle()
        {

            // Starts from a freshly built vertical member style (8-point Tahoma) and replaces its
            // font with 9-point regular, so the font size is the only difference from that style.
            Style MR_style = GetDefaultVerticalMemberRangeStyle();

            MR_style.TextFont = new Font("Tahoma", 9, FontStyle.Regular);
            return MR_style;
        }



        /// <summary>
        /// Return the default Style defined for Members
        /// </summary>
        /// <returns>Style</returns>
        public static Style GetDefaultMemberRangeStyle()
        {
            // Delegates to the vertical builder, so the default member style carries the
            // MEMBERRANGE_DEFAULT_STYLE key and vertical settings.
            return GetDefaultVerticalMemberRangeStyle();
        }

       

        /// <summary>
        /// Return the default Style defined for Vertical Members
        /// </summary>
        /// <returns>Style</returns>
        public static Style GetDefaultVerticalMemberRangeStyle()
        {

            // Builds a new object on each call, so a caller can change the result without touching
            // other callers or the cached pivot collection. Its colours, 8-point font and TopLeft
            // alignment match the pivot factory's MEMBERRANGE_DEFAULT_STYLE entry.
            DefaultStyle MR_style = new DefaultStyle(MEMBERRANGE_DEFAULT_STYLE);
            MR_style.Behavior = Style.StyleBehavior.regular;

            MR_style.BackColor = Color.FromArgb(245, 247, 250);
            MR_style.ForeColor = Color.Black;
            MR_style.Border.Color = ThemedColors.PanelDarkColor;
            MR_style.Border.Width = 1;
            MR_style.Border = new AdvancedBorder(BorderEdgeType.Left);

            Font font = new Font("Tahoma", 8, FontStyle.Regular);
            MR_style.TextFont = font;
            MR_style.TextAlignment = ContentAlignment.TopLeft;
            return MR_style;
        }

        /// <summary>
        /// Return the default Style defined for Totals
        /// </summary>
        /// <returns>Style</returns>
        public static Style GetDefaultTotalStyle()
        {

            // Same base as the calculated member style, but keeps the 8-point size and makes the
            // text bold.
            Style MR_style = GetDefaultVerticalMemberRangeStyle();
            MR_style.TextFont = new Font("Tahoma", 8, FontStyle.Bold);
            return MR_style;
        }

        /// <summary>
        /// Return the default Style defined for Horizontal Members
        /// </summary>
        /// <returns>Style</returns>
        public static Style GetDefaultHorizontalMemberRangeStyle()
        {

            // Same colours as the vertical member style, with a 9-point font and BottomLeft
            // alignment; the pivot factory's horizontal member entry uses MiddleLeft instead.
            DefaultStyle MR_style = new DefaultStyle(MEMBERRANGE_HORIZ_DEFAULT_STYLE);
            MR_style.Behavior = Style.StyleBehavior.regular;

            MR_style.BackColor = Color.FromArgb(245, 247, 250);
            MR_style.ForeColor = Color.Black;
            MR_style.Border.Color = ThemedColors.PanelDarkColor;
            MR_style.Border.Width = 1;
            MR_style.Border = new AdvancedBorder(BorderEdgeType.Left);

            MR_style.TextAlignment = ContentAlignment.BottomLeft;
            Font font = new Font("Tahoma", 9, FontStyle.Regular);
            MR_style.TextFont = font;
            

            return MR_style;
        }

        /// <summary>
        /// Return the default Style for the value range of a calculated member
        /// </summary>
        /// <returns>Style</returns>
        public static Style GetDefaultValueRangeForCalcMemberStyle()
        {

            // Takes a fresh value style from GetDefaultValueRangeStyle and swaps its 9-point
            // regular font for 9-point bold. The colours and MiddleRight alignment stay as built
            // there.
            Style V_style = GetDefaultValueRangeStyle();            
            V_style.TextFont = new Font("Tahoma", 9, FontStyle.Bold);
            return V_style;
        }


        /// <summary>
        /// Return the default Style defined for ValueRanges
        /// </summary>
        /// <returns>Style</returns>
        public static Style GetDefaultValueRangeStyle()
        {

            // Matches the pivot factory's VALUERANGE_DEFAULT_STYLE entry in colours, border,
            // alignment and font, but is a separate object on each call.
            DefaultStyle V_style = new DefaultStyle(VALUERANGE_DEFAULT_STYLE);
            V_style.Behavior = Style.StyleBehavior.regular;

            V_style.BackColor = Color.White;
            V_style.ForeColor = Color.Black;
            V_style.Border.Color = Color.Gray;
            V_style.Border.Width = 1;
            V_style.TextAlignment = ContentAlignment.MiddleRight;

            Font font = new Font("Tahoma", 9, FontStyle.Regular);
            V_style.TextFont = font;

            return V_style;
        }

        /// <summary>
        /// Return the default Style defined for FieldRanges
        /// </summary>
        /// <returns>Style</returns>
        public static Style GetDefaultFieldRangeStyle()
        {

            // Although it uses the FIELDRANGE_DEFAULT_STYLE key, this differs from the pivot
            // factory's entry. Here the background is light (215,219,228) with black text and
            // BottomLeft alignment; there it is (108,108,108) with white text and TopLeft.
            DefaultStyle FR_style = new DefaultStyle(FIELDRANGE_DEFAULT_STYLE);
            FR_style.Behavior = Style.StyleBehavior.regular;

            FR_style.BackColor = Color.FromArgb(215, 219, 228);
            FR_style.ForeColor = Color.Black;
            FR_style.Border.Color = ThemedColors.PanelDarkColor;
            FR_style.Border.Width = 1;
            FR_style.TextAlignment = ContentAlignment.BottomLeft;
            Font font = new Font("Tahoma", 9, FontStyle.Regular);
            FR_style.TextFont = font;

            return FR_style;
        }



         /// <summary>
         /// Builds the pivot factory on first use, then returns the entry stored under styleKey, or
         /// null if there is none. For example, LEVELRANGE_DEFAULT_STYLE or any horizontal panel
         /// key gives null. No style is built here: what comes back is whatever the cached
         /// collection's indexer yields.
         /// </summary>
         public static Style GetNewPivotStyle(string styleKey)
        {
            if (pivotStylesFactory == null)
                pivotStylesFactory = new PivotStylesFactory();            

            // ContainsKey is checked first, so a key with no entry produces null without reaching
            // the indexer.
            if(pivotStylesFactory.Styles.ContainsKey(styleKey))
                return pivotStylesFactory.Styles[styleKey];
            
            return null;
        }

         /// <summary>
         /// Same pattern as GetNewPivotStyle against the cached list box factory: it returns null
         /// for any key that factory did not add.
         /// </summary>
         public static Style GetNewListBoxStyle(string styleKey)
         {
             if (listBoxStylesFactory == null)
                 listBoxStylesFactory = new ListBoxStylesFactory();

             if (listBoxStylesFactory.Styles.ContainsKey(styleKey))
                 return listBoxStylesFactory.Styles[styleKey];

             return null;
         }
        
        
        /// <summary>
        /// Return the StyleCollection defined for ListBox
        /// </summary>
        /// <returns>StyleCollection</returns>
        public static StyleCollection GetListBoxStyles()
        {
            // Lazily creates the list box factory shared with GetNewListBoxStyle, so both see the
            // same collection.
            if (listBoxStylesFactory == null)
                listBoxStylesFactory = new ListBoxStylesFactory();
          

            return listBoxStylesFactory.Styles;
        }

        /// <summary>
        /// Return the StyleCollection defined for Table
        /// </summary>
        /// <returns>StyleCollection</returns>
        public static StyleCollection GetTableStyles()
        {
            // Built only on the first call; every later call returns the same factory's
            // collection.
            if (tableStylesFactory == null)
                tableStylesFactory = new TableStylesFactory();


            return tableStylesFactory.Styles;
        }

        /// <summary>
        /// Return the StyleCollection defined for Pivot
        /// </summary>
        /// <returns>StyleCollection</returns>
        public static StyleCollection GetPivotStyles()
        {
            // Uses the same cached instance as GetNewPivotStyle, so the collection returned here
            // holds exactly the entries that method looks up.
            if (pivotStylesFactory == null)
                pivotStylesFactory = new PivotStylesFactory();


            return pivotStylesFactory.Styles;
        }
  
        #endregion
    }
}
