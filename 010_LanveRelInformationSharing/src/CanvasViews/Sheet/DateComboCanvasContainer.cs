/*
 * Shows a date-picking calendar inside a combo drop-down. It displays either a single month or a
 * two-month range, depending on the document's ComboType. The constructor always builds the
 * single-month box, adds a range box in range mode, wires their events and copies the document's
 * selected dates. UpdateViewDays then enables only days for which the document holds time values.
 * UpdateDropDownMonth switches between the two modes at runtime: it rewires handlers, applies
 * theme definitions and resizes the owning view. Drawing, hit path, resizing and mouse input are
 * routed to whichever calendar matches the current ComboType, and month navigation calls back into
 * the view's UpdateMonthData.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES.Documents;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Themes;
using LanveRel.Visualization.DateTimeControls.MonthView;
using LanveRel.Visualization.Canvas.GraphicElements.ComboContainer;
using LanveRel.Visualization.Widgets.CommonElements;
using Prodige.Drawing;
using Prism.Runtime.AES.IntelliTheme;
using Canvas = LanveRel.Visualization.Canvas.Canvas;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    /// <summary>
    /// Implements IComboContainedElement so the hosting combo can query its maximal size, items and
    /// parent combo, and receive selection notifications.
    /// </summary>
    public class DateComboCanvasContainer : GraphicElementBase, IComboContainedElement
    {
        #region Private fields

        private const int GAP = 4;

        private DateComboBoxView oDateView;
        /// <summary>
        /// Created in every case and kept alive even in range mode, where its Control is cleared;
        /// it also carries the selection used by SelectedItems.
        /// </summary>
        private MonthBox oMonthBox;
        /// <summary>
        /// Non-null only while range mode is active; it is set back to null when
        /// UpdateDropDownMonth switches to a single month.
        /// </summary>
        private RangeMonthBox oRangeMonthBox;

        private SIComboContainer oParentCombo;
        private SIComboContainerItem[] oComboItems;

        /// <summary>
        /// The 170 by 205 defaults size the first month box; in range mode they are replaced by the
        /// range box's own dimensions.
        /// </summary>
        private int oCurrentMaximalHeight = 170;
        private int oCurrentMaximalWidth = 205;

        #endregion Private fields

        public DateComboCanvasContainer(Canvas canvas, DateComboBoxView view)
            : base(canvas)
        {
            // ComboType is read from the view's document here because oDateView is not stored
            // until the end of the constructor.
            DateComboDocument doc = view.ParentDocument;

            oMonthBox = new MonthBox();
            oMonthBox.CursorChanged += new MonthBox.OnChangeCursorEvent(oMonthBox_CursorChanged);
            // The 2-pixel inset pairs with the 1-pixel translation in DrawObjectBody: with the
            // defaults the box is 203 by 168 and sits inside the 205 by 170 area.
            oMonthBox.Size = new SizeF(CurrentMaximalWidth - 2, CurrentMaximalHeight - 2);
            // Keeps the existing indicator font's family and style and only changes its size to 10
            // points.
            oMonthBox.IndicatorFont = new System.Drawing.Font(oMonthBox.IndicatorFont.Name, 10f, oMonthBox.IndicatorFont.Style);
            oMonthBox.IndicatorFontColor = System.Drawing.Color.Black;
            oMonthBox.ShowDaysBorder = false;
            oMonthBox.ShowBorder = false;

            if (doc.ComboType == DateComboType.RangeMonth)
            {
                oRangeMonthBox = new RangeMonthBox();
                // With the defaults this gives a width of 205 * 2 - 10 = 400 and a height of 170,
                // room for two months side by side.
                oRangeMonthBox.Size = new SizeF(CurrentMaximalWidth * 2 - 10, CurrentMaximalHeight);
                // In range mode the range box is the one attached to a control, so the single
                // month is detached from it.
                oMonthBox.Control = null;
                oRangeMonthBox.SelectionChanged += new RangeMonthBox.OnChangeSelectionEvent(CalendarSelectionChanged);
                oRangeMonthBox.StartRangeMonth.CurrentMonthChanged += new DateTimeGauge.OnChangeCurrentMonthEvent(StartRangeMonth_CurrentMonthChanged);
                oRangeMonthBox.EndRangeMonth.CurrentMonthChanged += new DateTimeGauge.OnChangeCurrentMonthEvent(EndRangeMonth_CurrentMonthChanged);
                // Both halves forward their cursor changes to the same handler, so hovering either
                // month updates this element's cursor.
                oRangeMonthBox.StartRangeMonth.CursorChanged += new MonthBox.OnChangeCursorEvent(oMonthBox_CursorChanged);
                oRangeMonthBox.EndRangeMonth.CursorChanged += new MonthBox.OnChangeCursorEvent(oMonthBox_CursorChanged);
                // The maximal size now follows the range box (400 by 170 with the defaults), which
                // lets the combo size its drop-down to fit both months.
                CurrentMaximalWidth = (int)oRangeMonthBox.Width;
                CurrentMaximalHeight = (int)oRangeMonthBox.Height;
                if (view.ParentDocument.SelectedDates.Length > 0)
                {
                    // The range box takes only the first and last stored dates; for example,
                    // selected dates 3, 4, 5 and 6 become the range 3 to 6.
                    oRangeMonthBox.SelectedDates = new System.DateTime[] { view.ParentDocument.SelectedDates[0], view.ParentDocument.SelectedDates[view.ParentDocument.SelectedDates.Length - 1] };
                }
            }

            if (view.ParentDocument != null)
            {
                // In range mode the single month still receives the full selection, and
                // UpdateViewDays then runs for whichever mode applies.
                oMonthBox.SelectedDates = view.ParentDocument.SelectedDates;
                UpdateViewDays(view.ParentDocument);
            }

            oMonthBox.SelectionChanged += new DateTimeGauge.OnChangeSelectionEvent(CalendarSelectionChanged);
            oMonthBox.CurrentMonthChanged += new DateTimeGauge.OnChangeCurrentMonthEvent(oMonthBox_CurrentMonthChanged);
            // Handlers such as the month-change callbacks dereference DateView, so they can only
            // run correctly once this assignment has happened.
            oDateView = view;
        }

        /// <summary>
        /// Handles navigation in the right-hand month: it records the new month, then asks the view
        /// to reload that month's data.
        /// </summary>
        private void EndRangeMonth_CurrentMonthChanged(System.DateTime date)
        {
            oRangeMonthBox.EndRangeMonth.CurrentMonth = date;
            DateView.UpdateMonthData(oRangeMonthBox.EndRangeMonth, false);
        }

        private void StartRangeMonth_CurrentMonthChanged(System.DateTime date)
        {
            oRangeMonthBox.StartRangeMonth.CurrentMonth = date;
            DateView.UpdateMonthData(oRangeMonthBox.StartRangeMonth, false);
        }

        /// <summary>
        /// Disables every day of each visible month, then re-enables the days that appear in the
        /// document's time values for that month's year. AllTimeValueCollection is keyed by year;
        /// if the year is absent, every day stays disabled. For February 2024, DaysInMonth returns
        /// 29 and the loop checks 1 to 29 February.
        /// </summary>
        internal void UpdateViewDays(DateComboDocument doc)
        {
            if (doc.ComboType == DateComboType.RangeMonth)
            {
                RangeMonthBox.StartRangeMonth.DisableAllDays();
                if (doc.AllTimeValueCollection.ContainsKey(RangeMonthBox.StartRangeMonth.CurrentMonth.Year))
                {
                    // This overwrites the document's current collection as a side effect; in range
                    // mode it ends up holding the end month's year, because that lookup runs
                    // second.
                    doc.oTimeValueCollection = (TimeValueCollection)doc.AllTimeValueCollection[RangeMonthBox.StartRangeMonth.CurrentMonth.Year];
                    int totalDaysInCurrentMonth = System.DateTime.DaysInMonth(RangeMonthBox.StartRangeMonth.CurrentMonth.Year, RangeMonthBox.StartRangeMonth.CurrentMonth.Month);
                    System.DateTime date = new System.DateTime(RangeMonthBox.StartRangeMonth.CurrentMonth.Year, RangeMonthBox.StartRangeMonth.CurrentMonth.Month, 1);
                    for (int i = 1; i <= totalDaysInCurrentMonth; i++)
                    {
                        if (doc.oTimeValueCollection.ContainsDate(date))
                        {
                            RangeMonthBox.StartRangeMonth.AddDateTimeValue(date, 0, false);
                        }
                        // The date is stepped by one day on each pass, whether or not it matched,
                        // so it stays aligned with the loop counter.
                        date = date.AddDays(1);
                    }
                }
                RangeMonthBox.EndRangeMonth.DisableAllDays();
                if (doc.AllTimeValueCollection.ContainsKey(RangeMonthBox.EndRangeMonth.CurrentMonth.Year))
                {
                    doc.oTimeValueCollection = (TimeValueCollection)doc.AllTimeValueCollection[RangeMonthBox.EndRangeMonth.CurrentMonth.Year];
                    int totalDaysInCurrentMonth = System.DateTime.DaysInMonth(RangeMonthBox.EndRangeMonth.CurrentMonth.Year, RangeMonthBox.EndRangeMonth.CurrentMonth.Month);
                    System.DateTime date = new System.DateTime(RangeMonthBox.EndRangeMonth.CurrentMonth.Year, RangeMonthBox.EndRangeMonth.CurrentMonth.Month, 1);
                    for (int i = 1; i <= totalDaysInCurrentMonth; i++)
                    {
                        if (doc.oTimeValueCollection.ContainsDate(date))
                        {
                            RangeMonthBox.EndRangeMonth.AddDateTimeValue(date, 0, false);
                        }
                        date = date.AddDays(1);
                    }
                }
            }
            else
            {
                MonthBox.DisableAllDays();
                if (doc.AllTimeValueCollection.ContainsKey(MonthBox.CurrentMonth.Year))
                {
                    doc.oTimeValueCollection = (TimeValueCollection)doc.AllTimeValueCollection[MonthBox.CurrentMonth.Year];
                    int totalDaysInCurrentMonth = System.DateTime.DaysInMonth(MonthBox.CurrentMonth.Year, MonthBox.CurrentMonth.Month);
                    System.DateTime date = new System.DateTime(MonthBox.CurrentMonth.Year, MonthBox.CurrentMonth.Month, 1);
                    for (int i = 1; i <= totalDaysInCurrentMonth; i++)
                    {
                        if (doc.oTimeValueCollection.ContainsDate(date))
                        {
                            MonthBox.AddDateTimeValue(date, 0, false);
                        }
                        date = date.AddDays(1);
                    }
                }
            }
        }

        /// <summary>
        /// Handles navigation in the single month in the same way as the range halves: it updates
        /// the shown month and has the view reload its data.
        /// </summary>
        private void oMonthBox_CurrentMonthChanged(System.DateTime date)
        {
            DateComboDocument doc = oDateView.ParentDocument;
            MonthBox.CurrentMonth = date;
            DateView.UpdateMonthData(MonthBox, false);
        }

        #region Properties

        public DateComboBoxView DateView
        {
            get { return oDateView; }
            set { oDateView = value; }
        }

        internal MonthBox MonthBox
        {
            get
            {
                return oMonthBox;
            }
        }

        internal RangeMonthBox RangeMonthBox
        {
            get
            {
                return oRangeMonthBox;
            }
        }

        /// <summary>
        /// Builds one combo item per selected date of the single month box, using the culture's
        /// short date text; in range mode it still reads the single box, not the range box.
        /// </summary>
        internal SIComboContainerItem[] SelectedItems
        {
            get
            {
                SIComboContainerItem[] items = new SIComboContainerItem[oMonthBox.SelectedDates.Length];
                for (int i = 0; i < oMonthBox.SelectedDates.Length; i++)
                {
                    items[i] = new SIComboContainerItem(oMonthBox.SelectedDates[i].ToShortDateString());
                }
                return items;
            }
            set
            {
                System.Console.WriteLine("Not implemented");
            }
        }

        #endregion Properties

        // gets value, whether all dates in the input list are following each other i.e. whether differences between all of them are only 1 day
        private bool AreFollowingDates(System.DateTime[] dates)
        {
            // Empty and single-element arrays count as consecutive; Ticks are compared exactly, so
            // 1 March 00:00 followed by 2 March 12:00 returns false.
            if (dates.Length > 1)
            {
                System.DateTime previousTime = dates[0];
                for (int i = 1; i < dates.Length; i++)
                {
                    //add a day to the last
                    previousTime = previousTime + (new TimeSpan(1, 0, 0, 0, 0));
                    if (previousTime.Ticks != dates[i].Ticks) return false;

                }
            }
            return true;
        }

        /// <summary>
        /// Reduces any selection to a start and end pair for the range box. A two-element array
        /// keeps its order as given, without sorting. One date is used as both ends, and an empty
        /// array yields the current date and time twice.
        /// </summary>
        System.DateTime[] GetTwoDatesOnly(System.DateTime[] dt)
        {
            if (dt.Length == 2)
            {
                return new System.DateTime[]{ dt[0], dt[1] };
            }

            if (dt.Length == 1)
            {
                return new System.DateTime[] { dt[0], dt[0] };         
            }

            if (dt.Length > 2)
            {
                // The seeds are deliberately swapped: min starts at the latest supported date and
                // max at the earliest, so the first element replaces both. For [5, 2, 9] the
                // result is [2, 9].
                System.DateTime minDate = System.Globalization.CultureInfo.CurrentCulture.Calendar.MaxSupportedDateTime.Date;
                System.DateTime maxDate = System.Globalization.CultureInfo.CurrentCulture.Calendar.MinSupportedDateTime.Date;

                for (int i = 0; i < dt.Length; i++)
                {
                    if (dt[i].Ticks > maxDate.Ticks) { maxDate = dt[i]; }
                    if (dt[i].Ticks < minDate.Ticks) { minDate = dt[i]; }
                }
                return new System.DateTime[] { minDate, maxDate };
            }

            return new System.DateTime[] { System.DateTime.Now, System.DateTime.Now };         
        }

        /// <summary>
        /// Rebuilds the drop-down for the document's current ComboType, applies the sheet theme's
        /// month and selection definitions and resizes the view. Removing a handler with a new
        /// delegate works because delegates compare equal when their target and method match.
        /// </summary>
        internal void UpdateDropDownMonth()
        {
            ItemSelectionDefinition selectionDef = (oDateView.Doc.Parent as SheetDocument).Theme.GetCustomDef("ItemSelectionDefinition") as ItemSelectionDefinition;
            
            if (oDateView.Doc.ComboType == DateComboType.RangeMonth)
            {
                oRangeMonthBox = new RangeMonthBox();
                // The size derives from CurrentMaximalWidth at call time; from the 205 default
                // this gives 400 by 168.
                oRangeMonthBox.Size = new SizeF(CurrentMaximalWidth * 2 - 10, CurrentMaximalHeight - 2);
                // The single month's cursor and apply handlers are removed so that only the range
                // halves drive them while range mode is active.
                oMonthBox.CursorChanged -= new MonthBox.OnChangeCursorEvent(oMonthBox_CursorChanged);
                oMonthBox.ApplyRange -= new MonthBox.OnApplyRangeEvent(oDateView.monthBox_ApplyRange);
                
                oMonthBox.Control = null;
                oRangeMonthBox.SelectionChanged += new RangeMonthBox.OnChangeSelectionEvent(CalendarSelectionChanged);
                oRangeMonthBox.StartRangeMonth.CurrentMonthChanged += new DateTimeGauge.OnChangeCurrentMonthEvent(StartRangeMonth_CurrentMonthChanged);
                oRangeMonthBox.EndRangeMonth.CurrentMonthChanged += new DateTimeGauge.OnChangeCurrentMonthEvent(EndRangeMonth_CurrentMonthChanged);
                
                CurrentMaximalWidth = (int)oRangeMonthBox.Width;
                CurrentMaximalHeight = (int)oRangeMonthBox.Height;
                oRangeMonthBox.SetThemeSelectionColor(selectionDef);
                // The single month's possibly longer selection is collapsed to its earliest and
                // latest dates before being shown as a range.
                oRangeMonthBox.SelectedDates = GetTwoDatesOnly(oMonthBox.SelectedDates);
                // The view itself is fixed at 200 pixels wide in range mode and 150 in single
                // mode. The width is applied to Size, MinSize and the document so all three agree.
                int width = 200;
                oDateView.Size = new Size(width, oDateView.Size.Height);
                oDateView.MinSize = new Size(width, oDateView.Size.Height);
                oDateView.Doc.SetSize(new Size(width, oDateView.Size.Height), true);
                
                oRangeMonthBox.ApplyRange += new RangeMonthBox.OnApplyRangeEvent(oDateView.RangeMonthBox_ApplyRange);
                oRangeMonthBox.CancelRange += new RangeMonthBox.OnCancelRangeEvent(oDateView.rm_CancelRange);
                oRangeMonthBox.StartRangeMonth.CursorChanged += new MonthBox.OnChangeCursorEvent(oMonthBox_CursorChanged);
                oRangeMonthBox.EndRangeMonth.CursorChanged += new MonthBox.OnChangeCursorEvent(oMonthBox_CursorChanged);
                oRangeMonthBox.StartRangeMonth.SetTheme(
                    (oDateView.Doc.Parent as SheetDocument).Theme.CustomDefinitions["MonthViewDefinition"] as MonthViewDefinition
                    );
                oRangeMonthBox.EndRangeMonth.SetTheme(
                    (oDateView.Doc.Parent as SheetDocument).Theme.CustomDefinitions["MonthViewDefinition"] as MonthViewDefinition
                    );
                oRangeMonthBox.StartRangeMonth.BackColor = System.Drawing.Color.White;
                oRangeMonthBox.StartRangeMonth.BorderColor = System.Drawing.Color.Transparent;
                oRangeMonthBox.EndRangeMonth.BackColor = System.Drawing.Color.White;
                oRangeMonthBox.EndRangeMonth.BorderColor = System.Drawing.Color.Transparent;

            }
            else
            {
                // When leaving range mode, the range handlers are unsubscribed and its two-date
                // selection is copied back to the single month before the box is dropped.
                if (oRangeMonthBox != null)
                {
                    oRangeMonthBox.SelectionChanged -= new RangeMonthBox.OnChangeSelectionEvent(CalendarSelectionChanged);
                    oRangeMonthBox.StartRangeMonth.CurrentMonthChanged -= new DateTimeGauge.OnChangeCurrentMonthEvent(StartRangeMonth_CurrentMonthChanged);
                    oRangeMonthBox.EndRangeMonth.CurrentMonthChanged -= new DateTimeGauge.OnChangeCurrentMonthEvent(EndRangeMonth_CurrentMonthChanged);
                    oRangeMonthBox.ApplyRange -= new RangeMonthBox.OnApplyRangeEvent(oDateView.RangeMonthBox_ApplyRange);
                    oMonthBox.SelectedDates = oRangeMonthBox.SelectedDates;
                    oRangeMonthBox = null;
                }
                CurrentMaximalWidth = (int)oMonthBox.Width;
                oMonthBox.SetTheme(
                   (oDateView.Doc.Parent as SheetDocument).Theme.CustomDefinitions["MonthViewDefinition"] as MonthViewDefinition
                   );
                oMonthBox.SetThemeSelectionColor(selectionDef);
                oMonthBox.CursorChanged += new MonthBox.OnChangeCursorEvent(oMonthBox_CursorChanged);
                oMonthBox.ApplyRange += new MonthBox.OnApplyRangeEvent(oDateView.monthBox_ApplyRange);
                oMonthBox.ShowApplyText = true;
                oMonthBox.BackColor = System.Drawing.Color.White;
                oMonthBox.BorderColor = System.Drawing.Color.Transparent;
                int width = 150;
                oDateView.Size = new Size(width, oDateView.Size.Height);
                oDateView.MinSize = new Size(width, oDateView.Size.Height);
                oDateView.Doc.SetSize(new Size(width, oDateView.Size.Height), true);
            }
            // Refreshes the combo's displayed selection after the calendar, selection and size
            // have changed.
            oDateView.Combo.View.RefreshSelection();
        }

        protected override void DrawObjectBody(ExtendedGraphics eg)
        {
            // The original transform is cloned so it can be restored at the end; the 1-pixel
            // translation leaves room for the 2-pixel size inset.
            Matrix storedMatrix = eg.Graphics.Transform.Clone();
            eg.Graphics.TranslateTransform(1, 1);
            FMatrix drawnBodyMatrix = new FMatrix(eg.Graphics.Transform);

            if (oDateView.Doc.ComboType == DateComboType.SingleMonth)
            {
                if (oMonthBox != null)
                {

                    // The calendar's transformation is rebuilt only when the drawing matrix has
                    // changed, not on every paint.
                    if (!(oMonthBox.Matrix.Equals(drawnBodyMatrix)))
                    {
                        oMonthBox.ResetTransformation();
                        oMonthBox.TransformBy(drawnBodyMatrix);
                    }
                    oMonthBox.RenderTo(eg.Graphics);
                }
            }
            else
            {
                if (oRangeMonthBox != null)
                {
                    if (!(oRangeMonthBox.Matrix.Equals(drawnBodyMatrix)))
                    {
                        oRangeMonthBox.ResetTransformation();
                        oRangeMonthBox.TransformBy(drawnBodyMatrix);
                    }
                    oRangeMonthBox.RenderTo(eg.Graphics);
                }
            }
            // Restoring the saved transform keeps the offset from leaking into whatever is drawn
            // after this element.
            eg.Graphics.Transform = storedMatrix;


        }

        protected override void RecalcGraphicsPath()
        {
            // When there is no view or document, the existing path is kept unchanged.
            if (oDateView != null && oDateView.Doc != null)
            {
                if (oGraphicsPath != null) { oGraphicsPath.Dispose(); }

                if (oDateView.Doc.ComboType == DateComboType.SingleMonth)
                {
                    oGraphicsPath = new GraphicsPath();
                    oGraphicsPath.AddRectangle(new RectangleF(0, 0, oMonthBox.Width, oMonthBox.Height));
                    return;
                }

                oGraphicsPath = new GraphicsPath();
                // The range hit area is 4 pixels wider than the range box itself.
                oGraphicsPath.AddRectangle(new RectangleF(0, 0, RangeMonthBox.Width + 4, RangeMonthBox.Height));
            }
        }

        protected override void OnSizeChanged(SizeChangedEventArgs e)
        {
            base.OnSizeChanged(e);
            // Zero or negative sizes are ignored. Otherwise the active calendar gets the element
            // size less 2, matching the 1-pixel offset on each side.
            if (this.Width > 0 && this.Height > 0)
            {
                if (oDateView.ParentDocument.ComboType == DateComboType.RangeMonth)
                {
                    oRangeMonthBox.Size = new SizeF(this.Width - 2, this.Height - 2);
                    return;
                }
                oMonthBox.Size = new SizeF(this.Width - 2, this.Height - 2);


            }
        }


        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Only the single month is told about the mouse leaving, in either mode.
            oMonthBox.OnMouseLeave(e);
        }

        protected override void OnMouseDownOnGE(MouseEventArgs e)
        {
            // Each mouse handler runs the base behaviour first, then forwards the event to the
            // calendar matching ComboType.
            base.OnMouseDownOnGE(e);
            if (oDateView.Doc.ComboType == DateComboType.SingleMonth)
            {
                this.oMonthBox.OnMouseDownOnGE(e);
                return;
            }
            oRangeMonthBox.OnMouseDownOnGE(e);
        }

        protected override void OnMouseUpOnGE(MouseEventArgs e)
        {
            base.OnMouseUpOnGE(e);
            if (oDateView.Doc.ComboType == DateComboType.SingleMonth)
            {
                this.oMonthBox.OnMouseUpOnGE(e);
                return;
            }
            oRangeMonthBox.OnMouseUpOnGE(e);
        }

        protected override void OnMouseMoveOnGE(MouseEventArgs e)
        {
            base.OnMouseMoveOnGE(e);
            if (oDateView.Doc.ComboType == DateComboType.SingleMonth)
            {
                this.oMonthBox.OnMouseMoveOnGE(e);
                return;
            }
            oRangeMonthBox.OnMouseMoveOnGE(e);
        }

        #region IComboContainedElement Members

        /// <summary>
        /// Always true, so the combo is told to hold this element to its maximal width.
        /// </summary>
        public bool EnforceMaximalWidth
        {
            get { return true; }
        }

        protected override void DrawObjectBorder(ExtendedGraphics eg)
        {
          
        }
     
        public int CurrentMaximalHeight
        {
            get { return oCurrentMaximalHeight; }
            set { oCurrentMaximalHeight = value; }
        }

        public void ResetBorderAndFill()
        {

        }       

        public event EventHandler MaximalWidthChanged;

        public SIComboContainer ParentCombo
        {
            get
            {
                return oParentCombo;
            }
            set
            {
                oParentCombo = value;
            }
        }

        /// <summary>
        /// When the element is placed on a canvas other than the view's own, the active calendar is
        /// attached to that canvas; on the view's canvas it is detached. A null owner clears the
        /// control of the calendar that the current mode does not use.
        /// </summary>
        public override void SetCanvas(Canvas owner)
        {
            base.SetCanvas(owner);
            if (owner != null)
            {
                if (owner != oDateView.Canvas)
                {
                    if (oDateView.Doc.ComboType == DateComboType.RangeMonth && oRangeMonthBox != null)
                    {
                        oRangeMonthBox.Control = base.Canvas;
                    }
                    else
                        oMonthBox.Control = base.Canvas;
                }
                else
                {
                    if (oDateView.Doc.ComboType == DateComboType.RangeMonth && oRangeMonthBox != null)
                    {
                        oRangeMonthBox.Control = null;
                    }
                    else
                        oMonthBox.Control = null;
                }
            }
            else
            {
                if (oDateView.Doc.ComboType == DateComboType.RangeMonth)
                {
                    oMonthBox.Control = null;
                }
                else
                {
                    if (oRangeMonthBox != null) oRangeMonthBox.Control = null;
                }
            }
        }

        /// <summary>
        /// Reports items whenever the document has a Set, regardless of the selected dates.
        /// </summary>
        public bool HasItems
        {
            get
            {
                if (oDateView.Doc.Set != null) return true;

                return false;
            }
        }

        public int CurrentMaximalWidth
        {
            get { return oCurrentMaximalWidth; }
            set { oCurrentMaximalWidth = value; }
        }

        public event EventHandler MaximalHeightChanged;

        public event SIComboSelectionChangedHandler ComboSelectionChanged;
        
        /// <summary>
        /// Shared SelectionChanged handler for both calendars; when the calendar signals
        /// shouldClose, the combo drop-down is pulled up.
        /// </summary>
        internal void CalendarSelectionChanged(bool shouldClose)
        {
            if (shouldClose)
            {
                oDateView.Combo.PullUp();
            }

            if (ComboSelectionChanged != null)
            {
                ArrayList items = new ArrayList();
                AssignableDictionary dicts = new AssignableDictionary();
            }
        }

        /// <summary>
        /// Raises ComboSelectionChanged directly, without a null check, so it requires at least one
        /// subscriber.
        /// </summary>
        internal void FireComboSelectionChanged(MonthBox mb, SIComboSelectionChangedEventArgs args)
        {
            ComboSelectionChanged(mb, args);
        }

        #endregion IComboContainedElement Members

        #region IComboContainedElement Members


        internal SIComboContainerItem[] ComboItems
        {
            get { return oComboItems; }
        }

        /// <summary>
        /// Shared by the single month and both range halves, so whichever calendar the mouse is
        /// over sets this element's cursor.
        /// </summary>
        void oMonthBox_CursorChanged(Cursor cursor)
        {
            this.Cursor = cursor;
            
        }

        #endregion
    }
}
