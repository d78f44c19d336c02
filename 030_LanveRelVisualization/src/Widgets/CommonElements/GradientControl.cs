/*
 * A compact color-picking control that shows a horizontal gradient preview between a left and a
 * right button; each button either opens a shared ColorDialog or raises an event for the host to
 * handle. The constructor builds the drawing elements, recolors the button styles from the
 * SIComboContainer theme and paints an initial red-to-green preview. Every color change goes
 * through SetGradient, which rebuilds the preview fill. Layout runs in SetBoundsCore, which places
 * the left button (when shown), the preview and the right button from left to right. OneColorState
 * hides the left button and forces a layout pass.
 */
using System.Drawing;
using System.Windows.Forms;
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using LanveRel.Visualization.Canvas.GraphicElements.ComboContainer;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Drawing;

namespace LanveRel.Visualization.Widgets.CommonElements  
{
	public class GradientControl : Prodige.Drawing.Picture
	{
		public delegate void GradientColorsUpdated();
		public delegate void LeftButtonClicked();
		public delegate void RightButtonClicked();
		public event GradientColorsUpdated GradientColorsUpdatedEvent;
		public event LeftButtonClicked LeftButtonClick;
		public event RightButtonClicked RightButtonClick;
		/// <summary>
		/// Spacing in drawing units between the border, the buttons and the preview; it is used in
		/// both height and width layout.
		/// </summary>
		private const int GAP=2;
		private System.Drawing.Color oStartColor;
		private System.Drawing.Color oEndColor;
		private float oStartBlend;
		private float oEndBlend;
		/// <summary>
		/// Top-left origin for whichever element comes first: the left button group, or the preview
		/// when the left button is hidden.
		/// </summary>
		private Vector oStartLocation = new Vector(GAP,GAP);

		private Prodige.Drawing.Rectangle GradientPreview;

		private Prodige.Drawing.Rectangle RightColorPicker;
		private Prodige.Drawing.Polyline RightArrow;
		private bool oOwnColorPicker=true;
		private Prodige.Drawing.ElementCollection oCaps;
		private ColorDialog oColorDialog;
		private Prodige.Drawing.Rectangle ControlBorder;
		private CapColor oCapColor;
		private bool oOneColor = false;

		private Prodige.Drawing.PointText EmptyColor;

		private Prodige.Drawing.Group RightButtonGroup;
		private Prodige.Drawing.Rectangle LeftColorPicker;
		private Prodige.Drawing.Polyline LeftArrow;
		private Prodige.Drawing.Group LeftButtonGroup;
		/// <summary>
		/// Checkerboard fill behind the preview so that transparent colors stay visible;
		/// SetBoundsCore keeps its location and size equal to GradientPreview.
		/// </summary>
		private Prodige.Drawing.Rectangle rectangle1;
		/// <summary>
		/// When true, SetBoundsCore lays out again even though the size is unchanged, and it leaves
		/// the border width and (with the left button visible) the preview height alone.
		/// </summary>
		private bool oRunAnyway;

		public GradientControl()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
			// The style lookups below need the styles that InitializeComponent registered, so this
			// theme recoloring must follow that call.
			oCaps = new ElementCollection();

			//XP styles setup
			((FillParent)Styles["ButtonArrow"].Stroke).Color       = SIComboContainer.ArrowColor_WinXp;
			((GradientFill)(Styles["XP_ButtonNormal"].Fill as LinearGradientFill)).StartColor = SIComboContainer.BottomRightColor_WinXp;
			((GradientFill)(Styles["XP_ButtonNormal"].Fill as LinearGradientFill)).EndColor =SIComboContainer.TopLeftColor_WinXp;
			((FillParent)Styles["XP_ButtonNormal"].Stroke).Color   = SIComboContainer.ArrowRectangleBorder_WinXp;
			((GradientFill)(Styles["XP_ButtonHover"].Fill as LinearGradientFill)).StartColor = SIComboContainer.MouseOverBottomRightColor_WinXp;
			((GradientFill)(Styles["XP_ButtonHover"].Fill as LinearGradientFill)).EndColor =SIComboContainer.MouseOverTopLeftColor_WinXp;
			((FillParent)Styles["XP_ButtonHover"].Stroke).Color    = SIComboContainer.ArrowMouseOverRectangleBorder_WinXp;
			((FillParent)Styles["XP_ControlBorder"].Stroke).Color  = ThemedColors.ControlBorder;
			((FillParent)GradientPreview.Stroke).Color = SIComboContainer.ArrowRectangleBorder_WinXp;
			//XP styles setup END
			oColorDialog = new ColorDialog();
			oStartColor = System.Drawing.Color.Red;
			oEndColor = System.Drawing.Color.Green;
			oStartBlend=1;
			oEndBlend=0;
			// Paints the preview from the defaults just set, so it matches the stored colors
			// before any user input.
			SetGradient();
		}

