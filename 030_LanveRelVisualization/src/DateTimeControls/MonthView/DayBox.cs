/*
 * Draws one day cell of a month grid as layered shapes: a faint static background, an optional
 * colour band, a selectable panel, a data caption, a value bar, the day number, a circular arrow
 * marking today and a cross marking a disabled day. Public properties toggle or restyle those
 * shapes. Selected, DayText and DayTextPosition run UpdateView, which places the day number first
 * and then re-centres the cross and the today arrow on it. SelectionColor and BorderColor cast the
 * fills and strokes of the "Selected" and "Normal" styles, so they rely on InitializeComponent
 * registering those styles first.
 */
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using Fill = Prodige.Drawing.Styles.Fill;
using SolidFill = Prodige.Drawing.Styles.SolidFill;
using LinearGradientFill = Prodige.Drawing.Styles.LinearGradientFill;
using Stroke = Prodige.Drawing.Styles.Stroke;
using TextAppearance = Prodige.Drawing.Styles.TextAppearance;
using ArrowCap = Prodige.Drawing.Styles.ArrowCap;
using CustomCap = Prodige.Drawing.Styles.CustomCap;
using PathGradientFill = Prodige.Drawing.Styles.PathGradientFill;

namespace LanveRel.Visualization.DateTimeControls.MonthView
{
	public class DayBox : Prodige.Drawing.Picture
	{
		#region Private Fields

		/// <summary>
		/// Read by UpdateDayNumberPosition; Center matches the number's initial spot at (20, 12.5)
		/// in the 40x25 cell.
		/// </summary>
		private TextPosition oTextPosition = TextPosition.Center;		
		internal Rectangle DayPanel;
		private Rectangle DateArea;
		private PointText DataText;
		private Rectangle Bar;
		private PointText DayNumberText;
		private bool oShowBorder = false;
		private Rectangle BackColor;
		internal bool oIsFirstAccuranceofTheDay;
		internal int oRow;
		internal int oColumn;
		private Rectangle LeftMarginRectangle;

		private Prodige.Drawing.Arc TodayMark;

		private Prodige.Drawing.Polyline polyline2;
		private Prodige.Drawing.Polyline polyline1;
		private Prodige.Drawing.Group DisabledShape;

		private double oValue;
		private bool oSelected = false;

		private Rectangle StaticBack;

		#endregion
	
		#region Constructor

		/// <summary>
		/// The colour band stays hidden until DayPanelColor gets a non-empty colour, and the today
		/// arrow stays hidden until IsToday is set to true.
		/// </summary>
		public DayBox()
		{
			InitializeComponent();
			BackColor.Visible = false;
			LeftMarginRectangle.Tag = DayMargins.Left;
			TodayMark.Visible = false;
		}

		#endregion

