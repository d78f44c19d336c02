/*
 * Renders a date-range selector for a calendar widget: a from picker, a to picker and an Apply
 * link. Init names and configures the three controls and must run first, because
 * CreateChildControls and rendering read the host's dock. Just before rendering, each picker's
 * PreRender handler loads the selected dates from the calendar document; the from picker takes the
 * first and the to picker the last. Rendering lays the controls out side by side and writes both
 * pickers' client ids onto the Apply link, the dock and its content container.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Telerik.Web;
using Telerik.Web.UI;

using Maestro.Core;
using Maestro.Web.UI;

using Prism.Service;

using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Documents.Widgets;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels;

namespace Maestro.Web.UI
{
    public class RangeDatePicker : WidgetControlBase, IWidget
    {
        /// <summary>
        /// DatePicker instances held as RadDatePicker; Init sets their IDs and PreRender handlers.
        /// </summary>
        private RadDatePicker rangeFromDatePicker = new DatePicker();
        private RadDatePicker rangeToDatePicker = new DatePicker();

        protected LinkButton lbApply = new LinkButton();

        /// <summary>
        /// Builds a new list on every get, so changes to the returned list do not affect the
        /// widget; Widget returns null, so the two pickers are exposed here.
        /// </summary>
        public List<Control> Widgets
        {
            get
            {
                return new List<Control>()
                {
                    rangeFromDatePicker,
                    rangeToDatePicker
                };
            }
        }

        /// <summary>
        /// Init must already have assigned _Host, since the dock's client id is read here.
        /// </summary>
        protected override void CreateChildControls()
        {
            this.Controls.Add(rangeFromDatePicker);
            this.Controls.Add(rangeToDatePicker);
            lbApply.Attributes.Add("container_cid", _Host.Dock.ClientID);
            this.Controls.Add(lbApply);
            base.CreateChildControls();
        }

        /// <summary>
        /// The outer div holds three inline-block divs, so the pickers and the Apply link sit on
        /// one line; the two picker divs share the rangelmnt class.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.AddAttribute("class", "rangecont");
            writer.RenderBeginTag("div");

            writer.AddAttribute("class", "rangelmnt");
            writer.AddAttribute("style", "display: inline-block;");
            writer.RenderBeginTag("div");
            rangeFromDatePicker.RenderControl(writer);
            writer.RenderEndTag();
            writer.AddAttribute("class", "rangelmnt");
            writer.AddAttribute("style", "display: inline-block;");
            writer.RenderBeginTag("div");
            rangeToDatePicker.RenderControl(writer);
            writer.RenderEndTag();

            writer.AddAttribute("style", "display: inline-block;");
            writer.RenderBeginTag("div");
            lbApply.Attributes["class"] = "rangepickerapplybutton";

            // Client ids are read during render, after CreateChildControls put the pickers in the
            // tree, so the link receives the from picker's id as calendarf_cid and the to picker's
            // as calendart_cid.
            lbApply.Attributes.Add("calendarf_cid", rangeFromDatePicker.ClientID);
            lbApply.Attributes.Add("calendart_cid", rangeToDatePicker.ClientID);
            lbApply.RenderControl(writer);
            writer.RenderEndTag();
            
            writer.RenderEndTag();

            // The same two ids are also written onto the dock's content container and onto the
            // dock itself.
            _Host.Dock.ContentContainer.Attributes.Add("calendarf_cid", rangeFromDatePicker.ClientID);
            _Host.Dock.ContentContainer.Attributes.Add("calendart_cid", rangeToDatePicker.ClientID);

            _Host.Dock.Attributes["calendarf_cid"] = rangeFromDatePicker.ClientID;
            _Host.Dock.Attributes["calendart_cid"] = rangeToDatePicker.ClientID;
        }


        public void Init(IWidgetHost host)
        {
            // The very first line that needs to run
            _Host = host;

            // A widget model id of 7 gives the IDs rdpf7 and rdpt7. The dates shown are read from
            // the document in the PreRender handlers, not here.
            rangeFromDatePicker.ID = "rdpf" + host.WidgetModel.id.ToString();
            rangeFromDatePicker.PreRender += new EventHandler(rangeFromDatePicker_PreRender);

            rangeToDatePicker.ID = "rdpt" + host.WidgetModel.id.ToString();
            rangeToDatePicker.PreRender += new EventHandler(rangeToDatePicker_PreRender);

            // configuration
            rangeToDatePicker.EnableEmbeddedSkins = true;
            rangeToDatePicker.EnableEmbeddedBaseStylesheet = true;
            rangeToDatePicker.Skin = "Windows7";

            // Both pickers get the same setup: typing off, popup on focus, no automatic postback,
            // the "d" short-date format and full-size layout.
            rangeToDatePicker.EnableTyping = false;
            rangeToDatePicker.ShowPopupOnFocus = true;
            rangeToDatePicker.EnableShadows = false;
            rangeToDatePicker.DatePopupButton.Style.Add(HtmlTextWriterStyle.MarginLeft, "-22px");
            rangeToDatePicker.AutoPostBack = false;
            rangeToDatePicker.DateInput.DateFormat = "d";

            rangeToDatePicker.Width = new Unit(100f, UnitType.Percentage);
            rangeToDatePicker.Height = new Unit(100f, UnitType.Percentage);

            rangeToDatePicker.Calendar.ShowRowHeaders = false;

            rangeFromDatePicker.Calendar.ShowRowHeaders = false;
            // configuration
            rangeFromDatePicker.EnableEmbeddedSkins = true;
            rangeFromDatePicker.EnableEmbeddedBaseStylesheet = true;
            rangeFromDatePicker.Skin = "Windows7";
            rangeFromDatePicker.EnableTyping = false;
            rangeFromDatePicker.EnableShadows = false;
            rangeFromDatePicker.ShowPopupOnFocus = true;
            rangeFromDatePicker.DatePopupButton.Style.Add(HtmlTextWriterStyle.MarginLeft, "-22px");
            rangeFromDatePicker.AutoPostBack = false;

            rangeFromDatePicker.DateInput.DateFormat = "d";

            rangeFromDatePicker.Width = new Unit(100f, UnitType.Percentage);
            rangeFromDatePicker.Height = new Unit(100f, UnitType.Percentage);

            lbApply.Text = "Apply";
            lbApply.ForeColor = System.Drawing.Color.Black;

            lbApply.Font.Size = new FontUnit(8f, UnitType.Point);
            lbApply.Attributes.Add("action", "apply");
            lbApply.Attributes.Add("d_compid", this._Host.DashboardClientComponentID.ToString());
            // The onclick script passes the link to the client-side range handler and then returns
            // false, which cancels the LinkButton's own postback navigation.
            lbApply.OnClientClick = "prism.widgets.calendar.rangeDatePicker_selectionChanged(this);return false;";
        }


        /// <summary>
        /// Shows the last selected date: for selections d1, d2, d3 the to picker gets d3, chosen by
        /// array position rather than by comparing dates.
        /// </summary>
        protected void rangeToDatePicker_PreRender(object sender, EventArgs e)
        {
            try
            {
                CalendarDocument document = (CalendarDocument)this.WidgetDocumentX;

                DateTime[] dates = document.SelectionPanel.GetSelectedDates();
                
                // The selectable range is opened to the full span of the current culture's
                // calendar, so every date that calendar supports lies inside it.
                rangeToDatePicker.Calendar.RangeMinDate = System.Globalization.CultureInfo.CurrentCulture.Calendar.MinSupportedDateTime;
                rangeToDatePicker.Calendar.RangeMaxDate = System.Globalization.CultureInfo.CurrentCulture.Calendar.MaxSupportedDateTime;

                if (dates != null && dates.Length > 0)
                {
                    DateTime lastDate = dates[dates.Length - 1];
                    rangeToDatePicker.Calendar.SelectedDates.Add(new RadDate(lastDate));
                    rangeToDatePicker.FocusedDate = lastDate;
                    rangeToDatePicker.SelectedDate = lastDate;
                    rangeToDatePicker.DateInput.DateFormat = "d";
                }
                else
                {
                    // A null or empty selection leaves the picker blank and marks it with
                    // empty="true" in the markup.
                    rangeToDatePicker.Attributes.Add("empty", "true");
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a document that is not a CalendarDocument, is logged and
                // swallowed, so the page still renders with the picker unfilled.
                Logger.Exception(ex);
            }
        }
        
        protected void rangeFromDatePicker_PreRender(object sender, EventArgs e)
        {
            try
            {
                CalendarDocument document = (CalendarDocument)this.WidgetDocumentX;

                DateTime[] dates = document.SelectionPanel.GetSelectedDates();
                rangeFromDatePicker.Calendar.RangeMinDate = System.Globalization.CultureInfo.CurrentCulture.Calendar.MinSupportedDateTime;
                rangeFromDatePicker.Calendar.RangeMaxDate = System.Globalization.CultureInfo.CurrentCulture.Calendar.MaxSupportedDateTime;

                if (dates != null && dates.Length > 0)
                {
                    // The from picker takes the first entry; with a single selected date, both
                    // pickers show that same date.
                    DateTime firstDate = dates[0];

                    rangeFromDatePicker.Calendar.SelectedDates.Add(new RadDate(firstDate));
                    rangeFromDatePicker.FocusedDate = firstDate;
                    rangeFromDatePicker.SelectedDate = firstDate;
                    rangeFromDatePicker.DateInput.DateFormat = "d";
                }
                else
                {
                    rangeFromDatePicker.Attributes.Add("empty", "true");
                }
            }
            catch (Exception ex)
            {
                Logger.Exception(ex);
            }
        }

        public void AcceptEvent(object sender, EventArgs e)
        {
        }
        
        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
        }

        /// <summary>
        /// This widget does no server-side event handling, building or rebinding; these overrides
        /// are deliberately empty.
        /// </summary>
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

        public override Control Widget
        {
            // Null here; the Apply link serves as WidgetUIControl, and the pickers are reached
            // through Widgets.
            get { return null; }
        }

        public override System.Web.UI.Control WidgetUIControl
        {
            get
            {
                return lbApply;
            }
        }

        public override void RefreshWidget()
        {
        }
    }
}
