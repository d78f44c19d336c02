/*
 * Draws a horizontal linear gauge from a rounded background, a framed rim, two highlight strokes,
 * a ClassicLinearScale and one ThinNeedle. InitializeComponent builds and styles these parts; the
 * constructor then registers the needle and clears range areas before the first UpdateView.
 * UpdateView copies the gauge's scale settings and range areas into the scale, rebuilds the scale
 * shape and adds selection markers according to SelectedElements. OnMouseUp clears old selections,
 * hit-tests and sets SelectedElements; ClearSelections removes the "ItemSelection" markers that
 * UpdateView and SelectNeedle add. Most color and font properties write through to the scale, the
 * needle or a named style, then repaint.
 */
namespace LanveRel.Visualization.Widgets.Indicators.LinearGauges
{
	#region Using Directives

	using Prodige.Drawing;
	using Prodige.Drawing.Styles;
	using System.Drawing.Drawing2D;
	using LanveRel.Visualization.Widgets.CommonElements;
	using Prism.Runtime.Base;
	using Prism.Runtime.AES.IntelliTheme;
	using LanveRel.Visualization.Widgets.Elements;
	using LanveRel.Visualization.Widgets.IndicatorInterfaces;
	using LanveRel.Visualization.Widgets;
	using System.Drawing;
	using Rectangle = Prodige.Drawing.Rectangle;

	#endregion

	public class ClassicGauge : LanveRel.Visualization.Widgets.CommonElements.Gauge, ILinearGauge
	{

		#region Member Variables
		private int oSweepAngle;
		private int oCircleRadius;
		private ThinNeedle thinNeedle1;
		private ClassicLinearScale classicLinearScale1;
		private int oTextAngle;
		private Path Frame;
		private Rectangle rectangle1;
		private Rectangle linearBackground1;
		private Path path2;
		private Path path3;
		/// <summary>
		/// Set by OnMouseUp when the scale's hit list holds an element tagged "Needle_Tag";
		/// SelectNeedle reads its Location, so it must be set before that call.
		/// </summary>
		private Element oSelectedNeedle;

		#endregion

		#region Constructor
		public ClassicGauge()
		{
			InitializeComponent();

			// OnMouseUp reads entry 0 of this collection as the needle element.
			CommonNeedleElements.Add(thinNeedle1);
			ResetAllNeedles();

			// An empty array makes the first UpdateView build no range shapes.
			Areas = new RangeArea[0];

			UpdateView();
		}
		#endregion

		#region IIndicator Members

