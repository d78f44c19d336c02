/*
 * Draws a one-month calendar as a gauge: a header with month and year text and four triangular
 * buttons that step back or forward by a month or a year, a weekday strip, a day grid held by
 * MonthDaysPanel, and optional Apply/Cancel texts for range or drop-down use. InitializeComponent
 * builds every shape and the named styles the shapes refer to. The CurrentMonth setter pushes the
 * month into the day grid and rewrites the header. Mouse handlers hit-test the shapes and either
 * step the month, forward the event to the day or weekday panel, or raise ApplyRange, CancelRange
 * and CursorChanged. Theme methods recolour the header, weekday strip and button frames through
 * the shared Styles collection.
 */
#region "Imports"
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using Prism.Runtime.AES;
using LanveRel.Visualization.Widgets;

using Prism.Runtime.Base;

using Prodige.Drawing;
using Prodige.Drawing.Styles;
using Prio = Prism.Runtime.Base;
using Rectangle = Prodige.Drawing.Rectangle;
#endregion

namespace LanveRel.Visualization.DateTimeControls.MonthView
{
    /// <summary>
    /// Summary description for MonthBox.
    /// </summary>
    public class MonthBox : Widgets.CommonElements.DateTimeGauge
    {
        //EVENTS
        public event OnApplyRangeEvent ApplyRange;
        /// <summary>
        /// Raised from OnMouseUpOnGE when the Cancel text is released on; it has no arguments.
        /// </summary>
        public event OnCancelRangeEvent CancelRange;

        /// <summary>
        /// Re-raised for cursor requests from MonthDaysPanel and from this box's own hover
        /// handling; AllowDrag and OnMouseMoveOnGE treat a null subscriber list as "no cursor
        /// handling" and take different paths.
        /// </summary>
        public event OnChangeCursorEvent CursorChanged;

        //VARABLES
        private Color oSelectedColor = Color.Navy;
        /// <summary>
        /// Decides whether IsRangeMonth labels the header "From:" or "To:", but it is read only
        /// when IsRangeMonth is set, so it must be set first.
        /// </summary>
        private bool oIsFromMonth = true;

        //ELEMENTS
        private Rectangle MonthPanel;

        /// <summary>
        /// Internal so that other types in the assembly can reach the day grid; the public
        /// MonthDays property exposes the same object.
        /// </summary>
        internal MonthDaysPanel MonthDaysPanel;
        private WeekDaysPanel WeekDaysPanel;

        private PointText MonthText;
        private PointText YearText;

        /// <summary>
        /// The month shown; only its Year and Month steer navigation and header text, while the day
        /// part is whatever the last setter passed.
        /// </summary>
        private System.DateTime oCurrentMonth;

        /// <summary>
        /// When false, UpdateDateNavigation leaves all four navigation buttons visible and ignores
        /// MinDate and MaxDate.
        /// </summary>
        private bool oBoundariesAreSet;

        /// <summary>
        /// InitializeComponent runs first because every later step uses the shapes it creates,
        /// MonthDaysPanel included.
        /// </summary>
        public MonthBox()
            : base()
        {
            // This call is required by the Windows.Forms Designer.
			InitializeComponent();


            // InitializeComponent already set a fixed design-time date; this assignment replaces
            // it with today, and it only takes effect because the setter acts when the calendar
            // date differs.
            CurrentMonth = DateTime.Now;

            // Three threshold bands on a 0–100 scale used by GetAreaColor when ShowThreshold is
            // on: red up to 33.333, yellow from 33.333 to 66.666, green from 66.666 to 100. Band
            // edges overlap, and the lower band wins because GetAreaColor returns the first match.
            Areas = new RangeArea[3];
            Areas[0].Min = (float)(0);
            Areas[0].Max = (float)(33.333);
            Areas[0].StartColor = Color.Red;
            Areas[0].EndColor = Color.Red;


            Areas[1].Min = (float)33.333;
            Areas[1].Max = (float)66.666;
            Areas[1].StartColor = Color.FromArgb(202, 202, 000);
            Areas[1].EndColor = Color.FromArgb(202, 202, 000);


            Areas[2].Min = (float)66.666;
            Areas[2].Max = (float)100;
            Areas[2].StartColor = Color.Green;
            Areas[2].EndColor = Color.Green;
            MonthDaysPanel.TextPosition = TextPosition.Center;
            // Gives the day grid a reference to this box.
            MonthDaysPanel.SetParent(this);
            MonthDaysPanel.SelectedColor = oSelectedColor;
            this.oShowBarsOnly = false;

            // Subscribed once here; MonthDaysPanel_CursorChanged just re-raises the request
            // through this box's own CursorChanged event.
            MonthDaysPanel.CursorChanged += new MonthDaysPanel.OnChangeCursorEvent(MonthDaysPanel_CursorChanged);

            MultiSelection = true;
        }

