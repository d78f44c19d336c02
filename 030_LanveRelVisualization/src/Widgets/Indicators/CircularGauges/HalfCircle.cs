/*
 * Draws a half-circle dial gauge from vector shapes and turns its needle between 0 and 180 degrees
 * to show the first value. The constructor lays out fixed template shapes and wraps the needle and
 * scale path in shared needle and scale helpers. It also tags shapes so that a mouse click maps to
 * a selectable part. UpdateView copies the gauge's scale settings into the scale helper, then
 * UpdateHalfCircleElements empties Elements and rebuilds it from the templates: ticks, labels,
 * threshold bands and the multiplier text, with needle and hub put last. UpdateElementDisplay only
 * turns the needle, so UpdateView must run after scale or area changes.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Serialization;
using Prism.Runtime.Common.ValueMasks;
using LanveRel.Visualization.Widgets;
using LanveRel.Visualization.Widgets.CommonElements;
using LanveRel.Visualization.Widgets.IndicatorInterfaces;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Common;

namespace LanveRel.Visualization.Widgets.Indicators.CircularGauges
{
    public class HalfCircle : Gauge, ICircularGauge
    {
        #region Constants
        /// <summary>
        /// Tag values set on shapes in the constructor; OnMouseUp compares a hit shape's Tag text
        /// against them to decide which part was clicked.
        /// </summary>
        private const string CENTER_TAG = "Center tag";
        private const string SCALE_TAG = "Scale tag";
        private const string BACK_TAG = "Back tag";
        private const string POINT_TAG = "Point tag";
        #endregion
        #region Variables
        /// <summary>
        /// Needle shape; UpdateElementDisplay sets its Rotation and SelectNeedle copies that
        /// rotation onto the selection marker.
        /// </summary>
        private Prodige.Drawing.Polyline oPointer;
        private Path oBackground;
        private Path oScale;
        private PointText oTextElement;
        private PointText oMultiplierTextElement;
        private Path oMinorGap;
        /// <summary>
        /// Fixed 265 by 152 rectangle at the origin; UpdateHalfCircleElements puts it first in the
        /// rebuilt collection.
        /// </summary>
        private Prodige.Drawing.Rectangle HiddenBoard;
        /// <summary>
        /// Backing values for the ICircularGauge properties; only those explicit interface members
        /// read or write them.
        /// </summary>
        private System.Int32 oSweepAngle;
        private System.Int32 oCircleRadius;
        private System.Int32 oTextAngle;
        /// <summary>
        /// Hidden arc path, 17 units inside the scale arc, used only as the track along which
        /// AddGradiantToShap places threshold band rectangles.
        /// </summary>
        private Path oThreshold;
        private Path BackHighlight;
        private Path oFrame;
        private Path oFrameHighlight;
        /// <summary>
        /// Template tick mark; each major tick on the dial is a clone placed along oScale, and its
        /// fill colour is what ScaleForeColor reads.
        /// </summary>
        private Ellipse oMajorGap;

        private Path oCenterHighlight;
        private Path oCenter;        
        #endregion


        public HalfCircle()
        {
            InitializeComponent();
            // The needle is registered as needle index 0 with its starting location, so the shared
            // needle handling has a single needle.
            CommonNeedleElement oPointerElement = new CommonNeedleElement(oPointer, 0, new System.Drawing.Point((int)oPointer.Location.X, (int)oPointer.Location.Y));
            CommonNeedleElements.Add(oPointerElement);
            CommonScaleElement oScaleElement = new CommonScaleElement(oScale);
            CommonScaleElement = oScaleElement;
            // Labels are shown and placed outside the arc; UpdateHalfCircleElements turns
            // IsTextInside false into a negative 12-unit label offset.
            oScaleElement.ShowTextElements = true;
            oScaleElement.IsTextInside = false;
            // Both background shapes share one tag, as do the hub and its highlight, so clicking
            // either one selects the same part.
            oBackground.Tag = BACK_TAG;
            BackHighlight.Tag = BACK_TAG;
            oScale.Tag = SCALE_TAG;
            oPointer.Tag = POINT_TAG;
            oCenter.Tag = CENTER_TAG;
            oCenterHighlight.Tag = CENTER_TAG;
            // An empty area list makes the threshold loops in UpdateHalfCircleElements draw
            // nothing until areas are assigned.
            Areas = new RangeArea[0];
        }

        /// <summary>
        /// Creates every template shape with fixed coordinates and registers three named styles,
        /// Rim, TopHighlight and Face, which oFrame, oFrameHighlight and oCenter pick by name.
        /// SetTheme and the colour properties cast the Rim fill to LinearGradientFill and the Face
        /// fill to PathGradientFill, so those fill types must stay as built here. The element order
        /// set here is replaced on the first rebuild.
        /// </summary>
        private void InitializeComponent()
        {
            Prodige.Drawing.Styles.PathGradientFill pathGradientFill1 = new Prodige.Drawing.Styles.PathGradientFill(Prodige.Drawing.Styles.GradientType.Bell);
            Prodige.Drawing.Styles.PathGradientFill pathGradientFill2 = new Prodige.Drawing.Styles.PathGradientFill();
            Prodige.Drawing.Styles.RenderAppearance renderAppearance1 = new Prodige.Drawing.Styles.RenderAppearance();
            Prodige.Drawing.Styles.TextAppearance textAppearance1 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.Black);
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill1 = new Prodige.Drawing.Styles.LinearGradientFill();
            Prodige.Drawing.Styles.Stroke stroke1 = new Prodige.Drawing.Styles.Stroke(linearGradientFill1);
            Prodige.Drawing.Styles.PathGradientFill pathGradientFill3 = new Prodige.Drawing.Styles.PathGradientFill();
            Prodige.Drawing.Styles.Stroke stroke2 = new Prodige.Drawing.Styles.Stroke(pathGradientFill3);
            Prodige.Drawing.Styles.TextAppearance textAppearance2 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.Black);
            Prodige.Drawing.Styles.Stroke stroke3 = new Prodige.Drawing.Styles.Stroke();
            Prodige.Drawing.Styles.PathGradientFill pathGradientFill4 = new Prodige.Drawing.Styles.PathGradientFill();
            Prodige.Drawing.Styles.PathGradientFill pathGradientFill5 = new Prodige.Drawing.Styles.PathGradientFill(Prodige.Drawing.Styles.GradientType.Bell);
            Prodige.Drawing.Styles.PathGradientFill pathGradientFill6 = new Prodige.Drawing.Styles.PathGradientFill(Prodige.Drawing.Styles.GradientType.Bell);
            Prodige.Drawing.Styles.PathGradientFill pathGradientFill7 = new Prodige.Drawing.Styles.PathGradientFill(Prodige.Drawing.Styles.GradientType.Bell);
            Prodige.Drawing.Styles.Stroke stroke4 = new Prodige.Drawing.Styles.Stroke(pathGradientFill6);
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill2 = new Prodige.Drawing.Styles.LinearGradientFill(new Prodige.Drawing.Vector(0.5F, 0.5F), new Prodige.Drawing.Vector(0.8280295F, 0.8773547F));
            Prodige.Drawing.Styles.Stroke stroke5 = new Prodige.Drawing.Styles.Stroke(pathGradientFill7);
            Prodige.Drawing.Styles.Stroke stroke6 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.DarkGray);
            Prodige.Drawing.Styles.PathGradientFill pathGradientFill10 = new Prodige.Drawing.Styles.PathGradientFill();
            this.oPointer = new Prodige.Drawing.Polyline();
            this.oTextElement = new Prodige.Drawing.PointText();
            this.oBackground = new Prodige.Drawing.Path();
            this.oScale = new Prodige.Drawing.Path();
            this.oMultiplierTextElement = new Prodige.Drawing.PointText();
            this.oMinorGap = new Prodige.Drawing.Path();
            this.HiddenBoard = new Prodige.Drawing.Rectangle();
            this.oThreshold = new Prodige.Drawing.Path();
            this.BackHighlight = new Prodige.Drawing.Path();
            this.oFrame = new Prodige.Drawing.Path();
            this.oFrameHighlight = new Prodige.Drawing.Path();
            this.oMajorGap = new Prodige.Drawing.Ellipse();
            this.oCenterHighlight = new Prodige.Drawing.Path();
            this.oCenter = new Prodige.Drawing.Path();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // oPointer
            // 
            this.oPointer.Closed = true;
            pathGradientFill1.EndColor = System.Drawing.Color.Silver;
            pathGradientFill1.FocusPoint = new Prodige.Drawing.Vector(0.4778157F, -0.314866F);
            pathGradientFill1.FocusScaling = new Prodige.Drawing.Scaling(0.44F, 0.44F);
            pathGradientFill1.StartColor = System.Drawing.Color.Black;
            this.oPointer.Fill = pathGradientFill1;
            this.oPointer.Points.AddRange(new Prodige.Drawing.Vector[] {
            new Prodige.Drawing.Vector(131.9804F, 132.2759F),
            new Prodige.Drawing.Vector(122.3416F, 126.7522F),
            new Prodige.Drawing.Vector(47.43628F, 131.57F),
            new Prodige.Drawing.Vector(47.52121F, 133.0992F),
            new Prodige.Drawing.Vector(122.348F, 138.8186F)});
            renderAppearance1.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;
            renderAppearance1.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            this.oPointer.RenderAppearance = renderAppearance1;
            this.oPointer.TransformationReference = new Prodige.Drawing.TransformationReference(Prodige.Drawing.TransformationReferenceType.Relative, 0.9999999F, 0.5F);
            // 
            // oTextElement
            // 
            this.oTextElement.Location = new Prodige.Drawing.Vector(204.0088F, 130.1265F);
            this.oTextElement.Text = "100";
            textAppearance1.ClipToBounds = true;
            textAppearance1.FaceName = "Microsoft Sans Serif";
            textAppearance1.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            textAppearance1.Size = 10F;
            textAppearance1.StrokeVisible = false;
            this.oTextElement.TextAppearance = textAppearance1;
            // 
            // oBackground
            // 
            this.oBackground.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            this.oBackground.Fill = new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.White);
            this.oBackground.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(253.248F, 149.264F, Prodige.Drawing.PointType.LineTo),
            new Prodige.Drawing.PathPoint(12.096F, 149.264F),
            new Prodige.Drawing.PathPoint(11.47858F, 132.2012F),
            new Prodige.Drawing.PathPoint(11.47851F, 65.70156F, Prodige.Drawing.PointType.Bezier),
            new Prodige.Drawing.PathPoint(65.70398F, 11.79289F, Prodige.Drawing.PointType.BezierControl),
            new Prodige.Drawing.PathPoint(132.5945F, 11.79289F),
            new Prodige.Drawing.PathPoint(199.4852F, 11.79278F, Prodige.Drawing.PointType.Bezier),
            new Prodige.Drawing.PathPoint(253.7105F, 65.70129F, Prodige.Drawing.PointType.BezierControl),
            new Prodige.Drawing.PathPoint(253.7106F, 132.2012F),
            new Prodige.Drawing.PathPoint(253.7106F, 132.2012F, Prodige.Drawing.PointType.Bezier),
            new Prodige.Drawing.PathPoint(253.7106F, 132.2012F, Prodige.Drawing.PointType.BezierControl),
            new Prodige.Drawing.PathPoint(253.7106F, 132.2012F, Prodige.Drawing.PointType.CloseSubpath, true)});
            linearGradientFill1.Angle = 252F;
            linearGradientFill1.EndColor = System.Drawing.Color.DimGray;
            linearGradientFill1.StartColor = System.Drawing.Color.LightGray;
            stroke1.Width = 3F;
            this.oBackground.Stroke = stroke1;
            this.oBackground.TransformationReference = new Prodige.Drawing.TransformationReference(Prodige.Drawing.TransformationReferenceType.Relative, 0.5F, 1F);
            // 
            // oScale
            // 
            this.oScale.DrawAction = Prodige.Drawing.ShapeDrawAction.Stroke;
            this.oScale.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(42.12532F, 132.1851F, Prodige.Drawing.PointType.LineTo),
            new Prodige.Drawing.PathPoint(42.12527F, 82.36465F, Prodige.Drawing.PointType.Bezier),
            new Prodige.Drawing.PathPoint(82.5127F, 41.97719F, Prodige.Drawing.PointType.BezierControl),
            new Prodige.Drawing.PathPoint(132.3329F, 41.97723F),
            new Prodige.Drawing.PathPoint(182.1533F, 41.97712F, Prodige.Drawing.PointType.Bezier),
            new Prodige.Drawing.PathPoint(222.541F, 82.36438F, Prodige.Drawing.PointType.BezierControl),
            new Prodige.Drawing.PathPoint(222.541F, 132.1851F),
            new Prodige.Drawing.PathPoint(222.541F, 132.1851F, Prodige.Drawing.PointType.Bezier),
            new Prodige.Drawing.PathPoint(222.541F, 132.1851F, Prodige.Drawing.PointType.BezierControl),
            new Prodige.Drawing.PathPoint(222.541F, 132.1851F)});
            pathGradientFill3.EndColor = System.Drawing.Color.White;
            pathGradientFill3.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(105)))), ((int)(((byte)(105)))), ((int)(((byte)(105)))));
            pathGradientFill3.StartOpacity = 0F;
            stroke2.Width = 8F;
            this.oScale.Stroke = stroke2;
            // 
            // oMultiplierTextElement
            // 
            this.oMultiplierTextElement.Location = new Prodige.Drawing.Vector(166.3443F, 111.3619F);
            this.oMultiplierTextElement.Text = "x10";
            textAppearance2.FaceName = "Microsoft Sans Serif";
            textAppearance2.HorizontalAlignment = System.Drawing.StringAlignment.Far;
            textAppearance2.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            textAppearance2.Size = 10F;
            this.oMultiplierTextElement.TextAppearance = textAppearance2;
            // 
            // oMinorGap
            // 
            this.oMinorGap.Fill = new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.Gainsboro);
            this.oMinorGap.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(219.6573F, 119.6915F, Prodige.Drawing.PointType.LineTo),
            new Prodige.Drawing.PathPoint(219.6573F, 113.4786F),
            new Prodige.Drawing.PathPoint(221.0693F, 113.4786F),
            new Prodige.Drawing.PathPoint(221.0693F, 119.6915F, Prodige.Drawing.PointType.CloseFigure, true)});
            this.oMinorGap.Stroke = new Prodige.Drawing.Styles.Stroke(new Prodige.Drawing.Styles.SolidFill(0.5803922F));
            this.oMinorGap.TransformationReference = new Prodige.Drawing.TransformationReference(Prodige.Drawing.TransformationReferenceType.Relative, 0.5F, 0.5F);
            // 
            // HiddenBoard
            // 
            this.HiddenBoard.DrawAction = Prodige.Drawing.ShapeDrawAction.Stroke;
            this.HiddenBoard.Fill = new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.DarkCyan);
            this.HiddenBoard.Location = new Prodige.Drawing.Vector(0F, 0F);
            this.HiddenBoard.Size = new Prodige.Drawing.FSize(265F, 152F);
            this.HiddenBoard.Stroke = new Prodige.Drawing.Styles.Stroke(new Prodige.Drawing.Styles.SolidFill(0F));
            // 
            // oThreshold
            // 
            this.oThreshold.DrawAction = Prodige.Drawing.ShapeDrawAction.Stroke;
            this.oThreshold.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(59.12531F, 132.1851F, Prodige.Drawing.PointType.LineTo),
            new Prodige.Drawing.PathPoint(59.12527F, 91.62674F, Prodige.Drawing.PointType.Bezier),
            new Prodige.Drawing.PathPoint(92.00426F, 58.74768F, Prodige.Drawing.PointType.BezierControl),
            new Prodige.Drawing.PathPoint(132.5624F, 58.74773F),
            new Prodige.Drawing.PathPoint(173.1207F, 58.74763F, Prodige.Drawing.PointType.Bezier),
            new Prodige.Drawing.PathPoint(206F, 91.62651F, Prodige.Drawing.PointType.BezierControl),
            new Prodige.Drawing.PathPoint(206F, 132.1851F),
            new Prodige.Drawing.PathPoint(206F, 132.1851F, Prodige.Drawing.PointType.Bezier),
            new Prodige.Drawing.PathPoint(206F, 132.1851F, Prodige.Drawing.PointType.BezierControl),
            new Prodige.Drawing.PathPoint(206F, 132.1851F)});
            stroke3.Width = 4F;
            this.oThreshold.Stroke = stroke3;
            this.oThreshold.Visible = false;
            // 
            // BackHighlight
            // 
            this.BackHighlight.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            pathGradientFill4.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            pathGradientFill4.EndOpacity = 0.6313726F;
            pathGradientFill4.FocusPoint = new Prodige.Drawing.Vector(0.2612848F, -0.05109489F);
            pathGradientFill4.FocusScaling = new Prodige.Drawing.Scaling(0.01F, 0.01F);
            pathGradientFill4.PathType = Prodige.Drawing.Styles.PathType.Hatch;
            pathGradientFill4.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            pathGradientFill4.StartOpacity = 0F;
            this.BackHighlight.Fill = pathGradientFill4;
            this.BackHighlight.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(245.3872F, 89.872F, Prodige.Drawing.PointType.LineTo),
            new Prodige.Drawing.PathPoint(260.1328F, 126.736F, Prodige.Drawing.PointType.Bezier),
            new Prodige.Drawing.PathPoint(248.2544F, 70.22863F, Prodige.Drawing.PointType.BezierControl),
            new Prodige.Drawing.PathPoint(141.4079F, 67.78041F),
            new Prodige.Drawing.PathPoint(34.56187F, 65.33233F, Prodige.Drawing.PointType.Bezier),
            new Prodige.Drawing.PathPoint(11.70222F, 114.6219F, Prodige.Drawing.PointType.BezierControl),
            new Prodige.Drawing.PathPoint(21.43429F, 85.863F),
            new Prodige.Drawing.PathPoint(31.1664F, 57.104F, Prodige.Drawing.PointType.Bezier),
            new Prodige.Drawing.PathPoint(72.536F, 12.048F, Prodige.Drawing.PointType.BezierControl),
            new Prodige.Drawing.PathPoint(133.1568F, 13.2768F),
            new Prodige.Drawing.PathPoint(193.778F, 14.50561F, Prodige.Drawing.PointType.Bezier),
            new Prodige.Drawing.PathPoint(230.6416F, 53.008F, Prodige.Drawing.PointType.BezierControl),
            new Prodige.Drawing.PathPoint(245.3872F, 89.872F, Prodige.Drawing.PointType.CloseSubpath, true)});
            // 
            // oFrame
            // 
            this.oFrame.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(264F, 133.9998F, Prodige.Drawing.PointType.LineTo),
            new Prodige.Drawing.PathPoint(263.5486F, 150.7667F),
            new Prodige.Drawing.PathPoint(1.819702F, 150.7667F),
            new Prodige.Drawing.PathPoint(1.729347F, 133.9998F),
            new Prodige.Drawing.PathPoint(1.729347F, 61.09831F, Prodige.Drawing.PointType.Bezier),
            new Prodige.Drawing.PathPoint(60.4406F, 1.999966F, Prodige.Drawing.PointType.BezierControl),
            new Prodige.Drawing.PathPoint(132.8647F, 1.999966F),
            new Prodige.Drawing.PathPoint(205.2882F, 1.999966F, Prodige.Drawing.PointType.Bezier),
            new Prodige.Drawing.PathPoint(264F, 61.09831F, Prodige.Drawing.PointType.BezierControl),
            new Prodige.Drawing.PathPoint(264F, 133.9998F, Prodige.Drawing.PointType.CloseSubpath, true),
            new Prodige.Drawing.PathPoint(253.326F, 134.3835F, Prodige.Drawing.PointType.LineTo),
            new Prodige.Drawing.PathPoint(252.8059F, 147.1622F),
            new Prodige.Drawing.PathPoint(13.53891F, 147.4899F),
            new Prodige.Drawing.PathPoint(13.16555F, 134.3835F),
            new Prodige.Drawing.PathPoint(13.16555F, 67.62775F, Prodige.Drawing.PointType.Bezier),
            new Prodige.Drawing.PathPoint(66.92731F, 13.51157F, Prodige.Drawing.PointType.BezierControl),
            new Prodige.Drawing.PathPoint(133.2456F, 13.51157F),
            new Prodige.Drawing.PathPoint(199.5645F, 13.51157F, Prodige.Drawing.PointType.Bezier),
            new Prodige.Drawing.PathPoint(253.326F, 67.62775F, Prodige.Drawing.PointType.BezierControl),
            new Prodige.Drawing.PathPoint(253.326F, 134.3835F, Prodige.Drawing.PointType.CloseSubpath, true)});
            this.oFrame.Style = "Rim";
            // 
            // oFrameHighlight
            // 
            this.oFrameHighlight.DrawAction = Prodige.Drawing.ShapeDrawAction.Stroke;
            this.oFrameHighlight.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(9.458018F, 93.27005F, Prodige.Drawing.PointType.LineTo),
            new Prodige.Drawing.PathPoint(20.59914F, 51.65467F, Prodige.Drawing.PointType.Bezier),
            new Prodige.Drawing.PathPoint(65.819F, 6.434809F, Prodige.Drawing.PointType.BezierControl),
            new Prodige.Drawing.PathPoint(119.5585F, 4.141048F)});
            this.oFrameHighlight.Style = "TopHighlight";
            this.oFrameHighlight.TransformationReference = new Prodige.Drawing.TransformationReference(Prodige.Drawing.TransformationReferenceType.Relative, 0.9999998F, 0.1260567F);
            // 
            // oMajorGap
            // 
            this.oMajorGap.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            pathGradientFill5.Bounds = new Prodige.Drawing.FRectangle(-0.04F, -0.04F, 1.1F, 1.1F);
            pathGradientFill5.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            pathGradientFill5.FocusPoint = new Prodige.Drawing.Vector(0.6F, 0.6F);
            pathGradientFill5.Quality = Prodige.Drawing.Styles.PathGradientQuality.Low;
            pathGradientFill5.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(54)))), ((int)(((byte)(54)))), ((int)(((byte)(78)))));
            this.oMajorGap.Fill = pathGradientFill5;
            this.oMajorGap.Location = new Prodige.Drawing.Vector(217.6001F, 127.2498F);
            this.oMajorGap.Size = new Prodige.Drawing.FSize(6.521256F, 6.521255F);
            // 
            // oCenterHighlight
            // 
            this.oCenterHighlight.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            pathGradientFill2.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(163)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            pathGradientFill2.EndOpacity = 0.6392157F;
            pathGradientFill2.FocusPoint = new Prodige.Drawing.Vector(0.2612848F, -0.05109489F);
            pathGradientFill2.FocusScaling = new Prodige.Drawing.Scaling(0.01F, 0.01F);
            pathGradientFill2.PathType = Prodige.Drawing.Styles.PathType.Hatch;
            pathGradientFill2.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            pathGradientFill2.StartOpacity = 0F;
            this.oCenterHighlight.Fill = pathGradientFill2;
            this.oCenterHighlight.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(153.783F, 129.046F, Prodige.Drawing.PointType.LineTo),
            new Prodige.Drawing.PathPoint(153.5439F, 135.5789F, Prodige.Drawing.PointType.Bezier),
            new Prodige.Drawing.PathPoint(154.6531F, 126.0843F, Prodige.Drawing.PointType.BezierControl),
            new Prodige.Drawing.PathPoint(134.065F, 125.6069F),
            new Prodige.Drawing.PathPoint(113.4771F, 125.1292F, Prodige.Drawing.PointType.Bezier),
            new Prodige.Drawing.PathPoint(110.6129F, 137.3635F, Prodige.Drawing.PointType.BezierControl),
            new Prodige.Drawing.PathPoint(110.9475F, 129.1337F),
            new Prodige.Drawing.PathPoint(111.2822F, 120.9039F, Prodige.Drawing.PointType.Bezier),
            new Prodige.Drawing.PathPoint(120.8531F, 114.8191F, Prodige.Drawing.PointType.BezierControl),
            new Prodige.Drawing.PathPoint(133.1264F, 115.0268F),
            new Prodige.Drawing.PathPoint(145.3992F, 115.2345F, Prodige.Drawing.PointType.Bezier),
            new Prodige.Drawing.PathPoint(154.0224F, 122.5134F, Prodige.Drawing.PointType.BezierControl),
            new Prodige.Drawing.PathPoint(153.783F, 129.046F, Prodige.Drawing.PointType.CloseSubpath, true)});
            // 
            // oCenter
            // 
            this.oCenter.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(157.0658F, 139.7228F, Prodige.Drawing.PointType.LineTo),
            new Prodige.Drawing.PathPoint(132.6377F, 139.4173F),
            new Prodige.Drawing.PathPoint(108.5158F, 139.7228F),
            new Prodige.Drawing.PathPoint(108.5158F, 126.316F, Prodige.Drawing.PointType.Bezier),
            new Prodige.Drawing.PathPoint(119.3841F, 115.4478F, Prodige.Drawing.PointType.BezierControl),
            new Prodige.Drawing.PathPoint(132.7908F, 115.4478F),
            new Prodige.Drawing.PathPoint(146.1978F, 115.4478F, Prodige.Drawing.PointType.Bezier),
            new Prodige.Drawing.PathPoint(157.0658F, 126.316F, Prodige.Drawing.PointType.BezierControl),
            new Prodige.Drawing.PathPoint(157.0658F, 139.7228F, Prodige.Drawing.PointType.CloseSubpath, true)});
            this.oCenter.Style = "Face";
            // 
            // Elements
            // 
            this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.oBackground,
            this.BackHighlight,
            this.HiddenBoard,
            this.oScale,
            this.oTextElement,
            this.oMinorGap,
            this.oMultiplierTextElement,
            this.oPointer,
            this.oThreshold,
            this.oFrame,
            this.oFrameHighlight,
            this.oMajorGap,
            this.oCenter,
            this.oCenterHighlight});
            // 
            // HalfCircle
            // 
            pathGradientFill6.BlendFocus = 0F;
            pathGradientFill6.BlendFocusScale = 1F;
            pathGradientFill6.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            pathGradientFill6.EndOpacity = 0.1529412F;
            pathGradientFill6.FocusPoint = new Prodige.Drawing.Vector(0.3174061F, 0.1240876F);
            pathGradientFill6.FocusScaling = new Prodige.Drawing.Scaling(0.32F, 0.32F);
            pathGradientFill6.PathType = Prodige.Drawing.Styles.PathType.Hatch;
            pathGradientFill6.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(122)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            pathGradientFill6.StartOpacity = 0.4784314F;
            pathGradientFill6.WrapMode = System.Drawing.Drawing2D.WrapMode.Clamp;
            stroke4.TransformWidth = false;
            stroke4.Width = 1.5F;
            linearGradientFill2.EndColor = System.Drawing.Color.DarkGray;
            linearGradientFill2.StartColor = System.Drawing.Color.White;
            pathGradientFill7.BlendFocus = 0F;
            pathGradientFill7.BlendFocusScale = 1F;
            pathGradientFill7.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            pathGradientFill7.EndOpacity = 0F;
            pathGradientFill7.FocusPoint = new Prodige.Drawing.Vector(0.3174061F, 0.3795621F);
            pathGradientFill7.FocusScaling = new Prodige.Drawing.Scaling(0.44F, 0.44F);
            pathGradientFill7.PathType = Prodige.Drawing.Styles.PathType.Hatch;
            pathGradientFill7.Quality = Prodige.Drawing.Styles.PathGradientQuality.High;
            pathGradientFill7.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(205)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            pathGradientFill7.StartOpacity = 0.8039216F;
            stroke5.Width = 1F;
            stroke6.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
            stroke6.TransformWidth = false;
            stroke6.Width = 0F;
            pathGradientFill10.Bounds = new Prodige.Drawing.FRectangle(-0.04F, -0.04F, 1.1F, 1.1F);
            pathGradientFill10.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            pathGradientFill10.FocusPoint = new Prodige.Drawing.Vector(0.8532423F, 1.306569F);
            pathGradientFill10.FocusScaling = new Prodige.Drawing.Scaling(0.17F, 0.17F);
            pathGradientFill10.PathType = Prodige.Drawing.Styles.PathType.Hatch;
            pathGradientFill10.Quality = Prodige.Drawing.Styles.PathGradientQuality.Low;
            pathGradientFill10.StartColor = System.Drawing.Color.DarkGray;
            this.Styles.Add(new Prodige.Drawing.Styles.Style("Rim", stroke4, linearGradientFill2, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("TopHighlight", stroke5, null, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("Face", stroke6, pathGradientFill10, null, null));
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        #region ICircularGauge Members

        /// <summary>
        /// Explicit interface members: reachable only through an ICircularGauge reference, they
        /// store the value and trigger no redraw.
        /// </summary>
        int ICircularGauge.SweepAngle
        {
            get { return oSweepAngle; }
            set { oSweepAngle = value; }
        }

        int ICircularGauge.CircleRadius
        {
            get { return oCircleRadius; }
            set { oCircleRadius = value; }
        }

        int ICircularGauge.TextAngle
        {
            get { return oTextAngle; }
            set { oTextAngle = value; }
        }

        /// <summary>
        /// Removes every selection marker, recognised by its ItemSelection tag, and resets the
        /// selected part to None.
        /// </summary>
        public override void ClearSelections()
        {

            List<Prodige.Drawing.Element> oListDeletedItems = new List<Prodige.Drawing.Element>();
            oSelectedElements = SelectedElements.None;
            foreach (Prodige.Drawing.Element oCurrentElement in Elements)
            {
                if (oCurrentElement.Tag != null && (oCurrentElement.Tag).Equals("ItemSelection"))
                {
                    oListDeletedItems.Add(oCurrentElement);
                }
            }
            // Removal runs in a second pass so Elements is not changed while the foreach above
            // enumerates it.
            for (int i = 0; i < oListDeletedItems.Count; i++)
            {
                Elements.Remove(oListDeletedItems[i]);
            }
        }

        /// <summary>
        /// Clears old markers, then walks the shapes under the point in the order HitTest returns
        /// them; the first one with a recognised tag sets SelectedElements and returns true. Shapes
        /// with no tag or another tag, such as the markers, are skipped, and false means nothing
        /// selectable was hit.
        /// </summary>
        public override bool OnMouseUp(int x, int y)
        {
            ClearSelections();
            ElementCollection oCol = new ElementCollection();
            if (HitTest(new Vector(x, y), oCol))
            {
                for (int i = 0; i < oCol.Count; i++)
                {
                    if (oCol[i].Tag != null)
                    {
                        if ((oCol[i].Tag).ToString().Equals(CENTER_TAG))
                        {
                            SelectedElements = SelectedElements.CenterCircle;
                            return true;
                        }
                        else if ((oCol[i].Tag).ToString().Equals(POINT_TAG))
                        {
                            SelectedElements = SelectedElements.Needle;
                            return true;
                        }
                        else if ((oCol[i].Tag).ToString().Equals(BACK_TAG))
                        {
                            SelectedElements = SelectedElements.Background;
                            return true;
                        }
                        else if ((oCol[i].Tag).ToString().Equals(SCALE_TAG) || (oCol[i].Tag).ToString().Equals("Scale Item"))
                        {
                            // Tick and label clones tagged Scale Item in UpdateHalfCircleElements
                            // count as clicks on the scale itself.
                            SelectedElements = SelectedElements.MinMax;
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public override bool ShowBackHighlight
        {
            get
            {
                return base.ShowBackHighlight;
            }
            set
            {
                // The back panel highlight and the hub highlight are switched together by this one
                // setting.
                base.ShowBackHighlight = value;
                BackHighlight.Visible = value;
                oCenterHighlight.Visible = value;
            }
        }
        protected override void SelectNeedle()
        {
            SelectRectangle oRect = new SelectRectangle();
            // The marker sits half the needle's width along from its location and is turned by the
            // needle's angle around the hub centre, so it follows the needle wherever it points.
            // Its ItemSelection tag lets ClearSelections remove it.
            oRect.Location = new Vector(oPointer.Location.X + oPointer.Width / 2, oPointer.Location.Y);
            oRect.TransformationReference = TransformationReference.CreateAbsolute(oCenter.Center);
            oRect.Rotation = oPointer.Rotation;
            oRect.Tag = "ItemSelection";
            Elements.Add(oRect);
        }
        #endregion


        public override void SetTheme(Prism.Runtime.AES.IntelliTheme.CustomThemeDefinition customDef)
        {
            // Each definition is cast to a specific type, so the theme must supply Border as a
            // border definition and ValuesFont and MultiplierFont as font definitions.
            Color c1 = ((Prism.Runtime.AES.IntelliTheme.ThemeBorderDef)customDef.Definitions["Border"]).Color;
            ((LinearGradientFill)((Prodige.Drawing.Styles.Fill)Styles["Rim"].Fill)).StartColor = c1;
            ((LinearGradientFill)((Prodige.Drawing.Styles.Fill)Styles["Rim"].Fill)).EndColor = CommonFunctions.GetDarkerColor(c1, 20);

            // The border colour also drives the tick marks and the hub; the scale band becomes
            // fully transparent because its opacity follows the alpha of Color.Transparent, which
            // is 0.
            ScaleForeColor = c1;
            ScaleBackColor = Color.Transparent;
            CenterColor = ((Prism.Runtime.AES.IntelliTheme.ThemeBorderDef)customDef.Definitions["Border"]).Color;
            BackColor = Color.White;

            IndicatorFont = ((Prism.Runtime.AES.IntelliTheme.ThemeFontDef)customDef.Definitions["ValuesFont"]).Font;
            IndicatorFontColor = ((Prism.Runtime.AES.IntelliTheme.ThemeFontDef)customDef.Definitions["ValuesFont"]).Color;

            MultiplierFont = ((Prism.Runtime.AES.IntelliTheme.ThemeFontDef)customDef.Definitions["MultiplierFont"]).Font;

            NiddleColor = Color.Gray;

            // Rebuilds the dial so that the new colours and fonts reach the ticks and labels
            // cloned from the templates.
            UpdateView();
        }

        /// <summary>
        /// Removes the scale pieces, copies MinScale, MaxScale, Multiplier and threshold settings
        /// into the shared scale element, rebuilds all shapes, then adds selection markers for the
        /// selected part.
        /// </summary>
        public override void UpdateView()
        {
            Elements.Remove(CommonScaleElement);
            Elements.Remove(oScale);
            CommonScaleElement.Min = MinScale;
            CommonScaleElement.MajorGap = oMajorGap;
            CommonScaleElement.MinorGap = oMajorGap;
            CommonScaleElement.Max = MaxScale;
            CommonScaleElement.Multiplier = Multiplier;
            CommonScaleElement.ShowThreshold = ShowThreshold;
            CommonScaleElement.StartThresholdIncreament = StartThresholdIncreament;
            CommonScaleElement.EndThresholdIncreament = EndThresholdIncreament;
            UpdateHalfCircleElements();
            Elements.Add(CommonScaleElement);

            // The branches form one chain, so only one kind of marker is drawn, with needle ahead
            // of scale, hub and background when several flags are set.
            if ((SelectedElements & SelectedElements.Needle) > 0)
            {
                SelectNeedle();
            }
            else if ((SelectedElements & SelectedElements.MinMax) > 0)
            {
                // Three markers mark the scale path's end, start and midpoint, at relative
                // positions 1, 0 and 0.5.
                SelectRectangle oRec = new SelectRectangle();
                oRec.Visible = true;
                oRec.Tag = "ItemSelection";
                oRec.PathRelativeMove(oScale, 1, true);
                Elements.Add(oRec);
                oRec = new SelectRectangle();
                oRec.Tag = "ItemSelection";
                oRec.Visible = true;
                oRec.PathRelativeMove(oScale, 0, true);
                Elements.Add(oRec);
                oRec = new SelectRectangle();
                oRec.Tag = "ItemSelection";
                oRec.Visible = true;
                oRec.PathRelativeMove(oScale, 0.5F, true);
                Elements.Add(oRec);
            }
            else if ((SelectedElements & SelectedElements.CenterCircle) != 0)
            {
                SelectRectangle oRec = new SelectRectangle();
                oRec.Tag = "ItemSelection";
                // Centres one marker on the hub by offsetting the hub centre by half the marker's
                // size.
                oRec.Location = new Vector(oCenter.Center.X - oRec.Width / 2, oCenter.Center.Y - oRec.Height / 2);
                oRec.Visible = true;
                oRec.Tag = "ItemSelection";
                Elements.Add(oRec);
            }
            else if ((oSelectedElements & SelectedElements.Background) != 0)
            {
                SelectRectangle oRec = new SelectRectangle();
                // Two markers sit at the left and right edges of the background, each vertically
                // centred on it.
                oRec.Location = new Vector(oBackground.Left + 2, oBackground.Top + oBackground.Height / 2 - oRec.Height / 2);
                oRec.Visible = true;
                oRec.Tag = "ItemSelection";
                Elements.Add(oRec);
                oRec = new SelectRectangle();
                oRec.Tag = "ItemSelection";
                oRec.Location = new Vector(oBackground.Right - oRec.Width - 1, oBackground.Top + oBackground.Height / 2 - oRec.Height / 2);
                oRec.Tag = "ItemSelection";
                oRec.Visible = true;
                Elements.Add(oRec);
            }
        }

        /// <summary>
        /// Rebuilds Elements from scratch; any shape added earlier, markers included, is dropped by
        /// Clear.
        /// </summary>
        private void UpdateHalfCircleElements()
        {
            Elements.Clear();
            // A clone of oScale is drawn, so the template scale path stays outside Elements and
            // serves only as the placement track for ticks and labels.
            Elements.AddRange(new Element[] { HiddenBoard , oBackground, BackHighlight, oFrame, oFrameHighlight, oScale.Clone(), oPointer, oCenter, oCenterHighlight });
            PointText oMult = oMultiplierTextElement;
            oMult.Text = "x" + Common.GetMultiplierReperesentation(Multiplier);
            // The multiplier label is hidden when Multiplier is zero or negative.
            oMult.Visible = (Multiplier > 0);
            // The range is always split into ten intervals; for Min 0 and Max 100 the interval is
            // 10.
            CommonScaleElement.Interval = (CommonScaleElement.Max - CommonScaleElement.Min) / 10;

            float len = oScale.GetLength();
            float nGaps = (CommonScaleElement.Max - CommonScaleElement.Min) / CommonScaleElement.Interval;
            // The path length cancels out, leaving 1 / nGaps: the step between ticks as a fraction
            // of the path, 0.1 for ten gaps.
            float intervalsLocation = len / nGaps / len;
            float start = CommonScaleElement.Min;
            float textLocation = 0;
            int i;
            Element oGap;
            // The loop runs nGaps + 1 times, so ten gaps give eleven major ticks at 0, 0.1, ...
            // 1.0, labelled 0, 10, ... 100 in the example above.
            for (i = 0; i <= nGaps; i++)
            {
                // Summing 0.1 in floating point can land just past 1, so the last tick is pinned
                // to the path end and labelled with Max exactly.
                if (textLocation >= 1)
                {
                    textLocation = 1;
                    start = CommonScaleElement.Max;
                }
                oGap = oMajorGap.Clone() as Element;
                oGap.Tag = "Scale Item";
                PointText oPointText = null;
                if (CommonScaleElement.ShowTextElements)
                {
                    oPointText = oTextElement.Clone() as PointText;
                    oPointText.Tag = "Scale Item";
                    oPointText.TextAppearance.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                    oPointText.PathRelativeMove(oScale, textLocation, true);
                }
                oGap.Visible = true;
                oGap.PathRelativeMove(oScale, textLocation, true);
                // Every gap except the last gets three minor ticks at a quarter, half and three
                // quarters of the way, for example 0.325, 0.35 and 0.375 after the tick at 0.3.
                if (oMinorGap != null && i < nGaps)
                {
                    float whereToDraw = intervalsLocation / 4;
                    for (int j = 0; j < 3; j++)
                    {
                        Element oMinorGapClone = oMinorGap.Clone() as Element;
                        oMinorGapClone.Tag = "Scale Item";
                        oMinorGapClone.PathRelativeMove(oScale, textLocation + whereToDraw * (j + 1), true);
                        Elements.Add(oMinorGapClone);   
                    }
                }
                float textMove = 0;
                // The scale stroke is 8 wide, so labels shift by 12 units, negative in the label's
                // own frame when IsTextInside is false as the constructor sets.
                textMove = ((oScale.Stroke.Width + 4) * (CommonScaleElement.IsTextInside ? 1 : -1));
                if (CommonScaleElement.ShowTextElements)
                {
                    // Rotation is cleared while the offset is applied, so the shift runs along the
                    // label's unrotated vertical axis; restoring the angle about the old centre
                    // then turns that shift with the label.
                    oPointText.TransformationReference = TransformationReference.CreateAbsolute(oPointText.Center);
                    float tempAngle = oPointText.Rotation;
                    oPointText.Rotation = 0;
                    oPointText.Location = new Vector(oPointText.Location.X , oPointText.Location.Y + textMove);
                    oPointText.Rotation = tempAngle;
                    if (CommonScaleElement.MaskValue != null)
                    {
                        // Masked values are formatted with the serialization culture before
                        // masking; unmasked ones use the current culture.
                        oPointText.Text = ((ValueMask)CommonScaleElement.MaskValue).GetValue(start.ToString(CommonConstants.Serialization_Culture));
                    }
                    else
                    {
                        oPointText.Text = start.ToString();
                    }
                    // The label value advances only when labels are shown.
                    start += CommonScaleElement.Interval;
                    Elements.Add(oPointText);
                }
                Elements.Add(oGap);
                textLocation += intervalsLocation;
            }
            if (CommonScaleElement.ShowThreshold)
            {
                float tt = -1;
                // Band heights are scaled across the span of all areas; with areas 0..50 and
                // 50..100 and increments 2 and 10, the first band grows from 2 to 6 and the second
                // from 6 to 10.
                float minSize = float.MaxValue, maxSize = float.MinValue;
                for (int j = 0; j < Areas.Length; j++)
                {
                    RangeArea area = Areas[j];
                    if (area.Max > maxSize)
                        maxSize = area.Max;
                    if (area.Min < minSize)
                        minSize = area.Min;
                }
                for (int j = 0; j < Areas.Length; j++)
                {
                    RangeArea area = Areas[j];
                    // Empty or reversed areas are skipped, which also keeps maxSize - minSize
                    // above zero for every area that is drawn.
                    if (area.Min < area.Max)
                    {
                        float percentStart = (area.Min - minSize) / (maxSize - minSize);
                        float percentEnd = (area.Max - minSize) / (maxSize - minSize);
                        float startHeight = CommonScaleElement.StartThresholdIncreament + (CommonScaleElement.EndThresholdIncreament - CommonScaleElement.StartThresholdIncreament) * percentStart;
                        float endHeight = CommonScaleElement.StartThresholdIncreament + (CommonScaleElement.EndThresholdIncreament - CommonScaleElement.StartThresholdIncreament) * percentEnd;
                        // Positions along the threshold path are area values divided by the scale
                        // range. They are offset by the scale Min.
                        float startPos = ((area.Min - CommonScaleElement.Min) / (CommonScaleElement.Max - CommonScaleElement.Min)) * oThreshold.PathInterpolator.Length;
                        float endPos = ((area.Max - CommonScaleElement.Min) / (CommonScaleElement.Max - CommonScaleElement.Min)) * oThreshold.PathInterpolator.Length;
                        // For a scale of 0..100 and an area 20..50, the band runs from 20% to 50%
                        // of the threshold path length.
                        Elements.AddRange(AddGradiantToShap(startPos, endPos, area.StartColor, area.EndColor, startHeight, endHeight, out tt, false));
                    }
                }
            }

            if (oCommonScaleElement.ShowTextElements)
            {
                Elements.AddRange(new Element[] { oMult });
            }
            // In transparent mode arcs and texts keep their place but are painted transparent,
            // while every other shape, needle and hub included, is hidden.
            if (oCommonScaleElement.TransparentMode)
            {
                for (int i2 = 0; i2 < Elements.Count; i2++)
                {
                    if (Elements[i2] is Arc)
                    {
                        (((Element)Elements[i2] as Arc).Stroke).Color = Color.Transparent;
                    }
                    else if (Elements[i2] is PointText)
                    {
                        ((PointText)Elements[i2] as PointText).TextAppearance.Color = Color.Transparent;
                    }
                    else
                    {
                        Elements[i2].Visible = false;
                    }
                }
            }

            // Needle, hub and hub highlight are moved to the end of Elements, after every tick,
            // label and band added above.
            Elements.Remove(oPointer);
            Elements.Remove(oCenter);
            Elements.Remove(oCenterHighlight);
            Elements.AddRange(new Element[] { oPointer, oCenter, oCenterHighlight });
            Invalidate();
        }

        /// <summary>
        /// Approximates a tapered colour band with small 2-by-4 rectangles placed along a clone of
        /// the threshold path, from startPos to endPos in path length units. Height goes linearly
        /// from start to end and colour channel by channel from firstColor to secondColor; endSize
        /// returns the last height.
        /// </summary>
        private ElementCollection AddGradiantToShap(float startPos, float endPos, Color firstColor, Color secondColor, float start, float end, out float endSize, bool oposite)
        {
            Shape oShape = (Shape)oThreshold.Clone();
            ElementCollection oCol = new ElementCollection();
            Prodige.Drawing.Rectangle oRec = new Prodige.Drawing.Rectangle(0f, 0f, 2, 4f);
            float length = (endPos - startPos);
            float realStart = startPos / oThreshold.PathInterpolator.Length;
            // One rectangle per 2 units of length: a 60-unit band gives 30 steps and, since the
            // loop below is inclusive, 31 rectangles.
            int noSteps = System.Math.Max(1, (int)(length / oRec.Width));
            // realStart and realLen turn path lengths into the 0..1 fractions that
            // PathRelativeMove takes.
            float realLen = ((length / oThreshold.PathInterpolator.Length) / noSteps);
            float aStep = (secondColor.A - firstColor.A);
            float rStep = (secondColor.R - firstColor.R);
            float gStep = (secondColor.G - firstColor.G);
            float bStep = (secondColor.B - firstColor.B);
            endSize = 0;
            // If the length is shorter than one rectangle, noSteps is still 1, so these per-step
            // divisions give finite values.
            float heightStep = (end - start) / noSteps;
            for (int i = 0; i <= noSteps; i++)
            {
                float elementPosition = (!oposite ? (i * realLen) : (1 - i * realLen)) + realStart;
                // Positions are clamped to the 0..1 range of the path.
                if (elementPosition < 0)
                    elementPosition = 0;
                if (elementPosition > 1)
                    elementPosition = 1;
                Prodige.Drawing.Rectangle oRec2 = (Prodige.Drawing.Rectangle)oRec.Clone();
                oRec2.TransformationReference = new TransformationReference(TransformationReferenceType.AbsoluteTransformation);
                oRec2.Height = start + heightStep * i;
                if (i == noSteps)
                    endSize = oRec2.Height;
                oCol.Add(oRec2);
                oRec2.PathRelativeMove(oShape, elementPosition, true);
                // Each channel is truncated to an integer; a red channel going from 0 to 200 over
                // 4 steps gives 0, 50, 100, 150 and 200.
                int sA = System.Math.Abs(firstColor.A + (int)(i * aStep / noSteps));
                int sR = System.Math.Abs(firstColor.R + (int)(i * rStep / noSteps));
                int sG = System.Math.Abs(firstColor.G + (int)(i * gStep / noSteps));
                int sB = System.Math.Abs(firstColor.B + (int)(i * bStep / noSteps));
                Color oColor = Color.FromArgb(sA, sR, sG, sB);
                SolidFill oFill = new SolidFill(oColor);
                oRec2.Fill = oFill;
                oRec2.DrawAction=ShapeDrawAction.Fill;
            }
            return oCol;
        }



        public override bool UpdateElementDisplay()
        {
            // With no values the needle is driven by 0.
            float x = oCommonScaleElement.GetMovmentPosition(Values.Length > 0 ? (float)Values[0] : 0f);
            // A Multiplier of zero or less is treated as 1, so the division below never divides by
            // zero and the label shows the multiplier actually applied.
            float multi = Multiplier > 0 ? Multiplier : 1;
            float max = oCommonScaleElement.GetMovmentPosition(MaxScale * multi);
            float min = oCommonScaleElement.GetMovmentPosition(MinScale * multi);
            // The needle angle is the position over the min-to-max span times 180; a position of
            // 50 on a span of 100 gives 90 degrees, and a negative result is moved into 0..360 by
            // adding 360.
            float newRot = x / (max - min) * 180;
            if (oPointer.Rotation >= 360)
                oPointer.Rotation = 0;
            if (newRot < 0)
                newRot += 360;
            if (oPointer.Rotation == 360)
                oPointer.Rotation = 0;

            // The value is divided by the multiplier before being compared with the scale limits;
            // out-of-range values pin the needle at 0 or 180 degrees instead of using newRot.
            float val = Values.Length > 0 ? (float)Values[0] / multi : 0f;
            if (val < oCommonScaleElement.Min)
            {
                oPointer.Rotation = 0;

            }
            else if (val > oCommonScaleElement.Max)
            {
                oPointer.Rotation = 180;
            }
            else
            {
                oPointer.Rotation = newRot;
            }
            oMultiplierTextElement.Text = "x" + Common.GetMultiplierReperesentation(multi);
            // It always returns false.
            return false;
        }

        #region Properties Changes
        public override Font ScaleFont
        {
            get
            {
                // Each get builds a new Font from the label template, which the caller owns.
                return new Font(oTextElement.TextAppearance.FaceName, oTextElement.TextAppearance.Size, oTextElement.TextAppearance.FontStyle);
            }
            set
            {
                // Only the label template is changed; labels placed along the scale are clones
                // made from it during a rebuild.
                oTextElement.TextAppearance.FontStyle = value.Style;
                oTextElement.TextAppearance.FaceName = value.FontFamily.Name;
                oTextElement.TextAppearance.Size = value.Size;
                RepaintIndicator();
            }
        }

        public override Color MultiplierFontColor
        {
            get
            {
                return oMultiplierTextElement.TextAppearance.Color;
            }
            set
            {
                oMultiplierTextElement.TextAppearance.Color = value;
                base.IndicatorFontColor = value;
                RepaintIndicator();
            }
        }

        public override Font MultiplierFont
        {
            get
            {
                return new Font(oMultiplierTextElement.TextAppearance.FaceName, oMultiplierTextElement.TextAppearance.Size, oMultiplierTextElement.TextAppearance.FontStyle);
            }
            set
            {
                oMultiplierTextElement.TextAppearance.FaceName = value.FontFamily.Name;
                oMultiplierTextElement.TextAppearance.FontStyle = value.Style;
                oMultiplierTextElement.TextAppearance.Size = value.Size;
                RepaintIndicator();
            }
        }

        public override Color CenterColor
        {
            get
            {
                // Reads the Face style shared by the hub rather than the stored oCenterColor.
                return ((PathGradientFill)((Prodige.Drawing.Styles.Fill)Styles["Face"].Fill)).StartColor;
            }
            // Sets the Face style's gradient start colour, with opacity taken from alpha: an alpha
            // of 51 gives 0.2.
            set
            {
                ((PathGradientFill)((Prodige.Drawing.Styles.Fill)Styles["Face"].Fill)).StartColor = value;
                ((PathGradientFill)((Prodige.Drawing.Styles.Fill)Styles["Face"].Fill)).StartOpacity = (float)value.A / 255f;
                oCenterColor = value;
                RepaintIndicator();
            }
        }

        public override Color ScaleBackColor
        {
            get
            {
                // The scale band's colour is the start of the gradient that fills the scale path's
                // stroke.
                return ((PathGradientFill)((Prodige.Drawing.Styles.Fill)((FillParent)oScale.Stroke).Fill)).StartColor;
            }
            set
            {
                oScaleBackColor = value;
                ((PathGradientFill)((Prodige.Drawing.Styles.Fill)((FillParent)oScale.Stroke).Fill)).StartColor = value;
                ((PathGradientFill)((Prodige.Drawing.Styles.Fill)((FillParent)oScale.Stroke).Fill)).StartOpacity = (float)value.A / 255f;
                RepaintIndicator();
            }
        }

        public override Color ScaleForeColor
        {
            get
            {
                // Reads only the major tick colour; the setter also recolours the minor tick
                // template with the same value.
                return ((PathGradientFill)((Prodige.Drawing.Styles.Fill)oMajorGap.Fill)).EndColor;
            }
            set
            {
                oScaleForeColor = value;
                ((PathGradientFill)((Prodige.Drawing.Styles.Fill)oMajorGap.Fill)).EndColor = value;
                ((SolidFill)((Prodige.Drawing.Styles.Fill)oMinorGap.Fill)).Color = value;
                RepaintIndicator();
            }
        }

        public override Color IndicatorFontColor
        {
            get
            {
                return oTextElement.TextAppearance.Color;
            }
            set
            {
                oTextElement.TextAppearance.Color = value;
                RepaintIndicator();
            }
        }

        public override Color NiddleColor
        {
            get
            {
                // Needle colour is the end colour of its gradient, which starts at black as built
                // in InitializeComponent.
                return ((PathGradientFill)((Prodige.Drawing.Styles.Fill)oPointer.Fill)).EndColor;
            }
            set
            {
                oNiddleColor = value;
                ((PathGradientFill)((Prodige.Drawing.Styles.Fill)oPointer.Fill)).EndColor = value;
                ((PathGradientFill)((Prodige.Drawing.Styles.Fill)oPointer.Fill)).EndOpacity = (float)value.A / 255f;
                RepaintIndicator();
            }
        }

        public override Color BackColor
        {
            get
            {
                return ((Prodige.Drawing.Styles.SolidFill)((Prodige.Drawing.Styles.Fill)oBackground.Fill)).Color;
            }
            set
            {
                ((Prodige.Drawing.Styles.SolidFill)((Prodige.Drawing.Styles.Fill)oBackground.Fill)).Color = value;
                // Fill opacity follows the colour's alpha, so Color.Transparent hides the
                // background fill.
                oBackground.Fill.Opacity = (float)value.A / 255f;
                RepaintIndicator();
            }
        }
        public override Color BorderColor
        {
            get
            {
                return ((LinearGradientFill)((Prodige.Drawing.Styles.Fill)Styles["Rim"].Fill)).StartColor;
            }
            // The rim runs from the chosen colour to a version darkened by 20 through
            // CommonFunctions, both ends with the colour's alpha.
            set
            {
                // During serialization only the Rim style is updated and the base property is left
                // alone.
                if (!this.OnSerialization)
                    base.BorderColor = value;
                ((LinearGradientFill)((Prodige.Drawing.Styles.Fill)Styles["Rim"].Fill)).StartColor = value;
                ((LinearGradientFill)((Prodige.Drawing.Styles.Fill)Styles["Rim"].Fill)).StartOpacity = (float)value.A / 255f;
                ((LinearGradientFill)((Prodige.Drawing.Styles.Fill)Styles["Rim"].Fill)).EndColor = CommonFunctions.GetDarkerColor(value, 20);
                ((LinearGradientFill)((Prodige.Drawing.Styles.Fill)Styles["Rim"].Fill)).EndOpacity = (float)value.A / 255f;
                RepaintIndicator();
            }
        }
        #endregion
    }
}