		#region Draw Functions
		public override void UpdateView()
		{
			// Stays empty when Areas is null, so the scale gets an empty array rather than null.
			Prodige.Drawing.Shape[] rangeShapes = new Prodige.Drawing.Shape[0];

			thinNeedle1.Selected = false;

			if (Areas != null)
			{
				rangeShapes = new Shape[Areas.Length];

				for (int i = 0; i < Areas.Length; i++)
				{
					// Each area gets its own clone of the scale's template range shape, tagged
					// with that area; three areas give three clones in the same order.
					Shape newRange = (Shape) classicLinearScale1.RangeShape.Clone();

					newRange.Tag = Areas[i];
					rangeShapes[i] = newRange;
				}
			}

			classicLinearScale1.RangeShapes = rangeShapes;

			classicLinearScale1.Min = MinScale;
			classicLinearScale1.Max = MaxScale;
			classicLinearScale1.Multiplier = Multiplier;		

			classicLinearScale1.ShowThreshold = ShowThreshold;
			classicLinearScale1.StartThresholdIncreament = StartThresholdIncreament;
			
			classicLinearScale1.EndThresholdIncreament = EndThresholdIncreament;

			// The Scale bit is applied before UpdateScaleShape(true), so the rebuild runs with the
			// selection flag already set.
			if ((SelectedElements & SelectedElements.Scale) != 0)
			{
				classicLinearScale1.Selected = true;
			}

			classicLinearScale1.UpdateScaleShape(true);

			if ((SelectedElements & SelectedElements.Background) != 0)
			{

				//Select Rectangle
				SelectRectangle leftSelectionRect = new SelectRectangle();
				
				// Centres the marker 3 units inside the background's left edge and halfway down
				// its height; with Left 7.05 and marker width w, X is 7.05 - w/2 + 3.
				leftSelectionRect.Location = new Vector(linearBackground1.Left - leftSelectionRect.Width / 2 + 3.0f, linearBackground1.Top + linearBackground1.Height / 2 - leftSelectionRect.Height / 2);
				
				leftSelectionRect.Visible = true;
				leftSelectionRect.Tag = "ItemSelection";
				Elements.Add(leftSelectionRect);

				SelectRectangle rigthSelectionRect = new SelectRectangle();
				// Mirror of the left marker, 3 units inside the right edge.
				rigthSelectionRect.Location = new Vector(linearBackground1.Right - rigthSelectionRect.Width / 2 - 3.0f, linearBackground1.Top + linearBackground1.Height / 2 - rigthSelectionRect.Height / 2);
				rigthSelectionRect.Tag = "ItemSelection";
				rigthSelectionRect.Visible = true;
				Elements.Add(rigthSelectionRect);
			}

			// The markers stay in Elements until ClearSelections removes them by their tag.
			UpdateElementDisplay();

		}
		protected override void SelectNeedle()
		{
			SelectRectangle needleSelected = new SelectRectangle();

			// Only the first value positions the marker.
			float movementPos = classicLinearScale1.GetMovmentPosition((float)Values[0]);
			// Converts the needle's distance along the scale path into a reversed fraction; a
			// position of 100 on a path of length 400 gives 1 - 0.25 = 0.75.
			float ratio = 1.0f - movementPos / classicLinearScale1.ScaleShape.PathInterpolator.Length;

			needleSelected.Tag = "ItemSelection";
			needleSelected.PathRelativeMove(classicLinearScale1.ScaleShape, ratio, false);

			// Shifts the marker from the path point by the scale's X plus two marker widths plus
			// 1.
			needleSelected.TranslationX += classicLinearScale1.Location.X+needleSelected.Width*2+1;

			needleSelected.TranslationY += this.oSelectedNeedle.Location.Y + needleSelected.Height / 2;
		
			this.Elements.Add(needleSelected);
		}
		#endregion

		#region Region Include Code

