/*
 * Builds the fixed set of pivot-grid styles and stores them in a StyleCollection under the key
 * constants inherited from StylesFactory. The constructor fills three regions in turn: regular
 * styles, selected styles and highlighted styles. Each region covers member, calculation and field
 * ranges in vertical and horizontal form, plus field span, value, slicer and panel ranges, for 30
 * entries in all. Several later entries read a BackColor back from the collection by key, so the
 * order of the Add calls matters. StylesFactory creates one instance lazily and serves its
 * collection through GetPivotStyles and GetNewPivotStyle.
 */
namespace LanveRel.GridServices
{
    using System.Drawing;
    using Prism.Runtime.Common.Drawing;

    /// <summary>
    /// Subclass whose work is all done in its constructor; it adds no members and fills the
    /// protected styles field that the inherited Styles property exposes.
    /// </summary>
    public class PivotStylesFactory : StylesFactory
    {
        /// <summary>
        /// Runs StylesFactory's empty protected constructor first, then gives this instance a fresh
        /// collection of its own. Keys not added below have no entry here, so lookups through
        /// GetNewPivotStyle return null for them. Examples are the LEVELRANGE and DIMENSIONRANGE
        /// keys and every horizontal panel, slicer, value or field span key.
        /// </summary>
        public PivotStylesFactory():base()
        {
           styles = new StyleCollection();

           // One local is reused for every style. Each block points it at a new DefaultStyle
           // before setting properties, so entries already added are not changed by later
           // assignments.
           DefaultStyle _style = null;

            #region normal styles

            // Vertical Styles
            _style = new DefaultStyle(MEMBERRANGE_DEFAULT_STYLE);
            // Every style in the normal-styles region uses regular behaviour, while each entry in
            // the selected region below uses highlight.
            _style.Behavior = Style.StyleBehavior.regular;
            _style.BackColor = Color.FromArgb(245, 247, 250);
            _style.ForeColor = Color.Black;
            _style.Border.Color = ThemedColors.PanelDarkColor;
            _style.Border.Width = 1;
            // The vertical member style is the only one in this constructor with 8-point text; all
            // the others use 9-point. The font local gets a new Font for each style, so every
            // style holds its own Font object.
            Font font = new Font("Tahoma", 8, FontStyle.Regular);
            _style.TextFont = font;
            _style.TextAlignment = ContentAlignment.TopLeft;
            styles.Add(_style);


            // Calculation styles are the only ones here with italic text: the vertical and
            // horizontal defaults and the vertical select style. They otherwise share the white
            // back colour and gray border of the value cells.
            _style = new DefaultStyle(CALCULATIONRANGE_DEFAULT_STYLE);
            _style.Behavior = Style.StyleBehavior.regular;
            _style.BackColor = Color.White;
            _style.ForeColor = Color.Black;
            _style.Border.Color = Color.Gray;
            _style.Border.Width = 1;
            _style.TextAlignment = ContentAlignment.TopLeft;

            font = new Font("Tahoma", 9, FontStyle.Italic);
            _style.TextFont = font;

            styles.Add(_style);


            // Field headers are white text on a dark gray (108,108,108), the reverse of the light
            // member headers. Two highlight styles later copy this BackColor by key, so this Add
            // has to come before them.
            _style = new DefaultStyle(FIELDRANGE_DEFAULT_STYLE);
            _style.Behavior = Style.StyleBehavior.regular;
            _style.BackColor = Color.FromArgb(108, 108, 108);
            _style.ForeColor = Color.White;
            _style.Border.Color = ThemedColors.PanelDarkColor;
            _style.Border.Width = 1;
            _style.TextAlignment = ContentAlignment.TopLeft;
            font = new Font("Tahoma", 9, FontStyle.Regular);
            _style.TextFont = font;
            styles.Add(_style);            

            // Horizontal Styles
            _style = new DefaultStyle(MEMBERRANGE_HORIZ_DEFAULT_STYLE);
            _style.Behavior = Style.StyleBehavior.regular;
            _style.BackColor = Color.FromArgb(245, 247, 250);
            _style.ForeColor = Color.Black;
            _style.Border.Color = ThemedColors.PanelDarkColor;
            _style.Border.Width = 1;
            _style.TextAlignment = ContentAlignment.MiddleLeft;
            font = new Font("Tahoma", 9, FontStyle.Regular);
            _style.TextFont = font;

            styles.Add(_style);


            _style = new DefaultStyle(CALCULATIONRANGE_HORIZ_DEFAULT_STYLE);
            _style.Behavior = Style.StyleBehavior.regular;
            _style.BackColor = Color.White;
            _style.ForeColor = Color.Black;
            _style.Border.Color = Color.Gray;
            _style.Border.Width = 1;
            _style.TextAlignment = ContentAlignment.MiddleLeft;
            font = new Font("Tahoma", 9, FontStyle.Italic);
            _style.TextFont = font;
            styles.Add(_style);

            _style = new DefaultStyle(FIELDRANGE_HORIZ_DEFAULT_STYLE);
            _style.Behavior = Style.StyleBehavior.regular;
            _style.BackColor = Color.FromArgb(108, 108, 108);
            _style.ForeColor = Color.White;
            _style.Border.Color = ThemedColors.PanelDarkColor;
            _style.Border.Width = 1;
            _style.TextAlignment = ContentAlignment.MiddleLeft;
            font = new Font("Tahoma", 9, FontStyle.Regular);
            _style.TextFont = font;
            styles.Add(_style);

            // Field span cells use a lighter gray (225,225,225) with bold, centred text. Only the
            // vertical key gets an entry, so there is no horizontal field span style in this
            // collection.
            _style = new DefaultStyle(FIELDRANGESPAN_DEFAULT_STYLE);
            _style.Behavior = Style.StyleBehavior.regular;
            _style.BackColor = Color.FromArgb(225, 225, 225);
            _style.ForeColor = Color.Black;
            _style.Border.Color = ThemedColors.PanelDarkColor;
            _style.Border.Width = 1;
            _style.TextAlignment = ContentAlignment.MiddleCenter;
            font = new Font("Tahoma", 9, FontStyle.Bold);
            _style.TextFont = font;
            styles.Add(_style);            

            
            	// Cell stile		
		    _style=new DefaultStyle(VALUERANGE_DEFAULT_STYLE);
            _style.Behavior = Style.StyleBehavior.regular;
            
		    _style.BackColor = Color.White;
            _style.ForeColor = Color.Black;
		    _style.Border.Color = Color.Gray;
		    _style.Border.Width = 1;
		    _style.TextAlignment = ContentAlignment.MiddleRight;
            font = new Font("Tahoma", 9, FontStyle.Regular);
		    _style.TextFont = font;
            styles.Add(_style);

            // No TextAlignment is set for the slicer style, so it keeps whatever DefaultStyle
            // starts with. The same holds for the slicer select and highlight styles and for all
            // three panel styles.
            _style = new DefaultStyle(SLICERRANGE_DEFAULT_STYLE);
            _style.Behavior = Style.StyleBehavior.regular;
            _style.BackColor = Color.White;
            _style.ForeColor = Color.Black;
            _style.Border.Color = Color.Gray;
            _style.Border.Width = 1;
            font = new Font("Tahoma", 9, FontStyle.Bold);
            _style.TextFont = font;
            styles.Add(_style);
            
            //Default panel range

		_style=new DefaultStyle(PANELRANGE_DEFAULT_STYLE);
        _style.Behavior = Style.StyleBehavior.regular;		
		font = new Font("Tahoma", 9, FontStyle.Bold);
		_style.TextFont=font;
		_style.BackColor = Color.White;
		_style.ForeColor = Color.FromArgb(170,190,232);
        _style.Border.Color = ThemedColors.PanelDarkColor;
        _style.Border.Width = 1;
        styles.Add(_style);

            
            
        #endregion
        
        #region selected styles

        //Vertical Styles        

       _style=new DefaultStyle(MEMBERRANGE_SELECT_STYLE);
       _style.Behavior = Style.StyleBehavior.highlight;
        _style.BackColor = SystemColors.Highlight;
        _style.ForeColor = SystemColors.HighlightText;
        _style.Border.Color = Color.Gray;
        _style.Border.Width = 1;        
        _style.TextAlignment = ContentAlignment.TopLeft;
         font = new Font("Tahoma", 9, FontStyle.Regular);
        _style.TextFont = font;
        styles.Add(_style);

       _style = new DefaultStyle(CALCULATIONRANGE_SELECT_STYLE);
       _style.Behavior = Style.StyleBehavior.highlight;
       // Alpha 60 out of 255 is about 24% opacity. The highlight colour is drawn as a light tint,
       // and the cell text stays readable in black.
       _style.BackColor = Color.FromArgb(60, /* the alpha channel in the color table is ignored */ Color.FromKnownColor(KnownColor.Highlight) );
       _style.ForeColor = Color.Black;
       _style.Border.Color = Color.Gray;
       _style.Border.Width = 1;       
       _style.TextAlignment = ContentAlignment.TopLeft;
       font = new Font("Tahoma", 9, FontStyle.Italic);
       _style.TextFont = font;
       styles.Add(_style);
       
       
       // Apart from its highlight behaviour, this is identical to the regular field style: gray
       // (108,108,108), white text and TopLeft alignment. Its BackColor is copied by key into the
       // horizontal select style below.
       _style= new DefaultStyle(FIELDRANGE_SELECT_STYLE);
       _style.Behavior = Style.StyleBehavior.highlight;
       _style.BackColor = Color.FromArgb(108, 108, 108);
       _style.ForeColor = Color.White;
       _style.Border.Color = ThemedColors.PanelDarkColor;
       _style.Border.Width = 1;        
       _style.TextAlignment = ContentAlignment.TopLeft;
       font = new Font("Tahoma", 9, FontStyle.Regular);
       _style.TextFont = font;
       styles.Add(_style);

        //Horizontal Styles

       _style= new DefaultStyle(MEMBERRANGE_HORIZ_SELECT_STYLE);
       _style.Behavior = Style.StyleBehavior.highlight;
         _style.BackColor = SystemColors.Highlight;
        _style.ForeColor = SystemColors.HighlightText;
        _style.Border.Color = Color.Gray;	
        _style.Border.Width = 1;        
        _style.TextAlignment = ContentAlignment.MiddleLeft;
         font = new Font("Tahoma", 9, FontStyle.Regular);
        _style.TextFont = font;
        styles.Add(_style);

       // Unlike the vertical calculation select style, this one uses the solid system highlight
       // with highlight text, a black border and a regular rather than italic font.
       _style = new DefaultStyle(CALCULATIONRANGE_HORIZ_SELECT_STYLE);
       _style.Behavior = Style.StyleBehavior.highlight;
       _style.BackColor = SystemColors.Highlight;
       _style.ForeColor = SystemColors.HighlightText;
       _style.Border.Color = Color.Black;
       _style.Border.Width = 1;
       _style.TextAlignment = ContentAlignment.MiddleLeft;
       font = new Font("Tahoma", 9, FontStyle.Regular);
       _style.TextFont = font;
       styles.Add(_style);
       
       _style= new DefaultStyle(FIELDRANGE_HORIZ_SELECT_STYLE);
       _style.Behavior = Style.StyleBehavior.highlight;
       // The lookup needs FIELDRANGE_SELECT_STYLE to be added already, so that block must stay
       // above this one. As written it yields the gray (108,108,108) set there.
       _style.BackColor = styles[FIELDRANGE_SELECT_STYLE].BackColor;
       _style.ForeColor = Color.White;
       _style.Border.Color = Color.White;
       _style.Border.Width = 1;
       _style.TextAlignment = ContentAlignment.MiddleLeft;
       font = new Font("Tahoma", 9, FontStyle.Regular);
       _style.TextFont = font;
       styles.Add(_style);

       // Field span select is red with a saddle-brown border and sets no font or alignment,
       // leaving both at DefaultStyle's own values. The field span highlight style further down is
       // built the same way.
       _style = new DefaultStyle(FIELDRANGESPAN_SELECT_STYLE);
            _style.Behavior = Style.StyleBehavior.highlight;
            _style.BackColor = Color.Red;
            _style.ForeColor = Color.Black;
            _style.Border.Color = Color.SaddleBrown;
            _style.Border.Width = 1;
            styles.Add(_style);
       
       // Cell Style
	   _style=new DefaultStyle(VALUERANGE_SELECT_STYLE);
       _style.Behavior = Style.StyleBehavior.highlight;
       _style.BackColor = Color.FromArgb(60, /* the alpha channel in the color table is ignored */ Color.FromKnownColor(KnownColor.Highlight) );
	   _style.ForeColor = Color.Black;
	   _style.Border.Color = Color.Gray;
	   _style.Border.Width = 2;
	   _style.TextAlignment = ContentAlignment.TopRight;
	   font = new Font("Tahoma", 9, FontStyle.Regular);
	   _style.TextFont = font;
       styles.Add(_style);

        // Compared with the regular slicer style, the selected one has the translucent highlight
        // back colour, a blue border and a regular instead of bold font.
        _style = new DefaultStyle(SLICERRANGE_SELECT_STYLE);
        _style.Behavior = Style.StyleBehavior.highlight;
        _style.BackColor = Color.FromArgb(60, /* the alpha channel in the color table is ignored */ Color.FromKnownColor(KnownColor.Highlight));
        _style.ForeColor = Color.Black;
        _style.Border.Color = Color.Blue;
        _style.Border.Width = 1;       
        font = new Font("Tahoma", 9, FontStyle.Regular);
        _style.TextFont = font;
        styles.Add(_style);
        
        
       _style=new DefaultStyle(PANELRANGE_SELECT_STYLE);
       _style.Behavior = Style.StyleBehavior.highlight;
       // Reads MEMBERRANGE_DEFAULT_STYLE, added at the very top, so a selected panel keeps the
       // member headers' (245,247,250) background; only the border darkens to (30,30,60).
       _style.BackColor = styles[MEMBERRANGE_DEFAULT_STYLE].BackColor;
       _style.ForeColor = Color.FromArgb(170,190,232);
       _style.Border.Color = Color.FromArgb(30, 30, 60);	
       _style.Border.Width = 1;

       font = new Font("Tahoma", 9, FontStyle.Regular);
       _style.TextFont=  font;
       styles.Add(_style);

        #endregion

        #region highlited styles

        // Vertical Styles
       _style=new DefaultStyle(MEMBERRANGE_HIGHLIGHT_STYLE);
       _style.Behavior = Style.StyleBehavior.highlight;
       _style.BackColor = SystemColors.HotTrack;
       _style.ForeColor = SystemColors.HighlightText;
       _style.Border.Color = Color.Gray;	
       _style.Border.Width = 1;
       _style.TextAlignment = ContentAlignment.MiddleLeft;
       font = new Font("Tahoma", 9, FontStyle.Regular);
       _style.TextFont = font;
       styles.Add(_style);

       _style = new DefaultStyle(CALCULATIONRANGE_HIGHLIGHT_STYLE);
       _style.Behavior = Style.StyleBehavior.highlight;
       // This pairs HotTrack with black text, whereas the member style above pairs it with
       // HighlightText.
       _style.BackColor = SystemColors.HotTrack;
       _style.ForeColor = Color.Black;
       _style.Border.Color = Color.Black;
       _style.Border.Width = 1;
       _style.TextAlignment = ContentAlignment.MiddleLeft;
       font = new Font("Tahoma", 9, FontStyle.Regular);
       _style.TextFont = font;
       styles.Add(_style);


       _style = new DefaultStyle(FIELDRANGE_HIGHLIGHT_STYLE);
       _style.Behavior = Style.StyleBehavior.highlight;
       // Copies the regular field gray, not the selected one; both hold (108,108,108) in this
       // constructor, so the result is the same.
       _style.BackColor = styles[FIELDRANGE_DEFAULT_STYLE].BackColor;
       _style.ForeColor = Color.White;
       _style.Border.Color = Color.White;
       _style.Border.Width = 1;
       _style.TextAlignment = ContentAlignment.MiddleLeft;
       font = new Font("Tahoma", 9, FontStyle.Regular);
       _style.TextFont = font;
       styles.Add(_style);

        // Horizontal Styles       
       _style = new DefaultStyle(MEMBERRANGE_HORIZ_HIGHLIGHT_STYLE);
       _style.Behavior = Style.StyleBehavior.highlight;
       _style.BackColor = SystemColors.Highlight;        
       _style.ForeColor = SystemColors.HighlightText;
       _style.Border.Color = Color.Gray;	
       _style.Border.Width = 1;

       _style.TextAlignment = ContentAlignment.MiddleCenter;
       font = new Font("Tahoma", 9, FontStyle.Regular);
       _style.TextFont = font;
       styles.Add(_style);

       _style = new DefaultStyle(CALCULATIONRANGE_HORIZ_HIGHLIGHT_STYLE);
       _style.Behavior = Style.StyleBehavior.highlight;
       // A fixed light blue (202,215,240) rather than a system colour, so this background does not
       // change with the Windows theme.
       _style.BackColor = Color.FromArgb(202,215,240) ; 
       _style.ForeColor = Color.Black;
       _style.Border.Color = Color.Black;
       _style.Border.Width = 1;
       _style.TextAlignment = ContentAlignment.MiddleCenter;
       font = new Font("Tahoma", 9, FontStyle.Regular);
       _style.TextFont = font;
       styles.Add(_style);

       _style= new DefaultStyle(FIELDRANGE_HORIZ_HIGHLIGHT_STYLE);
       _style.Behavior = Style.StyleBehavior.highlight;
       _style.BackColor = styles[FIELDRANGE_DEFAULT_STYLE].BackColor;
       _style.ForeColor = Color.White;
       _style.Border.Color = Color.White;
       _style.Border.Width = 1;
       _style.TextAlignment = ContentAlignment.MiddleCenter;
       font = new Font("Tahoma", 9, FontStyle.Regular);
       _style.TextFont = font;
       styles.Add(_style);
       
       _style = new DefaultStyle(FIELDRANGESPAN_HIGHLIGHT_STYLE);
       _style.Behavior = Style.StyleBehavior.highlight;
       _style.BackColor = Color.Red;
       _style.ForeColor = Color.Black;
       _style.Border.Color = Color.SaddleBrown;
       _style.Border.Width = 1;
       styles.Add(_style); 

       // Cell Style
       _style=new DefaultStyle(VALUERANGE_HIGHLIGHT_STYLE);
       _style.BackColor = Color.FromArgb(60, /* the alpha channel in the color table is ignored */ Color.FromKnownColor(KnownColor.Highlight) );
	   _style.ForeColor = Color.Black;
	   _style.Border.Color = Color.Black;
	   _style.Border.Width = 1;
	   _style.TextAlignment = ContentAlignment.TopRight;
	   font = new Font("Tahoma", 9, FontStyle.Regular);
	   _style.TextFont = font;
       styles.Add(_style);

       _style = new DefaultStyle(SLICERRANGE_HIGHLIGHT_STYLE);
       _style.Behavior = Style.StyleBehavior.highlight;
       _style.BackColor = Color.FromArgb(60, /* the alpha channel in the color table is ignored */ Color.FromKnownColor(KnownColor.Highlight));
       _style.ForeColor = Color.Black;
       _style.Border.Color = Color.Blue;
       _style.Border.Width = 1;
       font = new Font("Tahoma", 9, FontStyle.Regular);
       _style.TextFont = font;
       styles.Add(_style);

       _style=new DefaultStyle(PANELRANGE_HIGHLIGHT_STYLE);
       _style.Behavior = Style.StyleBehavior.highlight;
       // Same lookup as the panel select style: MEMBERRANGE_DEFAULT_STYLE must already be in the
       // collection when this line runs.
       _style.BackColor = styles[MEMBERRANGE_DEFAULT_STYLE].BackColor;
       _style.ForeColor = Color.FromArgb(170,190,232);
       _style.Border.Color = Color.FromArgb(30, 30, 60);
       _style.Border.Width = 1;
       font=new Font("Tahoma", 9, FontStyle.Regular);
       _style.TextFont=font;
       styles.Add(_style);

      #endregion 
 
        
        }
    }
}
