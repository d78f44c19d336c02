/*
 * Supplies a calendar footer template for a date picker. The constructor keeps the picker, its
 * calendar and the widget host, and InstantiateIn adds an empty right-floated table to whatever
 * container the template is instantiated in.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Telerik.Web;
using Telerik.Web.UI;

using Prism.Service;

using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Documents.Widgets;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels;

namespace Maestro.Web.UI
{
    public class DatePickerCalendarFooterTemplate : ITemplate
    {
        private Telerik.Web.UI.RadDatePicker rdp;
        private Telerik.Web.UI.RadCalendar calendar;

        private IWidgetHost host;

        public DatePickerCalendarFooterTemplate(RadDatePicker rdp, IWidgetHost host)
        {
            this.rdp = rdp;
            this.calendar = rdp.Calendar;
            this.host = host;
        }

        protected RadCalendar RadCalendar
        {
            get
            {
                return this.calendar;
            }
        }

        public void InstantiateIn(System.Web.UI.Control container)
        {
            Table calendarTable = new Table();
            String style = "float:right";
            // The float is set as a raw style attribute, so the table renders with
            // style="float:right".
            calendarTable.Attributes["style"] = style;
            container.Controls.Add(calendarTable);
        }
    }
}
