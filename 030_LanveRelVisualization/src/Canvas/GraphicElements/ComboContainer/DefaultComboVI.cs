/*
 * Draws a combo box from vector shapes: a rounded border, a gradient dropdown button area edged by
 * three vertical lines, and two arrow groups. The constructor builds all elements at a fixed 200
 * by 26 layout, and SetSize moves and stretches them to the real size, keeping the button area on
 * the right edge. RefreshSelection stores the caption, either the first selected item's text or
 * the default caption. Draw shows the arrow that matches the parent's dropped-down state, paints
 * that stored caption left of the button area, and then draws the shapes.
 */
namespace LanveRel.Visualization.Canvas.GraphicElements.ComboContainer
{
    using System;
    using System.Drawing;

    using LanveRel.Visualization.Canvas.Common;
    using Prism.Runtime.Common.Drawing;
    using Prodige.Drawing;
    using Prodige.Drawing.Styles;

    using Rectangle = Prodige.Drawing.Rectangle;


	/// <summary>
	/// A default implementation of a combo view item
	/// </summary>
	public class DefaultComboVI : ComboVIBase
	{
		#region Constants

		/// <summary>
		/// Margin that is left at the left side of the text
		/// </summary>
		private const int cLeftTextMargin = 4;

		#endregion

		#region Fields

		/// <summary>
		/// Font used to display the selected text
		/// </summary>
		private Font oFont = DrawingConstants.DefaultFont;

		/// <summary>
		/// Default text that is displayed when nothing is selected
		/// </summary>
		private string oDefaultCaption = "...";

		/// <summary>
		/// Display color used.
		/// </summary>
		private Color oForeColor = Color.Black;

		/// <summary>
		/// Rectangle with rounded corners inside the border of the combo box
		/// </summary>
		private Rectangle oInnerRectangle;
        
		/// <summary>
		/// Background of the dropdown button area
		/// </summary>
        private Rectangle oDropDownBackground;

		/// <summary>
		/// Vertical line right of the dropdown background
		/// </summary>
		private Polyline oDarkLine;

		/// <summary>
		/// Vertical line right adjacent to the dark line
		/// </summary>
		private Polyline oLightLine;

		/// <summary>
		/// Vertical line left of the dark line
		/// </summary>
		private Polyline oLightLine2;
        
		/// <summary>
		/// Group holding the separator lines
		/// </summary>
		private Group oHorizontalSeperators;

		/// <summary>
		/// Shading of the normal dropdown arrow
		/// </summary>
		private Polyline oComboArrowShading;

		/// <summary>
		/// Outline of the normal dropdown arrow
		/// </summary>
		private Polyline oComboArrowTop;

		/// <summary>
		/// Single arrow with shading
		/// </summary>
		private Group oComboArrow;

		/// <summary>
		/// Selected Text
		/// </summary>
		private string oText;

		/// <summary>
		/// Shading of the dropped down arrow
		/// </summary>
		private Polyline polyline1;

		/// <summary>
		/// Outline of the dropped down arrow
		/// </summary>
		private Polyline polyline2;

		/// <summary>
		/// Arrow that is displayed when the combo is dropped down
		/// </summary>
		private Group oDroppedDownArrow;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of this class.
		/// </summary>
		public DefaultComboVI()
		{
			// The shapes are placed for a 200 by 26 box, so until SetSize runs they keep that
			// layout whatever the control's size.
			InitializeComponent();
		}

