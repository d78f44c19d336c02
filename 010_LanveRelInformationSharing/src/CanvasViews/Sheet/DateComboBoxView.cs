/*
 * A canvas combo widget whose drop-down shows either one month calendar or a start/end pair of
 * month calendars, chosen by the document's combo type. The constructor themes the matching
 * calendar and wires its apply and cancel events. Apply handlers compare the calendar with the
 * document's SelectedDates, write back only on a difference, and raise the container's selection
 * event. Cancel handlers and RefreshView rebuild the calendars from the document's first/last
 * selected dates and its available days. The shared oSelectionChanged flag decides whether closing
 * the drop-down rolls the calendar back, and a dropped time-dimension set is turned into a
 * day-level set and attached through a context command.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanveRel.Visualization.Canvas;
using Prism.Runtime.Common.DragAndDrop;
using System.Windows.Forms;
using LanveRel.Visualization.Canvas.GraphicElements.ComboContainer;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.Visualization.DateTimeControls.MonthView;
using LanveRel.InformationSharing.Documents;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.AES.Documents;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using LanveRel.InformationSharing.Common.Tooltips;

using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
using LanveRel.Visualization.Widgets.CommonElements;
using LanveRel.Visualization.Canvas.GraphicElements;

using Prism.Runtime.Common.Menus;
using LanveRel.InformationSharing.CanvasViews.TopLayers;
using Prism.Runtime.Common.Controls;

using LanveRel.IntelliAppServices;
using LanveRel.Visualization.Canvas.CanvasHeader;
using Prism.Runtime.AES.Commands;
using LanveRel.IntelliAppServices.Query;
using LanveRel.InformationSharing.Commands;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.Canvas.Themes;
using LanveRel.Visualization.Canvas.Common;
using Prism.Runtime.AES.IntelliTheme;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    /// <summary>
    /// Descripción breve de DateComboBoxView.
    /// </summary>
    public class DateComboBoxView : ComboBoxView, IDropable
    {
        #region Member Variables
        /// <summary>
        /// Same object as the constructor's doc; ParentDocument reaches the same document through
        /// the base class by a cast.
        /// </summary>
        private DateComboDocument oDoc;
        private ITimeDimension oTimeDimension;
        /// <summary>
        /// Built once in the constructor; UpdateItems is called before each showing so its entries
        /// reflect the current state.
        /// </summary>
        private DateComboMenu _widgetMenu;
        /// <summary>
        /// Set by the apply handlers and by Combo_BeforeSelect, read when the drop-down closes:
        /// false there means the calendar is reset to the document's dates.
        /// </summary>
        private bool oSelectionChanged;
        /// <summary>
        /// Created on the first rejected drop and reused afterwards, only its dimension and
        /// position being updated.
        /// </summary>
        private ExpectingTimeDimensionTooltip oTooltipData;
        #endregion

        //******************************************************************
        #region Constructors & Destructors
        //******************************************************************

        public DateComboBoxView(DateComboDocument doc, LanveRel.Visualization.Canvas.Canvas  canvas) : base(doc, canvas)
        {
            // Must be assigned first, since every later step reads the document through oDoc.
            oDoc = doc;
            // The drop-down is cast to DateComboCanvasContainer without a null check; UpdateSet,
            // called from RefreshView, throws if it is another type.
            MonthBox monthBox = (Combo.DroppedDownElement as DateComboCanvasContainer).MonthBox;
            monthBox.CurrentMonth = oDoc.CurrentMonth;

           
            // Theme lookups go through the parent SheetDocument; ItemSelectionDefinition supplies
            // the selection colors used by either calendar kind.
            ItemSelectionDefinition oItemDef = (((ParentDocument.Parent)as SheetDocument).Theme.GetCustomDef("ItemSelectionDefinition") as ItemSelectionDefinition);

            // Only the calendar kind matching the combo type at construction is styled and gets
            // apply/cancel handlers here.
            if (oDoc.ComboType == DateComboType.SingleMonth)
            {
                MonthBox pMonthBox = (Combo.DroppedDownElement as DateComboCanvasContainer).MonthBox;
                pMonthBox.IsDropDownMonth = true;
                pMonthBox.SetTheme(((((Prism.Runtime.AES.Documents.Document)oDoc).Parent as SheetDocument).Theme.CustomDefinitions["MonthViewDefinition"] as MonthViewDefinition));
                pMonthBox.SetThemeSelectionColor(oItemDef);
                pMonthBox.BackColor = Color.White;
                pMonthBox.BorderColor = Color.Transparent;
                // Apply commits the calendar selection into the document; Cancel restores the
                // calendar from the document.
                pMonthBox.ApplyRange += new MonthBox.OnApplyRangeEvent(monthBox_ApplyRange);
                pMonthBox.CancelRange += new MonthBox.OnCancelRangeEvent(monthBox_CancelRange);
                pMonthBox.ShowApplyText = true;
            }
            else
            {
                // Range mode uses two sub-calendars, both flagged as range months and styled
                // identically so they read as one control.
                RangeMonthBox monthBox2 = (Combo.DroppedDownElement as DateComboCanvasContainer).RangeMonthBox;
                monthBox2.StartRangeMonth.IsRangeMonth = true;
                monthBox2.EndRangeMonth.IsRangeMonth = true;
                monthBox2.SetTheme((((Prism.Runtime.AES.Documents.Document)oDoc).Parent as SheetDocument).Theme.CustomDefinitions["MonthViewDefinition"] as MonthViewDefinition);
                monthBox2.SetThemeSelectionColor(oItemDef);
                monthBox2.ApplyRange += new RangeMonthBox.OnApplyRangeEvent(RangeMonthBox_ApplyRange);
                monthBox2.CancelRange += new RangeMonthBox.OnCancelRangeEvent(rm_CancelRange);

                monthBox2.StartRangeMonth.BackColor = Color.White;
                monthBox2.EndRangeMonth.BackColor = Color.White;

                monthBox2.StartRangeMonth.BorderColor = Color.Transparent;
                monthBox2.EndRangeMonth.BorderColor = Color.Transparent;
            }

            // Passes true so day availability can come from the document's cache on first display.
            RefreshView(true);

            // Direct item picks in the combo are cancelled by this handler, so dates change only
            // through the calendar apply handlers.
            Combo.BeforeSelect += new SIComboBeforeSelectHandler(Combo_BeforeSelect);

            _widgetMenu = new DateComboMenu(doc);
        }

        /// <summary>
        /// With closeOnly true the drop-down just closes; otherwise both sub-calendars are reset to
        /// the document's first and last selected dates before closing. The drop-down close handler
        /// calls this with false when nothing was applied.
        /// </summary>
        internal void rm_CancelRange(bool closeOnly)
        {
            if( closeOnly )
            {
                this.Combo.PullUp();
            }
            else
            {
                RangeMonthBox rangeMonthBox = (Combo.DroppedDownElement as DateComboCanvasContainer).RangeMonthBox;
                rangeMonthBox.StartRangeMonth.CurrentMonth = oDoc.FirstSelectedDate;
                // In range mode SelectedDates holds only the two endpoints, not every day between
                // them.
                rangeMonthBox.SelectedDates = new System.DateTime[] { oDoc.FirstSelectedDate, oDoc.LastSelectedDate };
                rangeMonthBox.EndRangeMonth.CurrentMonth = oDoc.LastSelectedDate;

                this.Combo.PullUp();
            }
        }

        /// <summary>
        /// RefreshView(false) re-reads the document and rebuilds the selected days, discarding
        /// unapplied clicks, then the drop-down closes.
        /// </summary>
        private void monthBox_CancelRange()
        {
            this.RefreshView(false);
            this.Combo.PullUp();
        }

        /// <summary>
        /// Commits the single-month calendar selection and mirrors it into combo items so the
        /// closed combo shows the chosen days.
        /// </summary>
        public  void monthBox_ApplyRange()
        {
            MonthBox monthBox = (Combo.DroppedDownElement as DateComboCanvasContainer).MonthBox;
            // SelectionChanged compares the calendar with Doc.SelectedDates; once the document is
            // overwritten they would always match. A true result also stops the close handler from
            // rolling the calendar back.
            this.oSelectionChanged = SelectionChanged(); // This has to be before firing the changed

            if (this.oSelectionChanged)  
            {
                //Since I unselected the selected datetime, the will be no problem about passing the SelectedDates in monthbox to the Dates
                //Since will be all cleared rightway.
                this.Doc.SelectedDates = monthBox.SelectedDates;
            }
         
            (Combo.DroppedDownElement as DateComboCanvasContainer).CalendarSelectionChanged(true);
           

            // One item per selected day, with short-date text and the DateTime as tag; three
            // selected days give three items.
            SIComboContainerItem[] items = new SIComboContainerItem[monthBox.SelectedDates.Length];
            for (int i = 0; i < monthBox.SelectedDates.Length; i++)
            {
                items[i] = new SIComboContainerItem(monthBox.SelectedDates[i].ToShortDateString(), 
                    monthBox.SelectedDates[i]);
            }

            (Combo.DroppedDownElement as DateComboCanvasContainer).FireComboSelectionChanged(monthBox, new SIComboSelectionChangedEventArgs(items, false));
            // Redraws the closed combo's face with the new items.
            Combo.View.RefreshSelection();
        }

        /// <summary>
        /// Range counterpart of monthBox_ApplyRange: same order of compare, write back and notify,
        /// but items come from the range calendar and the event is raised with the start calendar
        /// as sender.
        /// </summary>
        internal void RangeMonthBox_ApplyRange()
        {
            RangeMonthBox rangeMonthBox = (Combo.DroppedDownElement as DateComboCanvasContainer).RangeMonthBox;

           // As in the single-month handler, the comparison must run before the document is
           // updated or it would report no change.
           this.oSelectionChanged = SelectionChanged(); // This has to be before firing the changed
            if (this.oSelectionChanged)
            {
                this.Doc.SelectedDates = rangeMonthBox.SelectedDates;
            }
               
            (Combo.DroppedDownElement as DateComboCanvasContainer).CalendarSelectionChanged(true);

            SIComboContainerItem[] items = new SIComboContainerItem[rangeMonthBox.SelectedDates.Length];
            for (int i = 0; i < rangeMonthBox.SelectedDates.Length; i++)
            {
                items[i] = new SIComboContainerItem(rangeMonthBox.SelectedDates[i].ToShortDateString(),
                    rangeMonthBox.SelectedDates[i]);
            }

            (Combo.DroppedDownElement as DateComboCanvasContainer).FireComboSelectionChanged(rangeMonthBox.StartRangeMonth, 
                new SIComboSelectionChangedEventArgs(items, false));
            this.Combo.View.RefreshSelection();
        }

        /// <summary>
        /// Marks the selection as changed so closing the drop-down doesn't roll back, and cancels
        /// the combo's own selection step.
        /// </summary>
        void Combo_BeforeSelect(object sender, SIComboBeforeSelectArgs e)
        {
            this.oSelectionChanged = true;
            e.Cancel = true;
        }
        #endregion

        //******************************************************************
        #region Public Properties
        //******************************************************************

        public DateComboDocument Doc
        {
            get
            {
                return this.oDoc;
            }
        }

        /// <summary>
        /// Builds a fresh dictionary from the combo's selected item tags on every read; tags that
        /// aren't IMember are passed as null.
        /// </summary>
        public AssignableDictionary CurrentSelection
        {
            get
            {
                AssignableDictionary ad = new AssignableDictionary();
                for (int i = 0; i < this.Combo.SelectedItems.Count; i++)
                    ad.Add(Combo.SelectedItems[i].Tag as IMember);
                return ad;
            }
        }

        /// <summary>
        /// Hides the base property with a typed view; yields null if the base document isn't a
        /// DateComboDocument.
        /// </summary>
        public new DateComboDocument ParentDocument
        {
            get
            {
                return base.ParentDocument as DateComboDocument;
            }
        }

        #endregion

        //******************************************************************
        #region Private Mehods
        //******************************************************************

        private void RecursiveSelection(TreeNodes nodes, AssignableDictionary members)
        {
            // Depth-first walk setting each node's Selected flag to whether its IMember tag is in
            // members; children are visited after their parent.
            for (int i = 0; i < nodes.Count; i++)
            {
                nodes[i].Selected = members.Contains(nodes[i].Tag as IMember);
                if (nodes[i].HasNodes)
                    RecursiveSelection(nodes[i].Nodes, members);
            }
        }

        /// <summary>
        /// Same depth-first walk as RecursiveSelection, but drives the Checked flag.
        /// </summary>
        private void RecursiveCheck(TreeNodes nodes, AssignableDictionary members)
        {
            for (int i = 0; i < nodes.Count; i++)
            {
                nodes[i].Checked = members.Contains(nodes[i].Tag as IMember);
                if (nodes[i].HasNodes)
                    RecursiveCheck(nodes[i].Nodes, members);
            }
        }
        /// <summary>
        /// Rebuilds the drop-down calendars from the document: which month each calendar shows,
        /// which days are available and which are selected. fromCache is handed to UpdateMonthData
        /// for the day lookup.
        /// </summary>
        private void RefreshView(bool fromCache)
        {
            // Validates the drop-down type and clears the combo when no set is attached, before
            // any cast below.
            this.UpdateSet();

            // Calendars are left alone while the top-level PrismDocument is loading; the combo
            // still refreshes and invalidates.
            if (!((((ParentDocument.Parent).Parent) as PrismDocument).Loading))
            {
                DateComboCanvasContainer ddmb = Combo.DroppedDownElement as DateComboCanvasContainer;
                System.DateTime date = oDoc.FirstSelectedDate;

                if (oDoc.ComboType == DateComboType.RangeMonth)
                {
                    if (ddmb.RangeMonthBox != null)
                    {
                        System.DateTime first = oDoc.FirstSelectedDate;
                        System.DateTime last = oDoc.LastSelectedDate;

                        // The current culture calendar's MinSupportedDateTime marks an unset date;
                        // the range counts as defined only if neither end has it. If only the last
                        // date is unset, both calendars fall back to CurrentMonth.
                        bool arePrismDatesRangeDefined = (first != System.Globalization.CultureInfo.CurrentCulture.Calendar.MinSupportedDateTime) && (last != System.Globalization.CultureInfo.CurrentCulture.Calendar.MinSupportedDateTime);

                        // If there are no values selected, the RangeMonthBox should be set to the current month.
                        if (!arePrismDatesRangeDefined)
                        {
                            first = oDoc.CurrentMonth;
                            last = oDoc.CurrentMonth;
                        }

                        ddmb.RangeMonthBox.StartRangeMonth.CurrentMonth = first;
                        ddmb.RangeMonthBox.EndRangeMonth.CurrentMonth = last;
                        // Called after CurrentMonth is set because UpdateMonthData reads the
                        // calendar's CurrentMonth to pick which days to load.
                        UpdateMonthData(ddmb.RangeMonthBox.StartRangeMonth, fromCache);
                        UpdateMonthData(ddmb.RangeMonthBox.EndRangeMonth, fromCache);

                        // Only update the selection when the PrismDates range is defined.
                        if (arePrismDatesRangeDefined)
                            ddmb.RangeMonthBox.SelectedDates = new System.DateTime[] { oDoc.FirstSelectedDate, oDoc.LastSelectedDate };
                    }
                }
                else
                {
                    if (ddmb.MonthBox != null)
                    {
                        // The single calendar shows the month of the first selected date, or
                        // CurrentMonth when that date is the unset marker.
                        System.DateTime currentMonth = oDoc.FirstSelectedDate;
     
                        if (currentMonth == System.Globalization.CultureInfo.CurrentCulture.Calendar.MinSupportedDateTime)
                            currentMonth = oDoc.CurrentMonth;
                       
                        ddmb.MonthBox.CurrentMonth = currentMonth;
                        UpdateMonthData(ddmb.MonthBox, fromCache);
                        List<System.DateTime> selDate = new List<System.DateTime>();
                        // Expands first to last day inclusive into one entry per day; first on the
                        // 3rd and last on the 5th gives three dates, and last before first gives
                        // an empty array.
                        while (date <= oDoc.LastSelectedDate)
                        {
                            selDate.Add(date);
                            date = date.AddDays(1);
                        }
                        
                        ddmb.MonthBox.SelectedDates = selDate.ToArray();
                    }
                }
            }
            this.Combo.View.RefreshSelection();
            this.Invalidate();
        }

        /// <summary>
        /// First disables every day of the calendar, then adds back only the days of its
        /// CurrentMonth that the document reports as available.
        /// </summary>
        internal void UpdateMonthData(MonthBox month, bool fromCache)
        {
            month.DisableAllDays();

            // fromCache is passed through to the document, which decides whether cached day data
            // is used.
            TimeValueCollection availableDays = oDoc.GetDays(month.CurrentMonth, fromCache);
           
            // Starts at day 1 of the shown month and walks DaysInMonth days, so a 30-day month
            // checks exactly 30 dates.
            System.DateTime first = new System.DateTime(month.CurrentMonth.Year, month.CurrentMonth.Month, 1);
            int count = System.DateTime.DaysInMonth(month.CurrentMonth.Year, month.CurrentMonth.Month);
            for (int i = 1; i <= count; i++)
            {
                if (availableDays.ContainsDate(first))
                {
                    // Days missing from availableDays stay disabled after DisableAllDays.
                    month.AddDateTimeValue(first, 0, false);
                }
                first = first.AddDays(1);
            }
        }

        /// <summary>
        /// Accepts either a Set as the drag payload or an array whose first element is the Set;
        /// returns null when the payload is neither.
        /// </summary>
        protected Prism.Libraries.QuestionComposition.Data.Sets.Set GetSetFromDragData(Prism.Runtime.Common.DragAndDrop.DragData dd)
        {
            Prism.Libraries.QuestionComposition.Data.Sets.Set set = null;
            if (dd.Data is Prism.Libraries.QuestionComposition.Data.Sets.Set)
                set = dd.Data as Prism.Libraries.QuestionComposition.Data.Sets.Set;
            if (dd.Data is Array)
                set = (dd.Data as object[])[0] as Prism.Libraries.QuestionComposition.Data.Sets.Set;

            return set;
        }

        /// <summary>
        /// Throws InvalidOperationException when the drop-down isn't a DateComboCanvasContainer,
        /// which is what lets RefreshView cast it afterwards.
        /// </summary>
        void UpdateSet()
        {
            if (!((Combo.DroppedDownElement) is DateComboCanvasContainer))
            {
                throw new System.InvalidOperationException("DropDownMonthBox expected as combo drop down element!");
            }

            MonthBox month = (Combo.DroppedDownElement as DateComboCanvasContainer).MonthBox;
            DateComboDocument doc = this.ParentDocument;

            // With no set attached there is nothing to select, so the combo selection is cleared
            // and repainted.
            if (doc.Set == null)
            {
                this.Combo.ClearSelection();
                this.Invalidate();
            }
        }

        /// <summary>
        /// On opening, the drop-down canvas takes this view's canvas theme; on closing without an
        /// apply or a BeforeSelect, the calendar is reset to the document's dates.
        /// </summary>
        protected override void oCombo_DropDownChanged(object sender, EventArgs e)
        {
            base.oCombo_DropDownChanged(sender, e);
            if (this.Combo.IsDroppedDown)
            {
                LanveRel.Visualization.Canvas.Canvas oCanvas = (Combo.DroppedDownElement as DateComboCanvasContainer).Canvas;
                oCanvas.Theme = this.Canvas.Theme;
            }
            else
            {
                if (!this.oSelectionChanged)
                {
                    if (oDoc.ComboType == DateComboType.SingleMonth)
                    {
                        monthBox_CancelRange();
                    }
                    else
                    {
                        rm_CancelRange(false);
                    }
                }
            }
        }

        /// <summary>
        /// Reports whether the calendar selection differs from the document's SelectedDates. Single
        /// mode compares length, then looks up each calendar day by date ticks, so time of day and
        /// order are ignored: {4th, 3rd} against {3rd, 4th} gives false.
        /// </summary>
        private bool SelectionChanged()
        {
            DateComboCanvasContainer cc = this.Combo.DroppedDownElement as DateComboCanvasContainer;

            if (cc.DateView.Doc.ComboType == DateComboType.SingleMonth)
            {
                MonthBox monthBox = cc.MonthBox;
                if (monthBox.SelectedDates.Length != cc.DateView.Doc.SelectedDates.Length)
                    return true;
                for (int i = 0; i < monthBox.SelectedDates.Length; i++)
                {
                    bool dateFound = false;
                    for (int j = 0; j < cc.DateView.Doc.SelectedDates.Length; j++)
                    {
                        if (monthBox.SelectedDates[i].Date.Ticks == cc.DateView.Doc.SelectedDates[j].Date.Ticks)
                        {
                            dateFound = true;
                            break;
                        }
                    }
                    if (!dateFound)
                    {
                        return true;
                    }
                }
                return false;
            }
            else
            {
                // Range mode first compares lengths, then matches StartRange and EndRange against
                // the document's first and last entries; a single document date must equal both
                // ends.
                RangeMonthBox rangeMonthBox = cc.RangeMonthBox;

                if (rangeMonthBox.SelectedDates.Length != cc.DateView.Doc.SelectedDates.Length)
                    return true;

                if (cc.DateView.Doc.SelectedDates.Length > 1)
                {
                    if (rangeMonthBox.StartRange.Date.Ticks == cc.DateView.Doc.SelectedDates[0].Date.Ticks && rangeMonthBox.EndRange.Date.Ticks == cc.DateView.Doc.SelectedDates[cc.DateView.Doc.SelectedDates.Length - 1].Date.Ticks)
                        return false;
                }
                else if (cc.DateView.Doc.SelectedDates.Length == 1)
                {
                    if (rangeMonthBox.StartRange.Date.Ticks == cc.DateView.Doc.SelectedDates[0].Date.Ticks && rangeMonthBox.EndRange.Date.Ticks == cc.DateView.Doc.SelectedDates[0].Date.Ticks)
                        return false;
                }
            }
            // Reached when no range comparison matched; with both arrays empty neither branch
            // applies, so the result is true.
            return true;
        }

        //******************************************************************

        protected override void oCombo_BeforeDropDown(object sender,
            SIComboBeforeDropDownArgs e)
        {
            // Opening is refused while the document has no current time set, because there would
            // be no days to show.
            if (this.oDoc.CurrentTimeSet == null)
            {
                e.Cancel = true;
                return;
            }
            base.oCombo_BeforeDropDown(sender, e);
        }

        /// <summary>
        /// Does not call the base handler, so selection events raised by the container don't reach
        /// base handling here.
        /// </summary>
        protected override void oCombo_SelectionChanged(object sender,
            SIComboSelectionChangedEventArgs e)
        {
            if (this.Freezed)
                return;
            this.Freezed = false;
        }
        #endregion

        //******************************************************************
        #region Overriden Methods
        //******************************************************************
        public override void HandleCommandAfterExecution(ICommand cmd, Prism.Runtime.AES.CommandEventArgs e)
        {
            // A BeginUpdateCommand puts a refresh layer over the widget instead of the base
            // handling; every other command goes to the base class first.
            if (cmd is BeginUpdateCommand)
                this.TopLayerElement = Factory.CreateRefreshLayer((Document as IWidget), this);
            else
                base.HandleCommandAfterExecution(cmd, e);
            
            // Freezed guards against re-entry while this method or canvas command freezing is
            // active; it is set here and cleared at the end.
            if (this.Freezed || (this.Canvas != null && this.Canvas.FreezeCommandExecution))
                return;
            this.Freezed = true;
            
            // A combo type switch rebuilds the drop-down calendar before refreshing it from the
            // document.
            if (cmd is UpdateComboToRangeMonthCommand || cmd is UpdateComboToSingleMonthCommand)
            {
                (Combo.DroppedDownElement as DateComboCanvasContainer).UpdateDropDownMonth();
                this.RefreshView(false);
            }
            else if (!(cmd is UpdateMemberSelectionCommand))
            {
                if (cmd is ThemeOriginModifiedCommand)
                {

                    // A theme change reapplies the same calendar styling as the constructor, using
                    // the new theme's definitions.
                    ItemSelectionDefinition oItemDef = (((ParentDocument.Parent)as SheetDocument).Theme.GetCustomDef("ItemSelectionDefinition") as ItemSelectionDefinition);

                    if (oDoc.ComboType == DateComboType.SingleMonth)
                    {
                        (Combo.DroppedDownElement as DateComboCanvasContainer).MonthBox.IsDropDownMonth = true;
                       (Combo.DroppedDownElement as DateComboCanvasContainer).MonthBox.SetTheme(((((Prism.Runtime.AES.Documents.Document)oDoc).Parent as SheetDocument).Theme.CustomDefinitions["MonthViewDefinition"] as MonthViewDefinition));
                       (Combo.DroppedDownElement as DateComboCanvasContainer).MonthBox.SetThemeSelectionColor(oItemDef);
                       (Combo.DroppedDownElement as DateComboCanvasContainer).MonthBox.BackColor = Color.White;
                        (Combo.DroppedDownElement as DateComboCanvasContainer).MonthBox.BorderColor = Color.Transparent;

                       
                    }
                    else
                    {
                        (Combo.DroppedDownElement as DateComboCanvasContainer).RangeMonthBox.SetTheme(((((Prism.Runtime.AES.Documents.Document)oDoc).Parent as SheetDocument).Theme.CustomDefinitions["MonthViewDefinition"] as MonthViewDefinition));
                        (Combo.DroppedDownElement as DateComboCanvasContainer).RangeMonthBox.SetThemeSelectionColor(oItemDef);

                        (Combo.DroppedDownElement as DateComboCanvasContainer).RangeMonthBox.StartRangeMonth.BackColor = Color.White;
                        (Combo.DroppedDownElement as DateComboCanvasContainer).RangeMonthBox.EndRangeMonth.BackColor = Color.White;

                        (Combo.DroppedDownElement as DateComboCanvasContainer).RangeMonthBox.StartRangeMonth.BorderColor = Color.Transparent;
                        (Combo.DroppedDownElement as DateComboCanvasContainer).RangeMonthBox.EndRangeMonth.BorderColor = Color.Transparent;
                    }
                }
                else if (cmd is RefreshElementCommand)
                {
                    // Refreshes with fromCache false so day availability is reloaded.
                    this.RefreshView(false);
                }

                else if (cmd is EndUpdateCommand)
                {
                    this.RefreshView(false);
                }
            }
            this.Freezed = false;
        }
        #endregion

        //******************************************************************
        #region Mouse Events
        //******************************************************************
        protected override void OnMouseUpOnContainer(MouseEventArgs e)
        {
            // A single right click on an editable widget refreshes the menu entries and shows the
            // context menu.
            base.OnMouseUpOnContainer(e);

            if (e.Button == MouseButtons.Right && e.Clicks == 1)
            {
                if (!this.Document.ReadOnly)
                {
                    _widgetMenu.UpdateItems();
                    this.Canvas.ShowPopupMenu(_widgetMenu);
                }
            }
        }

        private void MenuItemExecuted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Returns the menu to the header button through args instead of showing it directly.
        /// </summary>
        public void HeaderButton_Menu_Execute(ButtonExeArgs args)
        {
            _widgetMenu.UpdateItems();
            args.Result = new PopupMenuArgs(_widgetMenu);
        }

        /// <summary>
        /// Highlights the app's input widgets for this document and returns a date range tooltip
        /// built from the document.
        /// </summary>
        public void HeaderButton_Tooltip_Execute(ButtonExeArgs args)
        {
            (args as TooltipButtonArgs).ElementsToHighlight.AddRange(this.ParentDocument.Root.IntelliApp.GetInputWidgetsDIDS(ParentDocument));
            args.Result = new DateRangeTooltipData(oDoc);
        }

        protected override void OnMouseHoverOnGE(MouseEventArgs e)
        {
            base.OnMouseHoverOnGE(e);
        }

        protected override void OnMouseMoveOnGE(MouseEventArgs e)
        {
            base.OnMouseMoveOnGE(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
        }
        #endregion
        #region Ref Mehods

        /// <summary>
        /// The closed face of the combo is a DateTimeCombo bound to this view.
        /// </summary>
        protected override IComboContainedView CreateView(LanveRel.Visualization.Canvas.Canvas canvas)
        {
            return new DateTimeCombo(this);
        }

        /// <summary>
        /// Supplies the DateComboCanvasContainer drop-down that every cast in this class relies on.
        /// </summary>
        protected override IComboContainedElement CreateDropDown(LanveRel.Visualization.Canvas.Canvas canvas)
        {
            return new DateComboCanvasContainer(canvas, this);
        }

        public void UpdateDropDown()
        {
            switch (ParentDocument.ComboType)
            {
                case DateComboType.SingleMonth:
                case DateComboType.RangeMonth:
                    break;
            }
        }
       #endregion
        #region IDropable Members

        /// <summary>
        /// A drop is allowed only on an editable widget, with a Set payload whose dimensionality
        /// matches any set already attached and is a time dimension with date-time members.
        /// </summary>
        public bool AllowDrop(Prism.Runtime.Common.DragAndDrop.DragData dd, System.Drawing.Point mousePos)
        {
            if (Document.ReadOnly) 
                return false;
            Prism.Libraries.QuestionComposition.Data.Sets.Set set = GetSetFromDragData(dd);
            if (set == null) 
                return false;
            DateComboDocument Doc = this.ParentDocument;
            if (Doc.Set != null && !Doc.Set.Dimensionality.Equals(set.Dimensionality)) 
                return false;
            // The dimension must be mapped to the bi dimension in order to be a valid 
            // time dimension. Some time dimensions may be defined as regular levels (for example, the bi time dimension).
            if( !(set.Dimensionality is ITimeDimension) || !(set.Dimensionality as ITimeDimension).HasDateTimeMembers)
            {
                // The tooltip object is created once and then only retargeted when another
                // dimension is dragged.
                if( this.oTooltipData == null )
                    this.oTooltipData = new ExpectingTimeDimensionTooltip(set.Dimensionality);
                else if( this.oTooltipData.Dimension != set.Dimensionality )
                    this.oTooltipData.Dimension = set.Dimensionality;
                
                // Shown 20 pixels above the cursor's screen position, aligned right and bottom.
                Point loc = Cursor.Position;
                loc.Y -= 20;
                this.oTooltipData.Location = loc;
                this.oTooltipData.HorizontalAlignment = TooltipHorizontallAlignment.Right;
                this.oTooltipData.VerticalAlignment = TooltipVerticalAlignment.Bottom;
                this.Canvas.ShowTooltip(this.oTooltipData);

                // Rejection keeps the tooltip visible until DragLeave hides it.
                return false;
            }

            
            return true;
        }

        public void DragOver(DragData dd, Point mousePos)
        {
        }

        /// <summary>
        /// Fakes a mouse-enter on the combo face so it shows hover feedback while dragging.
        /// </summary>
        public void DragEnter(DragData dd)
        {
            (this.Combo.View as LanveRel.Visualization.Canvas.Interfaces.IMouseConsumer).TriggerMouseEnter(new EventArgs());
            this.Invalidate();
        }

        /// <summary>
        /// Mirrors DragEnter and also hides any tooltip AllowDrop showed.
        /// </summary>
        public void DragLeave()
        {
            (this.Combo.View as LanveRel.Visualization.Canvas.Interfaces.IMouseConsumer).TriggerMouseLeave(new EventArgs());
            base.Canvas.HideTooltip();
            this.Invalidate();
        }

        /// <summary>
        /// The wait cursor is set only if not already showing, and restored in finally only when
        /// set here, so a caller's wait cursor survives.
        /// </summary>
        public void DragDrop(Prism.Runtime.Common.DragAndDrop.DragData dd, Point mousePos)
        {
            bool cursorAlreadySetted = false;
            try
            {
                if (Cursor.Current != Cursors.WaitCursor)
                    Cursor.Current = Cursors.WaitCursor;
                else
                    cursorAlreadySetted = true;

                // The set's null check happens in AllowDrop before a drop is accepted.
                Set set = GetSetFromDragData(dd);
                // set is supposed to be a simple member or the date level
                // Generate a set of the day level members
                Prism.Libraries.QuestionComposition.Data.ILevel dayLevel = LanveRel.InformationSourceManager.Documents.DataSourceDocument.GetDayLevel(set.Slicer.Dimensionality as ITimeDimension);
				// The dropped set is replaced by all descendants on the day level of its time
				// dimension, captioned with the level's caption.
				set = new Set(DescendantsSlicer.Create(dayLevel), dayLevel.Caption);

            	// Attaching goes through the document's context command so the change runs through
            	// the command pipeline and its after-execution handling.
            	var attachSetCommand = (ParentDocument.CreateContextCommand("ISetConsumer.AttachSet") as AttachSetCommand);
				attachSetCommand.Execute(set);
            }
            finally
            {
                if (!cursorAlreadySetted)
                    Cursor.Current = Cursors.Default;
            }
        }
        #endregion
    }
}
