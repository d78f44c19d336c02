/*
 * Renders a single date picker for a calendar widget whose calendar can show several selected
 * dates. Init names and configures the picker and must run before the init phase, which adds it to
 * the tree and records its client id on the host's dock. The selection is read from the calendar
 * document twice. In Init the first date becomes an input attribute, and at pre-render the picker
 * shows the first date while the calendar highlights every selected date.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Telerik.Web.UI;

using Prism.Service;

using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Documents.Widgets;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels;

using Maestro.Core;

namespace Maestro.Web.UI
{
    public class SingleDatePicker : WidgetControlBase, IWidget
    {
        protected RadDatePicker SDatePicker = new DatePicker();

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            this.Controls.Add(SDatePicker);
            // Reads _Host and the picker's client id, so Init must have set both before this runs;
            // the picker is in the tree first, so its client id carries the container prefix.
            _Host.Dock.Attributes.Add("calendar_cid", SDatePicker.ClientID);
        }

        public void Init(IWidgetHost host)
        {
            // The very first line that needs to run
            _Host = host;

            // A widget model id of 7 gives the ID sdp7.
            SDatePicker.ID = "sdp" + host.WidgetModel.id.ToString();

            // client side events
            SDatePicker.ClientEvents.OnDateSelected = "prism.widgets.calendar.singleDatePicker_selectionChanged";
            SDatePicker.Calendar.EnableMultiSelect = true;
            
            SDatePicker.PreRender += new EventHandler(singledatapicker_PreRender);
            SDatePicker.Visible = true;

            SDatePicker.DateInput.ClientEvents.OnLoad =
                "prism.widgets.calendar.datepickerinputload";
            // Evaluated during Init, so the attribute holds the selection as it stands then; the
            // pre-render handler reads the document again later. A document that is not a
            // CalendarDocument throws here, outside any catch.
            SDatePicker.DateInput.Attributes.Add("cselection", GetSelection());

            SDatePicker.EnableShadows = false;

            // configuration
            SDatePicker.EnableEmbeddedSkins = true;
            SDatePicker.EnableEmbeddedBaseStylesheet = true;
            SDatePicker.Skin = "Windows7";

            SDatePicker.EnableTyping = false;
            SDatePicker.ShowPopupOnFocus = true;
            SDatePicker.DatePopupButton.Style.Add(HtmlTextWriterStyle.MarginLeft, "-22px");

            SDatePicker.Calendar.ShowDayCellToolTips = true;
            SDatePicker.Calendar.CultureInfo = System.Globalization.CultureInfo.CurrentCulture;
            SDatePicker.Calendar.PresentationType = Telerik.Web.UI.Calendar.PresentationType.Interactive;
            SDatePicker.Calendar.EnableMultiSelect = true;
            SDatePicker.Calendar.Width = new Unit(100f, UnitType.Percentage);
            SDatePicker.Calendar.Height = new Unit(100f, UnitType.Percentage);
            SDatePicker.Calendar.EnableEmbeddedSkins = true;
            SDatePicker.Calendar.EnableEmbeddedBaseStylesheet = true;
            SDatePicker.Calendar.Skin = "Windows7";

            SDatePicker.Calendar.AutoPostBack = false;
            SDatePicker.Calendar.DayNameFormat = DayNameFormat.Short;

            SDatePicker.Calendar.UseColumnHeadersAsSelectors = true;
            SDatePicker.Calendar.ShowRowHeaders = false;
            SDatePicker.Calendar.UseRowHeadersAsSelectors = true;

            SDatePicker.Width = new Unit(100f, UnitType.Percentage);
        }

        /// <summary>
        /// Returns the first selected date as a current-culture short date string, or an empty
        /// string when the selection is null or empty.
        /// </summary>
        private string GetSelection()
        {
            CalendarDocument document = (CalendarDocument)this.WidgetDocumentX;

            DateTime[] dates = document.SelectionPanel.GetSelectedDates();
            if (dates != null && dates.Length > 0)
            {
                return dates[0].ToShortDateString();
            }
            return "";

        }

        /// <summary>
        /// For selections d1, d2, d3, the picker's date and focus become d1 while the calendar
        /// highlights all three. The range is first widened to everything the current culture's
        /// calendar supports.
        /// </summary>
        void singledatapicker_PreRender(object sender, EventArgs e)
        {
            try
            {
                CalendarDocument document = (CalendarDocument)this.WidgetDocumentX;

                DateTime[] dates = document.SelectionPanel.GetSelectedDates();

                SDatePicker.Calendar.RangeMinDate = System.Globalization.CultureInfo.CurrentCulture.Calendar.MinSupportedDateTime;
                SDatePicker.Calendar.RangeMaxDate = System.Globalization.CultureInfo.CurrentCulture.Calendar.MaxSupportedDateTime;

                if (dates != null && dates.Length > 0)
                {
                    SDatePicker.FocusedDate = dates[0];
                    SDatePicker.SelectedDate = dates[0];
                    SDatePicker.DateInput.DateFormat = "d";
                    for (int i = 0; i < dates.Length; i++)
                    {
                        SDatePicker.Calendar.SelectedDates.Add(new RadDate(dates[i]));
                    }
                }
                else
                {
                    // The indexer sets empty to true whether or not the attribute already exists.
                    SDatePicker.Attributes["empty"] = "true";
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so the page renders with the picker unfilled.
                Logger.Exception(ex);
            }
        }

        public void AcceptEvent(object sender, System.EventArgs e)
        {
        }

        public override void RaiseEvent(object sender, EventArgs e)
        {
        }

        public override void BuildWidget()
        {
        }

        public override void RefreshWidget(WidgetDocumentX x)
        {
        }

        public override void RebindWidget()
        {
        }

        /// <summary>
        /// Both widget accessors return the same picker.
        /// </summary>
        public override Control Widget
        {
            get { return SDatePicker; }
        }

        public override System.Web.UI.Control WidgetUIControl
        {
            get
            {
                return SDatePicker;
            }
        }

        public override void RefreshWidget()
        {
        }
    }
}