		/// <summary>
		/// Elements are bracketed by BeginInit/EndInit while configured. Shapes refer to styles by
		/// name, and the styles are registered at the end; "Rim" and "HeaderBackColorEnabled" get
		/// LinearGradientFill fills, which BorderColor, BackColor and SetTheme rely on when
		/// casting.
		/// </summary>
		private void InitializeComponent()
		{

			thinNeedle1 = new LanveRel.Visualization.Widgets.Elements.ThinNeedle();
			classicLinearScale1 = new ClassicLinearScale();
		
			Frame = new Path();
			rectangle1 = new Rectangle();
			linearBackground1 = new Rectangle();
			path2 = new Path();
			path3 = new Path();
			((System.ComponentModel.ISupportInitialize)thinNeedle1).BeginInit();
			((System.ComponentModel.ISupportInitialize)classicLinearScale1).BeginInit();
			((System.ComponentModel.ISupportInitialize)this).BeginInit();

			// 
			// thinNeedle1
			// 
			thinNeedle1.Angle = (float)0;
			thinNeedle1.Location = new Vector((float)12, (float)42);
			thinNeedle1.Size = new FSize((float)17, (float)17);

			thinNeedle1.Theme = ThemeType.Prism;
			
			thinNeedle1.TransformationReference = new TransformationReference(TransformationReferenceType.Center);
			// 
			// classicLinearScale1
			// 
			classicLinearScale1.EndThresholdIncreament = (float)0;
			classicLinearScale1.HeavyLoadInterval = (float)0;
			classicLinearScale1.HeavyLoadValue = (float)0;
			classicLinearScale1.Interval = (float)10;
			classicLinearScale1.IsTextInside = false;
			classicLinearScale1.Location = new Vector(21.33115f, 24f);
			classicLinearScale1.Max = (float)100;
			classicLinearScale1.Min = (float)0;
			classicLinearScale1.Multiplier = 0;
			classicLinearScale1.RangeShapes = new Shape[0];
			classicLinearScale1.ShowThreshold = false;
			classicLinearScale1.Size = new FSize(427.0959f, 51.56282f);
			classicLinearScale1.StartThresholdIncreament = (float)0;
			classicLinearScale1.Theme = ThemeType.Prism;
			classicLinearScale1.TransparentMode = false;
			classicLinearScale1.ValuesColor = System.Drawing.Color.Black;
			classicLinearScale1.ValuesFont = new System.Drawing.Font("Microsoft Sans Serif", 11f);
		
			// 
			// Frame
			// 
			Frame.PathPoints.AddRange(new PathPoint[] {
															  new PathPoint((float)467, (float)9.536743E-07, PointType.Start),
															  new PathPoint((float)469.2092, (float)-1.66893E-06, PointType.Bezier),
															  new PathPoint((float)470.9997, (float)1.790856, PointType.End),
															  new PathPoint((float)470.9997, (float)3.999994),
															  new PathPoint((float)470.9997, (float)96.01519),
															  new PathPoint((float)471, (float)98.22433, PointType.Bezier),
															  new PathPoint((float)469.2092, (float)100.0152, PointType.End),
															  new PathPoint((float)467, (float)100.0152),
															  new PathPoint((float)3.999992, (float)100.0152),
															  new PathPoint((float)1.790863, (float)100.0152, PointType.Bezier),
															  new PathPoint((float)1.430511E-06, (float)98.22433, PointType.End),
															  new PathPoint((float)2.384186E-07, (float)96.0152),
															  new PathPoint((float)-4.768372E-07, (float)4.000002),
															  new PathPoint((float)-1.907349E-06, (float)1.790863, PointType.Bezier),
															  new PathPoint((float)1.790858, (float)1.430511E-06, PointType.End),
													  new PathPoint((float)3.999991, (float)-4.768372E-07, PointType.Line, true),                  new PathPoint((float)460.5453, (float)7.077889, PointType.Start),
															  new PathPoint((float)462.7546, (float)7.077887, PointType.Bezier),
															  new PathPoint((float)464.5453, (float)8.868744, PointType.End),
															  new PathPoint((float)464.5453, (float)11.07788),
															  new PathPoint((float)464.5453, (float)89.69598),
															  new PathPoint((float)464.5453, (float)91.90513, PointType.Bezier),
															  new PathPoint((float)462.7546, (float)93.69598, PointType.End),
															  new PathPoint((float)460.5453, (float)93.69598),
															  new PathPoint((float)10.55362, (float)93.69598),
															  new PathPoint((float)8.344452, (float)93.69598, PointType.Bezier),
															  new PathPoint((float)6.55359, (float)91.90513, PointType.End),
															  new PathPoint((float)6.55359, (float)89.69599),
															  new PathPoint((float)6.55359, (float)11.07789),
															  new PathPoint((float)6.55359, (float)8.868751, PointType.Bezier),
															  new PathPoint((float)8.344452, (float)7.07789, PointType.End),
													 new PathPoint((float)10.55362, (float)7.077888, PointType.Line, true)});
			Frame.Style = "Rim";
			// 
			// rectangle1
			// 
			rectangle1.CornerRadii = new Radii((float)4, (float)4);
			rectangle1.DrawAction = ShapeDrawAction.DrawPath | ShapeDrawAction.FillPath;
			rectangle1.Enabled = false;
			rectangle1.Location = new Vector((float)7.353119, (float)7.615135);
			rectangle1.Size = new FSize((float)456.1036, (float)56.38486);
			rectangle1.Style = "HeaderBackColor";
			// 
			// linearBackground1
			// 
			linearBackground1.CornerRadii = new Radii((float)4, (float)4);
			linearBackground1.DrawAction = ShapeDrawAction.DrawPath | ShapeDrawAction.FillPath;
			linearBackground1.Location = new Vector((float)7.046427, (float)7.262227);
			linearBackground1.Size = new FSize((float)457.3377, (float)86.38869);
			linearBackground1.Style = "HeaderBackColorEnabled";
			// 
			// path2
			// 
			path2.DrawAction = ShapeDrawAction.None;
			path2.PathPoints.AddRange(new PathPoint[] {
														  new PathPoint((float)1.231744, (float)82.59836, PointType.Start),
														  new PathPoint((float)0.6, (float)5.400939),
														  new PathPoint((float)0.767772, (float)2.213267, PointType.Bezier),
														  new PathPoint((float)1.438861, (float)0.2, PointType.End),
														  new PathPoint((float)5.41537, (float)0.6411001),
														  new PathPoint((float)150.7239, (float)0.907765)});
			path2.Style = "Highlight";
			// 
			// path3
			// 
			path3.DrawAction = ShapeDrawAction.None;
			path3.PathPoints.AddRange(new PathPoint[] {
														  new PathPoint((float)465.3789, (float)26.1, PointType.Start),
														  new PathPoint((float)465.2901, (float)90.63846),
														  new PathPoint((float)464.4784, (float)92.95676, PointType.Bezier),
														  new PathPoint((float)462.6936, (float)94.3833, PointType.End),
														  new PathPoint((float)460.1781, (float)94.3833),
														  new PathPoint((float)330.2361, (float)94.55698)});
			path3.Style = "Highlight";

			// 
			// ClassicGauge
			// 
			CommonScaleElement = classicLinearScale1;
			Elements.AddRange(new Element[] {
													   linearBackground1,
													   rectangle1,
													   Frame,
													   path2,
													   path3,
													   classicLinearScale1,
													   thinNeedle1
													   });
			
			LinearGradientFill pooh_Background = new LinearGradientFill();
			pooh_Background.Angle = 90F;
			pooh_Background.BlendFactors.AddRange(new BlendFactor[] {
																		   new BlendFactor((float)0, (float)0),
																		   new BlendFactor((float)0.48, (float)0),
																		   new BlendFactor((float)0.889, (float)0.359),
																		   new BlendFactor((float)0.96, (float)0.915),
																		   new BlendFactor((float)1, (float)0)});
			pooh_Background.EndColor = System.Drawing.Color.FromArgb(((System.Byte)(54)), ((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
			pooh_Background.EndOpacity = (float)0.2117647;
			pooh_Background.StartColor = System.Drawing.Color.FromArgb(((System.Byte)(126)), ((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
			pooh_Background.StartOpacity = (float)0.4941176;

			LinearGradientFill pooh_Background2 = new LinearGradientFill();
			pooh_Background2.BlendFactors.AddRange(new BlendFactor[] {
																			new BlendFactor((float)0, (float)0.65),
																			new BlendFactor((float)1, (float)1)});
			pooh_Background2.EndColor = System.Drawing.Color.White;
			pooh_Background2.StartColor = System.Drawing.Color.White;

			LinearGradientFill pooh_Background3 = new LinearGradientFill(GradientType.BufferedPath);
			pooh_Background3.Angle = 235F;
			pooh_Background3.BlendFocus = (float)0.49;
			pooh_Background3.BlendFocusScale = (float)1;
			pooh_Background3.EndOpacity = (float)0;
			pooh_Background3.StartColor = System.Drawing.Color.FromArgb(((System.Byte)(183)), ((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
			pooh_Background3.StartOpacity = (float)0.7176471;

			Stroke pooh_Background4 = new Stroke(pooh_Background3);
			pooh_Background4.Width = (float)1F;

			PathGradientFill pooh_Background5 = new PathGradientFill(GradientType.BufferedPath);
			pooh_Background5.BlendFocus = (float)0;
			pooh_Background5.BlendFocusScale = (float)1;
			pooh_Background5.EndColor = System.Drawing.Color.FromArgb(((System.Byte)(37)), ((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
			pooh_Background5.EndOpacity = (float)0.145098;
			pooh_Background5.FocusPoint = new Vector((float)0.3174061, (float)0.1240876);
			pooh_Background5.FocusScaling = new Scaling((float)0.98, (float)0.98);
			pooh_Background5.PathType = PathType.CenterPoint;
			pooh_Background5.StartColor = System.Drawing.Color.FromArgb(((System.Byte)(117)), ((System.Byte)(64)), ((System.Byte)(64)), ((System.Byte)(64)));
			pooh_Background5.StartOpacity = (float)0.4588235;
			pooh_Background5.WrapMode = WrapMode.Clamp;

			Stroke pooh_Background6 = new Stroke(pooh_Background5);
			pooh_Background6.TransformWidth = false;
			pooh_Background6.Width = (float)1F;
			
			LinearGradientFill pooh_Background7 = new LinearGradientFill(GradientType.BufferedPath);
			pooh_Background7.Angle = 127F;
			pooh_Background7.BlendFocus = (float)0.6;
			pooh_Background7.BlendFocusScale = (float)1;
			pooh_Background7.EndColor = System.Drawing.Color.DarkGray;
			pooh_Background7.StartColor = System.Drawing.Color.LightGray;
			
			Styles.Add(new Style("HeaderBackColor", null, pooh_Background, null, null));
			Styles.Add(new Style("HeaderBackColorEnabled", new Stroke(new SolidFill((float)0.5215687)), pooh_Background2, null, null));
			Styles.Add(new Style("Highlight", pooh_Background4, null, null, null));
			Styles.Add(new Style("Rim", pooh_Background6, pooh_Background7, null, null));

			((System.ComponentModel.ISupportInitialize)thinNeedle1).EndInit();
			((System.ComponentModel.ISupportInitialize)classicLinearScale1).EndInit();
			((System.ComponentModel.ISupportInitialize)this).EndInit();
		
		}
		#endregion

		#endregion

		/// <summary>
		/// Stores the color in the base field and also pushes it to the needle's BackColor.
		/// </summary>
		public override Color NiddleColor
		{
			get
			{
				return oNiddleColor;
			}

			set
			{
				oNiddleColor = value;
				thinNeedle1.BackColor = value;
				RepaintIndicator();
			}
		}
		public int SweepAngle
		{
			get
			{
				return oSweepAngle;
			}
			set
			{
				oSweepAngle = value;
			}
		}
		public int CircleRadius
		{
			get
			{
				return oCircleRadius;
			}
			set
			{
				oCircleRadius = value;
			}
		}
		public int TextAngle
		{
			get
			{
				return oTextAngle;
			}
			set
			{
				oTextAngle = value;
			}
		}
		/// <summary>
		/// rectangle1 is the translucent "HeaderBackColor" band over the upper background.
		/// </summary>
		public override bool ShowBackHighlight
		{
			get { return base.ShowBackHighlight; }
			set
			{
				base.ShowBackHighlight = value;
				rectangle1.Visible = value;

			}
		}
		/// <summary>
		/// Resets the scale, needle and selection flags, then removes every marker tagged
		/// "ItemSelection".
		/// </summary>
		public override void ClearSelections()
		{
			classicLinearScale1.Selected = false;
			classicLinearScale1.ClearSelections();
			ClearNeedleSelection();

			this.SelectedElements = SelectedElements.None;

			thinNeedle1.Selected = false;
			// Matches are collected first and removed in a second pass, so removal does not shift
			// indices during the scan.
			ElementCollection toRemove = new ElementCollection();

			for (int i = 0; i < Elements.Count; i++)
				if (Elements[i] is SelectRectangle && Elements[i].Tag.ToString() == "ItemSelection")
				{
					toRemove.Add(Elements[i]);
				}
			for (int i = 0; i < toRemove.Count; i++)
				Elements.Remove(toRemove[i]);
		}
		/// <summary>
		/// Selections are cleared even when nothing is hit. Each hit is checked for the background
		/// before the scale, and the first match decides the result; true means a new selection was
		/// set.
		/// </summary>
		public override bool OnMouseUp(int x, int y)
		{
			ClearSelections();

			ElementCollection hitList = new ElementCollection();

			Vector point = new Vector(x, y);
			Element needle = CommonNeedleElements[0] as Element;
			point.X += needle.PictureParent.DeviceBounds.X;
			point.Y += needle.PictureParent.DeviceBounds.Y;
			if (HitTest(new Vector(x, y), hitList))
			{
				for (int i = 0; i < hitList.Count; i++)
				{

					if (hitList[i] == linearBackground1)
					{
						// Selecting the background also turns on the Header and SelectionsOn
						// flags.
						this.SelectedElements = SelectedElements.Background | SelectedElements.Header | SelectedElements.SelectionsOn;

						return true;
					}
					if (hitList[i] is ClassicLinearScale)
					{
						ElementCollection hitList2 = new ElementCollection();
						classicLinearScale1.HitTest(new Vector(x, y), hitList2);

						for (int j = 0; j < hitList2.Count; j++)
						{
							// A needle found inside the scale takes priority over selecting the
							// scale itself, and sets only the Needle flag.
							if (hitList2[j].Tag != null && hitList2[j].Tag.ToString() == "Needle_Tag")
							{
								oSelectedNeedle = hitList2[j];
								this.SelectedElements = SelectedElements.Needle;
								return true;
							}
						}

						this.SelectedElements = SelectedElements.Scale | SelectedElements.SelectionsOn;
						return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Requires the "Border", "ValuesFont" and "MultiplierFont" definitions. The rim gradient
		/// runs from the border color to a 20-step darker shade; the scale's gaps take the border
		/// color and its back becomes transparent.
		/// </summary>
		public override void SetTheme(CustomThemeDefinition customDef)
		{

			Color borderColor = ((ThemeBorderDef)customDef.Definitions["Border"]).Color;

			((GradientFill) ((LinearGradientFill) Styles["Rim"].Fill)).EndColor = CommonFunctions.GetDarkerColor(borderColor
				, 20);
			((GradientFill) ((LinearGradientFill) Styles["Rim"].Fill)).StartColor = borderColor;

			ScaleForeColor =  borderColor;
			classicLinearScale1.GapColor = borderColor;
			ScaleBackColor = Color.Transparent;
			classicLinearScale1.UpdateScaleShape(true);


			BackColor = Color.White;

			IndicatorFont = ((ThemeFontDef)customDef.Definitions["ValuesFont"]).Font;
			IndicatorFontColor = ((ThemeFontDef)customDef.Definitions["ValuesFont"]).Color;
			MultiplierFont = ((ThemeFontDef)customDef.Definitions["MultiplierFont"]).Font;
		
			
			// Rebuilds the view so the scale and markers reflect the new theme.
			UpdateView();
		}
		public override Color MultiplierFontColor
		{
			get
			{
				return classicLinearScale1.multiplierText.TextAppearance.Color;
			}
			set
			{
				classicLinearScale1.multiplierText.TextAppearance.Color = value;
				RepaintIndicator();
			}
		}
		public override Font ScaleFont
		{
			get { return base.ScaleFont; }
			set
			{
				base.ScaleFont = value;
				classicLinearScale1.ValuesFont = value;
				RepaintIndicator();
			}
		}
		/// <summary>
		/// The getter builds a new Font on every call from the multiplier text's face, size and
		/// style.
		/// </summary>
		public override Font MultiplierFont
		{
			get
			{
				return new System.Drawing.Font(classicLinearScale1.multiplierText.TextAppearance.FaceName, classicLinearScale1.multiplierText.TextAppearance.Size, classicLinearScale1.multiplierText.TextAppearance.FontStyle);
			}
			set
			{
				classicLinearScale1.multiplierText.TextAppearance.FaceName = value.FontFamily.Name;
				classicLinearScale1.multiplierText.TextAppearance.FontStyle = value.Style;
				classicLinearScale1.multiplierText.TextAppearance.Size = value.Size;
				RepaintIndicator();
			}
		}
		public override Color IndicatorFontColor
		{
			get
			{
				return classicLinearScale1.ValuesColor;
			}
			set
			{
				classicLinearScale1.ValuesColor = value;
				RepaintIndicator();
			}
		}
		public override Font IndicatorFont
		{
			get
			{
				return classicLinearScale1.ValuesFont;
			}
			set
			{
				classicLinearScale1.ValuesFont = value;
				RepaintIndicator();
			}
		}
		/// <summary>
		/// Checks the Background bit first, so with both bits set the rim color wins; with only
		/// Scale set it reads the major gap's "Prism" style end color.
		/// </summary>
		public override System.Drawing.Color BorderColor
		{
			get
			{
				if ((SelectedElements & SelectedElements.Background) != 0)
				{
					return ((GradientFill)((LinearGradientFill)base.Styles["Rim"].Fill)).StartColor;
				}
				else if ((SelectedElements & SelectedElements.Scale) != 0)
				{
					return ((GradientFill)((PathGradientFill)((RoundMajorGap)classicLinearScale1.MajorGap).Styles["Prism"].Fill)).EndColor;
				}
				else
				{
					return ((GradientFill)((LinearGradientFill)base.Styles["Rim"].Fill)).StartColor;
				}
			}
			set
			{
				((GradientFill)((LinearGradientFill)base.Styles["Rim"].Fill)).EndColor = CommonFunctions.GetDarkerColor(value, 20);
				((GradientFill)((LinearGradientFill)base.Styles["Rim"].Fill)).StartColor = value;
				RepaintIndicator();
			}
		}
	
		/// <summary>
		/// Sets both gradient ends to one color and derives opacity from its alpha; A = 128 gives
		/// 128 / 255 ≈ 0.502.
		/// </summary>
		public override System.Drawing.Color ScaleBackColor
		{
			get
			{
				return ((GradientFill)((LinearGradientFill)classicLinearScale1.ScaleShape.Stroke.Fill)).StartColor;
			}

			set
			{
				this.oScaleBackColor = value;
				((GradientFill)((LinearGradientFill)classicLinearScale1.ScaleShape.Stroke.Fill)).StartColor = value;
				((Fill)((LinearGradientFill)classicLinearScale1.ScaleShape.Stroke.Fill)).Opacity = value.A / 255f;
				((GradientFill)((LinearGradientFill)classicLinearScale1.ScaleShape.Stroke.Fill)).EndColor = value;
				RepaintIndicator();
			}
		}
		
		public override System.Drawing.Color ScaleForeColor
		{
			get { return classicLinearScale1.GapColor; }
			set
			{
				oScaleForeColor = value;
				classicLinearScale1.GapColor = value;
				RepaintIndicator();
			}
		}
		
		/// <summary>
		/// Only the background gradient's end color changes; its start stays white.
		/// </summary>
		public override System.Drawing.Color BackColor
		{
			get
			{
				return ((GradientFill)((LinearGradientFill)base.Styles[linearBackground1.Style].Fill)).EndColor;
			}
			set
			{
				((GradientFill)((LinearGradientFill)base.Styles[linearBackground1.Style].Fill)).EndColor = value;
				RepaintIndicator();

			}
		}
		/// <summary>
		/// The needle is hidden while the error state is on.
		/// </summary>
		public override bool ErrorState
		{
			get
			{
				return oErrorState;
			}
			set
			{
				oErrorState = value;
				if (value)
					thinNeedle1.Visible = false;
				else
					thinNeedle1.Visible = true;
			}
		}
	}
}
