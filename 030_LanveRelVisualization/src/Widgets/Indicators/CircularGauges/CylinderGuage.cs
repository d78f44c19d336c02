/*
 * Draws a vertical cylinder gauge whose liquid level and colour follow the first entry of Values
 * against a min/max scale. The constructor builds the fixed shapes, wraps the scale polyline in a
 * CommonScaleElement, tags shapes so clicks can be classified, and collapses the liquid to empty.
 * UpdateView copies the scale settings and calls UpdateCylinderElements, which clears and rebuilds
 * the element list with ticks, labels and the liquid colour, and then adds selection markers.
 * UpdateElementDisplay maps the current value to a liquid height through SetLiquidHeight and
 * refreshes the value text, while the colour and font properties write straight into drawing
 * styles and repaint.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;

using Prodige.Drawing;
using Prodige.Drawing.Styles;

using Prism.Runtime.Common.ValueMasks;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Base;
using LanveRel.Visualization.Widgets.CommonElements;
using LanveRel.Visualization.Widgets.IndicatorInterfaces;

namespace LanveRel.Visualization.Widgets.Indicators.CircularGauges {
	public class CylinderGuage : Gauge, ICircularGauge	 {
		#region Const Fields
		/// <summary>
		/// Tag strings stored on elements and matched in OnMouseUp to work out what a click landed
		/// on.
		/// </summary>
		private const string BASES_TAG = "Center tag";
		private const string SCALE_TAG = "Scale tag";
		private const string BACK_TAG = "Back tag";
		private const string VALUE_TAG = "Value tag";
		private const string POINT_TAG = "Point tag";
		#endregion

		#region Graphic Elemnts
		/// <summary>
		/// Glass outline of the cylinder: the start colour of its fill is exposed as BackColor and
		/// its stroke as BorderColor.
		/// </summary>
		private Path oBackground;
		private Prodige.Drawing.Rectangle rectangle1;
		private Ellipse WhiteCircle;
		private Prodige.Drawing.Rectangle rectangle3;
		private Ellipse TopShadow;
		private Ellipse ButtomFrame;
		/// <summary>
		/// ButtomCylinder, TopCylinder and CenterCylinder all use the "LiquidStyle" style, so
		/// changing that style's fill recolours the whole liquid at once.
		/// </summary>
		private Path ButtomCylinder;
		private Path TopCylinder;
		private Path CenterCylinder;
		/// <summary>
		/// Groups the surface highlight ellipses that SetLiquidHeight moves to the liquid's top
		/// edge.
		/// </summary>
		private Group CylinderTop;
		private PointText oValueText;
		private PointText oPointText;
		/// <summary>
		/// Tick templates: UpdateCylinderElements clones them for every major and minor tick, and
		/// ScaleForeColor sets their stroke colour.
		/// </summary>
		private Polyline oMajorGap;
		private Polyline oMinorGap;
		private Ellipse TopFrame;

		private Prodige.Drawing.Rectangle BackBoard ;
		/// <summary>
		/// Vertical two-point scale line running from the bottom (y 139.68) to the top (y 12.41);
		/// its Height is the full travel of the liquid, and labels and ticks are placed along it by
		/// fraction.
		/// </summary>
		private Polyline oScale;
		#endregion

		#region Constructor
		/// <summary>
		/// InitializeComponent must run first, because every field is null until it does, and
		/// ResetLiquid reads oScale.Bottom.
		/// </summary>
		public CylinderGuage() : base() {
			InitializeComponent();

			//  Create the Scale element.
			CommonScaleElement aCommonScaleElement = new CommonScaleElement(oScale);
            this.CommonScaleElement = aCommonScaleElement;
			aCommonScaleElement.ShowTextElements = true;
			aCommonScaleElement.IsTextInside = false;

			// Assign tags
			oBackground.Tag = BACK_TAG;
			CenterCylinder.Tag = BACK_TAG;
			TopCylinder.Tag = BACK_TAG;
			ButtomCylinder.Tag = BACK_TAG;

			oScale.Tag = SCALE_TAG;

			(oValueText as Element).Tag = VALUE_TAG;
			// Reset the liquid level
			ResetLiquid();

			// Starting with an empty array makes the threshold colouring in UpdateCylinderElements
			// skip itself until ranges are assigned.
			Areas = new RangeArea[] {} ;
		}

		/// <summary>
		/// Creates every shape at fixed coordinates inside a 100 by 170 board, between BeginInit
		/// and EndInit, and registers the "LiquidStyle" gradient that NiddleColor and
		/// UpdateCylinderElements later recolour.
		/// </summary>
		private void InitializeComponent() {
			Prodige.Drawing.Styles.PathGradientFill pathGradientFill1 = new Prodige.Drawing.Styles.PathGradientFill(Prodige.Drawing.Styles.GradientType.Circular);
			Prodige.Drawing.Styles.Stroke stroke1 = new Prodige.Drawing.Styles.Stroke(pathGradientFill1);
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill1 = new Prodige.Drawing.Styles.LinearGradientFill(new Vector(0.5F, 0.5F), new Vector(1F, 0.5F), Prodige.Drawing.Styles.FillCoordinateType.Unit, Prodige.Drawing.Styles.GradientType.Circular);
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill2 = new Prodige.Drawing.Styles.LinearGradientFill();
			Prodige.Drawing.Styles.Stroke stroke2 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(91, 255, 255, 255));
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill3 = new Prodige.Drawing.Styles.LinearGradientFill();
			Prodige.Drawing.Styles.PathGradientFill pathGradientFill2 = new Prodige.Drawing.Styles.PathGradientFill(Prodige.Drawing.Styles.GradientType.Circular);
			Prodige.Drawing.Styles.Stroke stroke3 = new Prodige.Drawing.Styles.Stroke(pathGradientFill2);
			Prodige.Drawing.Styles.PathGradientFill pathGradientFill3 = new Prodige.Drawing.Styles.PathGradientFill();
			Prodige.Drawing.Styles.Stroke stroke4 = new Prodige.Drawing.Styles.Stroke(pathGradientFill3);
			Prodige.Drawing.Styles.TextAppearance textAppearance1 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.Black);
			Prodige.Drawing.Styles.TextAppearance textAppearance2 = new Prodige.Drawing.Styles.TextAppearance();
			Prodige.Drawing.Styles.Stroke stroke5 = new Prodige.Drawing.Styles.Stroke();
			Prodige.Drawing.Styles.Stroke stroke6 = new Prodige.Drawing.Styles.Stroke();
			Prodige.Drawing.Styles.Stroke stroke7 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(0, 0, 0, 0));
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill4 = new Prodige.Drawing.Styles.LinearGradientFill(new Vector(0.5F, 0.5F), new Vector(0.9999995F, 0.5F), Prodige.Drawing.Styles.FillCoordinateType.Unit, Prodige.Drawing.Styles.GradientType.Horizontal);
			this.TopFrame = new Prodige.Drawing.Ellipse();
			this.oBackground = new Prodige.Drawing.Path();
			this.rectangle1 = new Prodige.Drawing.Rectangle();
			this.WhiteCircle = new Prodige.Drawing.Ellipse();
			this.rectangle3 = new Prodige.Drawing.Rectangle();
			this.TopShadow = new Prodige.Drawing.Ellipse();
			this.ButtomFrame = new Prodige.Drawing.Ellipse();
			this.ButtomCylinder = new Prodige.Drawing.Path();
			this.TopCylinder = new Prodige.Drawing.Path();
			this.CenterCylinder = new Prodige.Drawing.Path();
			this.CylinderTop = new Prodige.Drawing.Group();
			this.oValueText = new Prodige.Drawing.PointText();
			this.oPointText = new Prodige.Drawing.PointText();
			this.oMajorGap = new Prodige.Drawing.Polyline();
			this.oMinorGap = new Prodige.Drawing.Polyline();
			this.BackBoard = new Prodige.Drawing.Rectangle();
			this.oScale = new Prodige.Drawing.Polyline();
			((System.ComponentModel.ISupportInitialize)this).BeginInit();
			// 
			// TopFrame
			// 
			this.TopFrame.DrawAction = Prodige.Drawing.ShapeDrawAction.Stroke;
			this.TopFrame.Location = new Prodige.Drawing.Vector(4.942352F, 3.414162F);
			this.TopFrame.Size = new Prodige.Drawing.FSize(61.34193F, 17.01381F);
			pathGradientFill1.EndColor = System.Drawing.Color.WhiteSmoke;
            pathGradientFill1.FocusScaling = new Prodige.Drawing.Scaling(0.63f, 0.63f);
			pathGradientFill1.StartColor = System.Drawing.Color.Gray;
			stroke1.Width = 2F;
			this.TopFrame.Stroke = stroke1;
			// 
			// oBackground
			// 
			linearGradientFill1.BlendFocus = 0.62F;
			linearGradientFill1.BlendFocusScale = 0.79F;
			linearGradientFill1.EndColor = System.Drawing.Color.White;
            linearGradientFill1.StartColor = System.Drawing.Color.FromArgb(54, 220, 220, 220);
			linearGradientFill1.StartOpacity = 0.2117647F;
			this.oBackground.Fill = linearGradientFill1;
			this.oBackground.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
																					 new Prodige.Drawing.PathPoint(66.74654F, 135.9665F, Prodige.Drawing.PointType.Start),
																					 new Prodige.Drawing.PathPoint(66.74654F, 142.777F, Prodige.Drawing.PointType.Tangent),
																					 new Prodige.Drawing.PathPoint(53.10361F, 147.783F, Prodige.Drawing.PointType.Bezier),
																					 new Prodige.Drawing.PathPoint(36.24579F, 147.783F),
																					 new Prodige.Drawing.PathPoint(19.38842F, 147.783F, Prodige.Drawing.PointType.Tangent),
																					 new Prodige.Drawing.PathPoint(5.686081F, 142.9843F, Prodige.Drawing.PointType.Bezier),
																					 new Prodige.Drawing.PathPoint(5.686081F, 136.1742F),
																					 new Prodige.Drawing.PathPoint(4.627892F, 14.20709F),
																					 new Prodige.Drawing.PathPoint(5.666092F, 6.168427F, Prodige.Drawing.PointType.Tangent),
																					 new Prodige.Drawing.PathPoint(21.3915F, 4.514198F, Prodige.Drawing.PointType.Bezier),
																					 new Prodige.Drawing.PathPoint(35.23583F, 4.514198F),
																					 new Prodige.Drawing.PathPoint(43.61698F, 4.514198F, Prodige.Drawing.PointType.Tangent),
																					 new Prodige.Drawing.PathPoint(62.6344F, 4.927727F, Prodige.Drawing.PointType.Bezier),
																					 new Prodige.Drawing.PathPoint(67.23947F, 12.72807F),
																					 new Prodige.Drawing.PathPoint(66.74654F, 135.9665F, Prodige.Drawing.PointType.End, true)});
			this.oBackground.Stroke = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(76, 211, 211, 211));
			// 
			// rectangle1
			// 
			this.rectangle1.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
			linearGradientFill2.Angle = 90F;
			linearGradientFill2.EndColor = System.Drawing.Color.FromArgb(0, 255, 255, 255);
			linearGradientFill2.EndOpacity = 0F;
			linearGradientFill2.StartColor = System.Drawing.Color.FromArgb(54, 255, 255, 255);
			linearGradientFill2.StartOpacity = 0.2117647F;
			this.rectangle1.Fill = linearGradientFill2;
			this.rectangle1.Location = new Prodige.Drawing.Vector(16.95301F, 20.53975F);
			this.rectangle1.Size = new Prodige.Drawing.FSize(7.395074F, 125.7927F);
			// 
			// WhiteCircle
			// 
			this.WhiteCircle.DrawAction = Prodige.Drawing.ShapeDrawAction.Stroke;
			this.WhiteCircle.Location = new Prodige.Drawing.Vector(5.153961F, 54.46529F);
			this.WhiteCircle.Size = new Prodige.Drawing.FSize(62.0537F, 18.55426F);
			stroke2.Width = 0F;
			this.WhiteCircle.Stroke = stroke2;
			// 
			// rectangle3
			// 
			this.rectangle3.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
			linearGradientFill3.Angle = 90F;
			linearGradientFill3.EndColor = System.Drawing.Color.FromArgb(50, 255, 255, 255);
			linearGradientFill3.EndOpacity = 0.1960784F;
			linearGradientFill3.StartColor = System.Drawing.Color.FromArgb(72, 255, 255, 255);
			linearGradientFill3.StartOpacity = 0.282353F;
			this.rectangle3.Fill = linearGradientFill3;
			this.rectangle3.Location = new Prodige.Drawing.Vector(38.64523F, 4.39312F);
			this.rectangle3.Size = new Prodige.Drawing.FSize(7.395074F, 15.00933F);
			// 
			// TopShadow
			// 
			this.TopShadow.DrawAction = Prodige.Drawing.ShapeDrawAction.Stroke;
			this.TopShadow.Location = new Prodige.Drawing.Vector(5.153961F, 54.46529F);
			this.TopShadow.Size = new Prodige.Drawing.FSize(62.0537F, 18.55426F);
			pathGradientFill2.EndColor = System.Drawing.Color.FromArgb(0, 245, 245, 245);
			pathGradientFill2.EndOpacity = 0F;
			pathGradientFill2.FocusPoint = new Prodige.Drawing.Vector(0.5153584F, 1.49498F);
            pathGradientFill2.FocusScaling = new Prodige.Drawing.Scaling(0.89f, 0.79f);
			pathGradientFill2.StartColor = System.Drawing.Color.FromArgb(203, 128, 128, 128);
			pathGradientFill2.StartOpacity = 0.7960784F;
			stroke3.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
			stroke3.Width = 1F;
			this.TopShadow.Stroke = stroke3;
			// 
			// ButtomFrame
			// 
			this.ButtomFrame.Fill = new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(0, 192, 0));
			this.ButtomFrame.Location = new Prodige.Drawing.Vector(5.613882F, 132.6303F);
			this.ButtomFrame.Size = new Prodige.Drawing.FSize(60.78885F, 15.77615F);
			pathGradientFill3.EndColor = System.Drawing.Color.White;
            pathGradientFill3.FocusScaling = new Prodige.Drawing.Scaling(0.67f, 0.67f);
			pathGradientFill3.StartColor = System.Drawing.Color.Black;
			stroke4.Width = 2F;
			this.ButtomFrame.Stroke = stroke4;
			// 
			// ButtomCylinder
			// 
			this.ButtomCylinder.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
			this.ButtomCylinder.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
																						new Prodige.Drawing.PathPoint(67.05769F, 138.9318F, Prodige.Drawing.PointType.Start),
																						new Prodige.Drawing.PathPoint(67.05769F, 144.0761F, Prodige.Drawing.PointType.Tangent),
																						new Prodige.Drawing.PathPoint(53.41486F, 147.8579F, Prodige.Drawing.PointType.Bezier),
																						new Prodige.Drawing.PathPoint(36.55699F, 147.8579F),
																						new Prodige.Drawing.PathPoint(19.69963F, 147.8579F, Prodige.Drawing.PointType.Tangent),
																						new Prodige.Drawing.PathPoint(5.997299F, 144.233F, Prodige.Drawing.PointType.Bezier),
																						new Prodige.Drawing.PathPoint(5.997299F, 139.0884F),
																						new Prodige.Drawing.PathPoint(67.05769F, 138.9318F, Prodige.Drawing.PointType.End, true)});
			this.ButtomCylinder.Style = "LiquidStyle";
			// 
			// TopCylinder
			// 
			this.TopCylinder.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
			this.TopCylinder.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
																					 new Prodige.Drawing.PathPoint(5.153961F, 62.94178F, Prodige.Drawing.PointType.Start),
																					 new Prodige.Drawing.PathPoint(6.675F, 57.23478F, Prodige.Drawing.PointType.Tangent),
																					 new Prodige.Drawing.PathPoint(20.9279F, 54.73726F, Prodige.Drawing.PointType.Bezier),
																					 new Prodige.Drawing.PathPoint(36.23564F, 54.42959F),
																					 new Prodige.Drawing.PathPoint(49.1895F, 54.16933F, Prodige.Drawing.PointType.Tangent),
																					 new Prodige.Drawing.PathPoint(66.64597F, 58.13682F, Prodige.Drawing.PointType.Bezier),
																					 new Prodige.Drawing.PathPoint(67.10887F, 62.97334F),
																					 new Prodige.Drawing.PathPoint(5.153961F, 62.94178F, Prodige.Drawing.PointType.End, true)});
			this.TopCylinder.Style = "LiquidStyle";
			// 
			// CenterCylinder
			// 
			this.CenterCylinder.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
			this.CenterCylinder.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
																						new Prodige.Drawing.PathPoint(66.79379F, 139.4745F, Prodige.Drawing.PointType.Start),
																						new Prodige.Drawing.PathPoint(5.846353F, 139.6043F),
																						new Prodige.Drawing.PathPoint(5.143227F, 62.84938F),
																						new Prodige.Drawing.PathPoint(67.05444F, 62.75368F),
																						new Prodige.Drawing.PathPoint(66.79379F, 139.4745F, Prodige.Drawing.PointType.End, true)});
			this.CenterCylinder.Style = "LiquidStyle";
			// 
			// CylinderTop
			// 
			this.CylinderTop.Elements.AddRange(new Prodige.Drawing.Element[] {
																				   this.WhiteCircle,
																				   this.TopShadow});
			// 
			// oValueText
			// 
			this.oValueText.Location = new Prodige.Drawing.Vector(35.47841F, 159.6912F);
			this.oValueText.Text = "0";
			textAppearance1.FaceName = "Trebuchet MS";
			textAppearance1.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			textAppearance1.Size = 8F;
			this.oValueText.TextAppearance = textAppearance1;
			// 
			// oPointText
			// 
			this.oPointText.Location = new Prodige.Drawing.Vector(74.96857F, 139.1931F);
			this.oPointText.Text = "0";
			textAppearance2.HorizontalAlignment = System.Drawing.StringAlignment.Near;
			textAppearance2.Size = 8F;
			this.oPointText.TextAppearance = textAppearance2;
			// 
			// oMajorGap
			// 
			this.oMajorGap.DrawAction = Prodige.Drawing.ShapeDrawAction.Stroke;
			this.oMajorGap.Points.AddRange(new Prodige.Drawing.Vector[] {
																			new Prodige.Drawing.Vector(64.51186F, 138.8339F),
																			new Prodige.Drawing.Vector(74.54189F, 138.8339F)});
			this.oMajorGap.Scaling = new Prodige.Drawing.Scaling(0.5013623F, 0.999947F);
			this.oMajorGap.Shearing = 0.008908421F;
			stroke5.Width = 1F;
			this.oMajorGap.Stroke = stroke5;
			// 
			// oMinorGap
			// 
			this.oMinorGap.DrawAction = Prodige.Drawing.ShapeDrawAction.Stroke;
			this.oMinorGap.Points.AddRange(new Prodige.Drawing.Vector[] {
																			new Prodige.Drawing.Vector(65.85872F, 132.6968F),
																			new Prodige.Drawing.Vector(70.56038F, 132.6968F)});
			this.oMinorGap.Scaling = new Prodige.Drawing.Scaling(0.5013623F, 0.999947F);
			this.oMinorGap.Shearing = 0.008908421F;
			stroke6.Width = 0F;
			this.oMinorGap.Stroke = stroke6;
			// 
			// BackBoard
			// 
			this.BackBoard.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
			this.BackBoard.Fill = new Prodige.Drawing.Styles.SolidFill(0F);
			this.BackBoard.Location = new Prodige.Drawing.Vector(0F, 0F);
			this.BackBoard.Size = new Prodige.Drawing.FSize(100F, 170F);
			// 
			// oScale
			// 
			this.oScale.DrawAction = Prodige.Drawing.ShapeDrawAction.Stroke;
			this.oScale.Points.AddRange(new Prodige.Drawing.Vector[] {
																		 new Prodige.Drawing.Vector(65.85762F, 139.6752F),
																		 new Prodige.Drawing.Vector(65.82243F, 12.40742F)});
			stroke7.Width = 3F;
			this.oScale.Stroke = stroke7;
			// 
			// _elements
			// 
			this.Elements.AddRange(new Prodige.Drawing.Element[] {
																	   this.BackBoard,
																	   this.oBackground,
																	   this.ButtomFrame,
																	   this.rectangle3,
																	   this.oValueText,
																	   this.TopCylinder,
																	   this.ButtomCylinder,
																	   this.CenterCylinder,
																	   this.CylinderTop,
																	   this.rectangle1,
																	   this.oPointText,
																	   this.oMajorGap,
																	   this.oMinorGap,
																	   this.oScale,
																	   this.TopFrame});
			linearGradientFill4.EndColor = System.Drawing.Color.Green;
			linearGradientFill4.GammaCorrection = true;
			linearGradientFill4.StartColor = System.Drawing.Color.FromArgb(0, 192, 0);
			this.Styles.Add(new Prodige.Drawing.Styles.Style(
				"LiquidStyle", 
				new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(0, 128, 128, 128)), 
				linearGradientFill4,
				null,
				null));
			((System.ComponentModel.ISupportInitialize)this).EndInit();
		}
		#endregion

		#region ICircularGauge Members

		[Browsable(false), Category("Angles")]
		public int SweepAngle {
			get {
				throw new Exception("The method or operation is not implemented."); 
			}
			set {
				throw new Exception("The method or operation is not implemented.");
			}
		}

        [Browsable(false), Category("Design"), System.ComponentModel.DefaultValue(30)]
		public int CircleRadius {
			get {
				throw new Exception("The method or operation is not implemented.");
			}
			set {
				throw new Exception("The method or operation is not implemented.");
			}
		}

		[Browsable(false), Category("Angles")]
		public int TextAngle {
			get {
				throw new Exception("The method or operation is not implemented.");
			}
			set {
				throw new Exception("The method or operation is not implemented.");
			}
		}
		#endregion

		#region IGauge Members
		/// <summary>
		/// Matching elements are gathered first and removed afterwards so that Elements is not
		/// changed while the foreach walks it; elements with a null tag are skipped.
		/// </summary>
		public override void ClearSelections() {
			// Find elements with "ItemSelection" tag
			List<Element> removedSelctionElements = new List<Element>();
			foreach (Element ele in this.Elements) {
				if (ele.Tag != null && ele.Tag.Equals("ItemSelection")) {
					removedSelctionElements.Add(ele);
				}
			}

			// Removed collected elements
			for (int i = 0; i < removedSelctionElements.Count; i++) {
				this.Elements.Remove(removedSelctionElements[i]);
			}
		}     

		/// <summary>
		/// Clears old markers and hit-tests the point; the first hit element with a known tag
		/// decides the result. BACK_TAG selects Background, while SCALE_TAG or "Scale Item" (the
		/// cloned ticks and labels) selects Scale. Untagged or VALUE_TAG elements are passed over,
		/// and false means nothing was selected.
		/// </summary>
		public override bool OnMouseUp(int x, int y) {
			ClearSelections();

            // Find the elements on this point
            ElementCollection elementsOnTestPoint = new ElementCollection();
			
			if (this.HitTest(new Vector(x, y), elementsOnTestPoint)) {
				for (int i = 0; i < elementsOnTestPoint.Count; i++) {
					if (elementsOnTestPoint[i].Tag != null) {
						 
						if (elementsOnTestPoint[i].Tag.ToString().Equals(BACK_TAG)) {
							this.SelectedElements = SelectedElements.Background;
							return true;
						} else if (elementsOnTestPoint[i].Tag.ToString().Equals(SCALE_TAG)
							|| elementsOnTestPoint[i].Tag.ToString().Equals("Scale Item")) {
							this.SelectedElements = SelectedElements.Scale;
							return true;
						} 
					}
				}
			} 
			return false;
		} 

		/// <summary>
		/// The scale element and the scale line are taken out first. UpdateCylinderElements then
		/// clears Elements anyway, so the scale element must be added back only after that call.
		/// </summary>
		public override void UpdateView() {
			this.Elements.Remove(this.CommonScaleElement);
			this.Elements.Remove(this.oScale);
			this.CommonScaleElement.Min = this.MinScale;
			this.CommonScaleElement.MajorGap = this.oMajorGap;
			this.CommonScaleElement.MinorGap = this.oMajorGap;
			this.CommonScaleElement.Max = this.MaxScale;
			this.CommonScaleElement.Multiplier = this.Multiplier;
			this.CommonScaleElement.ShowThreshold = ShowThreshold;
			this.CommonScaleElement.StartThresholdIncreament = StartThresholdIncreament;
			this.CommonScaleElement.EndThresholdIncreament = EndThresholdIncreament;
			UpdateCylinderElements();

			this.Elements.Add(this.CommonScaleElement);
			// Scale selection puts markers at the top (t 1), bottom (t 0) and middle (t 0.5) of
			// oScale. Background selection puts one marker 2 units in from the left edge and one 1
			// unit in from the right edge, each vertically centred at Top + Height/2 − marker
			// height/2.
			if ((this.SelectedElements & SelectedElements.Scale) > 0) {
				SelectRectangle aSelectRectangle = new SelectRectangle();
				aSelectRectangle.Visible = true;
				aSelectRectangle.Tag = "ItemSelection";
				aSelectRectangle.PathRelativeMove(this.oScale, 1f, true);
				this.Elements.Add(aSelectRectangle);
				aSelectRectangle = new SelectRectangle();
				aSelectRectangle.Tag = "ItemSelection";
				aSelectRectangle.Visible = true;
				aSelectRectangle.PathRelativeMove(this.oScale, 0F, true);
				this.Elements.Add(aSelectRectangle);
				aSelectRectangle = new SelectRectangle();
				aSelectRectangle.Tag = "ItemSelection";
				aSelectRectangle.Visible = true;
				aSelectRectangle.PathRelativeMove(this.oScale, .5f, true);
				this.Elements.Add(aSelectRectangle);
			} else if ((this.oSelectedElements & SelectedElements.Background) != 0) {
				SelectRectangle aSelectRectangle = new SelectRectangle();
				aSelectRectangle.Location = new Vector(oBackground.Left + 2, oBackground.Top + oBackground.Height / 2f - aSelectRectangle.Height / 2f);
				aSelectRectangle.Visible = true;
				aSelectRectangle.Tag = "ItemSelection";
				this.Elements.Add(aSelectRectangle);

				aSelectRectangle = new SelectRectangle();
				aSelectRectangle.Tag = "ItemSelection";
				aSelectRectangle.Location = new Vector(oBackground.Right - aSelectRectangle.Width - 1, oBackground.Top + oBackground.Height / 2f - aSelectRectangle.Height / 2f);
				aSelectRectangle.Tag = "ItemSelection";
				aSelectRectangle.Visible = true;
				this.Elements.Add(aSelectRectangle);
			}
		}

		/// <summary>
		/// Shares oValueText's font with IndicatorFont, so setting either one changes the same
		/// text; the getter builds a new Font on every read.
		/// </summary>
		[Browsable(false)]
		public override Font MultiplierFont {
			get {
				return new Font(
					this.oValueText.TextAppearance.FaceName ,
					this.oValueText.TextAppearance.Size ,
					this.oValueText.TextAppearance.FontStyle );
			}
			set {
				this.oValueText.TextAppearance.FaceName = value.Name;
				this.oValueText.TextAppearance.Size = value.Size;
				this.oValueText.TextAppearance.FontStyle = value.Style;
				base.MultiplierFont = value;
				this.RepaintIndicator();
			}
		}

		[Browsable(false)]
		public override Color MultiplierFontColor {
			get {
				return this.oValueText.TextAppearance.Color;
			}
			set {
				this.oValueText.TextAppearance.Color = value;
				base.MultiplierFontColor = value;
				this.RepaintIndicator();
			}
		}

		/// <summary>
		/// One "Border" colour drives the scale ticks, the border and the background together, and
		/// the "ValuesFont" entry supplies the indicator font and colour before the view is
		/// rebuilt.
		/// </summary>
		public override void SetTheme(CustomThemeDefinition customDef) {
			Color c = (customDef.Definitions["Border"] as ThemeBorderDef).Color;
			this.ScaleForeColor = c;
			this.BorderColor = c;
			this.BackColor = c;
			this.IndicatorFont = (customDef.Definitions["ValuesFont"] as ThemeFontDef).Font;
			this.IndicatorFontColor = (customDef.Definitions["ValuesFont"] as ThemeFontDef).Color;
			this.UpdateView(); 

		}

		/// <summary>
		/// The value is divided by Multiplier (0 or less counts as 1) and then clamped. Below Min
		/// gives 0, above Max gives the full oScale.Height, and otherwise the height is (v −
		/// Min)/(Max − Min) × Height. For example, with Min 0, Max 100, Multiplier 1 and value 25,
		/// the height is 0.25 × 127.27 ≈ 31.8. A zero range gives 0, and the method returns false
		/// in every case.
		/// </summary>
		public override bool UpdateElementDisplay() {
			this.oCommonScaleElement.GetMovmentPosition(Values.Length > 0 ? (float)Values[0] : 0f);
			float movependx, Multipliertemp = Multiplier > 0 ? Multiplier : 1;
			float oscaleHeight = this.oScale.Height, tmpPos;
			float tmpVal = Values.Length > 0 ? (float)Values[0] / Multipliertemp : 0;
			float scaleRange = this.oCommonScaleElement.Max - this.oCommonScaleElement.Min;
			if (tmpVal < this.oCommonScaleElement.Min)
				movependx = 0;
			else
				if (tmpVal > this.oCommonScaleElement.Max)
				movependx = oscaleHeight;
			else
				movependx = scaleRange > 0 ? (tmpVal - this.oCommonScaleElement.Min) / scaleRange * this.oScale.Height : 0;
			SetLiquidHeight(movependx);
			// The raw value text goes through the mask when one is set; when Values is empty the
			// text is "0".
			if (this.CommonScaleElement.MaskValue != null)
				this.oValueText.Text = Values.Length > 0 ? (this.CommonScaleElement.MaskValue as ValueMask).GetValue(Values[0].ToString(CommonConstants.Serialization_Culture)) : "0";
			else
				this.oValueText.Text = Values.Length > 0 ? Values[0].ToString() : "0";
			return false;
		}

		// Scale background color cannot be set in cylinder
		[Browsable(false),System.ComponentModel.DefaultValue(typeof(Color), "")]
		public override Color ScaleBackColor {
			get { return Color.Empty; }
			set { 
				this.oScaleBackColor = value;
			}
		}

		[Browsable(false)]
		public override Font IndicatorFont {
			get {
				return new Font(
					this.oValueText.TextAppearance.FaceName ,
					this.oValueText.TextAppearance.Size ,
					this.oValueText.TextAppearance.FontStyle );
			}
			set {
				this.oValueText.TextAppearance.FaceName = value.Name;
				this.oValueText.TextAppearance.Size = value.Size;
				this.oValueText.TextAppearance.FontStyle = value.Style;
				this.RepaintIndicator();
			}
		}

		[Browsable(false)]
		public override Color ScaleForeColor {
			get {
				return oMajorGap.Stroke.Color;
			}
			set {
				this.oScaleForeColor = value;
				this.oMajorGap.Stroke.Color = value;
				this.oMinorGap.Stroke.Color = value;
				this.RepaintIndicator();
			}
		}

		[Browsable(false)]
		public override Color NiddleColor {
			get {
				return ((this.Styles["LiquidStyle"].Fill as Prodige.Drawing.Styles.LinearGradientFill)).StartColor;
			}
			set {

				this.oNiddleColor = value;
				((this.Styles["LiquidStyle"].Fill as Prodige.Drawing.Styles.LinearGradientFill)).StartColor = value;
                ((this.Styles["LiquidStyle"].Fill as Prodige.Drawing.Styles.LinearGradientFill)).EndColor = CommonFunctions.GetDarkerColor(value, 20);
				this.RepaintIndicator();
			}
		}

		[Browsable(false)]
		public override Color IndicatorFontColor {
			get {
				return this.oPointText.TextAppearance.Color;
			}
			set {
				this.oPointText.TextAppearance.Color = value;
				this.RepaintIndicator();
			}
		}

		[Browsable(false)]
		public override Color BackColor {
			get {
				return (this.oBackground.Fill as Prodige.Drawing.Styles.LinearGradientFill).StartColor;
			}
			set {

				(this.oBackground.Fill as Prodige.Drawing.Styles.LinearGradientFill).StartColor = value;
				this.RepaintIndicator();
			}
		}
		/// <summary>
		/// Sets the font of the label template that UpdateCylinderElements clones for each scale
		/// label.
		/// </summary>
		[Browsable(false)]
		public override Font ScaleFont {
			get {
				return new Font(
					this.oPointText.TextAppearance.FaceName ,
					this.oPointText.TextAppearance.Size ,
					this.oPointText.TextAppearance.FontStyle );
			}
			set {
				this.oPointText.TextAppearance.FontStyle = value.Style;
				this.oPointText.TextAppearance.FaceName = value.FontFamily.Name;
				this.oPointText.TextAppearance.Size = value.Size;
				this.RepaintIndicator();
			}
		}
		[Browsable(false)]
		public override Color BorderColor {
			get {
				return (this.oBackground.Stroke.Fill as Prodige.Drawing.Styles.SolidFill).Color;
			}
			set {
				if (!this.OnSerialization)
					base.BorderColor = value;

				(this.oBackground.Stroke.Fill as Prodige.Drawing.Styles.SolidFill).Color = value;
				(this.TopFrame.Stroke.Fill as Prodige.Drawing.Styles.PathGradientFill).StartColor = value;
				(this.ButtomFrame.Stroke.Fill as Prodige.Drawing.Styles.PathGradientFill).StartColor = value;
				this.RepaintIndicator();
			}
		}
		#endregion

		#region Private Functions
		/// <summary>
		/// Replaces the whole element list with the fixed shapes plus a clone of oScale, then
		/// appends generated ticks and labels, so anything added earlier (scale element, selection
		/// markers) is dropped.
		/// </summary>
		private void UpdateCylinderElements() {
			this.Elements.Clear();
			this.Elements.AddRange(new Element[] {	this.BackBoard , 
													this.oBackground , 
													this.ButtomFrame ,
													this.rectangle3 ,
													this.oValueText , 
													this.TopCylinder ,
													this.ButtomCylinder ,
													this.CenterCylinder ,
													this.CylinderTop ,
													this.rectangle1 ,
													this.TopFrame,oScale.Clone()});
			Color ValueColor = Color.FromArgb(0, 192, 0);
			

		
			if (this.CommonScaleElement.MaskValue != null)
				this.oValueText.Text = Values.Length > 0 ? (this.CommonScaleElement.MaskValue as ValueMask).GetValue(Values[0].ToString(CommonConstants.Serialization_Culture)) : "0";
			else
				this.oValueText.Text = Values.Length > 0 ? Values[0].ToString() : "0";
			// Interval is always a tenth of the range, so numOfMajors is 10 and sizeOfMajors =
			// (L/10)/L = 0.1 of the scale length. With Min 0 and Max 100 this gives 11 major ticks
			// at t 0, 0.1 … 1, labelled 0, 10 … 100. A zero range makes numOfMajors 0/0, which is
			// NaN, so the loop draws no ticks.
			this.CommonScaleElement.Interval = (this.CommonScaleElement.Max - this.CommonScaleElement.Min) / 10f;
			float tickScalerHeight = this.oScale.GetLength() ;
			float numOfMajors = (CommonScaleElement.Max - CommonScaleElement.Min) / CommonScaleElement.Interval ;
			float sizeOfMajors = ( tickScalerHeight / numOfMajors ) / tickScalerHeight ;
			float t = 0f ;
			float curValue = CommonScaleElement.Min;

			for (int i = 0; i <= numOfMajors; ++i) {
				// Summing 0.1 repeatedly in float can reach or pass 1; t is then pinned to 1 and
				// the label to Max so the last tick sits at the end of the scale.
				if (t >= 1) {
					t = 1;
					curValue = CommonScaleElement.Max;
				}
				Element majorGapElement = this.oMajorGap.Clone();

				(majorGapElement as Element).Tag = "Scale Item";
				PointText valueText = null;
				if (this.CommonScaleElement.ShowTextElements) {
					valueText = ((PointText)this.oPointText.Clone());
					valueText.Tag = "Scale Item";
					valueText.TextAppearance.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

					valueText.PathRelativeMove(this.oScale, t, false);
					// Shifts the label right of its anchor on the scale line.
					valueText.TranslationX += 7;
					valueText.TranslationY += 2;
				}

				majorGapElement.Visible = true;
				majorGapElement.PathRelativeMove(this.oScale, t, false);
				majorGapElement.TranslationX += 4;
				// Four minor ticks go at fifths of each gap (t + 0.02, 0.04, 0.06, 0.08 when the
				// step is 0.1), and none follow the last major tick.
				if (this.oMinorGap != null &&  i < numOfMajors) {
					float tmpsize = sizeOfMajors/5 ; 
					for (int k = 0; k < 4; ++k) {
						Element minorGap = this.oMinorGap.Clone();
						minorGap.Tag = "Scale Item";
						minorGap.PathRelativeMove(this.oScale,(t + tmpsize * (k + 1)), false);
						minorGap.TranslationX+=3;
						this.Elements.Add(minorGap);
					}
				}
				float textMove = 0;

				// The offset is scale width + 2, positive when text is inside and negative
				// otherwise; the constructor sets IsTextInside to false, so labels move up.
				// Rotation is zeroed around the label centre while the offset is applied, so the
				// shift happens in unrotated coordinates.
				textMove = (this.oScale.Width + 2) * (this.CommonScaleElement.IsTextInside? 1 : -1);

				if (this.CommonScaleElement.ShowTextElements) {
					valueText.TransformationReference = TransformationReference.CreateAbsolute(valueText.Center);
					float temp = valueText.Rotation;
					valueText.Rotation = 0 ;
					valueText.Location = new Vector(valueText.Location.X, valueText.Location.Y + textMove);
					valueText.Rotation = temp;
					if (this.CommonScaleElement.MaskValue !=null)
						valueText.Text = (this.CommonScaleElement.MaskValue as ValueMask).GetValue(curValue.ToString(CommonConstants.Serialization_Culture));
					else
						valueText.Text = curValue.ToString();
					curValue += CommonScaleElement.Interval;
					this.Elements.Add(valueText);
				}
				this.Elements.Add(majorGapElement);
				t+= sizeOfMajors;
			}
			//End of scale gap setting

			// Threshold
			if (CommonScaleElement.ShowThreshold && Areas.Length > 0 && this.oValues.Length > 0) {
				float quantizer = this.Multiplier > 0 ? this.Multiplier : 1;
				if (oValues[0] > MaxScale * quantizer || oValues[0] < MinScale * quantizer) {
					ValueColor = Color.FromArgb(0, 192, 0);
				} else {
					for (int i = 0 ; i < this.Areas.Length ; i++)
						if (oValues[0] >= Areas[i].Min * quantizer && oValues[0] <= Areas[i].Max * quantizer) {
							double gradientRatio = (oValues[0] - Areas[i].Min * quantizer) / (Areas[i].Max * quantizer - Areas[i].Min * quantizer) ; 
							if (!Double.IsNaN(gradientRatio)) {
								float deltaA = Areas[i].EndColor.A - Areas[i].StartColor.A;
								float deltaR = Areas[i].EndColor.R - Areas[i].StartColor.R;
								float deltaG = Areas[i].EndColor.G - Areas[i].StartColor.G;
								float deltaB = Areas[i].EndColor.B - Areas[i].StartColor.B;
                                // This value is not used
                                Color gradMid = Color.FromArgb(Areas[i].StartColor.A + (int)(((float)gradientRatio) * deltaA),
                                    Areas[i].StartColor.R + (int)(((float)gradientRatio) * deltaR),
                                    Areas[i].StartColor.G + (int)(((float)gradientRatio) * deltaG),
                                    Areas[i].StartColor.B + (int)(((float)gradientRatio) * deltaB));
							}
							ValueColor = Areas[i].StartColor;
							break;
					} // for ends
				}
			} // If ends
        	
			(this.Styles["LiquidStyle"].Fill as Prodige.Drawing.Styles.LinearGradientFill).StartColor = ValueColor;
            (this.Styles["LiquidStyle"].Fill as Prodige.Drawing.Styles.LinearGradientFill).EndColor = CommonFunctions.GetDarkerColor(ValueColor, 20);
	

			// In transparent mode, arcs get a transparent stroke and texts a transparent colour;
			// every other element, including the liquid and the glass, is hidden.
			if (oCommonScaleElement.TransparentMode)
				for (int i = 0 ; i < this.Elements.Count ; i++)
            
					if (Elements[i] is Arc) {
						(((Elements[i] as Arc)).Stroke).Color = Color.Transparent;
					} else if (Elements[i] is PointText) {
						((Elements[i] as PointText).TextAppearance).Color = Color.Transparent;
					} else {
						Elements[i].Visible = false;
					}
            
			this.Invalidate();  
		}

		#region New liquid thermometer
		/// <summary>
		/// Collapses the liquid body to 0.1 high at the scale bottom, seats the top cap directly
		/// above it and hides the surface highlight.
		/// </summary>
		private void ResetLiquid() {
			this.CenterCylinder.Height = .1f;
			this.CenterCylinder.Location = new Vector(CenterCylinder.Location.X, oScale.Bottom);
			this.TopCylinder.Location = new Vector(this.TopCylinder.Location.X, this.CenterCylinder.Top - this.TopCylinder.Height);
			this.CylinderTop.Visible = false;
		}
		/// <summary>
		/// The body's bottom stays at oScale.Bottom and it grows upward by the given height; a
		/// height of 0 or less becomes 0.01 so the shape keeps a nonzero size. The top cap is
		/// lowered by one unit so it overlaps the body's top edge. The highlight shows only
		/// strictly between empty and full.
		/// </summary>
		private void SetLiquidHeight(float height) {
			this.CenterCylinder.Location = new Vector(this.CenterCylinder.Location.X, this.oScale.Bottom - height);
			this.CenterCylinder.Size = new FSize(this.CenterCylinder.Width, height <= 0 ? .01f: height);
			this.TopCylinder.Location = new Vector(this.TopCylinder.Location.X , this.CenterCylinder.Top - this.TopCylinder.Height + 1);
			this.CylinderTop.Location = new Vector(this.CylinderTop.Location.X, this.TopCylinder.Top);
			this.CylinderTop.Visible = height > 0 && height < oScale.Height;
		}
		#endregion
		#endregion
	}
}
