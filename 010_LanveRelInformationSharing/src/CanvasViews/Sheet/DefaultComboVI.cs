/*
 * Draws the closed face of a combo box on a vector canvas: a rounded white back, a stack of
 * gradient shapes over a 17-unit drop-down button, two arrow splines and a dotted focus frame,
 * with the selected item's text drawn on top. InitializeComponent builds the shapes at fixed
 * design coordinates, and SetSize re-lays them for the real size. On each pass, Draw reads theme
 * colours and combo state to pick colours and visibility. The parent view supplies the theme and
 * document, and SetParentCombo supplies the combo whose selection RefreshSelection copies into the
 * text; Draw does nothing until both are set.
 */
namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Drawing.Text;

	using Prodige.Drawing;
	using Prodige.Drawing.Styles;

	using LanveRel.InformationSharing.Documents;
	using LanveRel.Visualization.Canvas.Common;
	using LanveRel.Visualization.Canvas.GraphicElements.ComboContainer;

	using Prism.Runtime.Common.Drawing;
	using Prism.Runtime.AES.IntelliTheme;
	using Prism.Runtime.Base.Exceptions;

	public class DefaultComboVI 
		: LanveRel.Visualization.Canvas.VGPictureBase, 
		IComboContainedView
	{
		protected const int cLeftTextMargin = 6;
		/// <summary>
		/// Matches the 17-unit width given to every drop-down shape in InitializeComponent.
		/// </summary>
		internal const int cDropDownWidth = 17;

		/// <summary>
		/// Shown by RefreshSelection when the combo has no selected item.
		/// </summary>
		private string oDefaultCaption = "...";
		protected SIComboContainer _parentCombo = null;
		protected ComboBoxView _parentView = null;
		private System.Drawing.Font oFont = DrawingConstants.DefaultFont;
		private string oText = null;
		/// <summary>
		/// Color.Empty means no explicit colour, so ForeColor falls back to the theme.
		/// </summary>
		private System.Drawing.Color _foreColor = System.Drawing.Color.Empty;
		
		private Prodige.Drawing.Rectangle _back;
		private Prodige.Drawing.Rectangle _dropdownBack;
		private Prodige.Drawing.Rectangle _dropdownMask;
		private Prodige.Drawing.Rectangle _dropDownMask2;
		private Prodige.Drawing.Spline oComboArrow;
		private Prodige.Drawing.Spline oDroppedDownArrow;
		private Prodige.Drawing.Rectangle _dropDownMask4;
		private Prodige.Drawing.Rectangle _dropDownMask5;
		private Prodige.Drawing.Rectangle _dropDownMask3;
		private Prodige.Drawing.Rectangle _focusIndication;
		
		public DefaultComboVI()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// The theme font is read before the shapes are built, so a null view is rejected first.
		/// </summary>
		internal DefaultComboVI(ComboBoxView parentView)
		{
			if (parentView == null)
			{
				throw Exceptions.NullReference("parentView");
			}
			this._parentView = parentView;

			ThemeFontDef tfd = parentView.Theme.GetFontDef(ThemeFontDefs.OptionListItemsEditor);
			this.Font = tfd.Font;		
		
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
			Prodige.Drawing.Styles.Stroke stroke1 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.Gray);
			Prodige.Drawing.Styles.PathGradientFill pathgradientfill2 = new Prodige.Drawing.Styles.PathGradientFill();
			Prodige.Drawing.Styles.Stroke stroke3 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255))))));
			Prodige.Drawing.Styles.LinearGradientFill lineargradientfill4 = new Prodige.Drawing.Styles.LinearGradientFill(Prodige.Drawing.Styles.GradientType.LeftCenter);
			Prodige.Drawing.Styles.Stroke stroke5 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.White);
			Prodige.Drawing.Styles.PathGradientFill pathgradientfill6 = new Prodige.Drawing.Styles.PathGradientFill();
			Prodige.Drawing.Styles.Stroke stroke7 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.White);
			Prodige.Drawing.Styles.Stroke stroke8 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.White);
			Prodige.Drawing.Styles.PathGradientFill pathgradientfill9 = new Prodige.Drawing.Styles.PathGradientFill();
			Prodige.Drawing.Styles.PathGradientFill pathgradientfill10 = new Prodige.Drawing.Styles.PathGradientFill();
			Prodige.Drawing.Styles.LinearGradientFill lineargradientfill12 = new Prodige.Drawing.Styles.LinearGradientFill();
			Prodige.Drawing.Styles.RenderAppearance renderappearance11 = new Prodige.Drawing.Styles.RenderAppearance();
			Prodige.Drawing.Styles.Stroke stroke13 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.Gray);
			this._back = new Prodige.Drawing.Rectangle();
			this._dropdownMask = new Prodige.Drawing.Rectangle();
			this._dropdownBack = new Prodige.Drawing.Rectangle();
			this._dropDownMask2 = new Prodige.Drawing.Rectangle();
			this.oComboArrow = new Spline();
			this.oDroppedDownArrow = new Spline();
			this._dropDownMask4 = new Prodige.Drawing.Rectangle();
			this._dropDownMask5 = new Prodige.Drawing.Rectangle();
			this._dropDownMask3 = new Prodige.Drawing.Rectangle();
			this._focusIndication = new Prodige.Drawing.Rectangle();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			// _back
			// 
			this._back.CornerRadii = new Prodige.Drawing.Radii(2F, 2F);
			this._back.DrawAction = Prodige.Drawing.ShapeDrawAction.StrokeFill;
			this._back.Fill = new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.White);
			this._back.Location = new Prodige.Drawing.Vector(0F, 0F);
			this._back.Size = new Prodige.Drawing.FSize(185.5F, 27.5F);
			stroke1.TransformWidth = false;
			stroke1.Width = 1F;
			this._back.Stroke = stroke1;
			// 
			// _dropdownMask
			// 
			this._dropdownMask.CornerRadii = new Prodige.Drawing.Radii(1F, 1F);
			pathgradientfill2.BlendFactors.AddRange(new BlendFactor[] {
																	  new BlendFactor(0F, 0F),
																	  new BlendFactor(0.4F, 0F),
																	  new BlendFactor(1F, 1F)});
			pathgradientfill2.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			pathgradientfill2.EndOpacity = 0.3019608F;
			pathgradientfill2.FocusPoint = new Prodige.Drawing.Vector(0.9997851F, 0.9781022F);
			pathgradientfill2.PathType = Prodige.Drawing.Styles.PathType.Rectangle;
			pathgradientfill2.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			pathgradientfill2.StartOpacity = 0F;
			this._dropdownMask.Fill = pathgradientfill2;
			this._dropdownMask.Location = new Prodige.Drawing.Vector(167F, 1F);
			this._dropdownMask.Size = new Prodige.Drawing.FSize(17F, 24F);
			stroke3.Alignment = System.Drawing.Drawing2D.PenAlignment.Center;
			stroke3.TransformWidth = false;
			stroke3.Width = 1F;
			this._dropdownMask.Stroke = stroke3;
			// 
			// _dropdownBack
			// 
			this._dropdownBack.CornerRadii = new Prodige.Drawing.Radii(1F, 1F);
			lineargradientfill4.Angle = 90F;
			lineargradientfill4.BlendFocus = 1F;
			lineargradientfill4.BlendFocusScale = 1F;
			lineargradientfill4.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(128)))));
			lineargradientfill4.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(128)))));
			this._dropdownBack.Fill = lineargradientfill4;
			this._dropdownBack.Location = new Prodige.Drawing.Vector(167F, 1F);
			this._dropdownBack.Size = new Prodige.Drawing.FSize(17F, 24F);
			stroke5.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
			stroke5.TransformWidth = false;
			stroke5.Width = 1F;
			this._dropdownBack.Stroke = stroke5;
			// 
			// _dropDownMask2
			// 
			this._dropDownMask2.CornerRadii = new Prodige.Drawing.Radii(1F, 1F);
			this._dropDownMask2.DrawAction = Prodige.Drawing.ShapeDrawAction.StrokeFill;
			pathgradientfill6.BlendFactors.AddRange(new BlendFactor[] {
																	  new BlendFactor(0F, 0F),
																	  new BlendFactor(0.4F, 0F),
																	  new BlendFactor(1F, 1F)});
			pathgradientfill6.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(83)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			pathgradientfill6.EndOpacity = 0.3254902F;
			pathgradientfill6.FocusPoint = new Prodige.Drawing.Vector(0.01051933F, 0.03649635F);
			pathgradientfill6.PathType = Prodige.Drawing.Styles.PathType.Rectangle;
			pathgradientfill6.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			pathgradientfill6.StartOpacity = 0F;
			this._dropDownMask2.Fill = pathgradientfill6;
			this._dropDownMask2.Location = new Prodige.Drawing.Vector(167F, 1F);
			this._dropDownMask2.Size = new Prodige.Drawing.FSize(17F, 24F);
			// 
			// oComboArrow
			// 
			this.oComboArrow.DrawAction = Prodige.Drawing.ShapeDrawAction.Stroke;
			this.oComboArrow.Points.AddRange(new Prodige.Drawing.Vector[] {
																		  new Prodige.Drawing.Vector(200.5F, 69F),
																		  new Prodige.Drawing.Vector(204.75F, 72F),
																		  new Prodige.Drawing.Vector(209F, 69F)});
			stroke7.Width = 2F;
			this.oComboArrow.Stroke = stroke7;
			// 
			// oDroppedDownArrow
			// 
			this.oDroppedDownArrow.DrawAction = Prodige.Drawing.ShapeDrawAction.Stroke;
			this.oDroppedDownArrow.Points.AddRange(new Prodige.Drawing.Vector[] {
																				new Prodige.Drawing.Vector(164.5F, 55.5F),
																				new Prodige.Drawing.Vector(168.75F, 52.5F),
																				new Prodige.Drawing.Vector(173F, 55.5F)});
			stroke8.Width = 2F;
			this.oDroppedDownArrow.Stroke = stroke8;
			// 
			// _dropDownMask4
			// 
			this._dropDownMask4.CornerRadii = new Prodige.Drawing.Radii(1F, 1F);
			this._dropDownMask4.DrawAction = Prodige.Drawing.ShapeDrawAction.StrokeFill;
			pathgradientfill9.BlendFactors.AddRange(new BlendFactor[] {
																	  new BlendFactor(0F, 0F),
																	  new BlendFactor(0.4F, 0F),
																	  new BlendFactor(1F, 1F)});
			pathgradientfill9.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			pathgradientfill9.EndOpacity = 0.3019608F;
			pathgradientfill9.FocusPoint = new Prodige.Drawing.Vector(0.05173873F, 0.9489051F);
			pathgradientfill9.PathType = Prodige.Drawing.Styles.PathType.Rectangle;
			pathgradientfill9.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			pathgradientfill9.StartOpacity = 0F;
			this._dropDownMask4.Fill = pathgradientfill9;
			this._dropDownMask4.Location = new Prodige.Drawing.Vector(167F, 1F);
			this._dropDownMask4.Size = new Prodige.Drawing.FSize(17F, 24F);
			// 
			// _dropDownMask5
			// 
			this._dropDownMask5.CornerRadii = new Prodige.Drawing.Radii(1F, 1F);
			this._dropDownMask5.DrawAction = Prodige.Drawing.ShapeDrawAction.StrokeFill;
			pathgradientfill10.BlendFactors.AddRange(new BlendFactor[] {
																	   new BlendFactor(0F, 0F),
																	   new BlendFactor(0.4F, 0F),
																	   new BlendFactor(1F, 1F)});
			pathgradientfill10.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(96)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			pathgradientfill10.EndOpacity = 0.3764706F;
			pathgradientfill10.FocusPoint = new Prodige.Drawing.Vector(0.9482608F, 0.02189781F);
			pathgradientfill10.PathType = Prodige.Drawing.Styles.PathType.Rectangle;
			pathgradientfill10.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			pathgradientfill10.StartOpacity = 0F;
			this._dropDownMask5.Fill = pathgradientfill10;
			this._dropDownMask5.Location = new Prodige.Drawing.Vector(167F, 1F);
			this._dropDownMask5.Size = new Prodige.Drawing.FSize(17F, 24F);
			// 
			// _dropDownMask3
			// 
			this._dropDownMask3.CornerRadii = new Prodige.Drawing.Radii(1F, 1F);
			this._dropDownMask3.DrawAction = Prodige.Drawing.ShapeDrawAction.StrokeFill;
			lineargradientfill12.Angle = 270F;
			lineargradientfill12.BlendFactors.AddRange(new BlendFactor[] {
																		 new BlendFactor(0F, 0F),
																		 new BlendFactor(0.504F, 1F),
																		 new BlendFactor(1F, 1F)});
			lineargradientfill12.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			lineargradientfill12.EndOpacity = 0F;
			lineargradientfill12.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			lineargradientfill12.StartOpacity = 0.1882353F;
			this._dropDownMask3.Fill = lineargradientfill12;
			this._dropDownMask3.Location = new Prodige.Drawing.Vector(167F, 1F);
			this._dropDownMask3.Size = new Prodige.Drawing.FSize(17F, 24F);
			// 
			// _focusIndication
			// 
			this._focusIndication.DrawAction = Prodige.Drawing.ShapeDrawAction.Stroke;
			this._focusIndication.Fill = new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.White);
			this._focusIndication.Location = new Prodige.Drawing.Vector(3F, 3F);
			renderappearance11.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.None;
			renderappearance11.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
			this._focusIndication.RenderAppearance = renderappearance11;
			this._focusIndication.Size = new Prodige.Drawing.FSize(164F, 23F);
			stroke13.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
			stroke13.TransformWidth = false;
			stroke13.Width = 0F;
			this._focusIndication.Stroke = stroke13;
			// 
			// DefaultComboVI
			// 
			this.Elements.AddRange(new Prodige.Drawing.Element[] {
																	  this._back,
																	  this._dropdownBack,
																	  this.oComboArrow,
																	  this.oDroppedDownArrow,
																	  this._dropDownMask3,
																	  this._dropdownMask,
																	  this._dropDownMask2,
																	  this._dropDownMask4,
																	  this._dropDownMask5,
																	  this._focusIndication});
			this.Styles.Add(new Prodige.Drawing.Styles.Style("Default"));
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
		
		}
				
		#region IComboContainedView Members

		#region IComboItemContainer Members

		public System.Drawing.Color ForeColor
		{
			get
			{
				// An explicit colour wins; without a parent view the text is black, otherwise it
				// takes the theme's OptionListItemsEditor font colour.
				if (!CColors.Equals(_foreColor, System.Drawing.Color.Empty))
				{
					return _foreColor;
				}
				
				if (this._parentView == null) return System.Drawing.Color.Black;
				 
				return this._parentView.Theme.GetFontDef(ThemeFontDefs.OptionListItemsEditor).Color;			
			}
			set
			{
				_foreColor = value;
			}
		}

		public string DefaultCaption
		{
			get
			{
				return oDefaultCaption;
			}
			set
			{
				oDefaultCaption = value;
			}
		}

		public System.Drawing.Font Font
		{
			get
			{
				return oFont;
			}
			set
			{
				// Draw and TextRectangle read Font.Height and pass Font to DrawString, so null is
				// refused here.
				if (value == null)
					throw new NullReferenceException("Non null params!");
				
				oFont = value; 
			}
		}

		#endregion

		#region IComboContainedView Members

		#region IComboContainedView Members

		protected string Text
		{
			get
			{
				return oText;
			}
			set
			{
				oText = value;
			}
		}

		private System.Drawing.RectangleF TextRectangle
		{
			get
			{
				int x = cLeftTextMargin;
				// The text is centred vertically, rounding up, and stops at the button. For a 185
				// by 28 face and a 15-high font: y = ceil(6.5) = 7, width = floor(185 - 6 - 17) =
				// 162.
				int y = (int)System.Math.Ceiling((oSize.Height - this.Font.Height) / 2.0f);
				int width = (int)System.Math.Floor(oSize.Width - cLeftTextMargin - this._dropdownBack.Width);
				int height = (int)System.Math.Ceiling((double)this.Font.Height);

				return new System.Drawing.RectangleF(x, y, width, height);
			}
		}

		#endregion

		private void OnSizeChanged()
		{
			if (_sizeChanged != null)
			{
				// Both sizes are passed as empty, so handlers learn only that a change happened.
				_sizeChanged(this, new SizeChangedEventArgs(System.Drawing.Size.Empty, System.Drawing.Size.Empty));
			}
		}
		#endregion
		
		public override void Draw(ExtendedGraphics eg)
		{
			if (_parentView == null || _parentCombo == null) return;

			ThemeColorDef tcd = _parentView.Theme.GetColorDef(ThemeBodyColorDefs.DropDownControl);

			LinearGradientFill linearFill = (LinearGradientFill)(_dropdownBack.Fill);
        			
			// Colours are rewritten only when the theme differs, so unchanged themes skip the HSL
			// work.
			if (!CColors.Equals(linearFill.StartColor, tcd.C2) || 
				!CColors.Equals(linearFill.EndColor, tcd.C1))
			{
				linearFill.StartColor = tcd.C2;
				linearFill.EndColor = tcd.C1;
				
				System.Drawing.Color c = System.Drawing.Color.White;
				HSL tempHSL = HSL.RGB_to_HSL(tcd.MainColor);
				// A very light, weakly saturated main colour (L above 0.85, S below 0.4) switches
				// both arrows from white to a dark control colour.
				if (tempHSL.L > 0.85 && tempHSL.S < 0.4)
					c = CColors.ControlDarkDark;
			
				this.oComboArrow.Stroke.Color = oDroppedDownArrow.Stroke.Color = c;
			}

			bool newVisible = true;

			if (_parentView is MembersComboBoxView)
			{
				// Only a members combo can hide its arrow; the cast assumes that view always holds
				// a MembersComboBoxDocument.
				newVisible = (_parentView.Document as MembersComboBoxDocument).IsDropdownArrowVisible;
			}

			// A fully transparent C1 hides the back and button shapes, but the text is still
			// drawn.
			bool isAlphaNotNull = ((System.Drawing.Color)tcd.C1).A>0;

			this._dropdownBack.Visible = this._dropdownMask.Visible =
				this._dropDownMask2.Visible = this._dropDownMask3.Visible = 
				this._dropDownMask4.Visible = this._dropDownMask5.Visible =
				this._back.Visible = newVisible && isAlphaNotNull;

			// The dotted frame shows only for read-only documents while the view or the combo has
			// focus.
			this._focusIndication.Visible = this._parentView.Document.ReadOnly && (_parentView.Focused || _parentCombo.Focused);
			
			// At most one arrow is visible, chosen by the dropped-down state.
			this.oDroppedDownArrow.Visible = this._parentCombo.IsDroppedDown && newVisible;
			this.oComboArrow.Visible = (!this._parentCombo.IsDroppedDown) && newVisible;



			// Shapes are drawn before the text so the text lies on top.
			base.Draw(eg);
			
			if ((oText != null) && (!oText.Equals(string.Empty)))
			{
				if (this._parentView.IsRendering)
				{
					eg.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
					eg.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
				}

				eg.Graphics.DrawString(oText, Font, CBrushes.GetSolidBrush(ForeColor), this.TextRectangle, DrawingConstants.DefaultStringFormat);
				// Undoes the smoothing and text hint changes made just above.
				eg.RestoreDefaults();
			}
		}

		public override void SetSize(System.Drawing.Size s)
		{
			base.SetSize(s);
			
			// Sizes under 1 leave the shapes as they were.
			if (s.Width < 1 || s.Height < 1) return;
			
			// The shapes are one unit smaller than s so the 1-unit stroke stays inside. The button
			// sits at y = 1, so it is one unit shorter again. For s = 200 by 30: back 199 by 29,
			// button height 28, left 182, focus frame 175 by 24.
			Prodige.Drawing.FSize size = new Prodige.Drawing.FSize(s.Width - 1, s.Height - 1);
			float height = size.Height - 1;

			this._back.Size = size;
			
			this._dropDownMask5.Height = this._dropDownMask4.Height = this._dropDownMask3.Height = 
				this._dropDownMask2.Height = this._dropdownMask.Height = this._dropdownBack.Height = height;

			this._dropDownMask5.Left = this._dropDownMask4.Left = this._dropDownMask3.Left = 
				this._dropDownMask2.Left = this._dropdownMask.Left = this._dropdownBack.Left = size.Width - this._dropdownBack.Width;
			
			this._focusIndication.Height = size.Height - 5;
			this._focusIndication.Width = size.Width - this._focusIndication.Left - this._dropdownBack.Width - 4;


			this.oComboArrow.Location = new Prodige.Drawing.Vector(this._dropdownBack.Left + (this._dropdownBack.Width - oComboArrow.Width) / 2, (size.Height - this.oComboArrow.Height) / 2);
			// Both arrows are centred in the button using the closed arrow's size; the dropped
			// arrow is raised one unit.
			this.oDroppedDownArrow.Location = new Prodige.Drawing.Vector(this._dropdownBack.Left + (this._dropdownBack.Width - oComboArrow.Width) / 2, (size.Height - this.oComboArrow.Height) / 2 - 1);
		
		}

		#region IComboItemContainer Members

		#region IVGComboItemContainer Members

		public void SetParentCombo(SIComboContainer parent)
		{
			_parentCombo = parent;
		}

		#endregion

		public virtual void RefreshSelection()
		{
			// Needs SetParentCombo first. Only the first selected item's text is used, and nothing
			// is redrawn here.
			if (_parentCombo.SelectedItems.IsEmpty)
			{
				oText = oDefaultCaption;
				return;
			}
			oText = _parentCombo.SelectedItems[0].Text;
		}

		#endregion

		#endregion

		#region Sizable

		public int MinimalWidth
		{
			get
			{
				// Reports no lower bound on width.
				return 0;
			}
		}

		public event SizeChangedHandler SizeChanged
		{
			add
			{
				_sizeChanged+=value;
			}
			remove
			{
				_sizeChanged-=value;
			}
		}
		private SizeChangedHandler _sizeChanged;

		#endregion Sizable

	}
}