		private void InitializeComponent()
		{ 
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GradientControl));
			Prodige.Drawing.Styles.Stroke stroke2 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((int)(((byte)(178)))), ((int)(((byte)(200)))), ((int)(((byte)(244))))));
			Prodige.Drawing.Styles.Stroke stroke4 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(97)))), ((int)(((byte)(133))))));
			Prodige.Drawing.Styles.Stroke stroke5 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(157)))), ((int)(((byte)(185))))));
			Prodige.Drawing.Styles.TextAppearance textAppearance4 = new Prodige.Drawing.Styles.TextAppearance();
			this.GradientPreview = new Prodige.Drawing.Rectangle();
			this.RightColorPicker = new Prodige.Drawing.Rectangle();
			this.RightArrow = new Prodige.Drawing.Polyline();
			this.ControlBorder = new Prodige.Drawing.Rectangle();
			this.EmptyColor = new Prodige.Drawing.PointText();
			this.RightButtonGroup = new Prodige.Drawing.Group();
			this.LeftColorPicker = new Prodige.Drawing.Rectangle();
			this.LeftArrow = new Prodige.Drawing.Polyline();
			this.LeftButtonGroup = new Prodige.Drawing.Group();
			this.rectangle1 = new Prodige.Drawing.Rectangle();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			// 
			// GradientPreview
			// 
			this.GradientPreview.Location = new Vector(18F, 2F);
			this.GradientPreview.RenderAppearance = new Prodige.Drawing.Styles.RenderAppearance(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
			this.GradientPreview.Size = new Prodige.Drawing.FSize(72.52159F, 16F);
			stroke2.Alignment = System.Drawing.Drawing2D.PenAlignment.Center;
			stroke2.Width = 1F;
			this.GradientPreview.Stroke = stroke2;
			// 
			// RightColorPicker
			// 
			this.RightColorPicker.CornerRadii = new Prodige.Drawing.Radii(1F, 1F);
			this.RightColorPicker.Location = new Vector(92.00246F, 2F);
			this.RightColorPicker.Size = new Prodige.Drawing.FSize(14F, 16F);
			this.RightColorPicker.Style = "XP_ButtonNormal";
			this.RightColorPicker.Click += new InputEventHandler(this.RightColorPicker_Click);
			this.RightColorPicker.MouseEnter += new InputEventHandler(this.RightColorPicker_MouseEnter);
			this.RightColorPicker.MouseLeave += new InputEventHandler(this.RightColorPicker_MouseLeave);
			// 
			// RightArrow
			// 
			this.RightArrow.DrawAction = Prodige.Drawing.ShapeDrawAction.Stroke;
			this.RightArrow.Points.AddRange(new Vector[] {
															 new Vector(100.9F, 7.5F),
															 new Vector(97.5F, 10.55999F),
															 new Vector(100.9F, 13.62F)});
			this.RightArrow.Rotation = 270F;
			this.RightArrow.Style = "ButtonArrow";
			this.RightArrow.Click += new InputEventHandler(this.RightArrow_Click);
			this.RightArrow.MouseEnter += new InputEventHandler(this.RightArrow_MouseEnter);
			// 
			// ControlBorder
			// 
			this.ControlBorder.DrawAction = Prodige.Drawing.ShapeDrawAction.Stroke;
			this.ControlBorder.Location = new Vector(0F, 0F);
			this.ControlBorder.Size = new Prodige.Drawing.FSize(108F, 20F);
			this.ControlBorder.Style = "XP_ControlBorder";
			// 
			// EmptyColor
			// 
			this.EmptyColor.Location = new Vector(53.93259F, 11.12196F);
			this.EmptyColor.RenderAppearance = new Prodige.Drawing.Styles.RenderAppearance(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
			this.EmptyColor.Text = "Transparent";
			textAppearance4.FaceName = "Ariel";
			textAppearance4.Size = 9F;
			this.EmptyColor.TextAppearance = textAppearance4;
			this.EmptyColor.Visible = false;
			// 
			// RightButtonGroup
			// 
			((Prodige.Drawing.ElementCollection)(this.RightButtonGroup.Elements)).AddRange(new Prodige.Drawing.Element[] {
																															 this.RightColorPicker,
																															 this.RightArrow});
			// 
			// LeftColorPicker
			// 
			this.LeftColorPicker.CornerRadii = new Prodige.Drawing.Radii(1F, 1F);
			this.LeftColorPicker.Location = new Vector(2F, 2F);
			this.LeftColorPicker.Size = new Prodige.Drawing.FSize(14F, 16F);
			this.LeftColorPicker.Style = "XP_ButtonNormal";
			this.LeftColorPicker.Click += new InputEventHandler(this.LeftColorPicker_Click);
			this.LeftColorPicker.MouseEnter += new InputEventHandler(this.LeftColorPicker_MouseEnter);
			this.LeftColorPicker.MouseLeave += new InputEventHandler(this.LeftColorPicker_MouseLeave);
			// 
			// LeftArrow
			// 
			this.LeftArrow.DrawAction = Prodige.Drawing.ShapeDrawAction.Stroke;
			this.LeftArrow.Points.AddRange(new Vector[] {
															new Vector(10.9F, 7F),
															new Vector(7.5F, 10.06F),
															new Vector(10.9F, 13.12F)});
			this.LeftArrow.Rotation = 270F;
			this.LeftArrow.Style = "ButtonArrow";
			this.LeftArrow.Click += new InputEventHandler(this.LeftArrow_Click);
			this.LeftArrow.MouseEnter += new InputEventHandler(this.LeftArrow_MouseEnter);
			// 
			// LeftButtonGroup
			// 
			((Prodige.Drawing.ElementCollection)(this.LeftButtonGroup.Elements)).AddRange(new Prodige.Drawing.Element[] {
																															 this.LeftColorPicker,
																															 this.LeftArrow});
			// 
			// rectangle1
			// 
			this.rectangle1.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
			this.rectangle1.Fill = new Prodige.Drawing.Styles.HatchFill(System.Drawing.Drawing2D.HatchStyle.LargeCheckerBoard, System.Drawing.Color.White, System.Drawing.Color.Silver);
			this.rectangle1.Location = new Vector(18F, 2F);
			this.rectangle1.RenderAppearance = new Prodige.Drawing.Styles.RenderAppearance(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
			this.rectangle1.Size = new Prodige.Drawing.FSize(72.52159F, 16F);
			// 
			// GradientControl
			// 
			((Prodige.Drawing.ElementCollection)(this.Elements)).AddRange(new Prodige.Drawing.Element[] {
																											this.rectangle1,
																											this.GradientPreview,
																											this.ControlBorder,
																											this.EmptyColor,
																											this.RightButtonGroup,
																											this.LeftButtonGroup});
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill5 = new Prodige.Drawing.Styles.LinearGradientFill();
			linearGradientFill5.Angle = 30F;
			this.Fill = linearGradientFill5;
			this.ImageDataObjects.Add(new Prodige.Drawing.ImageData("combo", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects")))));
			// 
			// XP_ButtonNormal
			// 
			Prodige.Drawing.Styles.Stroke stroke1_2 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((int)(((byte)(162)))), ((int)(((byte)(208)))), ((int)(((byte)(234))))));
			stroke1_2.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			stroke1_2.Width = 1F;
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill1 = new Prodige.Drawing.Styles.LinearGradientFill();
			linearGradientFill1.Angle = 222F;
			linearGradientFill1.BlendFactors.AddRange(new Prodige.Drawing.Styles.BlendFactor[] {
																								   new Prodige.Drawing.Styles.BlendFactor(0F, 0F),
																								   new Prodige.Drawing.Styles.BlendFactor(1F, 0.41F)});
			linearGradientFill1.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			linearGradientFill1.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(173)))), ((int)(((byte)(201)))), ((int)(((byte)(249)))));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("XP_ButtonNormal", stroke1_2, linearGradientFill1, null, null));
			// 
			// XP_ButtonHover
			// 
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill2 = new Prodige.Drawing.Styles.LinearGradientFill();
			linearGradientFill2.Angle = 217F;
			linearGradientFill2.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(225)))), ((int)(((byte)(234)))), ((int)(((byte)(234)))));
			linearGradientFill2.EndOpacity = 0F;
			linearGradientFill2.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(173)))), ((int)(((byte)(201)))), ((int)(((byte)(249)))));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("XP_ButtonHover", new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((int)(((byte)(178)))), ((int)(((byte)(200)))), ((int)(((byte)(244)))))), linearGradientFill2, null, null));
			// 
			// ButtonArrow
			// 
			stroke4.EndCap = System.Drawing.Drawing2D.LineCap.Square;
			stroke4.LineJoin = System.Drawing.Drawing2D.LineJoin.Miter;
			stroke4.StartCap = System.Drawing.Drawing2D.LineCap.Square;
			stroke4.Width = 2F;
			this.Styles.Add(new Prodige.Drawing.Styles.Style("ButtonArrow", stroke4, null, null, null));
			// 
			// XP_ControlBorder
			// 
			stroke5.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
			stroke5.Width = 0F;
			this.Styles.Add(new Prodige.Drawing.Styles.Style("XP_ControlBorder", stroke5, null, null, null));
			// 
			// XP_ButtonDisabled
			// 
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill3 = new Prodige.Drawing.Styles.LinearGradientFill();
			linearGradientFill3.Angle = 195F;
			linearGradientFill3.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			linearGradientFill3.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(169)))), ((int)(((byte)(169)))), ((int)(((byte)(169)))));
			linearGradientFill3.StartOpacity = 0.7843137F;
			this.Styles.Add(new Prodige.Drawing.Styles.Style("XP_ButtonDisabled", new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.DarkGray), linearGradientFill3, null, null));
			// 
			// ButtonArrowDisabled
			// 
			this.Styles.Add(new Prodige.Drawing.Styles.Style("ButtonArrowDisabled", new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.Gray), null, null, null, "ButtonArrow", Prodige.Drawing.Styles.StylePrecedence.Local));
			// 
			// XP_ControlBorderDisabled
			// 
			this.Styles.Add(new Prodige.Drawing.Styles.Style("XP_ControlBorderDisabled", new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.Gray), null, null, null, "XP_ControlBorder", Prodige.Drawing.Styles.StylePrecedence.Local));
			// 
			// LinearGradientDisabled
			// 
			this.Styles.Add(new Prodige.Drawing.Styles.Style("LinearGradientDisabled", null, new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))))), null, null));
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();

		}
	
		/// <summary>
		/// Shrinks the "Transparent" label one point at a time, recursing and measuring its pixel
		/// bounds again on each call, until it fits inside the preview's width and height.
		/// </summary>
		private void DecreaseTextSize()
		{
			Prodige.Drawing.FRectangle bound = EmptyColor.RectangleDeviceToElement(
				EmptyColor.GetTextPixelBounds());

			if (bound.Width > (this.GradientPreview.Width) ||
				bound.Height > (this.GradientPreview.Height))  
			{
				EmptyColor.TextAppearance.Size -= 1;
				DecreaseTextSize();
				if (bound.Width < (this.GradientPreview.Width) &&
					bound.Height < (this.GradientPreview.Height))  
				{
					EmptyColor.TextAppearance.Size -=1;
				}
			}
		}

		/// <summary>
		/// In one-color mode this copies EndColor into StartColor through the setter, which also
		/// rebuilds the gradient. It then forces SetBoundsCore with the current bounds so the
		/// preview moves to the freed left slot or back beside the left button.
		/// </summary>
		private void UpdateStracture()
		{
			if(oOneColor)
			{
				LeftButtonGroup.Visible = false;
				StartColor = EndColor;
			}
			else
			{
				LeftButtonGroup.Visible = true;
			}
			oRunAnyway = true;
			this.SetBoundsCore(this.Bounds, BoundsChanges.Size);
			oRunAnyway = false;
		}

		public void SetBackgroundSize(System.Drawing.SizeF size)
		{
			
		}

		public void SetBackgroundGradient(float angle, 
			float blendFactorFirstStart,
			float blendFactorFirstEnd,
			float blendFactorSecondStart,
			float blendFactorSecondEnd,
			System.Drawing.Color startColor, 
			System.Drawing.Color endColor)

		{
			
		}
	
		/// <summary>
		/// Builds a fresh two-stop fill at angle 0 on every call. Each stop's opacity is alpha/255,
		/// so alpha 128 gives about 0.502. In one-color mode both stops use the end color. A
		/// transparent end color (Color.Empty or alpha 0) shows the label and dims the checkerboard
		/// background to 0.3.
		/// </summary>
		internal void SetGradient()
		{
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill4 = new Prodige.Drawing.Styles.LinearGradientFill();
			linearGradientFill4.BlendFactors.AddRange(new Prodige.Drawing.Styles.BlendFactor[] {
																								   new Prodige.Drawing.Styles.BlendFactor(0F, 0F),
																								   new Prodige.Drawing.Styles.BlendFactor(1F, 1F)});
			linearGradientFill4.Angle = 0F;

			if(oOneColor)
			{
				if(oEndColor==System.Drawing.Color.Empty || oEndColor.A == 0)
				{
					this.EmptyColor.Visible = true;
					(rectangle1.Fill as Prodige.Drawing.Styles.HatchFill).BackgroundOpacity = .3F;
				}
				else
				{
					this.EmptyColor.Visible = false;
					(rectangle1.Fill as Prodige.Drawing.Styles.HatchFill).BackgroundOpacity = 1.0F;
				}
				linearGradientFill4.StartColor = this.oEndColor;
				linearGradientFill4.StartOpacity = oEndColor.A/255.0F;
				linearGradientFill4.EndColor = this.oEndColor;
				linearGradientFill4.EndOpacity = oEndColor.A/255.0F;
			}
			else
			{
				this.EmptyColor.Visible = false;
				(rectangle1.Fill as Prodige.Drawing.Styles.HatchFill).BackgroundOpacity = 1.0F;
				linearGradientFill4.StartColor = this.oStartColor;
				linearGradientFill4.StartOpacity = oStartColor.A/255.0F;
				linearGradientFill4.EndColor = this.oEndColor;
				linearGradientFill4.EndOpacity = oEndColor.A/255.0F;

				// Color equality compares more than ARGB, so only Color.Empty itself shows the
				// label here; a zero-alpha color built with FromArgb does not.
				if(oStartColor == System.Drawing.Color.Empty && oEndColor == System.Drawing.Color.Empty)
				{
					EmptyColor.Visible = true;
				}
				else
				{
					EmptyColor.Visible = false;				
				}
			}

			GradientPreview.Fill = linearGradientFill4;
		}

		/// <summary>
		/// When true, the button clicks open the internal ColorDialog. When false, they raise
		/// LeftButtonClick or RightButtonClick instead. The setter only stores the value.
		/// </summary>
		public bool OwnColorPicker
		{
			get
			{
				return this.oOwnColorPicker;				
			}
			set
			{
				if(oOwnColorPicker !=value)
				{
					oOwnColorPicker = value;
				}
			}
		}

		public bool OneColorState
		{
			get { return oOneColor; }
			set 
			{ 
				if(oOneColor != value)
				{
					oOneColor = value;
					UpdateStracture();
				}
			}
		}

		public System.Drawing.Color StartColor
		{
			get
			{	
				if(EmptyColor.Visible)
				{
					// While the "Transparent" label is visible, the start color is reported with
					// alpha 0 and its RGB kept.
					return System.Drawing.Color.FromArgb(0,this.oStartColor);
				}
				return this.oStartColor;
			}
			set
			{
				this.oStartColor=value;
				SetGradient();
			}
		}
	
		public System.Drawing.Color EndColor
		{
			get
			{
				return this.oEndColor;
			}
			set
			{
				this.oEndColor=value;
				SetGradient();
			}
		}

		/// <summary>
		/// Another name for EndColor, which is the only color used in one-color mode.
		/// </summary>
		public System.Drawing.Color CurrentColor
		{
			get
			{
				return this.oEndColor;
			}
			set
			{
				this.oEndColor=value;
				SetGradient();
			}
		}

		/// <summary>
		/// Heights become the new height minus 2*GAP, so a height of 20 gives 16. If both button
		/// groups are 14 wide and the control is 108 wide, the preview starts at x=18 with width
		/// 108-14-14-8-1=71. The right button then sits at 18+71+2=91. With the left button hidden,
		/// the preview starts at 2 with width 108-14-6-1=87, and the right button again lands at
		/// 91.
		/// </summary>
		protected override	bool	SetBoundsCore( FRectangle newBounds, BoundsChanges changes )
		{
			FRectangle oldBounds = this.Bounds;
			if((oldBounds.Height != newBounds.Height) || (Bounds.Width != newBounds.Width) || oRunAnyway)
			{
				if(LeftButtonGroup.Visible)
					LeftColorPicker.Height = newBounds.Height - 2 * GAP;
				else
				{
					GradientPreview.Height = newBounds.Height - 2 * GAP;
					rectangle1.Height = GradientPreview.Height;
				}
				RightColorPicker.Height = newBounds.Height - 2 * GAP;
				if(!oRunAnyway)
				{
					GradientPreview.Height = newBounds.Height - 2 * GAP;
					rectangle1.Height = GradientPreview.Height;
				}

				if(LeftButtonGroup.Visible)
				{
					LeftButtonGroup.Location = oStartLocation;
					GradientPreview.Location = new Prodige.Drawing.Vector(LeftButtonGroup.Right + GAP,GAP);
					rectangle1.Location = GradientPreview.Location;
					GradientPreview.Width = newBounds.Width - LeftButtonGroup.Width 
						- RightButtonGroup.Width - (4 * GAP)- 1;
					rectangle1.Width = GradientPreview.Width;
				}
				else
				{
					GradientPreview.Location = oStartLocation;
					rectangle1.Location = GradientPreview.Location;
					GradientPreview.Width = newBounds.Width - RightButtonGroup.Width - GAP - GAP - GAP- 1; 
					rectangle1.Width = GradientPreview.Width;
				}
				RightButtonGroup.Location = new Prodige.Drawing.Vector(GradientPreview.Right + GAP,GAP);

				if(!oRunAnyway)
				{
					ControlBorder.Width = newBounds.Width - 1;
				}
			}

			// Runs even when the size is unchanged, so the label stays centered on the preview.
			if(EmptyColor.Visible)
			{
				EmptyColor.Location = new Prodige.Drawing.Vector(
					GradientPreview.Location.X + GradientPreview.Width/2,
					GradientPreview.Location.Y + GradientPreview.Height/2);
			}
			// Always reports the bounds as accepted.
			return true;
		}

		#region Event handlers

		private float lastLength;
		/// <summary>
		/// The style is reset before the modal dialog opens. The chosen color goes straight into
		/// the field, so SetGradient must be called explicitly. GradientColorsUpdatedEvent fires
		/// only when the user confirms with OK; setting StartColor in code does not raise it.
		/// </summary>
		private void LeftColorPicker_Click(object sender, InputEventArgs e) 
		{
			LeftColorPicker.Style = "XP_ButtonNormal";
			if(this.OwnColorPicker)
			{
				if(DialogResult.OK == oColorDialog.ShowDialog())
				{
					this.oStartColor = oColorDialog.Color;
					this.SetGradient();
					if(this.GradientColorsUpdatedEvent != null)
						this.GradientColorsUpdatedEvent();
				}
			}
			else
			{
				if(LeftButtonClick != null)
					LeftButtonClick();
			}

		}

		/// <summary>
		/// Mirrors the left handler for the end color. This is the only picker reachable in
		/// one-color mode, where the left group is hidden.
		/// </summary>
		private void RightColorPicker_Click(object sender, InputEventArgs e) 
		{
			this.RightColorPicker.Style = "XP_ButtonNormal";
			if(this.OwnColorPicker)
			{
				if(DialogResult.OK == oColorDialog.ShowDialog())
				{
					this.oEndColor = oColorDialog.Color;
					this.SetGradient();			
					if(this.GradientColorsUpdatedEvent != null)
						this.GradientColorsUpdatedEvent();
				}
			}
			else
			{
				if(RightButtonClick != null)
					RightButtonClick();
			}

		}

		/// <summary>
		/// The arrow is drawn on top of its button, so clicks on it are forwarded to the same
		/// handler.
		/// </summary>
		private void LeftArrow_Click(object sender, InputEventArgs e) 
		{
			LeftColorPicker_Click(sender,e);
		}

		private void RightArrow_Click(object sender, InputEventArgs e) 
		{
			RightColorPicker_Click(sender,e);
		}

		/// <summary>
		/// Acts on the left mouse button only. It finds the point on the polyline closest to the
		/// page point within a 500-unit search radius, slides the cap to that relative length and
		/// remembers the length in lastLength.
		/// </summary>
		private void Track(ElementMouseEventArgs e, Prodige.Drawing.Polyline line,CapColor cap)
		{
			if(e.Button == MouseButtons.Left)
			{
				line.PointPageToElement(e.PagePoint);

				const float SearchRadiusInDevice = 500F;
				PathPosition position = line.PathInterpolator.FindClosestPosition(
					new Vector(e.PagePoint), SearchRadiusInDevice );
				if(position.IsValid)
				{
					cap.PathRelativeMove(line,position.RelativeLength,false);
					lastLength = position.RelativeLength;
				}
			}
		}

		/// <summary>
		/// Selects the first CapColor element whose rectangle outline lies within 60 units of the
		/// pointer. It stops at the first match and leaves oCapColor unchanged if no cap is close
		/// enough.
		/// </summary>
		private void background_MouseDown(object sender, ElementMouseEventArgs e)
		{
			for(int i =0;i<Elements.Count;i++)
			{
				if(this.Elements[i] is CapColor)
				{
					CapColor cap = this.Elements[i] as CapColor;
					Prodige.Drawing.Rectangle tempRect = cap.Rect;
					tempRect.Location = cap.Location;
					Prodige.Drawing.PathPosition pos = tempRect.PathInterpolator.FindClosestPosition(new Vector(e.ElementPoint),60.0F);	
					if(pos.IsValid)
					{					
						this.oCapColor = cap;
						break;
					}
				}
			}
			
		}
		
		private void background_MouseMove(object sender, ElementMouseEventArgs e)
		{		
			Treck(e);
		}

		/// <summary>
		/// Releasing the button ends any cap drag by clearing the selected cap.
		/// </summary>
		private void background_MouseUp(object sender, ElementMouseEventArgs e)
		{
			oCapColor = null;
		}

		private void Treck(ElementMouseEventArgs e)
		{
		}

		private void background_MouseEnter(object sender, InputEventArgs e)
		{
			oCapColor = null;
		}

		private void LeftButton_MouseLeave(object sender, InputEventArgs e)
		{
			LeftColorPicker.Style = "XP_ButtonNormal";
		}

		private void RightColorPicker_MouseEnter(object sender, InputEventArgs e)
		{
			RightColorPicker.Style = "XP_ButtonHover";
		}

		private void RightColorPicker_MouseLeave(object sender, InputEventArgs e)
		{
			RightColorPicker.Style = "XP_ButtonNormal";
		}

		private void LeftColorPicker_MouseEnter(object sender, InputEventArgs e)
		{
			LeftColorPicker.Style = "XP_ButtonHover";
		}

		private void LeftColorPicker_MouseLeave(object sender, InputEventArgs e)
		{
			LeftColorPicker.Style = "XP_ButtonNormal";
		}

		private void LeftArrow_MouseEnter(object sender, InputEventArgs e)
		{
			LeftColorPicker.Style = "XP_ButtonHover";
		}

		private void RightArrow_MouseEnter(object sender, InputEventArgs e)
		{
			RightColorPicker.Style = "XP_ButtonHover";
		}
		#endregion

		internal float StartBlend
		{
			get
			{
				return oStartBlend;
			}
			set
			{
				oStartBlend = value;
			}
		}

		internal float EndBlend
		{
			get
			{
				return oEndBlend;
			}
			set
			{
				oEndBlend = value;
			}
		}

		/// <summary>
		/// Hides the base property so that the visual state follows the enabled state. Disabling
		/// swaps in the disabled styles and replaces the preview fill. Enabling clears the
		/// preview's style and calls SetGradient, because the disabled path removed the gradient
		/// fill.
		/// </summary>
		public new bool Enabled
		{
			get { return base.Enabled; }
			set 
			{
				base.Enabled = value;
				if(value)
				{
					LeftColorPicker.Style = "XP_ButtonNormal";
					RightColorPicker.Style = "XP_ButtonNormal";
					LeftArrow.Style = "ButtonArrow";
					RightArrow.Style = "ButtonArrow";
					ControlBorder.Style = "XP_ControlBorder";
					GradientPreview.Style="";
					this.SetGradient();
				}
				else
				{
					LeftColorPicker.Style = "XP_ButtonDisabled";
					RightColorPicker.Style = "XP_ButtonDisabled";
					LeftArrow.Style = "ButtonArrowDisabled";
					RightArrow.Style = "ButtonArrowDisabled";
					GradientPreview.Fill.Reset();
					// The preview is shown in light grey. The stored colours are kept, and
					// re-enabling rebuilds the preview from them.
					GradientPreview.Fill = new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.LightGray);

					ControlBorder.Style = "XP_ControlBorderDisabled";
				}
			}
		}

	}
}