		/// <summary>
		/// Builds every shape in a 40 by 25 unit cell, adds them to Elements from StaticBack up to
		/// DisabledShape, and registers the Normal, Selected and Disabled styles that the panel and
		/// cross lines refer to by name.
		/// </summary>
		private void InitializeComponent()
		{
			Prodige.Drawing.Styles.Stroke stroke1 = new Prodige.Drawing.Styles.Stroke();
			Prodige.Drawing.Styles.TextAppearance textAppearance20 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.FromArgb(58, 85, 190));
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill18 = new Prodige.Drawing.Styles.LinearGradientFill(Prodige.Drawing.Styles.GradientType.Bell);
			Prodige.Drawing.Styles.PathGradientFill pathGradientFill16 = new Prodige.Drawing.Styles.PathGradientFill();
			Prodige.Drawing.Styles.Stroke stroke16 = new Prodige.Drawing.Styles.Stroke(pathGradientFill16);
			Prodige.Drawing.Styles.TextAppearance textAppearance21 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.Black);
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill12 = new Prodige.Drawing.Styles.LinearGradientFill();
			Prodige.Drawing.Styles.PathGradientFill pathGradientFill13 = new Prodige.Drawing.Styles.PathGradientFill();
			Prodige.Drawing.Styles.Stroke stroke14 = new Prodige.Drawing.Styles.Stroke(pathGradientFill13);
			Prodige.Drawing.Styles.ArrowCap arrowCap2 = new Prodige.Drawing.Styles.ArrowCap(2.7F, 5.5F);
			Prodige.Drawing.Styles.Stroke stroke15 = new Prodige.Drawing.Styles.Stroke();
			Prodige.Drawing.Styles.Stroke stroke10 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(132, 146, 171));
			Prodige.Drawing.Styles.Stroke stroke11 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(190, 255, 0, 0));
			this.DayPanel = new Prodige.Drawing.Rectangle();
			this.DateArea = new Prodige.Drawing.Rectangle();
			this.DataText = new Prodige.Drawing.PointText();
			this.Bar = new Prodige.Drawing.Rectangle();
			this.DayNumberText = new Prodige.Drawing.PointText();
			this.BackColor = new Prodige.Drawing.Rectangle();
			this.LeftMarginRectangle = new Prodige.Drawing.Rectangle();
			this.TodayMark = new Prodige.Drawing.Arc();
			this.polyline2 = new Prodige.Drawing.Polyline();
			this.polyline1 = new Prodige.Drawing.Polyline();
			this.DisabledShape = new Prodige.Drawing.Group();
			this.StaticBack = new Prodige.Drawing.Rectangle();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			// 
			// DayPanel
			// 
			this.DayPanel.Location = new Prodige.Drawing.Vector(0F, 0F);
			this.DayPanel.Size = new Prodige.Drawing.FSize(40F, 25F);
			stroke1.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
			stroke1.TransformWidth = false;
			stroke1.Width = (float)1;
			this.DayPanel.Stroke = stroke1;
			this.DayPanel.Style = "Normal";
			this.DayPanel.Click += new Prodige.Drawing.InputEventHandler(DayPanel_Click);
			// 
			// DateArea
			// 
			this.DateArea.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
			this.DateArea.Fill = new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(255, 192, 128));
			this.DateArea.Location = new Prodige.Drawing.Vector(1F, 1F);
			this.DateArea.Size = new Prodige.Drawing.FSize(38F, 9.63125F);
			this.DateArea.Visible = false;
			
			// 	
			// DataText
			// 	
			this.DataText.Location = new Prodige.Drawing.Vector(19.54562F, 7.472F);
			this.DataText.Text = "Test";
			textAppearance20.FaceName = "Ariel";
			textAppearance20.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			textAppearance20.Size = 8F;
			this.DataText.TextAppearance = textAppearance20;
			this.DataText.Visible = false;
			// 
			// Bar
			// 
			linearGradientFill18.Angle = (float)0;
			linearGradientFill18.BlendFocus = (float)0.53;
			linearGradientFill18.BlendFocusScale = (float)0.63;
			linearGradientFill18.EndColor = System.Drawing.Color.White;
			linearGradientFill18.StartColor = System.Drawing.Color.FromArgb(222, 77, 97, 133);
			linearGradientFill18.StartOpacity = (float)0.8705882;
			this.Bar.Fill = linearGradientFill18;
			this.Bar.Location = new Prodige.Drawing.Vector(11.0459F, 11.34169F);
			this.Bar.Size = new Prodige.Drawing.FSize(18.39844F, 12.375F);
			pathGradientFill16.FocusScaling = new Prodige.Drawing.Scaling((float)0.47, (float)0.47);
			stroke16.TransformWidth = false;
			stroke16.Width = (float)1;
			this.Bar.Stroke = stroke16;
			this.Bar.Visible = false;
			// 
			// DayNumberText
			// 
			this.DayNumberText.Location = new Prodige.Drawing.Vector(20F, 12.5F);
			this.DayNumberText.Text = "10";
			textAppearance21.FaceName = "Ariel";
			textAppearance21.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			textAppearance21.Size = 8F;
			this.DayNumberText.TextAppearance = textAppearance21;
			// 
			// BackColor
			// 
			this.BackColor.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
			linearGradientFill12.Angle = (float)90;
			linearGradientFill12.EndColor = System.Drawing.Color.FromArgb(201, 215, 215, 0);
			linearGradientFill12.EndOpacity = (float)0.7882353;
			linearGradientFill12.StartColor = System.Drawing.Color.FromArgb(87, 215, 215, 0);
			linearGradientFill12.StartOpacity = (float)0.3411765;
			this.BackColor.Fill = linearGradientFill12;
			this.BackColor.Location = new Prodige.Drawing.Vector(1F, 1F);
			this.BackColor.Size = new Prodige.Drawing.FSize(38F, 23F);
			// 
			// LeftMarginRectangle
			// 
			this.LeftMarginRectangle.Location = new Prodige.Drawing.Vector(0F, 0F);
			this.LeftMarginRectangle.Size = new Prodige.Drawing.FSize(8F, 25F);
			this.LeftMarginRectangle.DrawAction = Prodige.Drawing.ShapeDrawAction.Draw;
			this.LeftMarginRectangle.Stroke = new Prodige.Drawing.Styles.Stroke(new Prodige.Drawing.Styles.SolidFill(0F));
			// 
			// TodayMark
			// 
			this.TodayMark.Location = new Prodige.Drawing.Vector(12.5F, 3.75F);
			this.TodayMark.Size = new Prodige.Drawing.FSize(16.25F, 15.25F);
			this.TodayMark.StartAngle = (float)50;
			pathGradientFill13.EndColor = System.Drawing.Color.FromArgb(45, 0, 0, 0);
			pathGradientFill13.EndOpacity = (float)0.1764706;
			pathGradientFill13.FocusScaling = new Prodige.Drawing.Scaling((float)0.31, (float)0.31);
			pathGradientFill13.StartColor = System.Drawing.Color.Green;
			arrowCap2.MiddleInset = (float)3.4;
			arrowCap2.WidthScale = (float)1.43;
			stroke14.CustomEndCap = arrowCap2;
			stroke14.EndCap = System.Drawing.Drawing2D.LineCap.Custom;
			stroke14.StartCap = System.Drawing.Drawing2D.LineCap.Round;
			stroke14.Width = (float)1;
			this.TodayMark.Stroke = stroke14;
			this.TodayMark.SweepAngle = (float)320;
			this.TodayMark.DrawAction = Prodige.Drawing.ShapeDrawAction.Draw;
			//
			// polyline2
			//
			this.polyline2.DrawAction = Prodige.Drawing.ShapeDrawAction.Draw;
			this.polyline2.Points.AddRange(new Prodige.Drawing.Vector[] {
																			new Prodige.Drawing.Vector(1.62025537F, 1.61860275F),
																			new Prodige.Drawing.Vector(11.25F, 9.5F)});
			this.polyline2.Style = "Disabled";
			// 
			// polyline1
			// 
			this.polyline1.DrawAction = Prodige.Drawing.ShapeDrawAction.Draw;
			this.polyline1.Points.AddRange(new Prodige.Drawing.Vector[] {
																			new Prodige.Drawing.Vector(0.8670654F, 1.370964F),
																			new Prodige.Drawing.Vector(10.12651F, 10.38377F)});
			this.polyline1.Rotation = (float)90;
			this.polyline1.Scaling = new Prodige.Drawing.Scaling((float)0.7834951, (float)0.8328624);
			this.polyline1.Style = "Disabled";
			// 
			// DisabledShape
			// 
			this.DisabledShape.Elements.AddRange(new Prodige.Drawing.Element[] {
																				   this.polyline2,
																				   this.polyline1});
			this.DisabledShape.Visible = false;

			// 	
			// StaticBack
			// 	
			this.StaticBack.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
			this.StaticBack.Fill = new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(4, 255, 255, 255));
			this.StaticBack.Location = new Prodige.Drawing.Vector(0F, 0F);
			this.StaticBack.Size = new Prodige.Drawing.FSize(40F, 25F);
			stroke15.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
			stroke15.TransformWidth = false;
			stroke15.Width = (float)1;
			this.StaticBack.Stroke = stroke15;
			this.StaticBack.Style = "Normal";
			// 
			// DayBox
			// 
			this.Elements.AddRange(new Prodige.Drawing.Element[] {
																	 this.StaticBack,
																	 this.BackColor,
																	 this.DayPanel,
																	 this.DateArea,
																	 this.DataText,
																	 this.Bar,
																	 this.DayNumberText,
																	 this.LeftMarginRectangle,
																	 this.TodayMark,
																	 this.DisabledShape});
			this.Fill = new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.Firebrick);
			
			// 	
			// Styles
			// 	
			stroke10.Width = (float)3;
			stroke11.EndCap = System.Drawing.Drawing2D.LineCap.Round;
			stroke11.StartCap = System.Drawing.Drawing2D.LineCap.Round;
			stroke11.Width = (float)1;
			Prodige.Drawing.Styles.Style style4 = new Prodige.Drawing.Styles.Style("Normal", stroke10, (Fill)new Prodige.Drawing.Styles.SolidFill(0F), null, null);
			Prodige.Drawing.Styles.Style style5 = new Prodige.Drawing.Styles.Style("Selected", new Prodige.Drawing.Styles.Stroke(new SolidFill((float).5372549)), (Fill)new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(114, 255, 255, 192)), null, null);
			Prodige.Drawing.Styles.Style style6 = new Prodige.Drawing.Styles.Style("Disabled", stroke11, (Fill)null, null, null);
			this.Styles.AddRange(new Prodige.Drawing.Styles.Style[] {
																		style4,
																		style5,
																		style6});

			((System.ComponentModel.ISupportInitialize)(this)).EndInit();

		}		
		
		#region Public Properties

		/// <summary>
		/// Shares its state with Enabled: both read whether the cross is visible.
		/// </summary>
		public bool IsDisabled
		{
			get{return DisabledShape.Visible;}
		}

		public double DayValue
		{
			get{return this.oValue;}
		}

		/// <summary>
		/// Internal writable view of the same field that DayValue exposes read-only.
		/// </summary>
		internal double Value
		{
			get{return this.oValue;}
			set{this.oValue = value;}
		}

		/// <summary>
		/// The Selected style was built with a SolidFill, so the cast holds unless that style's
		/// fill is replaced with another kind.
		/// </summary>
		public System.Drawing.Color SelectionColor
		{
			get
			{				
				return (((Prodige.Drawing.Styles.SolidFill)this.Styles["Selected"].Fill)).Color;
			}
			set
			{								
				((Prodige.Drawing.Styles.SolidFill)this.Styles["Selected"].Fill).Color = value;
			}
		}

		/// <summary>
		/// Setting true also resizes the arrow to the current day number text; setting false only
		/// hides it.
		/// </summary>
		public bool IsToday
		{
			get
			{
				return this.TodayMark.Visible;				
			}
			set
			{
				this.TodayMark.Visible = value;
				if(value)
				{
					UpdateTodayMarkPosition();
				}
			}
		}

	

		/// <summary>
		/// Reads and writes the Normal style's stroke, which InitializeComponent creates 3 units
		/// wide.
		/// </summary>
		public System.Drawing.Color BorderColor
		{
			get
			{				
				return ((Prodige.Drawing.Styles.Stroke)this.Styles["Normal"].Stroke).Color;
			}
			set
			{								
				((Prodige.Drawing.Styles.Stroke)this.Styles["Normal"].Stroke).Color = value;			
			}
		}

		/// <summary>
		/// Only switches the panel between fill and fill-plus-outline; the colours come from
		/// whichever style UpdateView assigns.
		/// </summary>
		public bool ShowBorder
		{
			get
			{
				return oShowBorder;
			}
			set
			{
				oShowBorder = value;
				if (!oShowBorder)
				{
					DayPanel.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
				}
				else
				{
					DayPanel.DrawAction = Prodige.Drawing.ShapeDrawAction.FillDraw;
				}											
			}
		}

		/// <summary>
		/// Disabling centres the cross on the day number and hides the colour band; enabling again
		/// does not bring the band back.
		/// </summary>
		public bool Enabled
		{
			get
			{
				return !this.DisabledShape.Visible;
			}
			set
			{                
				this.DisabledShape.Visible = !value;
				if(this.DisabledShape.Visible)
				{
					this.DisabledShape.Location = new Prodige.Drawing.Vector(this.DayNumberText.Location.X - this.DisabledShape.Width/2f,
						this.DayNumberText.Location.Y - this.DisabledShape.Height/2f);
					this.BackColor.Visible = false;
				}				
			}
		}

		/// <summary>
		/// The getter returns a solid fill's colour, else a gradient's start colour, else Empty.
		/// The setter treats Empty as "hide the band"; any other colour becomes a vertical gradient
		/// whose two ends are that same colour.
		/// </summary>
		public System.Drawing.Color DayPanelColor
		{
			get
			{
				Prodige.Drawing.Styles.SolidFill fill = (this.BackColor.Fill as Prodige.Drawing.Styles.SolidFill);
				if(fill != null)
				{
					return fill.Color;
				}
				Prodige.Drawing.Styles.GradientFill gradient = (this.BackColor.Fill as Prodige.Drawing.Styles.GradientFill);
				return gradient != null ? gradient.StartColor : System.Drawing.Color.Empty;
			}
			set
			{
				if(value == System.Drawing.Color.Empty)
				{
					BackColor.Visible = false;
				}
				else
				{
					LinearGradientFill gradientFill = new LinearGradientFill(.34f, .78f);
					gradientFill.Angle = 90;
					gradientFill.StartColor = gradientFill.EndColor = value;
					BackColor.Fill = gradientFill;					
					BackColor.Visible = true;
				}
			}
		}

		/// <summary>
		/// A null value is ignored. Before the first non-null value, the getter returns the hidden
		/// placeholder "Test".
		/// </summary>
		public string DataTextElement
		{
			get
			{
				return DataText.Text;
				
			}
			set
			{			
				if(value!=null)
				{
					DataText.Visible = true;                
					DataText.Text = value;
				}
			}
		}

		public float DataTextSize
		{
			get
			{
				return this.DataText.TextAppearance.Size;
			}
			set
			{
				this.DataText.TextAppearance.Size = value;
			}
		}

		/// <summary>
		/// Internal entry point to the recursive font fitting in UpdateDataTextSize.
		/// </summary>
		internal void UpdateTextSize()
		{
			UpdateDataTextSize();
		}
		public Rectangle DataRectangle
		{
			get
			{
				return this.DateArea;
			}
		}

		public bool Selected
		{
			get
			{
				return this.oSelected;
			}
			set
			{
				this.oSelected = value;
				this.UpdateView();
			}
		}

		public PointText DayTextObject
		{
			get
			{
				return this.DayNumberText;
			}
		}

		public string DayText
		{
			get
			{
				return DayNumberText.Text;

			}
			set
			{
				if(value!=null)
				{
					DayNumberText.Text = value;
					//Update the Text Position
					UpdateView();
				}
			}
		}

		public TextPosition DayTextPosition
		{
			get
			{
				return this.oTextPosition;
			}
			set
			{
				this.oTextPosition = value;
				this.UpdateView();
				
			}
		}

		#endregion

		/// <summary>
		/// Scales the bar linearly between minScale and maxScale and aligns its bottom with the
		/// panel's bottom. For example, val 5 on a 0 to 10 scale in a cell of height 25 gives a bar
		/// 12.5 high whose top is at 25 - 12.5 = 12.5.
		/// </summary>
		internal void SetBar(float val, float minScale, float maxScale)
		{			
			Bar.Visible = true;			
			Bar.Height = (val - minScale)/(maxScale - minScale) * Height;
			Bar.Location = new Prodige.Drawing.Vector(Bar.Location.X, DayPanel.Height - Bar.Height);					
		}

		/// <summary>
		/// Resets a cell for reuse: it empties the caption but leaves the caption's visibility as
		/// it is, and setting Enabled to true hides the cross.
		/// </summary>
		internal void Clear()
		{
			DayPanel.Visible = false;
			Bar.Visible = false;
			DataText.Text = "";
			Enabled = true;
			TodayMark.Visible = false;
			
		}
		/// <summary>
		/// Drops the font by one point and measures again until the caption fits DateArea's width
		/// or the size is no longer above 1. For example, if the text is 45 units wide at 8 pt in a
		/// 38-unit area, it retries at 7 pt, then 6 pt, and so on.
		/// </summary>
		private void UpdateDataTextSize()
		{			
			float width = this.DateArea.Width;
			if(DataText.TextAppearance.Size > 1 && DataText.RectangleDeviceToElement((Prodige.Drawing.FRectangle)DataText.GetTextPixelBounds()).Width > width)
			{
				DataText.TextAppearance.Size--;
				UpdateDataTextSize();
			}
		}

		/// <summary>
		/// Makes the arrow a square whose side is the larger of the text's width and height,
		/// centred on the text's location.
		/// </summary>
		private void UpdateTodayMarkPosition()
		{
			Prodige.Drawing.FRectangle rect = this.DayNumberText.RectangleDeviceToElement((Prodige.Drawing.FRectangle)this.DayNumberText.GetTextPixelBounds());
			
			this.TodayMark.Height = this.TodayMark.Width = rect.Width> rect.Height? rect.Width : rect.Height;
			TodayMark.Location = new Prodige.Drawing.Vector(DayNumberText.Location.X - TodayMark.Width/2f,DayNumberText.Location.Y - TodayMark.Height/2f);
		}

		/// <summary>
		/// The location is the number's centre. For a 40x25 panel: Center gives (20, 12.5),
		/// ButtomLeft gives (10 + 3, 25 - 6.25) = (13, 18.75), and TopRight gives (40 - 10 - 3,
		/// 15.5) = (27, 15.5).
		/// </summary>
		private void UpdateDayNumberPosition()
		{
			const float innerOffset = 3f;//LeftMargin from day box
			const float OuterOffset = 12.5f;//TopMargin from day box
			const float textWidth = 20f;
			switch(this.oTextPosition)
			{
				case TextPosition.ButtomCenter:
					DayNumberText.Location = new Prodige.Drawing.Vector(this.DayPanel.Width/2f, DayPanel.Height - OuterOffset/2f);
					break;
				case TextPosition.ButtomLeft :					
					DayNumberText.Location = new Prodige.Drawing.Vector(textWidth/2f + innerOffset, DayPanel.Height - OuterOffset/2f);
					break;
				case TextPosition.ButtomRight:
					DayNumberText.Location = new Prodige.Drawing.Vector(DayPanel.Width - textWidth/2f - innerOffset, DayPanel.Height - OuterOffset);
					break;
				case TextPosition.Center :
					DayNumberText.Location = new Prodige.Drawing.Vector(DayPanel.Width/2f, DayPanel.Height/2f);
					break;
				case TextPosition.CenterLeft :
					DayNumberText.Location = new Prodige.Drawing.Vector(textWidth/2f + innerOffset, DayPanel.Height/2f);
					break;
				case TextPosition.CenterRight:
					DayNumberText.Location = new Prodige.Drawing.Vector(DayPanel.Width - textWidth/2f - innerOffset, DayPanel.Height/2f);
					break;
				case TextPosition.TopCenter:
					DayNumberText.Location = new Prodige.Drawing.Vector(DayPanel.Width/2f, OuterOffset + innerOffset);
					break;
				case TextPosition.TopLeft:				
					DayNumberText.Location = new Prodige.Drawing.Vector(textWidth/2f + innerOffset, OuterOffset + innerOffset);
					break;
				case TextPosition.TopRight:
					DayNumberText.Location = new Prodige.Drawing.Vector(DayPanel.Width - textWidth/2f - innerOffset, OuterOffset + innerOffset);
					break;
			}		
	

		}

		/// <summary>
		/// The cross and the arrow are positioned from DayNumberText.Location, so the number has to
		/// be moved before them, or they would be centred on its old spot.
		/// </summary>
		private void UpdateView()
		{
			//Update the Day Number Position first.
			UpdateDayNumberPosition();
			
			if(this.DisabledShape.Visible)
			{
				this.DisabledShape.Location = new Prodige.Drawing.Vector(this.DayNumberText.Location.X - this.DisabledShape.Width/2f,
					this.DayNumberText.Location.Y - this.DisabledShape.Height/2f);
			}

			if(this.TodayMark.Visible)
			{
				UpdateTodayMarkPosition();
			}	
			
			// The panel is shown only while selected and takes the Selected style, with Normal as
			// the fallback.
			if(this.DayPanel.Style != "" || this.DayPanel.Fill == null)
			{
				if(oSelected)
				{
					DayPanel.Visible = true;
				}
				else
				{
					DayPanel.Visible = false;
				}
				DayPanel.Style = oSelected ? "Selected" : "Normal";
			}
		}
		
		/// <summary>
		/// Copies display flags only, and ShowBorder twice. Day text, value, selection, caption
		/// text, bar height and enabled state are not copied.
		/// </summary>
		internal DayBox Clone()
		{
			DayBox todayBox = new DayBox();
			todayBox.ShowBorder = this.ShowBorder;
			todayBox.DataTextSize = DataTextSize;
			todayBox.Bar.Visible = this.Bar.Visible;
			todayBox.ShowBorder = this.ShowBorder;						
			todayBox.BackColor.Fill = this.BackColor.Fill;
			todayBox.BackColor.Visible = this.BackColor.Visible;
			todayBox.TodayMark.Visible = this.TodayMark.Visible;
			return todayBox;
		}

		/// <summary>
		/// Refits the caption font before the base class applies the new bounds; the width it
		/// measures against is DateArea's, which this method does not change.
		/// </summary>
		protected override bool SetBoundsCore(Prodige.Drawing.FRectangle newBounds, Prodige.Drawing.BoundsChanges changes)
		{
			this.UpdateDataTextSize();
			return base.SetBoundsCore (newBounds, changes);
		}

		#region Private Event Handlers

		/// <summary>
		/// Attached to DayPanel.Click in InitializeComponent, but takes no action.
		/// </summary>
		private void DayPanel_Click(object sender, Prodige.Drawing.InputEventArgs e)
		{
		}
		private void DayNumberText_Click(object sender, Prodige.Drawing.InputEventArgs e)
		{
		}

		#endregion
	}
}