		/// <summary>
		/// Initializes the visual components of the combo
		/// </summary>
		private void InitializeComponent()
		{
			this.oInnerRectangle = new Rectangle();
			this.oDropDownBackground = new Rectangle();
			this.oDarkLine = new Polyline();
			this.oLightLine = new Polyline();
			this.oLightLine2 = new Polyline();
			this.oHorizontalSeperators = new Group();
			this.oComboArrowShading = new Polyline();
			this.oComboArrowTop = new Polyline();
			this.oComboArrow = new Group();
			this.polyline1 = new Polyline();
			this.polyline2 = new Polyline();
			this.oDroppedDownArrow = new Group();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();

			// 
			// oInnerRectangle
			// 
			this.oInnerRectangle.CornerRadii = new Radii(2F, 2F);
			this.oInnerRectangle.DrawAction = ShapeDrawAction.StrokeOnly;
			this.oInnerRectangle.Location = new Vector(0F, 0F);
			this.oInnerRectangle.Size = new FSize(200F, 26F);
			this.oInnerRectangle.Stroke = new Prodige.Drawing.Styles.Stroke(Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(245)))), ((int)(((byte)(245)))), ((int)(((byte)(245))))));
			((Prodige.Drawing.Styles.Stroke)(this.oInnerRectangle.Stroke)).TransformWidth = false;
			((Prodige.Drawing.Styles.Stroke)(this.oInnerRectangle.Stroke)).Width = 1F;
			// 
			// oDropDownBackground
			// 
			this.oDropDownBackground.CornerRadii = new Radii(2F, 2F);
			this.oDropDownBackground.DrawAction = ShapeDrawAction.FillAndStroke;
			this.oDropDownBackground.Fill = new Prodige.Drawing.Styles.LinearGradientFill(GradientType.Linear);
			((Prodige.Drawing.Styles.LinearGradientFill)(this.oDropDownBackground.Fill)).Angle = 90F;
			((Prodige.Drawing.Styles.GradientFill)(this.oDropDownBackground.Fill)).BlendFocus = 1F;
			((Prodige.Drawing.Styles.GradientFill)(this.oDropDownBackground.Fill)).EndColor = Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			((Prodige.Drawing.Styles.GradientFill)(this.oDropDownBackground.Fill)).EndOpacity = 72F/255F;
			((Prodige.Drawing.Styles.GradientFill)(this.oDropDownBackground.Fill)).StartColor = Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			((Prodige.Drawing.Styles.GradientFill)(this.oDropDownBackground.Fill)).StartOpacity = 76F/255F;
			this.oDropDownBackground.Location = new Vector(181F, 0F);
			this.oDropDownBackground.Size = new FSize(18F, 26F);
			this.oDropDownBackground.Stroke = new Prodige.Drawing.Styles.Stroke(Color.FromArgb(((int)(((byte)(141)))), ((int)(((byte)(147)))), ((int)(((byte)(173)))), ((int)(((byte)(200))))));
			((Prodige.Drawing.Styles.Stroke)(this.oDropDownBackground.Stroke)).Width = 1F;
			// 
			// oDarkLine
			// 
			this.oDarkLine.DrawAction = ShapeDrawAction.StrokeOnly;
			this.oDarkLine.Points.AddRange(new Vector[] {
															new Vector(181F, 0.9999999F),
															new Vector(181F, 25.00001F)});
			this.oDarkLine.Stroke = new Prodige.Drawing.Styles.Stroke(Color.FromArgb(((int)(((byte)(124)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(128))))));
			((Prodige.Drawing.Styles.Stroke)(this.oDarkLine.Stroke)).Width = 1F;
			// 
			// oLightLine
			// 
			this.oLightLine.DrawAction = ShapeDrawAction.StrokeOnly;
			this.oLightLine.Points.AddRange(new Vector[] {
															 new Vector(180F, 0F),
															 new Vector(180F, 26F)});
			this.oLightLine.Stroke = new Prodige.Drawing.Styles.Stroke(Color.FromArgb(((int)(((byte)(187)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255))))));
			((Prodige.Drawing.Styles.Stroke)(this.oLightLine.Stroke)).Width = 1F;
			// 
			// oLightLine2
			// 
			this.oLightLine2.DrawAction = ShapeDrawAction.StrokeOnly;
			this.oLightLine2.Points.AddRange(new Vector[] {
															  new Vector(182F, 0F),
															  new Vector(182F, 26F)});
			this.oLightLine2.Stroke = new Prodige.Drawing.Styles.Stroke(Color.FromArgb(((int)(((byte)(187)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255))))));
			((Prodige.Drawing.Styles.Stroke)(this.oLightLine2.Stroke)).Width = 1F;

			// 
			// oHorizontalSeperators
			// 
			this.oHorizontalSeperators.Elements.AddRange(new Element[] {
																		   this.oDarkLine,
																		   this.oLightLine,
																		   this.oLightLine2});

			// 
			// oComboArrowShading
			// 
			this.oComboArrowShading.Closed = true;
			this.oComboArrowShading.DrawAction = ShapeDrawAction.FillAndStroke;
			this.oComboArrowShading.Fill = new Prodige.Drawing.Styles.PathGradientFill();
			((Prodige.Drawing.Styles.GradientFill)(this.oComboArrowShading.Fill)).EndColor = Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
			((Prodige.Drawing.Styles.GradientFill)(this.oComboArrowShading.Fill)).EndOpacity = 161F/255F;
			((Prodige.Drawing.Styles.PathGradientFill)(this.oComboArrowShading.Fill)).FocusPoint = new Vector(0.6125301F, -0.7007299F);
			((Prodige.Drawing.Styles.PathGradientFill)(this.oComboArrowShading.Fill)).FocusScaling = new Scaling(0.8F, 0.8F);
			((Prodige.Drawing.Styles.GradientFill)(this.oComboArrowShading.Fill)).StartColor = Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
			((Prodige.Drawing.Styles.GradientFill)(this.oComboArrowShading.Fill)).StartOpacity = 0F;
			this.oComboArrowShading.Points.AddRange(new Vector[] {
																	 new Vector(0.9230769F, 1.666646F),
																	 new Vector(6F, 10F),
																	 new Vector(12F, 1.666646F)});
			this.oComboArrowShading.Stroke = new Prodige.Drawing.Styles.Stroke(new Prodige.Drawing.Styles.LinearGradientFill());
			((Prodige.Drawing.Styles.LinearGradientFill)(this.oComboArrowShading.Stroke.Fill)).Angle = 90F;
			((Prodige.Drawing.Styles.GradientFill)(this.oComboArrowShading.Stroke.Fill)).EndColor = Color.FromArgb(((int)(((byte)(105)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			((Prodige.Drawing.Styles.GradientFill)(this.oComboArrowShading.Stroke.Fill)).StartColor = Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			((Prodige.Drawing.Styles.GradientFill)(this.oComboArrowShading.Stroke.Fill)).StartOpacity = 222F/255F;
			((Prodige.Drawing.Styles.GradientFill)(this.oComboArrowShading.Stroke.Fill)).EndOpacity = 105F/255F;

			// 
			// oComboArrowTop
			// 
			this.oComboArrowTop.Closed = true;
			this.oComboArrowTop.Fill = new Prodige.Drawing.Styles.SolidFill(Color.FromArgb(((int)(((byte)(151)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))));
			this.oComboArrowTop.Points.AddRange(new Vector[] {
																 new Vector(0F, 0F),
																 new Vector(5.076923F, 8.333355F),
																 new Vector(11.07692F, 0F)});
			this.oComboArrowTop.Stroke = new Prodige.Drawing.Styles.Stroke(new Prodige.Drawing.Styles.LinearGradientFill());
			((Prodige.Drawing.Styles.LinearGradientFill)(this.oComboArrowTop.Stroke.Fill)).Angle = 90F;
			((Prodige.Drawing.Styles.GradientFill)(this.oComboArrowTop.Stroke.Fill)).EndColor = Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			((Prodige.Drawing.Styles.GradientFill)(this.oComboArrowTop.Stroke.Fill)).EndOpacity = 251F/255F;
			((Prodige.Drawing.Styles.GradientFill)(this.oComboArrowTop.Stroke.Fill)).StartColor = Color.White;

			// 
			// oComboArrow
			// 
			this.oComboArrow.Elements.AddRange(new Element[] {
																 this.oComboArrowShading,
																 this.oComboArrowTop});

			// 
			// polyline1
			// 
			this.polyline1.Closed = true;
			this.polyline1.DrawAction = ShapeDrawAction.FillAndStroke;
			this.polyline1.Fill = new Prodige.Drawing.Styles.PathGradientFill();
			((Prodige.Drawing.Styles.GradientFill)(this.polyline1.Fill)).EndColor = Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
			((Prodige.Drawing.Styles.GradientFill)(this.polyline1.Fill)).EndOpacity = 161F/255F;
			((Prodige.Drawing.Styles.PathGradientFill)(this.polyline1.Fill)).FocusPoint = new Vector(0.6125301F, -0.7007299F);
			((Prodige.Drawing.Styles.PathGradientFill)(this.polyline1.Fill)).FocusScaling = new Scaling(0.8F, 0.8F);
			((Prodige.Drawing.Styles.GradientFill)(this.polyline1.Fill)).StartColor = Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
			((Prodige.Drawing.Styles.GradientFill)(this.polyline1.Fill)).StartOpacity = 0F;
			this.polyline1.Points.AddRange(new Vector[] {
															new Vector(0.9931822F, 1.522989F),
															new Vector(6.070106F, 9.856344F),
															new Vector(12.07011F, 1.522989F)});
			this.polyline1.Rotation = 180F;
			this.polyline1.Scaling = new Scaling(0.9873421F, 1.034477F);
			this.polyline1.Stroke = new Prodige.Drawing.Styles.Stroke(new Prodige.Drawing.Styles.LinearGradientFill());
			((Prodige.Drawing.Styles.LinearGradientFill)(this.polyline1.Stroke.Fill)).Angle = 90F;
			((Prodige.Drawing.Styles.GradientFill)(this.polyline1.Stroke.Fill)).EndColor = Color.FromArgb(((int)(((byte)(105)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			((Prodige.Drawing.Styles.GradientFill)(this.polyline1.Stroke.Fill)).StartColor = Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			((Prodige.Drawing.Styles.GradientFill)(this.polyline1.Stroke.Fill)).StartOpacity = 222F/255F;
			((Prodige.Drawing.Styles.GradientFill)(this.polyline1.Stroke.Fill)).EndOpacity = 105F/255F;

			// 
			// polyline2
			// 
			this.polyline2.Closed = true;
			this.polyline2.Fill = new Prodige.Drawing.Styles.SolidFill(Color.FromArgb(((int)(((byte)(151)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))));
			this.polyline2.Points.AddRange(new Vector[] {
															new Vector(-0.07010555F, 0.1436558F),
															new Vector(5.006818F, 8.477011F),
															new Vector(11.00681F, 0.1436558F)});
			this.polyline2.Rotation = 180F;
			this.polyline2.Scaling = new Scaling(0.9873421F, 1.034477F);
			this.polyline2.Stroke = new Prodige.Drawing.Styles.Stroke(new Prodige.Drawing.Styles.LinearGradientFill());
			((Prodige.Drawing.Styles.LinearGradientFill)(this.polyline2.Stroke.Fill)).Angle = 90F;
			((Prodige.Drawing.Styles.GradientFill)(this.polyline2.Stroke.Fill)).EndColor = Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			((Prodige.Drawing.Styles.GradientFill)(this.polyline2.Stroke.Fill)).EndOpacity = 251F/255F;
			((Prodige.Drawing.Styles.GradientFill)(this.polyline2.Stroke.Fill)).StartColor = Color.White;

			// 
			// oDroppedDownArrow
			// 
			this.oDroppedDownArrow.Elements.AddRange(new Element[] {
																	   this.polyline1,
																	   this.polyline2});
			this.oDroppedDownArrow.Visible = false;

			// 
			// DefaultComboVI
			// 
			this.Elements.AddRange(new Element[] {
													 this.oInnerRectangle,
													 this.oDropDownBackground,
													 this.oHorizontalSeperators,
													 this.oComboArrow,
													 this.oDroppedDownArrow});
            Styles.Add(new Prodige.Drawing.Styles.Style("Default"));
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();

		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the display color for the combo box
		/// </summary>
		public Color ForeColor
		{
			get 
			{
				return this.oForeColor;
			}
			set
			{
				// Each Draw builds a new brush from this color, so a change shows on the next
				// draw, which this setter does not trigger.
				this.oForeColor = value;
			}
		}

		/// <summary>
		/// Gets or sets the default caption of the combo box
		/// </summary>
		public string DefaultCaption
		{
			get 
			{
				return this.oDefaultCaption;
			}
			set
			{
				// The new caption only shows after the next RefreshSelection, and only while
				// nothing is selected.
				this.oDefaultCaption = value;
			}
		}

		/// <summary>
		/// Gets or sets the Font to be used for the selected items text
		/// </summary>
		public Font Font
		{
			get 
			{
				return this.oFont;
			}
			set
			{
				if(value == null)
				{
					// A null font is rejected here because TextRectangle and Draw read the font's
					// height and pass it to DrawString without checking it.
					throw new NullReferenceException("Non null params!");
				}
				this.oFont = value;
			}
		}

		/// <summary>
		/// Gets or sets the text that is displayed in the combo.
		/// </summary>
		protected string Text
		{
			get 
			{
				return this.oText;
			}
			set
			{
				// Whatever is set here is replaced on the next RefreshSelection.
				this.oText = value;
			}
		}

		/// <summary>
		/// Gets the rectangle in wich the selected text has to be displayed
		/// </summary>
		private System.Drawing.RectangleF TextRectangle
		{
			get 
			{
				int lRectLeft = cLeftTextMargin;
				// Centers the text line vertically, for example a height of 26 and a font height
				// of 15 give (26 - 15) / 2 = 5.5, which rounds to 6.
				int lRectTop = (int)Math.Round(((float)this.oSize.Height - this.Font.Height) / 2);
				// The width runs from the left margin up to the dropdown area, for example 200 - 4
				// - 18 = 178.
				int lRectWidth = (int)Math.Floor(this.oSize.Width - cLeftTextMargin - this.oDropDownBackground.Width);
				int lRectHeigth = (int)Math.Ceiling((double)this.Font.Height);
                
				return new System.Drawing.RectangleF(lRectLeft, lRectTop, lRectWidth, lRectHeigth);
			}
		}

		#endregion

		#region Methods

		#region ComboVIBase implementation

		public override void Draw(ExtendedGraphics eg)
		{
			if (this.ParentCombo == null)
			{
				// Without a parent combo there is no dropped-down state or text to show, so not
				// even the base shapes are drawn.
				return;
			}
			
			//Setting the proper arrow visible
			this.oDroppedDownArrow.Visible = this.ParentCombo.IsDroppedDown;
			// Exactly one of the two arrows is visible, the flipped one only while the list is
			// open.
			this.oComboArrow.Visible = this.ParentCombo.IsDroppedDown == false;
            
			//Drawing the selected text
			using (System.Drawing.SolidBrush lFgBrush = new System.Drawing.SolidBrush(this.oForeColor))
			{
				// The text is painted before base.Draw, so the shapes are drawn over it, and
				// GenericTypographic leaves out the usual padding so the text starts at the 4-unit
				// margin.
				eg.Graphics.DrawString(this.oText, 
					this.Font, 
					lFgBrush, 
					this.TextRectangle, 
					System.Drawing.StringFormat.GenericTypographic);					
			}
			
			//Drawing the base
			base.Draw(eg);
		}
        
		public override void SetSize(Size s)
		{
			//Set size of the combo
			base.SetSize(s);

			//Do NOT do other calculations if the size is too small
			if (s.Width < 1 || s.Height < 1)
			{
				// Sizes below 1 reach only the base class, and the elements keep their previous
				// layout.
				return;
			}
			// The layout uses one unit less in each direction, for example a 200 by 27 size gives
			// a 199 by 26 inner rectangle at location 0, 0.
			s -= new Size(1,1);

			//inner rectangle
			this.oInnerRectangle.Size = new FSize(
				s.Width - this.oInnerRectangle.Location.X * 2,
				s.Height - this.oInnerRectangle.Location.Y * 2);

			//Dropdown background
			this.oDropDownBackground.Location = new Vector(
				this.oInnerRectangle.Bounds.Right - this.oDropDownBackground.Width,
				this.oInnerRectangle.Location.Y);
			// The button area keeps its width, stretches to the inner rectangle's height and sits
			// against its right edge, for example 199 - 18 = 181.
			this.oDropDownBackground.Size = new FSize(this.oDropDownBackground.Size.Width, this.oInnerRectangle.Height);

			//Dropdown seperators
			this.oHorizontalSeperators.Location = new Vector(
				this.oDropDownBackground.Location.X - 2, 
				this.oHorizontalSeperators.Location.Y);
			// The separator group starts 2 units left of the button area, for example at 179, so
			// its lines sit around the area's left edge.
			this.oHorizontalSeperators.Height = this.oInnerRectangle.Height - this.oHorizontalSeperators.Location.Y * 2;

			//Drop down arrows
			this.oComboArrow.Location = new Vector(
				this.oDropDownBackground.Location.X + (this.oDropDownBackground.Width - this.oComboArrow.Width) / 2,
				this.oDropDownBackground.Location.Y + (this.oDropDownBackground.Height - this.oComboArrow.Height) / 2 + 1);
			// The open arrow is centered using the closed arrow's size and lacks the extra 1-unit
			// downward shift that the closed arrow gets.
			this.oDroppedDownArrow.Location = new Vector(
				this.oDropDownBackground.Location.X + (this.oDropDownBackground.Width - this.oComboArrow.Width) / 2,
				this.oDropDownBackground.Location.Y + (this.oDropDownBackground.Height - this.oComboArrow.Height) / 2);
		}

		/// <summary>
		/// Refreshes the text displayed in the combo based its current selection state
		/// </summary>
		public override void RefreshSelection()
		{
			//Refreshing the selected text
			if (this.ParentCombo.SelectedItems.IsEmpty)
			{
				// With no selection the caption falls back to DefaultCaption, which is "..."
				// unless changed.
				this.oText = this.oDefaultCaption;
			}
			else
			{
				// Only the first selected item's text is shown, even when more items are selected.
				this.oText = this.ParentCombo.SelectedItems[0].Text;
			}
		}
		#endregion

		#endregion
	}
}
