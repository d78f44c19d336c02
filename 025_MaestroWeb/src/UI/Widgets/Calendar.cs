/*
 * Shows a calendar widget built on a RadCalendar inside a dashboard container. The host calls Init
 * first, which stores the host, names the calendar, hooks PreRender and sets its display options.
 * OnInit then adds the calendar and records its client id on the host's dock. At PreRender the
 * widget reads the selected dates from the CalendarDocument's selection panel. It focuses the
 * first one, or otherwise the month stored in the options, and marks every date as selected.
 */
namespace Maestro.Web.UI.Widgets {
    using Maestro.Web.UI;
    using Prism.Service;

    using System;
    using System.Dynamic;
    using System.Globalization;
    using System.Linq;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    using Telerik.Web.UI;

    using Prism.Runtime.AES.Documents;
    
    

    public class Calendar : WidgetControlBase, IWidget {
        protected RadCalendar calendar = new DateCalendar();

        public override Control Widget {
            get {
                return calendar;
            }
        }

        public override Control WidgetUIControl {
            get {
                return calendar;
            }
        }

        #region IWidget Members
        public void AcceptEvent(object sender, EventArgs e) {
            throw new NotImplementedException();
        }
        
        public override void RaiseEvent(object sender, EventArgs e) {
            throw new NotImplementedException();
        }
        #endregion


        #region Event Handlers
        /// <summary>
        /// The culture calendar's full range is allowed. Any failure, such as a document that is
        /// not a CalendarDocument, is logged, and the calendar renders with whatever was already
        /// set.
        /// </summary>
        void calendar_PreRender(object sender, EventArgs e) {
            try {
                this.calendar.RangeMinDate = CultureInfo.CurrentCulture.Calendar.MinSupportedDateTime;
                this.calendar.RangeMaxDate = CultureInfo.CurrentCulture.Calendar.MaxSupportedDateTime;

                var listOfDates = ((CalendarDocument) this.WidgetDocumentX).SelectionPanel.GetSelectedDates();
                var seldate = listOfDates.FirstOrDefault();
                // An empty list yields default(DateTime) from FirstOrDefault, which sends control
                // to the options fallback.
                if(seldate != default(DateTime)) {
                    this.calendar.FocusedDate = seldate;
                } else {
                    if(!String.IsNullOrEmpty(WidgetDocumentX.Options)) {
                        var opt = System.Dynamic.obj.FromJson(WidgetDocumentX.Options);
                        if(opt != null) {
                            // The month comes from a nullable "currentMonth" option. When the
                            // option is absent or null, the focus is left unchanged.
                            if(opt.Get<Nullable<DateTime>>("currentMonth") is var focdate && focdate != null) {
                                calendar.FocusedDate = focdate.Value;
                            }
                        }
                    }
                }

                foreach(var dt in listOfDates) {
                    this.calendar.SelectedDates.Add(new RadDate(dt));
                }

            } catch(Exception exception) {
                Maestro.Core.Logger.Exception(exception);
            }
        }
        #endregion

        protected override void OnInit(EventArgs e) {
            base.OnInit(e);
            this.Controls.Add(calendar);
            // Needs _Host, so Init(host) must have run first. The dock attribute lets client
            // script find the calendar element.
            this._Host.Dock.Attributes.Add("calendar_cid", calendar.ClientID);
        }

        #region IWidget Members


        /// <summary>
        /// The calendar id is "cl" plus the document DID, so DID "x1" gives "clx1". Date clicks go
        /// to the named client function with no postback.
        /// </summary>
        public void Init(IWidgetHost host) {
            this._Host = host;

            calendar.ID = "cl" + host.WidgetDocument.DID;
            calendar.PreRender += new EventHandler(calendar_PreRender);
            this.calendar.ClientEvents.OnDateClick = "prism.widgets.calendar.calendar_selectionChange";

            calendar.CultureInfo = CultureInfo.CurrentCulture;
            calendar.PresentationType = Telerik.Web.UI.Calendar.PresentationType.Interactive;
            calendar.EnableMultiSelect = true;
            calendar.Width = new Unit(100, UnitType.Percentage);
            calendar.Height = new Unit(100, UnitType.Percentage);

            calendar.EnableEmbeddedSkins = true;
            calendar.EnableEmbeddedBaseStylesheet = true;
            calendar.Skin = "Windows7";

            calendar.AutoPostBack = false;

            calendar.DayNameFormat = DayNameFormat.Short;
            calendar.UseColumnHeadersAsSelectors = false;
            calendar.UseRowHeadersAsSelectors = true;
            calendar.ShowRowHeaders = false;
            calendar.ShowDayCellToolTips = false;
            calendar.EnableMonthYearFastNavigation = true;
            calendar.EnableMultiSelect = false;
        }
        #endregion

        #region IWidget Members


        public override void RefreshWidget(WidgetDocumentX x) {
            throw new NotImplementedException();
        }

        public override void RebindWidget() {
            throw new NotImplementedException();
        }

        #endregion

        #region IWidget Members


        public override void BuildWidget() {
        }

        #endregion

        #region IWidget Members


        public override void RefreshWidget() {
            throw new NotImplementedException();
        }

        #endregion
    }
}
