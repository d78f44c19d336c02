/*
 * Lays out a grid of MonthBox children, one month per cell, starting from CurrentMonth and filling
 * rows left to right. UpdateView sizes the grid from the last bounds recorded by SetBoundsCore,
 * using cells of at least 200 by 150. It reuses boxes cached in oMonthViews under the short-date
 * text of each month's first day and copies the gauge's range bands and scale into every box. Two
 * arrows cloned from the top-row boxes replace the per-box navigators. Clicking one moves
 * CurrentMonth by a month, which empties the cache, relays out the grid and raises the change
 * notification. AddDateTimeValue routes each value to the box showing its month.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Prodige.Drawing;
using LanveRel.Visualization.DateTimeControls.MonthView;
using LanveRel.Visualization.Widgets;
using LanveRel.Visualization.Widgets.CommonElements;
using Rectangle = Prodige.Drawing.Rectangle;


namespace LanveRel.Visualization.DateTimeControls.YearView {
    /// <summary>
    /// gauge to display a year on a gauge element
    /// </summary>
    public class YearView : DateTimeGauge {

        #region fields
        /// <summary>
        /// Keyed by ToShortDateString of a month's first day. The text depends on the current
        /// culture, but every lookup builds the key the same way.
        /// </summary>
        private Hashtable oMonthViews;
        private int oNumberOfMonths;
        private DateTime oCurrentMonth;
        /// <summary>
        /// Last day of the bottom-right month from the latest layout, exposed as LastVisibleMonth.
        /// </summary>
        private DateTime oLastMonth;
        /// <summary>
        /// UpdateView returns at once while this is false.
        /// </summary>
        private bool oEnableEvents = true;
        private bool check = false;
        /// <summary>
        /// Size from the latest SetBoundsCore. It is zero until bounds are first set, which leaves
        /// UpdateView with no cells to fill.
        /// </summary>
        private FSize oSize;
        /// <summary>
        /// Clones of the navigator arrows of the top-left and top-right boxes, kept across layouts
        /// and compared by reference in the mouse handlers.
        /// </summary>
        private Spline LeftButton;
        private Spline RightButton;

        #endregion
        public YearView() {
            this.oMonthViews = new Hashtable();
            this.Elements.Add(new Rectangle(0, 0, 100, 100));
            this.InitializeComponent();
            // Runs UpdateView through the setter; with no bounds set yet, the grid is empty.
            this.CurrentMonth = DateTime.Now;

            // Suppresses layout while the three bands are set up: green up to 33.333, yellow up to
            // 66.666 and red up to 100.
            this.oEnableEvents = false;
            this.Areas = new RangeArea[3];
            this.Areas[0].Min = 0f;
            this.Areas[0].Max = 33.333f;
            this.Areas[0].StartColor = Color.Green;
            this.Areas[0].EndColor = Color.Green;

            this.Areas[1].Min = 33.333f;
            this.Areas[1].Max = 66.666f;
            this.Areas[1].StartColor = Color.FromArgb(202, 202, 0);
            this.Areas[1].EndColor = Color.FromArgb(202, 202, 0);

            this.Areas[2].Min = 66.666f;
            this.Areas[2].Max = 100f;
            this.Areas[2].StartColor = Color.Red;
            this.Areas[2].EndColor = Color.Red;

            this.oEnableEvents = true;
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
        #endregion

        #region overrides
        /// <summary>
        /// Records the new size and relays out on every bounds change, reporting success regardless
        /// of what the base call returned.
        /// </summary>
        protected override bool SetBoundsCore(Prodige.Drawing.FRectangle newBounds, BoundsChanges changes) {
            if (!this.check)
                this.check = true;
            base.SetBoundsCore(newBounds, changes);
            this.oSize = newBounds.Size;
            this.UpdateView();
            return true;
        }
        #endregion

        #region methods
        public override void AddDateTimeValue(DateTime dt, double val, bool addText) {
            // Reduces the date to its month's first day to build the cache key. A value on the
            // 17th goes to the box keyed by the 1st, and a value for a month without a box is
            // ignored.
            DateTime newDT = new DateTime(dt.Year, dt.Month, 1);
            if (this.oMonthViews.Contains(newDT.ToShortDateString()))
                (this.oMonthViews[newDT.ToShortDateString()] as MonthBox).AddDateTimeValue(dt, val, addText);
        }

        public override void ClearValues() {
        }
        public override void UpdateTextToMinSize() {

        }
        #endregion

        #region properties
        public override DateTime CurrentMonth {
            get {
                return this.oCurrentMonth;
            }

            // Discards every cached box, so values added to the old boxes are not carried over to
            // the new ones.
            set {
                this.oMonthViews.Clear();
                this.oCurrentMonth = value;
                this.UpdateView();
            }
        }
        #endregion

        #region methods
        public override void UpdateView() {
            if (!this.oEnableEvents)
                return;

            //Param 
            float cellWidth = 200;
            float cellHeight = 150;

            //Monthcount fit in this screen
            int maxWidthCount = (int)(this.oSize.Width / cellWidth);
            // Example: a 650 by 320 area gives 3 columns and 2 rows, so six months in boxes of
            // about 216.7 by 160.
            int maxHeightCount = (int)(this.oSize.Height / cellHeight);

            // If more than twelve cells would fit, for example 1000 by 500 giving 5 by 3, the
            // layout is left as it was.
            if ((maxHeightCount * maxWidthCount) > 12)
                return;

            this.Elements.Clear();
            this.oNumberOfMonths = 0;

            //Setting the first visible Month based on the current Setting  
            DateTime iterator = new DateTime(this.oCurrentMonth.Year, this.oCurrentMonth.Month, 1);

            // oNumberOfMonths was just reset, so this holds whenever at least one cell fits. Below
            // 200 wide or 150 high, the grid stays empty.
            if ((maxHeightCount * maxWidthCount) > this.oNumberOfMonths) {//In case the visible months is not more, then populate it. 
                for (int heightIndex = 0; heightIndex < maxHeightCount; heightIndex++)//and only thenrows/columns are plotted.
                {
                    for (int widthIndex = 0; widthIndex < maxWidthCount; widthIndex++) {
                        MonthBox box;
                        // Reuses a cached box for this month so it keeps its values; new boxes are
                        // cached for AddDateTimeValue and later layouts.
                        if (this.oMonthViews.Contains(iterator.ToShortDateString()))
                            box = (MonthBox)this.oMonthViews[iterator.ToShortDateString()];
                        else {
                            box = new MonthBox();
                            this.oMonthViews.Add(iterator.ToShortDateString(), box);
                        }

                        box.ShowDaysBorder = false;
                        // Cells share the whole area evenly, so boxes grow beyond the 200 by 150
                        // minimum.
                        box.Height = this.oSize.Height / maxHeightCount;
                        box.Width = this.oSize.Width / maxWidthCount;
                        box.TranslationX = widthIndex * (box.Width);
                        box.TranslationY = heightIndex * (box.Height);

                        // Every box hides its own arrows. The top-left box lends a copy of its
                        // left arrow, placed 5 units in and 2 down from the box corner.
                        if (heightIndex == 0 && widthIndex == 0) {
                            box.ShowLeftNavigatorButton = false;
                            this.LeftButton = (Spline)box.LeftNavigatorButton.Clone();
                            this.LeftButton.Location = new Vector(box.TranslationX + box.Location.X + +5, box.TranslationY + box.Location.Y + 2f);
                        }
                        else
                            box.ShowLeftNavigatorButton = false;

                        // The right arrow comes from the last box of the first row and is
                        // right-aligned 5 units inside it. In a single column, that is the same
                        // box as the left one.
                        if (heightIndex == 0 && widthIndex == (maxWidthCount - 1)) {
                            box.ShowRightNavigatorButton = false;
                            this.RightButton = (Spline)box.RightNavigatorButton.Clone();
                            this.RightButton.Location = new Vector(box.TranslationX + box.Location.X + box.Width - 5 - this.RightButton.Width, box.TranslationY + box.Location.Y + 2f);
                        }
                        else
                            box.ShowRightNavigatorButton = false;

                        box.CurrentMonth = iterator;
                        // The bottom-right cell is the last month shown; DaysInMonth turns it into
                        // that month's final day, for instance 29 for a leap-year February.
                        if (heightIndex == (maxHeightCount - 1) && widthIndex == (maxWidthCount - 1)) {
                            int maxDays = DateTime.DaysInMonth(iterator.Year, iterator.Month);
                            this.oLastMonth = new DateTime(iterator.Year, iterator.Month, maxDays);
                        }

                        box.Areas = this.Areas;
                        box.MaxScale = this.MaxScale;
                        box.MinScale = this.MinScale;


                        box.ShowBarsOnly = false;
                        this.Elements.Add(box);
                        this.oNumberOfMonths++;
                        // Cells advance one month each in row order, with AddMonths handling the
                        // crossing of year ends.
                        iterator = iterator.AddMonths(1);
                    }
                }
            }
            // The arrows are added after the boxes. Visible is set explicitly because they are
            // copies of arrows their boxes were told not to show. They are null until a layout has
            // placed at least one cell.
            if (this.LeftButton != null && this.RightButton != null) {

                this.LeftButton.Visible = true;
                this.RightButton.Visible = true;
                this.Elements.Add(this.LeftButton);
                this.Elements.Add(this.RightButton);
            }
            this.Invalidate();
        }

        public DateTime LastVisibleMonth {
            get {
                return this.oLastMonth;
            }
        }

        /// <summary>
        /// Hits are matched against the two arrow clones by reference; other elements are left to
        /// the base handling.
        /// </summary>
        public override void OnMouseUpOnGE(System.Windows.Forms.MouseEventArgs e) {
            base.OnMouseUpOnGE(e);
            Element element;
            if (this.HitTest(new Vector(e.X, e.Y), out element)) {
                if (element == LeftButton) {
                    this.LeftNavigatorButton_Click(this, new InputEventArgs());
                    return;
                }

                else if (element == RightButton) {
                    this.RightNavigatorButton_Click(this, new InputEventArgs());
                    return;
                }
            }

        }

        public override void OnMouseDownOnGE(MouseEventArgs e) {
            base.OnMouseDownOnGE(e);
            Element element;
            this.HitTest(new Vector(e.X, e.Y), out element);
        }

        public override void OnMouseMoveOnGE(MouseEventArgs e) {
            base.OnMouseMoveOnGE(e);
            Element element;
            if (this.HitTest(new Vector(e.X, e.Y), out element)) {
                // The hand cursor appears only over the navigation arrows.
                if (element == LeftButton || element == RightButton)
                    Cursor.Current = Cursors.Hand;
                else
                    Cursor.Current = Cursors.Default;
            }
            else
                Cursor.Current = Cursors.Default;
        }

        public override void OnMouseEnter(EventArgs e) {
            base.OnMouseEnter(e);
        }

        public override void OnMouseLeave(EventArgs e) {
            base.OnMouseLeave(e);
        }

        private void LeftNavigatorButton_Click(object sender, InputEventArgs e) {
            // Moves back one month, wrapping January to December of the previous year. The
            // CurrentMonth setter rebuilds the grid before the change is raised.
            CurrentMonth = new DateTime(this.CurrentMonth.Month == 1 ? CurrentMonth.Year - 1 : CurrentMonth.Year, this.CurrentMonth.Month == 1 ? 12 : CurrentMonth.Month - 1, 1);
            OnCurrentMonthChanged(this.CurrentMonth);
            this.Invalidate();
        }

        private void RightNavigatorButton_Click(object sender, InputEventArgs e) {
            // Moves forward one month, wrapping December to January of the next year.
            CurrentMonth = new DateTime(CurrentMonth.Month == 12 ? CurrentMonth.Year + 1 : CurrentMonth.Year, this.CurrentMonth.Month == 12 ? 1 : CurrentMonth.Month + 1, 1);
            OnCurrentMonthChanged(this.CurrentMonth);
            this.Invalidate();
        }

        #endregion

        #region properties
        public override Color BackColor {
            get {
                // Reads from the box of CurrentMonth. Returns Color.Empty when no such box was
                // laid out, for instance when the area is too small for one cell.
                if (this.CurrentMonthBox != null)
                    return this.CurrentMonthBox.BackColor;
                return Color.Empty;
            }
            set {

                base.BackColor = value;
                // Pushes the colour to every MonthBox currently in the element list.
                for (int indx = 0; indx < this.Elements.Count; indx++) {
                    if (this.Elements[indx] is MonthBox) {
                        (this.Elements[indx] as MonthBox).BackColor = value;
                    }
                }
                this.RepaintIndicator();
            }

        }
        MonthBox CurrentMonthBox {
            get {
                // The Hashtable indexer yields null for a missing key, so this is null when
                // CurrentMonth has no box.
                return this.oMonthViews[new DateTime(this.oCurrentMonth.Year, this.oCurrentMonth.Month, 1).ToShortDateString()] as MonthBox;
            }
        }
        #endregion
    }
}