        /// <summary>
        /// Designer-style setup: creates every header shape, groups the button bodies, frames and
        /// hit areas into NextYear, LastYear, NextMonth and LastMonth, nests them into YearGroup
        /// and MonthGroup, adds the top-level elements to Elements in drawing order, and registers
        /// the named styles that shapes select through their Style strings. The hit-area splines
        /// are larger, nearly transparent copies of the triangles, so a click near a button still
        /// lands on it. ButtonFrameHover is declared on top of ButtonFrame with high precedence,
        /// and the mouse handlers swap between these two names.
        /// </summary>
        private void InitializeComponent()
        {
            Prodige.Drawing.Styles.Stroke monthPanelStroke = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.DarkGray);
            Prodige.Drawing.Styles.TextAppearance daysAppearance = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.Black);
            Prodige.Drawing.Styles.TextAppearance weekDaysTextAppearance = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.White);
            Prodige.Drawing.Styles.PathGradientFill rYearBodyFill = new Prodige.Drawing.Styles.PathGradientFill();
            Prodige.Drawing.Styles.Stroke rYearBodyStroke = new Prodige.Drawing.Styles.Stroke(rYearBodyFill);
            Prodige.Drawing.Styles.PathGradientFill rMonthBodyFill = new Prodige.Drawing.Styles.PathGradientFill();
            Prodige.Drawing.Styles.Stroke rMonthBodyStroke = new Prodige.Drawing.Styles.Stroke(rMonthBodyFill);
            Prodige.Drawing.Styles.PathGradientFill lMonthBodyFill = new Prodige.Drawing.Styles.PathGradientFill();
            Prodige.Drawing.Styles.Stroke lMonthBodyStroke = new Prodige.Drawing.Styles.Stroke(lMonthBodyFill);
            Prodige.Drawing.Styles.PathGradientFill lYearBodyFill = new Prodige.Drawing.Styles.PathGradientFill();
            Prodige.Drawing.Styles.Stroke lYearBodyStroke = new Prodige.Drawing.Styles.Stroke(lYearBodyFill);
            Prodige.Drawing.Styles.RenderAppearance applyRenderAppearance = new Prodige.Drawing.Styles.RenderAppearance();
            Prodige.Drawing.Styles.TextAppearance applyTextAppearance = new Prodige.Drawing.Styles.TextAppearance();
            Prodige.Drawing.Styles.TextAppearance cancelTextAppearance = new Prodige.Drawing.Styles.TextAppearance();
            Prodige.Drawing.Styles.TextAppearance headerTextAppearance = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.FromArgb(0, 0, 0));
            Prodige.Drawing.Styles.Stroke headerTextStroke = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(188, 255, 255, 255));
            Prodige.Drawing.Styles.LinearGradientFill headerBackFill = new Prodige.Drawing.Styles.LinearGradientFill();
            Prodige.Drawing.Styles.LinearGradientFill headerBackEnabledFill = new Prodige.Drawing.Styles.LinearGradientFill();
            Prodige.Drawing.Styles.PathGradientFill rButtonFill = new Prodige.Drawing.Styles.PathGradientFill(Prodige.Drawing.Styles.GradientType.Path);
            Prodige.Drawing.Styles.PathGradientFill lButtonFill = new Prodige.Drawing.Styles.PathGradientFill(Prodige.Drawing.Styles.GradientType.Path);
            Prodige.Drawing.Styles.Stroke buttonFrameStroke = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(45, 140, 191));
            Prodige.Drawing.Styles.PathGradientFill buttonFrameHoverFill = new Prodige.Drawing.Styles.PathGradientFill();
            Prodige.Drawing.Styles.Stroke buttonFrameHoverStroke = new Prodige.Drawing.Styles.Stroke(buttonFrameHoverFill);
            this.MonthDaysPanel = new LanveRel.Visualization.DateTimeControls.MonthView.MonthDaysPanel();
            this.WeekDaysPanel = new LanveRel.Visualization.DateTimeControls.MonthView.WeekDaysPanel();
            this.MonthPanel = new Prodige.Drawing.Rectangle();
            this.HeaderBackground = new Prodige.Drawing.Rectangle();
            this.MonthText = new Prodige.Drawing.PointText();
            this.YearText = new Prodige.Drawing.PointText();
            this.HeaderTopColor = new Prodige.Drawing.Rectangle();
            this.RYearNavButtonBody = new Prodige.Drawing.Spline();
            this.RightYearButtonFrame = new Prodige.Drawing.Spline();
            this.RMonthNavButtonBody = new Prodige.Drawing.Spline();
            this.RightMonthButtonFrame = new Prodige.Drawing.Spline();
            this.LMonthNavButtonBody = new Prodige.Drawing.Spline();
            this.LeftMonthButtonFrame = new Prodige.Drawing.Spline();
            this.LYearNavButtonBody = new Prodige.Drawing.Spline();
            this.LeftYearButtonFrame = new Prodige.Drawing.Spline();
            this.RightMonthHitArea = new Prodige.Drawing.Spline();
            this.LeftMonthHitArea = new Prodige.Drawing.Spline();
            this.LeftYearHitArea = new Prodige.Drawing.Spline();
            this.RightYearHitArea = new Prodige.Drawing.Spline();
            this.RangePointText = new Prodige.Drawing.PointText();
            this.NextYear = new Prodige.Drawing.Group();
            this.LastYear = new Prodige.Drawing.Group();
            this.NextMonth = new Prodige.Drawing.Group();
            this.YearGroup = new Prodige.Drawing.Group();
            this.LastMonth = new Prodige.Drawing.Group();
            this.MonthGroup = new Prodige.Drawing.Group();
            this.ApplyRangePointText = new Prodige.Drawing.PointText();
            this.BackBoard = new Prodige.Drawing.Rectangle();
            this.CancelText = new Prodige.Drawing.PointText();
            ((System.ComponentModel.ISupportInitialize)(this.WeekDaysPanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MonthDaysPanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // MonthDaysPanel
            // 
            this.MonthDaysPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(146)))), ((int)(((byte)(171)))));
            this.MonthDaysPanel.CurrentMonth = new System.DateTime(2005, 10, 18, 0, 0, 0, 0);
            this.MonthDaysPanel.Location = new Prodige.Drawing.Vector(4F, 65F);
            this.MonthDaysPanel.MouseLeave = false;
            this.MonthDaysPanel.NumberOfLines = 5;
            this.MonthDaysPanel.SelectedDates = new System.DateTime[0];
            this.MonthDaysPanel.ShowDayBorder = false;
            this.MonthDaysPanel.ShowWeekNumbers = false;
            this.MonthDaysPanel.Size = new Prodige.Drawing.FSize(287F, 156F);
            this.MonthDaysPanel.StartFromSunday = false;
            this.MonthDaysPanel.TextPosition = TextPosition.Center;
            this.MonthDaysPanel.ValuesColor = System.Drawing.Color.Black;
            this.MonthDaysPanel.ValuesFont = new System.Drawing.Font("Verdana", 12F);
            // 
            // WeekDaysPanel
            // 
            this.WeekDaysPanel.AddWeekNumbers = false;
            daysAppearance.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            daysAppearance.Size = 11F;
            this.WeekDaysPanel.DaysAppearance = daysAppearance;
            this.WeekDaysPanel.Location = new Prodige.Drawing.Vector(1F, 38.95996F);
            this.WeekDaysPanel.Size = new Prodige.Drawing.FSize(294F, 23.04005F);
            weekDaysTextAppearance.FaceName = "Ariel";
            weekDaysTextAppearance.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            weekDaysTextAppearance.Size = 11F;
            this.WeekDaysPanel.TextAppearance = weekDaysTextAppearance;
            this.WeekDaysPanel.WeekStartsFromSunday = false;
            // 
            // MonthPanel
            // 
            this.MonthPanel.CornerRadii = new Prodige.Drawing.Radii(2F, 2F);
            this.MonthPanel.DrawAction = Prodige.Drawing.ShapeDrawAction.Stroke;
            this.MonthPanel.Fill = new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.White);
            this.MonthPanel.Location = new Prodige.Drawing.Vector(0F, 0F);
            this.MonthPanel.Size = new Prodige.Drawing.FSize(296F, 224F);
            monthPanelStroke.Width = 0F;
            this.MonthPanel.Stroke = monthPanelStroke;
            // 
            // HeaderBackground
            // 
            this.HeaderBackground.CornerRadii = new Prodige.Drawing.Radii(2F, 2F);
            this.HeaderBackground.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            this.HeaderBackground.Location = new Prodige.Drawing.Vector(1.500002F, 1F);
            this.HeaderBackground.Size = new Prodige.Drawing.FSize(293.5001F, 37.04031F);
            this.HeaderBackground.Style = "HeaderBackColorEnabled";
            // 
            // MonthText
            // 
            this.MonthText.Location = new Prodige.Drawing.Vector(92.44539F, 21.80456F);
            this.MonthText.Style = "HeaderStyle";
            this.MonthText.Tag = "";
            this.MonthText.Text = "December";
            // 
            // YearText
            // 
            this.YearText.Location = new Prodige.Drawing.Vector(225.1517F, 22.46007F);
            this.YearText.Style = "HeaderStyle";
            this.YearText.Tag = "";
            this.YearText.Text = "2001";
            // 
            // HeaderTopColor
            // 
            this.HeaderTopColor.CornerRadii = new Prodige.Drawing.Radii(2F, 2F);
            this.HeaderTopColor.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            this.HeaderTopColor.Location = new Prodige.Drawing.Vector(1.500002F, 0.7999949F);
            this.HeaderTopColor.Size = new Prodige.Drawing.FSize(293.5001F, 18.00001F);
            this.HeaderTopColor.Style = "HeaderBackColor";
            // 
            // RYearNavButtonBody
            // 
            this.RYearNavButtonBody.Closed = true;
            this.RYearNavButtonBody.Points.AddRange(new Prodige.Drawing.Vector[] {
            new Prodige.Drawing.Vector(268.3039F, 20.13482F),
            new Prodige.Drawing.Vector(258.3037F, 10.13487F),
            new Prodige.Drawing.Vector(258.3037F, 30.13485F)});
            this.RYearNavButtonBody.Scaling = new Prodige.Drawing.Scaling(0.9977243F, 0.8245993F);
            this.RYearNavButtonBody.Shearing = -6.780793E-17F;
            rYearBodyFill.EndColor = System.Drawing.Color.FromArgb(255, 255, 255);
            rYearBodyFill.FocusPoint = new Prodige.Drawing.Vector(0.4518156F, 0.4671533F);
            rYearBodyFill.FocusScaling = new Prodige.Drawing.Scaling(1F, 1F);
            rYearBodyFill.GammaCorrection = true;
            rYearBodyFill.Quality = Prodige.Drawing.Styles.PathGradientQuality.Medium;
            rYearBodyFill.StartColor = System.Drawing.Color.FromArgb(0, 0, 0);
            rYearBodyStroke.Width = 0F;
            this.RYearNavButtonBody.Stroke = rYearBodyStroke;
            this.RYearNavButtonBody.Style = "RButtonEnabled";
            // 
            // RightYearButtonFrame
            // 
            this.RightYearButtonFrame.Closed = true;
            this.RightYearButtonFrame.DrawAction = Prodige.Drawing.ShapeDrawAction.Stroke;
            this.RightYearButtonFrame.Points.AddRange(new Prodige.Drawing.Vector[] {
            new Prodige.Drawing.Vector(268.6905F, 20.03119F),
            new Prodige.Drawing.Vector(257.9762F, 9.745506F),
            new Prodige.Drawing.Vector(257.9762F, 30.31694F)});
            this.RightYearButtonFrame.Scaling = new Prodige.Drawing.Scaling(1.007999F, 0.8250001F);
            this.RightYearButtonFrame.Shearing = -6.847293E-17F;
            this.RightYearButtonFrame.Style = "ButtonFrame";
            // 
            // RMonthNavButtonBody
            // 
            this.RMonthNavButtonBody.Closed = true;
            this.RMonthNavButtonBody.Points.AddRange(new Prodige.Drawing.Vector[] {
            new Prodige.Drawing.Vector(157.3044F, 20.13483F),
            new Prodige.Drawing.Vector(147.3042F, 10.13488F),
            new Prodige.Drawing.Vector(147.3042F, 30.13487F)});
            this.RMonthNavButtonBody.Scaling = new Prodige.Drawing.Scaling(0.9977243F, 0.8245993F);
            this.RMonthNavButtonBody.Shearing = -6.780793E-17F;
            rMonthBodyFill.EndColor = System.Drawing.Color.FromArgb(255, 255, 255);
            rMonthBodyFill.FocusPoint = new Prodige.Drawing.Vector(0.4518156F, 0.4671533F);
            rMonthBodyFill.FocusScaling = new Prodige.Drawing.Scaling(1F, 1F);
            rMonthBodyFill.GammaCorrection = true;
            rMonthBodyFill.Quality = Prodige.Drawing.Styles.PathGradientQuality.Medium;
            rMonthBodyFill.StartColor = System.Drawing.Color.FromArgb(0, 0, 0);
            rMonthBodyStroke.Width = 0F;
            this.RMonthNavButtonBody.Stroke = rMonthBodyStroke;
            this.RMonthNavButtonBody.Style = "RButtonEnabled";
            // 
            // RightMonthButtonFrame
            // 
            this.RightMonthButtonFrame.Closed = true;
            this.RightMonthButtonFrame.DrawAction = Prodige.Drawing.ShapeDrawAction.Stroke;
            this.RightMonthButtonFrame.Points.AddRange(new Prodige.Drawing.Vector[] {
            new Prodige.Drawing.Vector(157.6909F, 20.0312F),
            new Prodige.Drawing.Vector(146.9765F, 9.745514F),
            new Prodige.Drawing.Vector(146.9765F, 30.31695F)});
            this.RightMonthButtonFrame.Scaling = new Prodige.Drawing.Scaling(1.007999F, 0.8250001F);
            this.RightMonthButtonFrame.Shearing = -6.847293E-17F;
            this.RightMonthButtonFrame.Style = "ButtonFrame";
            // 
            // LMonthNavButtonBody
            // 
            this.LMonthNavButtonBody.Closed = true;
            this.LMonthNavButtonBody.Points.AddRange(new Prodige.Drawing.Vector[] {
            new Prodige.Drawing.Vector(38.24431F, 19.92755F),
            new Prodige.Drawing.Vector(28.24416F, 9.927584F),
            new Prodige.Drawing.Vector(28.24416F, 29.92759F)});
            this.LMonthNavButtonBody.Rotation = 180F;
            this.LMonthNavButtonBody.Scaling = new Prodige.Drawing.Scaling(0.9977245F, 0.8245993F);
            this.LMonthNavButtonBody.Shearing = -6.780797E-17F;
            lMonthBodyFill.EndColor = System.Drawing.Color.FromArgb(255, 255, 255);
            lMonthBodyFill.FocusPoint = new Prodige.Drawing.Vector(0.4518156F, 0.4671533F);
            lMonthBodyFill.FocusScaling = new Prodige.Drawing.Scaling(1F, 1F);
            lMonthBodyFill.GammaCorrection = true;
            lMonthBodyFill.Quality = Prodige.Drawing.Styles.PathGradientQuality.Medium;
            lMonthBodyFill.StartColor = System.Drawing.Color.FromArgb(0, 0, 0);
            lMonthBodyStroke.Width = 0F;
            this.LMonthNavButtonBody.Stroke = lMonthBodyStroke;
            this.LMonthNavButtonBody.Style = "LButtonEnabled";
            // 
            // LeftMonthButtonFrame
            // 
            this.LeftMonthButtonFrame.Closed = true;
            this.LeftMonthButtonFrame.DrawAction = Prodige.Drawing.ShapeDrawAction.Stroke;
            this.LeftMonthButtonFrame.Points.AddRange(new Prodige.Drawing.Vector[] {
            new Prodige.Drawing.Vector(38.69097F, 20.0312F),
            new Prodige.Drawing.Vector(27.97661F, 9.745518F),
            new Prodige.Drawing.Vector(27.97661F, 30.31695F)});
            this.LeftMonthButtonFrame.Rotation = 180F;
            this.LeftMonthButtonFrame.Scaling = new Prodige.Drawing.Scaling(1.007999F, 0.8250001F);
            this.LeftMonthButtonFrame.Shearing = -6.847298E-17F;
            this.LeftMonthButtonFrame.Style = "ButtonFrame";
            // 
            // LYearNavButtonBody
            // 
            this.LYearNavButtonBody.Closed = true;
            this.LYearNavButtonBody.Points.AddRange(new Prodige.Drawing.Vector[] {
            new Prodige.Drawing.Vector(193.2448F, 19.92753F),
            new Prodige.Drawing.Vector(183.2446F, 9.927563F),
            new Prodige.Drawing.Vector(183.2446F, 29.92757F)});
            this.LYearNavButtonBody.Rotation = 180F;
            this.LYearNavButtonBody.Scaling = new Prodige.Drawing.Scaling(0.9977245F, 0.8245993F);
            this.LYearNavButtonBody.Shearing = -6.780797E-17F;
            lYearBodyFill.EndColor = System.Drawing.Color.FromArgb(255, 255, 255);
            lYearBodyFill.FocusPoint = new Prodige.Drawing.Vector(0.4518156F, 0.4671533F);
            lYearBodyFill.FocusScaling = new Prodige.Drawing.Scaling(1F, 1F);
            lYearBodyFill.GammaCorrection = true;
            lYearBodyFill.Quality = Prodige.Drawing.Styles.PathGradientQuality.Medium;
            lYearBodyFill.StartColor = System.Drawing.Color.FromArgb(0, 0, 0);
            lYearBodyStroke.Width = 0F;
            this.LYearNavButtonBody.Stroke = lYearBodyStroke;
            this.LYearNavButtonBody.Style = "LButtonEnabled";
            // 
            // LeftYearButtonFrame
            // 
            this.LeftYearButtonFrame.Closed = true;
            this.LeftYearButtonFrame.DrawAction = Prodige.Drawing.ShapeDrawAction.Stroke;
            this.LeftYearButtonFrame.Points.AddRange(new Prodige.Drawing.Vector[] {
            new Prodige.Drawing.Vector(193.6911F, 20.03117F),
            new Prodige.Drawing.Vector(182.9767F, 9.745493F),
            new Prodige.Drawing.Vector(182.9767F, 30.31693F)});
            this.LeftYearButtonFrame.Rotation = 180F;
            this.LeftYearButtonFrame.Scaling = new Prodige.Drawing.Scaling(1.007999F, 0.8250001F);
            this.LeftYearButtonFrame.Shearing = -6.847298E-17F;
            this.LeftYearButtonFrame.Style = "ButtonFrame";
            // 
            // RightMonthHitArea
            // 
            this.RightMonthHitArea.Closed = true;
            this.RightMonthHitArea.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            this.RightMonthHitArea.Points.AddRange(new Prodige.Drawing.Vector[] {
            new Prodige.Drawing.Vector(157.6409F, 22.13117F),
            new Prodige.Drawing.Vector(146.9265F, 11.84551F),
            new Prodige.Drawing.Vector(146.9265F, 32.41691F)});
            this.RightMonthHitArea.Scaling = new Prodige.Drawing.Scaling(1.822543F, 1.491668F);
            this.RightMonthHitArea.Shearing = -6.847287E-17F;
            this.RightMonthHitArea.Style = "TransparentFill";
            // 
            // LeftMonthHitArea
            // 
            this.LeftMonthHitArea.Closed = true;
            this.LeftMonthHitArea.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            this.LeftMonthHitArea.Points.AddRange(new Prodige.Drawing.Vector[] {
            new Prodige.Drawing.Vector(37.64111F, 21.13117F),
            new Prodige.Drawing.Vector(26.9267F, 10.84551F),
            new Prodige.Drawing.Vector(26.9267F, 31.4169F)});
            this.LeftMonthHitArea.Rotation = 180F;
            this.LeftMonthHitArea.Scaling = new Prodige.Drawing.Scaling(1.822543F, 1.491668F);
            this.LeftMonthHitArea.Shearing = -6.847287E-17F;
            this.LeftMonthHitArea.Style = "TransparentFill";
            // 
            // LeftYearHitArea
            // 
            this.LeftYearHitArea.Closed = true;
            this.LeftYearHitArea.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            this.LeftYearHitArea.Points.AddRange(new Prodige.Drawing.Vector[] {
            new Prodige.Drawing.Vector(194.6411F, 21.13115F),
            new Prodige.Drawing.Vector(183.9267F, 10.84549F),
            new Prodige.Drawing.Vector(183.9267F, 31.41687F)});
            this.LeftYearHitArea.Rotation = 180F;
            this.LeftYearHitArea.Scaling = new Prodige.Drawing.Scaling(1.822543F, 1.491668F);
            this.LeftYearHitArea.Shearing = -6.847287E-17F;
            this.LeftYearHitArea.Style = "TransparentFill";
            // 
            // RightYearHitArea
            // 
            this.RightYearHitArea.Closed = true;
            this.RightYearHitArea.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            this.RightYearHitArea.Points.AddRange(new Prodige.Drawing.Vector[] {
            new Prodige.Drawing.Vector(267.6415F, 20.13116F),
            new Prodige.Drawing.Vector(256.9272F, 9.845507F),
            new Prodige.Drawing.Vector(256.9272F, 30.41689F)});
            this.RightYearHitArea.Scaling = new Prodige.Drawing.Scaling(1.822543F, 1.491668F);
            this.RightYearHitArea.Shearing = -6.847287E-17F;
            this.RightYearHitArea.Style = "TransparentFill";
            // 
            // RangePointText
            // 
            this.RangePointText.Location = new Prodige.Drawing.Vector(33.31071F, 22.47692F);
            this.RangePointText.Style = "HeaderStyle";
            this.RangePointText.Tag = "";
            this.RangePointText.Text = "From:";
            this.RangePointText.Visible = false;
            // 
            // NextYear
            // 
            this.NextYear.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.RYearNavButtonBody,
            this.RightYearButtonFrame,
            this.RightYearHitArea});
            // 
            // LastYear
            // 
            this.LastYear.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.LYearNavButtonBody,
            this.LeftYearButtonFrame,
            this.LeftYearHitArea});
            // 
            // NextMonth
            // 
            this.NextMonth.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.RMonthNavButtonBody,
            this.RightMonthButtonFrame,
            this.RightMonthHitArea});
            // 
            // YearGroup
            // 
            this.YearGroup.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.YearText,
            this.NextYear,
            this.LastYear});
            // 
            // LastMonth
            // 
            this.LastMonth.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.LMonthNavButtonBody,
            this.LeftMonthButtonFrame,
            this.LeftMonthHitArea});
            // 
            // MonthGroup
            // 
            this.MonthGroup.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.MonthText,
            this.NextMonth,
            this.LastMonth});
            // 
            // ApplyRangePointText
            // 
            this.ApplyRangePointText.Location = new Prodige.Drawing.Vector(267.5999F, 235.4F);
            applyRenderAppearance.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.AssumeLinear;
            applyRenderAppearance.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            this.ApplyRangePointText.RenderAppearance = applyRenderAppearance;
            this.ApplyRangePointText.Text = "Apply";
            applyTextAppearance.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            applyTextAppearance.Size = 10F;
            this.ApplyRangePointText.TextAppearance = applyTextAppearance;
            this.ApplyRangePointText.Visible = false;
            // 
            // BackBoard
            // 
            this.BackBoard.DrawAction = Prodige.Drawing.ShapeDrawAction.Stroke;
            this.BackBoard.Location = new Prodige.Drawing.Vector(0F, 0F);
            this.BackBoard.Size = new Prodige.Drawing.FSize(295F, 247F);
            this.BackBoard.Stroke = new Prodige.Drawing.Styles.Stroke(new Prodige.Drawing.Styles.SolidFill(0F));
            this.BackBoard.Visible = false;
            // 
            // CancelText
            // 
            this.CancelText.Location = new Prodige.Drawing.Vector(210F, 235.4F);
            this.CancelText.Text = "Cancel";
            cancelTextAppearance.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            cancelTextAppearance.Size = 10F;
            this.CancelText.TextAppearance = cancelTextAppearance;
            this.CancelText.Visible = false;
            // 
            // MonthBox
            // 
            this.CurrentMonth = new System.DateTime(2007, 5, 20, 20, 08, 08, 828);
            this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.MonthPanel,
            this.HeaderBackground,
            this.HeaderTopColor,
            this.MonthDaysPanel,
            this.WeekDaysPanel,
            this.YearGroup,
            this.RangePointText,
            this.MonthGroup,
            this.ApplyRangePointText,
            this.BackBoard,
            this.CancelText});
            this.SelectedDates = new System.DateTime[0];
            headerTextAppearance.FaceName = "Ariel";
            headerTextAppearance.Size = 14F;
            headerTextStroke.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            headerTextStroke.Width = 0.5F;
            headerTextAppearance.Stroke = headerTextStroke;
            headerTextAppearance.StrokeVisible = false;
            headerBackFill.Angle = 90F;
            headerBackFill.BlendFactors.AddRange(new Prodige.Drawing.Styles.BlendFactor[] {
                    new Prodige.Drawing.Styles.BlendFactor(0F, 0F),
                    new Prodige.Drawing.Styles.BlendFactor(0.48F, 0F),
                    new Prodige.Drawing.Styles.BlendFactor(0.889F, 0.359F),
                    new Prodige.Drawing.Styles.BlendFactor(0.96F, 0.915F),
                    new Prodige.Drawing.Styles.BlendFactor(1F, 0F)});
            headerBackFill.EndColor = System.Drawing.Color.FromArgb(54, 255, 255, 255);
            headerBackFill.EndOpacity = 0.2117647F;
            headerBackFill.StartColor = System.Drawing.Color.FromArgb(126, 255, 255, 255);
            headerBackFill.StartOpacity = 0.4941176F;
            headerBackEnabledFill.BlendFactors.AddRange(new Prodige.Drawing.Styles.BlendFactor[] {
                    new Prodige.Drawing.Styles.BlendFactor(0F, 0.65F),
                    new Prodige.Drawing.Styles.BlendFactor(1F, 1F)});
            headerBackEnabledFill.EndColor = System.Drawing.Color.FromArgb(45, 140, 191);
            headerBackEnabledFill.StartColor = System.Drawing.Color.White;
            rButtonFill.EndColor = System.Drawing.Color.FromArgb(0, 255, 255, 255);
            rButtonFill.EndOpacity = 0F;
            rButtonFill.FocusPoint = new Prodige.Drawing.Vector(0.6075085F, -0.7445256F);
            rButtonFill.FocusScaling = new Prodige.Drawing.Scaling(0.57F, 0.57F);
            rButtonFill.GammaCorrection = true;
            rButtonFill.PathType = Prodige.Drawing.Styles.PathType.Point;
            rButtonFill.Quality = Prodige.Drawing.Styles.PathGradientQuality.Low;
            rButtonFill.StartColor = System.Drawing.Color.FromArgb(245, 245, 245);
            lButtonFill.BlendFocus = 1F;
            lButtonFill.BlendFocusScale = 1F;
            lButtonFill.EndColor = System.Drawing.Color.FromArgb(0, 255, 255, 255);
            lButtonFill.EndOpacity = 0F;
            lButtonFill.FocusPoint = new Prodige.Drawing.Vector(0.4027304F, 0.9343066F);
            lButtonFill.FocusScaling = new Prodige.Drawing.Scaling(0.41F, 0.41F);
            lButtonFill.PathType = Prodige.Drawing.Styles.PathType.Point;
            lButtonFill.StartColor = System.Drawing.Color.White;
            buttonFrameStroke.Width = 0F;
            buttonFrameHoverFill.EndOpacity = 0.2666667F;
            buttonFrameHoverFill.FocusScaling = new Prodige.Drawing.Scaling(0.01F, 0.01F);
            buttonFrameHoverFill.StartColor = System.Drawing.Color.FromArgb(188, 255, 255, 255);
            buttonFrameHoverFill.StartOpacity = 0.7372549F;
            buttonFrameHoverStroke.Width = 2F;
            this.Styles.Add(new Prodige.Drawing.Styles.Style("HeaderStyle", null, null, headerTextAppearance, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("HeaderDisabled", null, null, new Prodige.Drawing.Styles.TextAppearance(System.Drawing.SystemColors.ControlDarkDark), null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("HeaderBackColorDisabled", null, new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.Silver), null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("HeaderBackColor", null, headerBackFill, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("HeaderBackColorEnabled", null, headerBackEnabledFill, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("RButtonEnabled", null, rButtonFill, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("LButtonEnabled", null, lButtonFill, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("ButtonFrame", buttonFrameStroke, null, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("ButtonFrameHover", buttonFrameHoverStroke, null, null, null, "ButtonFrame", Prodige.Drawing.Styles.StylePrecedence.High));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("TransparentFill", null, new Prodige.Drawing.Styles.SolidFill(0.01568628F), null, null));
            ((System.ComponentModel.ISupportInitialize)(this.WeekDaysPanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MonthDaysPanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

            
        }

        /// <summary>
        /// Shows or hides the Apply text, Cancel text and BackBoard together. They are only drawn
        /// if IsDropDownMonth or InitializeComponent has put them in Elements.
        /// </summary>
        public bool ShowApplyText
        {
            get { return oShowApplyText; }
            set
            {
                oShowApplyText = value;
                ApplyRangePointText.Visible = value;
                CancelText.Visible = value;
                BackBoard.Visible = value;
            }
        }


        /// <summary>
        /// Only the label text depends on this; set it before IsRangeMonth, since changing it later
        /// does not refresh RangePointText.
        /// </summary>
        public bool IsFromMonth
        {
            get { return oIsFromMonth; }
            set { oIsFromMonth = value; }
        }

        private bool oIsDropDown = false;
        /// <summary>
        /// Drop-down mode fills the button frames black and enlarges weekday text to 12. It also
        /// adds BackBoard, Apply and Cancel to Elements, and the Contains checks stop a repeated
        /// true from adding them twice. False strokes the frames only, goes back to size 11, and
        /// removes the three elements, so ShowApplyText can no longer make them visible.
        /// </summary>
        public bool IsDropDownMonth
        {
            get { return oIsDropDown; }
            set
            {
                oIsDropDown = value;
                if (value)
                {
                    RightMonthButtonFrame.DrawAction = ShapeDrawAction.FillAndStroke;
                    LeftMonthButtonFrame.DrawAction = ShapeDrawAction.FillAndStroke;
                    RightYearButtonFrame.DrawAction = ShapeDrawAction.FillAndStroke;
                    LeftYearButtonFrame.DrawAction = ShapeDrawAction.FillAndStroke;
                    RightMonthButtonFrame.Fill = new Prodige.Drawing.Styles.SolidFill(Color.Black);
                    LeftMonthButtonFrame.Fill = new Prodige.Drawing.Styles.SolidFill(Color.Black);
                    RightYearButtonFrame.Fill = new Prodige.Drawing.Styles.SolidFill(Color.Black);
                    LeftYearButtonFrame.Fill = new Prodige.Drawing.Styles.SolidFill(Color.Black);
                    WeekDaysPanel.DaysAppearance.Size = 12;
                    if (!Elements.Contains(BackBoard))
                        Elements.Add(BackBoard);
                    if (!Elements.Contains(ApplyRangePointText))
                        Elements.Add(ApplyRangePointText);
                    if (!Elements.Contains(CancelText))
                        Elements.Add(CancelText);
                }
                else
                {
                    RightMonthButtonFrame.DrawAction = ShapeDrawAction.Stroke;
                    LeftMonthButtonFrame.DrawAction = ShapeDrawAction.Stroke;
                    RightYearButtonFrame.DrawAction = ShapeDrawAction.Stroke;
                    LeftYearButtonFrame.DrawAction = ShapeDrawAction.Stroke;
                    WeekDaysPanel.DaysAppearance.Size = 11;
                    if (Elements.Contains(BackBoard))
                        Elements.Remove(BackBoard);
                    if (Elements.Contains(ApplyRangePointText))
                        Elements.Remove(ApplyRangePointText);
                    if (Elements.Contains(CancelText))
                        Elements.Remove(CancelText);
                }
            }
        }

        private bool oIsRangeMonth;
        /// <summary>
        /// Range mode shows the From/To label and shifts MonthGroup to x = 61 and YearGroup to x =
        /// 200 to make room for it. Leaving range mode moves them to 20 and 177. The button frames
        /// switch between filled and stroked the same way IsDropDownMonth does, but Elements is not
        /// touched here.
        /// </summary>
        public bool IsRangeMonth
        {
            get { return oIsRangeMonth; }
            set
            {
                oIsRangeMonth = value;
                RangePointText.Visible = value;
                if (value)
                {
                    // Uses oIsFromMonth as it is right now; e.g. with the default true the label
                    // reads "From:".
                    RangePointText.Text = oIsFromMonth ? "From:" : "To:";
                    MonthGroup.Location = new Vector(61, MonthGroup.Location.Y);
                    YearGroup.Location = new Vector(200, YearGroup.Location.Y);

                    RightMonthButtonFrame.DrawAction = ShapeDrawAction.FillAndStroke;
                    LeftMonthButtonFrame.DrawAction = ShapeDrawAction.FillAndStroke;
                    RightYearButtonFrame.DrawAction = ShapeDrawAction.FillAndStroke;
                    LeftYearButtonFrame.DrawAction = ShapeDrawAction.FillAndStroke;
                    RightMonthButtonFrame.Fill = new Prodige.Drawing.Styles.SolidFill(Color.Black);
                    LeftMonthButtonFrame.Fill = new Prodige.Drawing.Styles.SolidFill(Color.Black);
                    RightYearButtonFrame.Fill = new Prodige.Drawing.Styles.SolidFill(Color.Black);
                    LeftYearButtonFrame.Fill = new Prodige.Drawing.Styles.SolidFill(Color.Black);

                    WeekDaysPanel.DaysAppearance.Size = 12;
                }
                else
                {
                    MonthGroup.Location = new Vector(20, MonthGroup.Location.Y);
                    YearGroup.Location = new Vector(177, YearGroup.Location.Y);

                    RightMonthButtonFrame.DrawAction = ShapeDrawAction.Stroke;
                    LeftMonthButtonFrame.DrawAction = ShapeDrawAction.Stroke;
                    RightYearButtonFrame.DrawAction = ShapeDrawAction.Stroke;
                    LeftYearButtonFrame.DrawAction = ShapeDrawAction.Stroke;

                    WeekDaysPanel.DaysAppearance.Size = 11;

                }
            }
        }


        //PROPERTIES
        public Color SelectedColor
        {
            get { return oSelectedColor; }
            // Writes straight to the day grid and does not change oSelectedColor.
            set { MonthDaysPanel.SelectedColor = value; }
        }

        internal Rectangle HeaderBack
        {
            get { return HeaderBackground; }
        }

        internal WeekDaysPanel DaysOfWeekPanel
        {
            get { return WeekDaysPanel; }
        }

        /// <summary>
        /// Returns the full month name that Update wrote into MonthText.
        /// </summary>
        public string CurrentMonthShortText
        {
            get { return MonthText.Text; }
        }

        private long oMinDate;
        /// <summary>
        /// Read by UpdateDateNavigation as DateTime ticks; a negative value means there is no lower
        /// bound.
        /// </summary>
        public long MinDate
        {
            get { return oMinDate; }
            set { oMinDate = value; }
        }
        private long oMaxDate;
        /// <summary>
        /// Ticks as well; only used when it is non-negative and greater than MinDate.
        /// </summary>
        public long MaxDate
        {
            get { return oMaxDate; }
            set { oMaxDate = value; }
        }

        /// <summary>
        /// Backed by the day grid's field; when false, weekday-header clicks do not select whole
        /// columns and the weekday strip gets no hover handling.
        /// </summary>
        public bool MultiSelection
        {
            get { return MonthDaysPanel.oMultiSelection; }
            set { MonthDaysPanel.oMultiSelection = value; }
        }

        public bool BoundariesAreSet
        {
            get { return oBoundariesAreSet; }
            set { oBoundariesAreSet = value; }
        }

        public bool ShowDaysBorder
        {
            get { return MonthDaysPanel.ShowDayBorder; }
            set { MonthDaysPanel.ShowDayBorder = value; }
        }

        public bool ShowLeftNavigatorButton
        {
            get { return LastMonth.Visible; }
            set { LastMonth.Visible = value; }
        }

        public bool ShowRightNavigatorButton
        {
            get { return NextMonth.Visible; }
            set { NextMonth.Visible = value; }
        }

        public Group LeftNavigatorButton
        {
            get { return LastMonth; }
        }

        public Group RightNavigatorButton
        {
            get { return NextMonth; }
        }

        /// <summary>
        /// True unless the panel stroke is Color.Transparent. Turning it on keeps the stroke's RGB
        /// and forces alpha to 255, e.g. a DarkGray stroke becomes opaque (169, 169, 169).
        /// </summary>
        public bool ShowBorder
        {
            get { return MonthPanel.Stroke.Color != Color.Transparent; }
            set
            {
                if (value)
                    MonthPanel.Stroke.Color = Color.FromArgb(255, MonthPanel.Stroke.Color);
                else
                    MonthPanel.Stroke.Color = Color.Transparent;
            }
        }

        public override bool ShowBarsOnly
        {
            get { return base.ShowBarsOnly; }
            set { base.ShowBarsOnly = value; }
        }

        public override TextPosition SetTextPosition
        {
            set { MonthDaysPanel.TextPosition = value; }
        }

        public override void DisableAllDays()
        {
            MonthDaysPanel.DisableAllDays();
        }

        public override void AssignedDay(System.DateTime dt)
        {
            MonthDaysPanel.EnableDate(dt, true);
        }




        /// <summary>
        /// The setter does nothing when the calendar date is unchanged, so setting the same day
        /// with another time does not refresh the grid or header.
        /// </summary>
        public override System.DateTime CurrentMonth
        {
            get
            {
                return oCurrentMonth;
            }
            set
            {
                if (oCurrentMonth.Date != value.Date)
                {
                    oCurrentMonth = value;
                    MonthDaysPanel.CurrentMonth = value;
                    // Rewrites the month and year header texts from the new value.
                    Update();
                }
            }
        }

        /// <summary>
        /// Sets the look of this control according to its enabled state
        /// </summary>
        /// <param name="isEnabled"></param>
        private void SetEnable(bool isEnabled)
        {
            // Enables or disables both panels, then swaps the header texts and background to the
            // enabled or disabled named styles registered in InitializeComponent.
            MonthDaysPanel.Enabled = isEnabled;
            WeekDaysPanel.Enabled = isEnabled;
            if (isEnabled)
            {
                MonthText.Style = "HeaderStyle";
                YearText.Style = "HeaderStyle";
                HeaderBackground.Style = "HeaderBackColorEnabled";
            }
            else
            {
                MonthText.Style = "HeaderDisabled";
                YearText.Style = "HeaderDisabled";
                HeaderBackground.Style = "HeaderBackColorDisabled";

            }
        }

        /// <summary>
        /// First shows all four buttons, then hides those that would leave the MinDate–MaxDate
        /// window. It has to be called again after each month change, as the click handlers do.
        /// </summary>
        public void UpdateDateNavigation()
        {
            {
                NextMonth.Visible = NextYear.Visible = LastMonth.Visible = LastYear.Visible = true;
                if (BoundariesAreSet)
                {
                    if (MinDate >= 0)
                    {
                        // E.g. with a minimum of 10 March 2024 and March 2024 shown, both back
                        // buttons hide. With April 2024 shown, the previous-year button still
                        // hides because the year matches, but the previous-month button stays.
                        DateTime MinimumDate = new DateTime(this.MinDate);
                        if (MinimumDate.Year == oCurrentMonth.Year)
                            LastYear.Visible = false;
                        if (MinimumDate.Year == oCurrentMonth.Year && MinimumDate.Month >= oCurrentMonth.Month)
                            LastMonth.Visible = false;
                    }
                    if (MaxDate >= 0 && MaxDate > MinDate)
                    {
                        // Next-year hides once the maximum's year is at or before the shown year;
                        // next-month hides only when, in the same year, the maximum's month is at
                        // or before the shown month.
                        DateTime MaximumDate = new DateTime(this.MaxDate);
                        if (MaximumDate.Year <= oCurrentMonth.Year)
                            NextYear.Visible = false;
                        if (MaximumDate.Year == oCurrentMonth.Year && MaximumDate.Month <= oCurrentMonth.Month)
                            NextMonth.Visible = false;
                    }
                }
            }
        }

        public void ClearSelections()
        {
            MonthDaysPanel.ClearSelections();
        }

        /// <summary>
        /// Reads the month name from the shared execution culture; Month runs 1–12, so Month − 1
        /// indexes entries 0–11 of MonthNames.
        /// </summary>
        public static string GetMonthName(System.DateTime date)
        {
            return Prio.CommonConstants.ExecutionCulture.DateTimeFormat.MonthNames[date.Month - 1];
        }

        /// <summary>
        /// Refreshes the header: the culture month name into MonthText and the four-digit year into
        /// YearText; every month case writes the year the same way.
        /// </summary>
        private void Update()
        {
            MonthText.Text = GetMonthName(oCurrentMonth);
            switch (oCurrentMonth.Month)
            {
                case 1:
                    YearText.Text = oCurrentMonth.Year.ToString();
                    break;
                case 2:
                    YearText.Text = oCurrentMonth.Year.ToString();
                    break;
                case 3:
                    YearText.Text = oCurrentMonth.Year.ToString();
                    break;
                case 4:
                    YearText.Text = oCurrentMonth.Year.ToString();
                    break;
                case 5:
                    YearText.Text = oCurrentMonth.Year.ToString();
                    break;
                case 6:
                    YearText.Text = oCurrentMonth.Year.ToString();
                    break;
                case 7:
                    YearText.Text = oCurrentMonth.Year.ToString();
                    break;
                case 8:
                    YearText.Text = oCurrentMonth.Year.ToString();
                    break;
                case 9:
                    YearText.Text = oCurrentMonth.Year.ToString();
                    break;
                case 10:
                    YearText.Text = oCurrentMonth.Year.ToString();
                    break;
                case 11:
                    YearText.Text = oCurrentMonth.Year.ToString();
                    break;
                case 12:
                    YearText.Text = oCurrentMonth.Year.ToString();
                    break;
            }
        }


        /// <summary>
        /// Returns the StartColor of the first band in Areas whose Min..Max range contains val,
        /// with both ends inclusive. Otherwise it compares val with the lowest Min and highest Max,
        /// tracked over Areas[1] onward. E.g. 50 → band 1, (202, 202, 0). 120 → no band matches,
        /// highest Max is 100, so band 2's EndColor, green. An empty Areas array returns
        /// Color.Empty, which AddDateTimeValue treats as "no colour".
        /// </summary>
        private Color GetAreaColor(double val)
        {

            RangeArea RedArea = new RangeArea();
            RangeArea GreenArea = new RangeArea();
            float min = float.MaxValue;
            float max = float.MinValue;
            bool AnyMinSet = false;
            bool AnyMaxSet = false;
            for (int i = 0; i < Areas.Length; i++)
            {

                // Areas[0] only seeds RedArea; it is never compared in the min/max tracking, so
                // AnyMinSet and AnyMaxSet stay false when Areas has a single band.
                if (i == 0)
                {
                    RedArea = Areas[i];
                }
                else
                {
                    if (min > Areas[i].Min)
                    {
                        min = Areas[i].Min;
                        RedArea = Areas[i];
                        AnyMinSet = true;
                    }
                    if (max < Areas[i].Max)
                    {
                        max = Areas[i].Max;
                        GreenArea = Areas[i];
                        AnyMaxSet = true;
                    }
                }
                if (val >= Areas[i].Min && val <= Areas[i].Max)
                {
                    return Areas[i].StartColor;
                }
            }
            if (AnyMinSet)
                if (val < RedArea.Min)
                    return RedArea.StartColor;
            if (AnyMaxSet)
                if (val > GreenArea.Max)
                    return GreenArea.EndColor;


            return Color.Empty;

        }

        public override void UpdateView()
        {
        }

        public override bool ShowBackHighlight
        {
            get
            {
                // ShowBackHighlight is simply the visibility of the glossy top half of the header.
                return ((Rectangle)this.HeaderTopColor).Visible;
            }
            set
            {
                ((Rectangle)this.HeaderTopColor).Visible = value;
            }
        }
        /// <summary>
        /// In error state the day grid is hidden, and AllowDrag and OnMouseUpOnGE return early.
        /// </summary>
        public override bool ErrorState
        {
            get
            {
                return base.ErrorState;
            }
            set
            {
                base.ErrorState = value;
                if (value)
                {
                    this.MonthDaysPanel.Visible = false;
                }
                else
                    this.MonthDaysPanel.Visible = true;
            }
        }

        /// <summary>
        /// Hides the base member rather than overriding it; only calls made through a MonthBox
        /// reference also restyle the header through SetEnable.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                base.Enabled = value;
                SetEnable(value);
            }
        }

        /// <summary>
        /// Applies the theme parts that SetTheme also sets: weekday hover stroke, weekday
        /// background start colour, weekday font colour, and the button frame stroke darkened from
        /// the header font colour. It leaves out border, header background, indicator font and
        /// button fills. The cast throws InvalidCastException if def is not a MonthViewDefinition.
        /// </summary>
        public void SetThemeNonSerializedData(Prism.Runtime.AES.IntelliTheme.CustomThemeDefinition def)
        {
            Prism.Runtime.AES.IntelliTheme.ThemeColorDef primaryColor = ((MonthViewDefinition)def).Theme.GetColorDef(Prism.Runtime.AES.IntelliTheme.ThemeBodyColorDefs.Panel);
            DateTimeControls.MonthView.MonthBox monthView = this;
            Color hoverColorBrush = primaryColor.MainColor;
            monthView.DaysOfWeekPanel.Styles["Hover"].TextAppearance.Stroke.Color = hoverColorBrush;
            Color WeekColor = ((Prism.Runtime.AES.IntelliTheme.ThemeColorDef)def.Definitions["WeekDaysBack"]).MainColor;
            ((PathGradientFill)(this.DaysOfWeekPanel.Styles["BackEnabled"].Fill)).StartColor = WeekColor;
            this.DaysOfWeekPanel.DaysAppearance.Color = ((Prism.Runtime.AES.IntelliTheme.ThemeFontDef)def.Definitions["daysFont"]).Color;
            Color HeaderFontColor = ((Prism.Runtime.AES.IntelliTheme.ThemeFontDef)def.Definitions["headerFont"]).Color;
            this.Styles["ButtonFrame"].Stroke.Color = CommonFunctions.GetDarkerColor(HeaderFontColor, 20);
        }

        /// <summary>
        /// Full theme application: border colour, header gradient end colour, weekday hover,
        /// background and font colours, header font, and button frame stroke. The Definitions keys
        /// used are "border", "WeekDaysBack", "daysFont", "datesFont" and "headerFont".
        /// </summary>
        public override void SetTheme(Prism.Runtime.AES.IntelliTheme.CustomThemeDefinition def)
        {
            Prism.Runtime.AES.IntelliTheme.ThemeColorDef primaryColor = ((MonthViewDefinition)def).Theme.GetColorDef(Prism.Runtime.AES.IntelliTheme.ThemeBodyColorDefs.Panel);
            // Set before the button-frame branch below, which fills the frames with this same
            // BorderColor.
            this.BorderColor = ((Prism.Runtime.AES.IntelliTheme.ThemeBorderDef)def.Definitions["border"]).Color;

            ((LinearGradientFill)(this.Styles["HeaderBackColorEnabled"].Fill)).EndColor = primaryColor.MainColor;

            DateTimeControls.MonthView.MonthBox monthView = this;
            Color hoverColorBrush = primaryColor.MainColor;
            monthView.DaysOfWeekPanel.Styles["Hover"].TextAppearance.Stroke.Color = hoverColorBrush;

            Color WeekColor = ((Prism.Runtime.AES.IntelliTheme.ThemeColorDef)def.Definitions["WeekDaysBack"]).MainColor;
             ((PathGradientFill)(this.DaysOfWeekPanel.Styles["BackEnabled"].Fill)).StartColor = WeekColor;
            this.DaysOfWeekPanel.DaysAppearance.Color = ((Prism.Runtime.AES.IntelliTheme.ThemeFontDef)def.Definitions["daysFont"]).Color;
            this.IndicatorFont = ((Prism.Runtime.AES.IntelliTheme.ThemeFontDef)def.Definitions["datesFont"]).Font;

            Color HeaderFontColor = ((Prism.Runtime.AES.IntelliTheme.ThemeFontDef)def.Definitions["headerFont"]).Color;
            this.Styles["ButtonFrame"].Stroke.Color = CommonFunctions.GetDarkerColor(HeaderFontColor, 20);

            // Repeats the frame draw mode chosen by IsRangeMonth or IsDropDownMonth, but fills
            // with the theme border colour instead of black.
            if (this.IsRangeMonth || this.IsDropDownMonth)
            {
                RightMonthButtonFrame.DrawAction = ShapeDrawAction.FillAndStroke;
                LeftMonthButtonFrame.DrawAction = ShapeDrawAction.FillAndStroke;
                RightYearButtonFrame.DrawAction = ShapeDrawAction.FillAndStroke;
                LeftYearButtonFrame.DrawAction = ShapeDrawAction.FillAndStroke;
                RightMonthButtonFrame.Fill = new Prodige.Drawing.Styles.SolidFill(this.BorderColor);
                LeftMonthButtonFrame.Fill = new Prodige.Drawing.Styles.SolidFill(this.BorderColor);
                RightYearButtonFrame.Fill = new Prodige.Drawing.Styles.SolidFill(this.BorderColor);
                LeftYearButtonFrame.Fill = new Prodige.Drawing.Styles.SolidFill(this.BorderColor);
            }
            else
            {
                RightMonthButtonFrame.DrawAction = ShapeDrawAction.Stroke;
                LeftMonthButtonFrame.DrawAction = ShapeDrawAction.Stroke;
                RightYearButtonFrame.DrawAction = ShapeDrawAction.Stroke;
                LeftYearButtonFrame.DrawAction = ShapeDrawAction.Stroke;
            }
        }

        public override Boolean UpdateElementDisplay()
        {
            return false;
        }

        public override System.DateTime[] SelectedDates
        {
            get { return MonthDaysPanel.SelectedDates; }
            set { MonthDaysPanel.SelectedDates = value; }
        }

        protected override void OnComputeClipRegion(DrawEventArgs drawArgs)
        {
            base.OnComputeClipRegion(drawArgs);
        }

        /// <summary>
        /// Three paths. In bars-only mode the value becomes a bar scaled between MinScale and
        /// MaxScale. Without addColor the day is only enabled. With addColor the day gets the band
        /// colour from GetAreaColor when ShowThreshold is on, or Transparent when it is off, and is
        /// then enabled.
        /// </summary>
        public override void AddDateTimeValue(DateTime dt, double val, bool addColor)
        {
            if (!oShowBarsOnly)
            {
                if (!addColor)
                {
                    MonthDaysPanel.EnableDate(dt, true);
                }
                else
                {
                    if (ShowThreshold)
                    {
                        
                        Color c = GetAreaColor(val);
                        // A value outside every band and bound yields Color.Empty; the day then
                        // gets no data but is still enabled below.
                        if (c != Color.Empty)
                            MonthDaysPanel.AssignDayData(dt, c, val);
                    }
                    else
                    {
                        MonthDaysPanel.AssignDayData(dt, Color.Transparent, val);
                    }
                    MonthDaysPanel.EnableDate(dt, true);
                }
            }
            else
            {
                MonthDaysPanel.AssignBar(dt, val, MinScale, MaxScale);
            }
        }

        /// <summary>
        /// Disables every day, then enables only the listed dates; an empty array leaves the whole
        /// month disabled.
        /// </summary>
        public void UpdateAssignedDaysAppearance(DateTime[] assignedDays)
        {
            this.MonthDaysPanel.DisableAllDays();
            for (int i = 0; i < assignedDays.Length; i++)
            {
                this.MonthDaysPanel.EnableDate(assignedDays[i], true);
            }
        }

        public override void ClearValues()
        {
            MonthDaysPanel.ClearValues();
        }

        public override void UpdateTextToMinSize()
        {
            MonthDaysPanel.UpdateAllDAysToMinSize();
        }

        private PointText ApplyRangePointText;
        private Rectangle BackBoard;
        private PointText CancelText;
        private bool oShowApplyText = false;
        /// <summary>
        /// Hand cursor while hovering the Apply text; the normal hover path is OnMouseMoveOnGE,
        /// which routes through ChangeCursor instead.
        /// </summary>
        private void ApplyRangePointText_MouseHover(object sender, Prodige.Drawing.InputEventArgs e)
        {
            base.Control.Cursor = Cursors.Hand;
        }
        private void ApplyRangePointText_MouseLeave(object sender, Prodige.Drawing.InputEventArgs e)
        {
            base.Control.Cursor = Cursors.Default;
        }
        private void MonthDaysPanel_CursorChanged(Cursor cursor)
        {
            if (CursorChanged != null)
                CursorChanged(cursor);
        }

        #region "Hit Tests"

        #region Variables
        private Rectangle HeaderTopColor;

        private Spline RYearNavButtonBody;
        private Spline RightYearButtonFrame;
        public Spline RMonthNavButtonBody;
        private Spline RightMonthButtonFrame;

        private Spline LMonthNavButtonBody;
        private Spline LeftMonthButtonFrame;
        public Spline LYearNavButtonBody;
        private Spline LeftYearButtonFrame;

        private Spline RightMonthHitArea;
        private Spline LeftMonthHitArea;

        private Spline LeftYearHitArea;
        private Spline RightYearHitArea;


        private Rectangle HeaderBackground;
        private PointText RangePointText;

        private Group NextYear;
        private Group LastYear;
        private Group NextMonth;
        private Group YearGroup;
        private Group LastMonth;
        private Group MonthGroup;
        #endregion

        /// <summary>
        /// Steps to the first day of the next month, wrapping December to January of the next year
        /// (e.g. December 2023 → 1 January 2024). The order matters: the setter refreshes grid and
        /// header, then listeners are told, button visibility is recomputed for the new month, and
        /// the box is repainted.
        /// </summary>
        private void NextMonthText_Click(object sender, Prodige.Drawing.InputEventArgs e)
        {
            this.CurrentMonth = new DateTime((oCurrentMonth.Month == 12) ? oCurrentMonth.Year + 1 : oCurrentMonth.Year, (oCurrentMonth.Month == 12) ? (1) : (oCurrentMonth.Month + 1), 1);
            OnCurrentMonthChanged(oCurrentMonth);
            UpdateDateNavigation();
            Invalidate();

        }

        /// <summary>
        /// January of year 1 is the earliest month DateTime can hold, so stepping back from it is
        /// refused rather than building an out-of-range date.
        /// </summary>
        private void LastMonthText_Click(object sender, Prodige.Drawing.InputEventArgs e)
        {
            if (oCurrentMonth.Year == 1 && oCurrentMonth.Month == 1)
                return;

            this.CurrentMonth = new DateTime((oCurrentMonth.Month == 1) ? oCurrentMonth.Year - 1 : oCurrentMonth.Year, (oCurrentMonth.Month == 1) ? (12) : (oCurrentMonth.Month - 1), 1);
            OnCurrentMonthChanged(oCurrentMonth);
            UpdateDateNavigation();
            Invalidate();
        }

        private void NextYearText_Click(object sender, Prodige.Drawing.InputEventArgs e)
        {
            this.CurrentMonth = new DateTime(oCurrentMonth.Year + 1, oCurrentMonth.Month, 1);
            OnCurrentMonthChanged(oCurrentMonth);
            UpdateDateNavigation();
            Invalidate();
        }

        /// <summary>
        /// Year 1 is DateTime's lowest year, so the previous-year step is refused there.
        /// </summary>
        private void LastYearText_Click(object sender, Prodige.Drawing.InputEventArgs e)
        {
            if (oCurrentMonth.Year == 1)
                return;
            this.CurrentMonth = new DateTime(oCurrentMonth.Year - 1, oCurrentMonth.Month, 1);
            OnCurrentMonthChanged(oCurrentMonth);
            UpdateDateNavigation();
            Invalidate();
        }

        private void ClearButtonsHover()
        {
            // Puts all four button frames back to the plain ButtonFrame style, dropping any hover
            // highlight.
            LeftMonthButtonFrame.Style = RightMonthButtonFrame.Style = LeftYearButtonFrame.Style = RightYearButtonFrame.Style = "ButtonFrame";
        }

        #region Mouse Events
        internal void ChangeCursor(Cursor cursor) { if (CursorChanged != null) CursorChanged(cursor); }

        /// <summary>
        /// Returns false, so the host does not start a drag, when the pointer is over Apply,
        /// Cancel, the day grid, or, when CursorChanged has a subscriber, a navigation hit area or
        /// a hovered weekday header. It updates hover state through OnMouseMoveOnGE first. Always
        /// false in error state.
        /// </summary>
        public override bool AllowDrag(MouseEventArgs e)
        {
            if (oErrorState)
                return false;
            base.OnMouseMoveOnGE(e);
            ElementCollection Hittests = new ElementCollection();
            if (HitTest(new Vector(e.X, e.Y), Hittests))
            {
                foreach (Element el in Hittests)
                {
                    if (el == ApplyRangePointText)
                        return false;
                    if (el == CancelText)
                        return false;
                    if (el is MonthDaysPanel)
                        return false;
                    if (MultiSelection && el is WeekDaysPanel)
                    {
                        if (this.WeekDaysPanel.PanelMouseMove(this, e))
                            if (CursorChanged != null)
                                return false;
                    }
                    if (el == LeftMonthHitArea || el == RightMonthHitArea || el == LeftYearHitArea || el == RightYearHitArea)
                        if (CursorChanged != null)
                            return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the first hit element that is itself a MonthBox, or null when the point hits
        /// nothing or no such element.
        /// </summary>
        private MonthBox GetMonthBoxElement(MouseEventArgs e)
        {
            ElementCollection Hittests = new ElementCollection();
            if (HitTest(new Vector(e.X, e.Y), Hittests))
            {
                for (int i = 0; i < Hittests.Count; ++i)
                {
                    if (Hittests[i] is MonthBox)
                        return Hittests[i] as MonthBox;
                }
            }
            return null;
        }

        /// <summary>
        /// Walks the hit elements in order. Apply or Cancel gets underlined with a hand cursor and
        /// ends the scan. Any other hit clears both underlines and resets the cursor, then the day
        /// grid takes the move, or the weekday strip when MultiSelection is on and Cancel is
        /// hidden, or a navigation hit area lights up its frame. Paths that do not return fall
        /// through to the end, where weekday hover and button hover are cleared.
        /// </summary>
        public override void OnMouseMoveOnGE(MouseEventArgs e)
        {
            ElementCollection Hittests = new ElementCollection();
            if (HitTest(new Vector(e.X, e.Y), Hittests))
            {
                foreach (Element el in Hittests)
                {
                    if (el == ApplyRangePointText)
                    {
                        CancelText.TextAppearance.Underline = false;
                        ApplyRangePointText.TextAppearance.Underline = true;

                        //Enable hand cursor for the Apply text.
                        ChangeCursor(Cursors.Hand);
                        return;
                    }
                    if (el == CancelText)
                    {
                        ApplyRangePointText.TextAppearance.Underline = false;
                        CancelText.TextAppearance.Underline = true;
                        //Enable hand cursor for Cancel text.
                        ChangeCursor(Cursors.Hand);
                        return;
                    }

                    ApplyRangePointText.TextAppearance.Underline = false;
                    CancelText.TextAppearance.Underline = false;
                    ChangeCursor(Cursors.Default);

                    if (el is MonthDaysPanel)
                    {
                        ClearButtonsHover();
                        WeekDaysPanel.OnMouseLeave(e);
                        MonthDaysPanel.PanelMouseMove(this, e);
                        return;
                    }
                    else if (MultiSelection && el is WeekDaysPanel && !this.CancelText.Visible)
                    {
                        ClearButtonsHover();
                        MonthDaysPanel.PanelMouseLeave();
                        if (this.WeekDaysPanel.PanelMouseMove(this, e))
                            if (CursorChanged != null)
                            {
                                CursorChanged(Cursors.Hand);
                                return;
                            }

                    }
                    else if (el == LeftMonthHitArea || el == RightMonthHitArea || el == LeftYearHitArea || el == RightYearHitArea)
                    {
                        WeekDaysPanel.OnMouseLeave(e);
                        if (el == LeftMonthHitArea)
                            LeftMonthButtonFrame.Style = "ButtonFrameHover";
                        else if (el == RightMonthHitArea)
                            RightMonthButtonFrame.Style = "ButtonFrameHover";
                        else if (el == LeftYearHitArea)
                            LeftYearButtonFrame.Style = "ButtonFrameHover";
                        else if (el == RightYearHitArea)
                            RightYearButtonFrame.Style = "ButtonFrameHover";
                        // Without a CursorChanged subscriber this branch does not return, so the
                        // frame highlight just set is cleared again by ClearButtonsHover at the
                        // end of the method.
                        if (CursorChanged != null)
                        {
                            CursorChanged(Cursors.Hand);
                            return;
                        }
                    }
                }
            }
            else
            {
                ApplyRangePointText.TextAppearance.Underline = false;
                ChangeCursor(Cursors.Default);
            }
            this.WeekDaysPanel.OnMouseLeave(e);
            ClearButtonsHover();
        }

        /// <summary>
        /// Dispatches on the single element under the pointer. Apply and Cancel raise their events;
        /// a hit area or button body steps month or year. Otherwise the day grid handles the
        /// release, and a true result means the selection changed. If not, with MultiSelection on
        /// and Cancel hidden, a weekday header click selects every date on that weekday.
        /// </summary>
        public override void OnMouseUpOnGE(MouseEventArgs e)
        {
            if (oErrorState)
                return;
            base.OnMouseUpOnGE(e);
            ClearButtonsHover();
            WeekDaysPanel.OnMouseLeave(e);
            Element el;
            if (HitTest(new Vector(e.X, e.Y), out el))
            {
                if (el == ApplyRangePointText) { if (ApplyRange != null) ApplyRange(); return; }
                else if (el == CancelText) { if (CancelRange != null) CancelRange(); return; }
                else if (el == LeftMonthHitArea || el == LMonthNavButtonBody) { LastMonthText_Click(this, new InputEventArgs()); return; }
                else if (el == RightMonthHitArea || el == RMonthNavButtonBody) { NextMonthText_Click(this, new InputEventArgs()); return; }
                else if (el == LeftYearHitArea || el == LYearNavButtonBody) { LastYearText_Click(this, new InputEventArgs()); return; }
                else if (el == RightYearHitArea || el == RYearNavButtonBody) { NextYearText_Click(this, new InputEventArgs()); return; }

                else if (MonthDaysPanel.PanelMouseUp(this, e))
                {
                    OnSelectionChanged(false);
                }
                else
                {
                    // Only a starting value; PanelMouseUp sets it through ref to the clicked
                    // weekday when it returns true.
                    DayOfWeek d = DayOfWeek.Sunday;
                    if (MultiSelection && WeekDaysPanel.PanelMouseUp(this, e, ref d) && !this.CancelText.Visible)
                    {
                        MonthDaysPanel.SelectDatesByDay(d);
                        OnSelectionChanged(false);
                    }
                }
            }
        }

        /// <summary>
        /// Hover highlights are cleared before anything else; the day grid receives the press only
        /// when some element is under the pointer, so a drag selection can begin.
        /// </summary>
        public override void OnMouseDownOnGE(MouseEventArgs e)
        {
            ClearButtonsHover();
            base.OnMouseDownOnGE(e);
            Element el;
            if (HitTest(new Vector(e.X, e.Y), out el))
            {
                MonthDaysPanel.PanelMouseDown(this, e);
            }
        }
        #endregion

        #endregion
        #region Mouse Events

        public override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
        }

        /// <summary>
        /// Clears all hover state. If the day grid is mid-drag, it finishes the drag with a
        /// left-button release at the current screen cursor position, so a selection does not stay
        /// half made. MouseLeave is raised for that call only, and the finally block resets it even
        /// if the release throws.
        /// </summary>
        public override void OnMouseLeave(EventArgs e)
        {
            this.WeekDaysPanel.OnMouseLeave(e);
            MonthDaysPanel.PanelMouseLeave();
            ClearButtonsHover();

            try
            {
                MonthDaysPanel.MouseLeave = true;
                if (MonthDaysPanel.oIsDragged)
                {
                    if (MonthDaysPanel.PanelMouseUp(this, new MouseEventArgs(MouseButtons.Left, 2, Cursor.Position.X, Cursor.Position.Y, 0)))
                        OnSelectionChanged(false);
                }
            }
            finally
            {
                MonthDaysPanel.MouseLeave = false;
            }
            base.OnMouseLeave(e);
        }

        #endregion
        #region ITheme Implementation
        /// <summary>
        /// The selection colour is the theme's selection fill darkened by 20 through
        /// CommonFunctions.GetDarkerColor.
        /// </summary>
        public override void SetThemeSelectionColor(LanveRel.Visualization.Canvas.Themes.ItemSelectionDefinition itemSelectionDefinition)
        {
            this.MonthDaysPanel.SelectedColor = CommonFunctions.GetDarkerColor((Color)itemSelectionDefinition.Fill, 20);
        }

        /// <summary>
        /// BackColor is the end colour of the enabled header gradient; the setter writes both the
        /// base value and that gradient, then repaints.
        /// </summary>
        public override Color BackColor
        {
            get { return ((LinearGradientFill)((LinearGradientFill)(this.Styles["HeaderBackColorEnabled"].Fill))).EndColor; }
            set
            {
                base.BackColor = value;
                ((LinearGradientFill)((LinearGradientFill)(this.Styles["HeaderBackColorEnabled"].Fill))).EndColor = value;
                this.RepaintIndicator();
            }
        }
        /// <summary>
        /// The border is the stroke of MonthPanel, the outer rounded rectangle; ShowBorder and
        /// FrameColor read the same stroke.
        /// </summary>
        public override Color BorderColor
        {
            get { return this.MonthPanel.Stroke.Color; }
            set
            {
                this.MonthPanel.Stroke.Color = value;
                this.RepaintIndicator();
            }
        }

        public override Color IndicatorFontColor
        {
            get { return ((TextAppearance)this.Styles["HeaderStyle"].TextAppearance).Color; }
            set
            {
                ((TextAppearance)this.Styles["HeaderStyle"].TextAppearance).Color = value;
                this.RepaintIndicator();
            }
        }
        /// <summary>
        /// Each read builds a new Font from the HeaderStyle text appearance. The setter copies
        /// size, face and style back into it, which changes MonthText, YearText and RangePointText
        /// together because they share that style.
        /// </summary>
        public override Font IndicatorFont
        {
            get
            {
                return new Font(Styles["HeaderStyle"].TextAppearance.FaceName, Styles["HeaderStyle"].TextAppearance.Size, Styles["HeaderStyle"].TextAppearance.FontStyle);
            }
            set
            {
                Styles["HeaderStyle"].TextAppearance.Size = value.Size;
                Styles["HeaderStyle"].TextAppearance.FaceName = value.Name;
                Styles["HeaderStyle"].TextAppearance.FontStyle = value.Style;
                this.RepaintIndicator();
            }
        }

        #endregion
        #region Internal Properties
        public Color FrameColor
        {
            get { return this.MonthPanel.Stroke.Color; }
        }
        /// <summary>
        /// Width of the MonthPanel stroke; InitializeComponent sets it to 0.
        /// </summary>
        public Single FrameWitdh
        {
            get { return this.MonthPanel.Stroke.Width; }
        }
        public System.Drawing.Drawing2D.DashStyle FrameDashStyle
        {
            get { return this.MonthPanel.Stroke.DashStyle; }
        }
        #endregion

        #region MonthDays
        public MonthDaysPanel MonthDays
        {
            get { return MonthDaysPanel; }
        }
        #endregion

        /// <summary>
        /// Signatures for ApplyRange and CancelRange, which take no arguments, and for
        /// CursorChanged, which passes the requested cursor.
        /// </summary>
        public delegate void OnApplyRangeEvent();
        public delegate void OnCancelRangeEvent();

        public delegate void OnChangeCursorEvent(Cursor cursor);
    }
}
