/*
 * Combines two MonthBox calendars side by side into a date-range picker: the left box picks the
 * start day, the right box picks the end day, and Apply and Cancel text links sit below a
 * separator. The host passes raw mouse events to OnMouseDownOnGE, OnMouseMoveOnGE and
 * OnMouseUpOnGE, which hit-test to send each event either to the month box under the pointer or to
 * the links. When either box changes month, the navigation handlers move the other box's MinDate
 * or MaxDate so the start box stays at least a month before the end box. The selection handlers
 * keep the start day no later than the end day and fill in an empty side. SelectionChanged is
 * raised once both sides hold exactly one date, and ApplyRange and CancelRange are raised from
 * link clicks.
 */
namespace LanveRel.Visualization.DateTimeControls.MonthView
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Text;
    using System.Windows.Forms;
    using PG = Prodige.Drawing;

    /// <summary>
    /// Two Month boxes to select a range in a date time picker
    /// </summary>
    public class RangeMonthBox : PG.Picture
    {
        private MonthBox StartRangeMonthBox;
        private PG.PointText ApplyRangePointText;
        private PG.Rectangle BackRect;
        private PG.Polyline Seperator;
        private PG.PointText CancelRangePointText;
        private MonthBox EndRangeMonthBox;

        /// <summary>
        /// Called when the selected range changes.
        /// </summary>
        public delegate void OnChangeSelectionEvent(bool shouldClose);

        /// <summary>
        /// Called when the selected range is applied.
        /// </summary>
        public delegate void OnApplyRangeEvent();

        /// <summary>
        /// Called when the range selection is cancelled.
        /// </summary>
        public delegate void OnCancelRangeEvent(bool closeOnly);

        public RangeMonthBox()
        {
            this.InitializeComponent();

            // These settings run after InitializeComponent, so they override its values (it sets
            // MultiSelection to true). Each box then holds at most one selected date, which the
            // range handlers rely on when they check for a length of 1.
            this.StartRangeMonthBox.ShowBorder = false;
            this.EndRangeMonthBox.ShowBorder = false;
            this.StartRangeMonthBox.ShowDaysBorder = false;
            this.EndRangeMonthBox.ShowDaysBorder = false;
            this.StartRangeMonthBox.MultiSelection = false;
            this.EndRangeMonthBox.MultiSelection = false;
            this.StartRangeMonthBox.BoundariesAreSet = false;
            this.EndRangeMonthBox.BoundariesAreSet = false;

            // The end box shows now and the start box one month earlier. The month-changed
            // handlers are not wired yet, so the bounds that follow are set by hand rather than
            // through StartRangeMonthBox_CurrentMonthChanged and
            // EndRangeMonthBox_CurrentMonthChanged.
            this.CurrentMonth = DateTime.Now;
            // The start box's upper bound is its own initial month, and the end box's lower bound
            // is one month after the start box's month. Each side's outer bound is the culture
            // calendar's supported limit.
            this.StartRangeMonthBox.MaxDate = this.StartRangeMonthBox.CurrentMonth.Date.Ticks;
            this.StartRangeMonthBox.MinDate = System.Globalization.CultureInfo.CurrentCulture.Calendar.MinSupportedDateTime.Date.Ticks;
            this.EndRangeMonthBox.MaxDate = System.Globalization.CultureInfo.CurrentCulture.Calendar.MaxSupportedDateTime.Date.Ticks;
            this.EndRangeMonthBox.MinDate = this.StartRangeMonthBox.CurrentMonth.AddMonths(1).Ticks;

            // The handlers are subscribed after the bounds are set, so the initial CurrentMonth
            // assignment does not pass through them.
            this.StartRangeMonthBox.CurrentMonthChanged += new LanveRel.Visualization.Widgets.CommonElements.DateTimeGauge.OnChangeCurrentMonthEvent(this.StartRangeMonthBox_CurrentMonthChanged);
            this.EndRangeMonthBox.CurrentMonthChanged += new LanveRel.Visualization.Widgets.CommonElements.DateTimeGauge.OnChangeCurrentMonthEvent(this.EndRangeMonthBox_CurrentMonthChanged);
            this.StartRangeMonthBox.SelectionChanged += new LanveRel.Visualization.Widgets.CommonElements.DateTimeGauge.OnChangeSelectionEvent(this.StartRangeMonthBox_SelectionChanged);
            this.EndRangeMonthBox.SelectionChanged += new LanveRel.Visualization.Widgets.CommonElements.DateTimeGauge.OnChangeSelectionEvent(this.EndRangeMonthBox_SelectionChanged);
            // Called after the bounds are set so each box's navigation reflects the MinDate and
            // MaxDate just assigned.
            this.StartRangeMonthBox.UpdateDateNavigation();
            this.EndRangeMonthBox.UpdateDateNavigation();            
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(RangeMonthBox));
            PG.Styles.TextAppearance textAppearance1 = new PG.Styles.TextAppearance();
            PG.Styles.TextAppearance textAppearance2 = new PG.Styles.TextAppearance();
            PG.Styles.RenderAppearance renderAppearance1 = new PG.Styles.RenderAppearance();
            PG.Styles.TextAppearance textAppearance3 = new PG.Styles.TextAppearance();
            PG.Styles.Stroke stroke1 = new PG.Styles.Stroke(System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224))))));
            PG.Styles.RenderAppearance renderAppearance2 = new PG.Styles.RenderAppearance();
            PG.Styles.TextAppearance textAppearance4 = new PG.Styles.TextAppearance();
            this.StartRangeMonthBox = new MonthBox();
            this.EndRangeMonthBox = new MonthBox();
            this.ApplyRangePointText = new PG.PointText();
            this.BackRect = new PG.Rectangle();
            this.Seperator = new PG.Polyline();
            this.CancelRangePointText = new PG.PointText();
            ((System.ComponentModel.ISupportInitialize)(this.StartRangeMonthBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.EndRangeMonthBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.StartRangeMonthBox.Animation = false;
            this.StartRangeMonthBox.BackColor = System.Drawing.Color.White;
            this.StartRangeMonthBox.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(146)))), ((int)(((byte)(171)))));
            this.StartRangeMonthBox.BoundariesAreSet = false;
            this.StartRangeMonthBox.Caption = null;
            this.StartRangeMonthBox.CenterColor = System.Drawing.Color.Empty;
            this.StartRangeMonthBox.CommonNeedleElements = ((System.Collections.ArrayList)(resources.GetObject("StartRangeMonthBox.CommonNeedleElements")));
            this.StartRangeMonthBox.CommonScaleElement = null;
            this.StartRangeMonthBox.CurrentMonth = new System.DateTime(2006, 7, 5, 16, 9, 40, 265);
            this.StartRangeMonthBox.EndThresholdIncreament = -1F;
            this.StartRangeMonthBox.ErrorState = false;
            this.StartRangeMonthBox.IndicatorFont = new System.Drawing.Font("Microsoft Sans Serif", 14F);
            this.StartRangeMonthBox.IndicatorFontColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.StartRangeMonthBox.IsDropDownMonth = false;
            this.StartRangeMonthBox.IsFromMonth = true;
            this.StartRangeMonthBox.IsRangeMonth = true;
            this.StartRangeMonthBox.LightIndicator = false;
            this.StartRangeMonthBox.MajorScale = 0F;
            this.StartRangeMonthBox.MarkerPoint = 0F;
            this.StartRangeMonthBox.MaxDate = ((long)(0));
            this.StartRangeMonthBox.MaxPin = 0F;
            this.StartRangeMonthBox.MaxRange = 0F;
            this.StartRangeMonthBox.MaxScale = 100F;
            this.StartRangeMonthBox.MinDate = ((long)(0));
            this.StartRangeMonthBox.MinorScale = 0F;
            this.StartRangeMonthBox.MinPin = 0F;
            this.StartRangeMonthBox.MinRange = 0F;
            this.StartRangeMonthBox.MinScale = 0F;
            this.StartRangeMonthBox.Multiplier = 1F;
            this.StartRangeMonthBox.MultiplierFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.StartRangeMonthBox.MultiplierFontColor = System.Drawing.Color.Empty;
            this.StartRangeMonthBox.MultiSelection = true;
            this.StartRangeMonthBox.NiddleColor = System.Drawing.Color.Empty;
            this.StartRangeMonthBox.NumericsPlacmentInside = false;
            this.StartRangeMonthBox.OnSerialization = false;
            this.StartRangeMonthBox.RangeAreasPlacmentInside = false;
            this.StartRangeMonthBox.ScaleBackColor = System.Drawing.Color.Empty;
            this.StartRangeMonthBox.ScaleFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.StartRangeMonthBox.ScaleForeColor = System.Drawing.Color.Empty;
            this.StartRangeMonthBox.SelectedColor = System.Drawing.Color.Navy;
            this.StartRangeMonthBox.SelectedDates = new System.DateTime[0];
            this.StartRangeMonthBox.SelectedElements = LanveRel.Visualization.Widgets.SelectedElements.None;
            this.StartRangeMonthBox.ShowApplyText = false;
            this.StartRangeMonthBox.ShowBackHighlight = true;
            this.StartRangeMonthBox.ShowBarsOnly = false;
            this.StartRangeMonthBox.ShowBorder = true;
            this.StartRangeMonthBox.ShowDaysBorder = false;
            this.StartRangeMonthBox.ShowLeftNavigatorButton = true;
            this.StartRangeMonthBox.ShowRightNavigatorButton = true;
            this.StartRangeMonthBox.ShowThreshold = false;
            this.StartRangeMonthBox.StartThresholdIncreament = 10F;
            textAppearance1.FaceName = "Verdana";
            textAppearance1.Size = 12F;
            this.StartRangeMonthBox.TextAppearance = textAppearance1;
            this.StartRangeMonthBox.Values = new double[0];
            this.EndRangeMonthBox.Animation = false;
            this.EndRangeMonthBox.BackColor = System.Drawing.Color.White;
            this.EndRangeMonthBox.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(146)))), ((int)(((byte)(171)))));
            this.EndRangeMonthBox.BoundariesAreSet = false;
            this.EndRangeMonthBox.Caption = null;
            this.EndRangeMonthBox.CenterColor = System.Drawing.Color.Empty;
            this.EndRangeMonthBox.CommonNeedleElements = ((System.Collections.ArrayList)(resources.GetObject("EndRangeMonthBox.CommonNeedleElements")));
            this.EndRangeMonthBox.CommonScaleElement = null;
            this.EndRangeMonthBox.CurrentMonth = new System.DateTime(2006, 7, 5, 16, 9, 52, 703);
            this.EndRangeMonthBox.EndThresholdIncreament = -1F;
            this.EndRangeMonthBox.ErrorState = false;
            this.EndRangeMonthBox.IndicatorFont = new System.Drawing.Font("Microsoft Sans Serif", 14F);
            this.EndRangeMonthBox.IndicatorFontColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.EndRangeMonthBox.IsDropDownMonth = false;
            this.EndRangeMonthBox.IsFromMonth = false;
            this.EndRangeMonthBox.IsRangeMonth = true;
            this.EndRangeMonthBox.LightIndicator = false;
            this.EndRangeMonthBox.Location = new PG.Vector(305F, 0F);
            this.EndRangeMonthBox.MajorScale = 0F;
            this.EndRangeMonthBox.MarkerPoint = 0F;
            this.EndRangeMonthBox.MaxDate = ((long)(0));
            this.EndRangeMonthBox.MaxPin = 0F;
            this.EndRangeMonthBox.MaxRange = 0F;
            this.EndRangeMonthBox.MaxScale = 100F;
            this.EndRangeMonthBox.MinDate = ((long)(0));
            this.EndRangeMonthBox.MinorScale = 0F;
            this.EndRangeMonthBox.MinPin = 0F;
            this.EndRangeMonthBox.MinRange = 0F;
            this.EndRangeMonthBox.MinScale = 0F;
            this.EndRangeMonthBox.Multiplier = 1F;
            this.EndRangeMonthBox.MultiplierFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.EndRangeMonthBox.MultiplierFontColor = System.Drawing.Color.Empty;
            this.EndRangeMonthBox.MultiSelection = true;
            this.EndRangeMonthBox.NiddleColor = System.Drawing.Color.Empty;
            this.EndRangeMonthBox.NumericsPlacmentInside = false;
            this.EndRangeMonthBox.OnSerialization = false;
            this.EndRangeMonthBox.RangeAreasPlacmentInside = false;
            this.EndRangeMonthBox.ScaleBackColor = System.Drawing.Color.Empty;
            this.EndRangeMonthBox.ScaleFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.EndRangeMonthBox.ScaleForeColor = System.Drawing.Color.Empty;
            this.EndRangeMonthBox.SelectedColor = System.Drawing.Color.Navy;
            this.EndRangeMonthBox.SelectedDates = new System.DateTime[0];
            this.EndRangeMonthBox.SelectedElements = LanveRel.Visualization.Widgets.SelectedElements.None;
            this.EndRangeMonthBox.ShowApplyText = false;
            this.EndRangeMonthBox.ShowBackHighlight = true;
            this.EndRangeMonthBox.ShowBarsOnly = false;
            this.EndRangeMonthBox.ShowBorder = true;
            this.EndRangeMonthBox.ShowDaysBorder = false;
            this.EndRangeMonthBox.ShowLeftNavigatorButton = true;
            this.EndRangeMonthBox.ShowRightNavigatorButton = true;
            this.EndRangeMonthBox.ShowThreshold = false;
            this.EndRangeMonthBox.StartThresholdIncreament = 10F;
            textAppearance2.FaceName = "Verdana";
            textAppearance2.Size = 12F;
            this.EndRangeMonthBox.TextAppearance = textAppearance2;
            this.EndRangeMonthBox.Values = new double[0];
            this.ApplyRangePointText.Location = new PG.Vector(575F, 235F);
            renderAppearance1.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.AssumeLinear;
            renderAppearance1.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            this.ApplyRangePointText.RenderAppearance = renderAppearance1;
            this.ApplyRangePointText.Text = "Apply";
            textAppearance3.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            textAppearance3.Size = 10F;
            this.ApplyRangePointText.TextAppearance = textAppearance3;
            this.BackRect.DrawAction = PG.ShapeDrawAction.Fill;
            this.BackRect.Location = new PG.Vector(0F, 0F);
            this.BackRect.Size = new PG.FSize(601F, 247F);
            this.BackRect.Stroke = new PG.Styles.Stroke(new PG.Styles.SolidFill(0F));
            this.Seperator.DrawAction = PG.ShapeDrawAction.Fill;
            this.Seperator.Points.AddRange(new PG.Vector[] {
            new PG.Vector(601F, 224F),
            new PG.Vector(305F, 224F),
            new PG.Vector(305F, -1F),
            new PG.Vector(296F, -1F),
            new PG.Vector(296F, 224F),
            new PG.Vector(0F, 224F)});
            stroke1.Width = 0F;
            this.Seperator.Stroke = stroke1;
            this.CancelRangePointText.Location = new PG.Vector(509F, 235F);
            renderAppearance2.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.AssumeLinear;
            renderAppearance2.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            this.CancelRangePointText.RenderAppearance = renderAppearance2;
            this.CancelRangePointText.Text = "Cancel";
            textAppearance4.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            textAppearance4.Size = 10F;
            this.CancelRangePointText.TextAppearance = textAppearance4;
            this.Elements.AddRange(new PG.Element[] {
            this.BackRect,
            this.StartRangeMonthBox,
            this.EndRangeMonthBox,
            this.ApplyRangePointText,
            this.Seperator,
            this.CancelRangePointText});
            ((System.ComponentModel.ISupportInitialize)(this.StartRangeMonthBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.EndRangeMonthBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        /// <summary>
        /// Applys the range point text_ mouse hover.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void ApplyRangePointText_MouseHover(object sender, PG.InputEventArgs e)
        {
            this.Control.Cursor = Cursors.Hand;
        }

        /// <summary>
        /// Applys the range point text_ mouse leave.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void ApplyRangePointText_MouseLeave(object sender, PG.InputEventArgs e)
        {
            this.Control.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Raised when the current month of either month box changes.
        /// </summary>
        public event LanveRel.Visualization.Widgets.CommonElements.DateTimeGauge.OnChangeCurrentMonthEvent CurrentMonthChanged
        {
            // The handler is forwarded to both boxes, so a subscriber is called when either side
            // changes month. It receives only the date, not which box raised it.
            add
            {
                this.StartRangeMonthBox.CurrentMonthChanged += value;
                this.EndRangeMonthBox.CurrentMonthChanged += value;
            }

            remove
            {
                this.StartRangeMonthBox.CurrentMonthChanged -= value;
                this.EndRangeMonthBox.CurrentMonthChanged -= value;
            }
        }

        public event OnChangeSelectionEvent SelectionChanged;
        public event OnApplyRangeEvent ApplyRange;
        public event OnCancelRangeEvent CancelRange;

        private void StartRangeMonthBox_CurrentMonthChanged(System.DateTime date)
        {
            // If the start box moves to month M, the end box's lower bound becomes month M+1,
            // keeping the same day and time. The end box is refreshed first because its bound
            // changed.
            this.EndRangeMonthBox.MinDate = date.AddMonths(1).Ticks;
            this.EndRangeMonth.UpdateDateNavigation();
            this.StartRangeMonthBox.UpdateDateNavigation();
        }

        private void EndRangeMonthBox_CurrentMonthChanged(System.DateTime date)
        {
            // This mirrors the start handler: if the end box moves to month M, the start box's
            // upper bound becomes month M-1.
            this.StartRangeMonthBox.MaxDate = date.AddMonths(-1).Ticks;
            this.StartRangeMonthBox.UpdateDateNavigation();
            this.EndRangeMonthBox.UpdateDateNavigation();
        }

        public void OnMouseMoveOnGE(System.Windows.Forms.MouseEventArgs e)
        {
            PG.Vector pos = new PG.Vector(e.X, e.Y);
            // Month boxes are checked before the links, so any point over a month box is handled
            // as a drag candidate and both link underlines are cleared.
            MonthBox mb = this.GetMonthBoxElement(pos);
            if (mb != null)
            {
                mb.AllowDrag(e);
                this.ApplyRangePointText.TextAppearance.Underline = false;
                this.CancelRangePointText.TextAppearance.Underline = false;
                return;
            }
            PG.Element outEle = null;
            if (this.HitTest(pos, out outEle))
            {
                if (outEle == this.ApplyRangePointText)
                {
                    this.ApplyRangePointText.TextAppearance.Underline = true;
                    this.CancelRangePointText.TextAppearance.Underline = false;
                    // The cursor is always changed through the end box, whichever element is under
                    // the pointer.
                    this.EndRangeMonthBox.ChangeCursor(System.Windows.Forms.Cursors.Hand);
                }
                else if (outEle == this.CancelRangePointText)
                {
                    this.ApplyRangePointText.TextAppearance.Underline = false;
                    this.CancelRangePointText.TextAppearance.Underline = true;
                    this.EndRangeMonthBox.ChangeCursor(System.Windows.Forms.Cursors.Hand);
                }
                else
                {
                    this.ApplyRangePointText.TextAppearance.Underline = false;
                    this.CancelRangePointText.TextAppearance.Underline = false;
                    this.EndRangeMonthBox.ChangeCursor(System.Windows.Forms.Cursors.Default);
                }
            }
            else
            {
                this.ApplyRangePointText.TextAppearance.Underline = false;
                this.CancelRangePointText.TextAppearance.Underline = false;
                this.EndRangeMonthBox.ChangeCursor(System.Windows.Forms.Cursors.Default);
            }
        }

        public void OnMouseUpOnGE(System.Windows.Forms.MouseEventArgs e)
        {
            PG.Vector pos = new PG.Vector(e.X, e.Y);
            MonthBox mb = this.GetMonthBoxElement(pos);
            if (mb != null)
            {
                // Presses on the days panel already receive both down and up in OnMouseDownOnGE,
                // so they are skipped here to avoid a second up. Other parts of the box get their
                // up here.
                if (!this.IsOnMonthDaysPanel(pos, mb))
                    mb.OnMouseUpOnGE(e);
            }
            else
            {
                PG.Element outEle = null;
                if (this.HitTest(new PG.Vector(e.X, e.Y), out outEle))
                {
                    if (outEle == this.ApplyRangePointText)
                    {
                        if (this.ApplyRange != null)
                            this.ApplyRange();
                    }
                    else if (outEle == this.CancelRangePointText)
                    {
                        // This passes true for closeOnly. Nothing happens if no handler is
                        // subscribed.
                        if (this.CancelRange != null)
                            this.CancelRange(true);
                    }
                }
            }
        }

        public void OnMouseDownOnGE(System.Windows.Forms.MouseEventArgs e)
        {
            PG.Vector pos = new PG.Vector(e.X, e.Y);
            MonthBox mb = this.GetMonthBoxElement(pos);
            if (mb != null)
            {
                // A day click is completed on press by sending down and up together. Other parts
                // of the box get only the down here and receive the matching up from
                // OnMouseUpOnGE.
                if (this.IsOnMonthDaysPanel(pos, mb))
                {
                    mb.OnMouseDownOnGE(e);
                    mb.OnMouseUpOnGE(e);
                }
                else
                    mb.OnMouseDownOnGE(e);
            }
        }

        private MonthBox GetMonthBoxElement(PG.Vector pos)
        {
            // Returns the first MonthBox among the elements under the point, or null when the
            // point is over the links, separator or background.
            PG.ElementCollection elements = new PG.ElementCollection();
            if (this.HitTest(pos, elements))
            {
                for (int i = 0; i < elements.Count; i++)
                {
                    if (elements[i] is MonthBox)
                        return (elements[i] as MonthBox);
                }
            }
            return null;
        }

        private bool IsOnMonthDaysPanel(PG.Vector pos, MonthBox mb)
        {
            PG.Element outEle = null;
            return mb.MonthDaysPanel.HitTest(pos, out outEle);
        }

        private void UpdateRangeSelection()
        {
            // Does nothing unless SelectionChanged has a subscriber and both boxes hold exactly
            // one date.
            if (this.SelectionChanged != null && this.StartRangeMonthBox.SelectedDates.Length == 1 && this.EndRangeMonthBox.SelectedDates.Length == 1)
            {
                // If the start day is later than the end day, only the start box's displayed month
                // moves to the end box's month. The selected dates are left as they are, and the
                // event always passes false.
                if (this.StartRangeMonthBox.SelectedDates[0].Ticks > this.EndRangeMonthBox.SelectedDates[0].Ticks)
                    this.StartRangeMonthBox.CurrentMonth = this.EndRangeMonthBox.CurrentMonth;
                this.SelectionChanged(false);
            }
        }

        private void StartRangeMonthBox_SelectionChanged(bool shuoldClose)
        {
            // If the new start day is after the end day, the end box collapses onto the start day,
            // giving a one-day range. It also takes the start box's month and enabled-day states.
            if (this.StartRangeMonthBox.SelectedDates.Length == 1 && this.EndRangeMonthBox.SelectedDates.Length == 1)
            {
                if (this.StartRangeMonthBox.SelectedDates[0].Ticks > this.EndRangeMonthBox.SelectedDates[0].Ticks)
                {
                    this.EndRangeMonthBox.CurrentMonth = this.StartRangeMonthBox.CurrentMonth;
                    this.EndRangeMonthBox.SelectedDates = new System.DateTime[] { this.StartRangeMonthBox.SelectedDates[0] };
                    this.CopyDaysData(this.StartRangeMonthBox, this.EndRangeMonthBox);
                }
            }
            else if (this.EndRangeMonthBox.SelectedDates.Length == 0)
            {
                // If the end side is empty, it is filled with the start day, so the range becomes
                // a single day until the user picks an end.
                this.EndRangeMonthBox.CurrentMonth = this.StartRangeMonthBox.CurrentMonth;
                this.EndRangeMonthBox.SelectedDates = new System.DateTime[] { this.StartRangeMonthBox.SelectedDates[0] };
                this.CopyDaysData(this.StartRangeMonthBox, this.EndRangeMonthBox);
            }
            // This runs in every branch, including when nothing was adjusted.
            this.UpdateRangeSelection();
        }

        private void EndRangeMonthBox_SelectionChanged(bool shuoldClose)
        {
            if (this.StartRangeMonthBox.SelectedDates.Length == 1 && this.EndRangeMonthBox.SelectedDates.Length == 1)
            {
                if (this.StartRangeMonthBox.SelectedDates[0].Ticks > this.EndRangeMonthBox.SelectedDates[0].Ticks)
                {
                    this.StartRangeMonthBox.CurrentMonth = this.EndRangeMonthBox.CurrentMonth;
                    this.StartRangeMonthBox.SelectedDates = new System.DateTime[] { this.EndRangeMonthBox.SelectedDates[0] };
                }
                // Here SelectionChanged is raised before the day states are copied, which is the
                // reverse of the start handler.
                this.UpdateRangeSelection();
                this.CopyDaysData(this.EndRangeMonthBox, this.StartRangeMonthBox);
            }
            else if (this.StartRangeMonthBox.SelectedDates.Length == 0)
            {
                // If the start side is empty, it is filled with the end day.
                this.StartRangeMonthBox.CurrentMonth = this.EndRangeMonthBox.CurrentMonth;
                this.StartRangeMonthBox.SelectedDates = new System.DateTime[] { this.EndRangeMonthBox.SelectedDates[0] };
                this.UpdateRangeSelection();
                this.CopyDaysData(this.EndRangeMonthBox, this.StartRangeMonthBox);
            }
            else
                this.UpdateRangeSelection();
        }

        private void CopyDaysData(MonthBox source, MonthBox target)
        {
            // The values are compared as short date strings, so the copy runs only when both
            // CurrentMonth values fall on the same calendar day. The callers meet this by
            // assigning target.CurrentMonth from source just before.
            if (source.CurrentMonth.ToShortDateString().Equals(target.CurrentMonth.ToShortDateString()))
            {
                DayBox qDest;
                foreach (KeyValuePair<long, DayBox> qSource in source.MonthDays.Days)
                {
                    // Each day key from the source is looked up in the target's days by the same
                    // key, and only the Enabled flag is copied.
                    qDest = target.MonthDays.Days[qSource.Key];
                    qDest.Enabled = qSource.Value.Enabled;
                }
            }
        }

        private void ApplyRangePointText_Click(object sender, PG.InputEventArgs e)
        {
            if (this.ApplyRange != null)
                this.ApplyRange();
        }

        /// <summary>
        /// Gets or sets the current month.
        /// </summary>
        /// <value>The current month.</value>
        public DateTime CurrentMonth
        {
            // The getter reads the start box, but the setter places the value on the end box. As a
            // result, setting CurrentMonth to a date in month 6 makes the start box show month 5,
            // and reading it back returns that month-5 date.
            get { return this.StartRangeMonthBox.CurrentMonth; }
            set
            {
                this.EndRangeMonth.CurrentMonth = value;
                this.StartRangeMonth.CurrentMonth = this.EndRangeMonth.CurrentMonth.AddMonths(-1);
            }
        }

        public MonthBox StartRangeMonth
        {
            get { return this.StartRangeMonthBox; }
        }

        public MonthBox EndRangeMonth
        {
            get { return this.EndRangeMonthBox; }
        }

        public DateTime StartRange
        {
            get
            {
                // The calendar's minimum supported date stands for "no selection", and
                // SelectedDates checks for it.
                if (this.StartRangeMonthBox.SelectedDates.Length > 0)
                    return this.StartRangeMonthBox.SelectedDates[0];
                else
                    return System.Globalization.CultureInfo.CurrentCulture.Calendar.MinSupportedDateTime.Date;
            }
        }

        public DateTime[] SelectedDates
        {
            get
            {
                // An empty array is returned if either side is unselected. Otherwise every day
                // from start to end is listed inclusively: a start on day 3 and an end on day 5
                // give a difference of 2 days and three entries.
                if (this.EndRange.Date == System.Globalization.CultureInfo.CurrentCulture.Calendar.MinSupportedDateTime.Date || this.StartRange.Date == System.Globalization.CultureInfo.CurrentCulture.Calendar.MinSupportedDateTime.Date)
                    return new DateTime[0];
                TimeSpan difference = new TimeSpan((this.EndRange.Date).Ticks - this.StartRange.Date.Ticks);
                DateTime[] selectedDates = new DateTime[difference.Days + 1];
                for (int i = 0; i <= difference.Days; i++)
                {
                    selectedDates[i] = this.StartRange.AddDays(i);
                }
                return selectedDates;
            }
            set
            {
                // value must have at least two entries. value[0] becomes the start and value[1]
                // the end, and any later entries are ignored. Each box gets its date first and is
                // then moved to show that date's month.
                this.StartRangeMonthBox.SelectedDates = new System.DateTime[] { value[0] };
                this.StartRangeMonthBox.CurrentMonth = value[0];

                this.EndRangeMonthBox.SelectedDates = new System.DateTime[] { value[1] };
                this.EndRangeMonthBox.CurrentMonth = value[1];
            }
        }

        public DateTime EndRange
        {
            get
            {
                if (this.EndRangeMonthBox.SelectedDates.Length > 0)
                    return this.EndRangeMonthBox.SelectedDates[0];
                else
                    return System.Globalization.CultureInfo.CurrentCulture.Calendar.MinSupportedDateTime.Date;
            }
        }

        /// <summary>
        /// Sets the theme.
        /// </summary>
        /// <param name="def">The theme definition.</param>
        public void SetTheme(Prism.Runtime.AES.IntelliTheme.CustomThemeDefinition def)
        {
            // The same theme definition is applied to both boxes so the two halves match.
            this.StartRangeMonthBox.SetTheme(def);
            this.EndRangeMonth.SetTheme(def);
        }

        /// <summary>
        ///Sets the theme's Selected color selection.
        /// </summary>
        /// <param name="itemSelectionDefinition">The selection definition.</param>
        public void SetThemeSelectionColor(LanveRel.Visualization.Canvas.Themes.ItemSelectionDefinition itemSelectionDefinition)
        {
            // The selection colour is applied to both boxes.
            this.StartRangeMonthBox.SetThemeSelectionColor(itemSelectionDefinition);
            this.EndRangeMonth.SetThemeSelectionColor(itemSelectionDefinition);
        }
    }
}
