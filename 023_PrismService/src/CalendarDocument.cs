/*
 * Declares a calendar widget document. Its attributes register a calendar data panel for date-time
 * levels at index 0, a calendar selection panel, a calendar query builder, and a numeric filter
 * panel at index 1. The constructors only forward to the base, and SelectionPanel exposes the
 * data's selection panel as the calendar type.
 */
using System;
using System.Linq;

using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Builders;
using LanveRel.IntelliAppServices.Data.Panels;
using Prism.Runtime.AES.Documents;
using LanveRel.IntelliAppServices;
using Prism.Libraries.QuestionComposition.Data;
using DynamicUal = Prism.Libraries.QuestionComposition.Data.DynamicUal;

namespace Prism.Service
{
    [DataPanel(typeof(CalendarPanel), Index = 0, ID = "CALENDAR", TargetUalPanel = PanelType.Any, UalType = DynamicUal.types.LEVEL, DataType = DynamicUal.datatypes.DATETIME)]
    [SelectionPanel(typeof(CalendarSelectionPanel))]
    [QueryBuilder(typeof(CalendarQueryBuilder))]
    [DataPanel(typeof(BgPanel), Index = 1, Group = "filters", ID="BG", TargetUalPanel = (PanelType)4, UalType = DynamicUal.types.LEVEL, DataType = DynamicUal.datatypes.NUMERIC)]
    public class CalendarDocument : WidgetDocumentX
    {
        public CalendarDocument(string title, IContext parent) : base(title, parent) { }

        public CalendarDocument(IContext parent) : this(String.Empty, parent) { }


        public CalendarDocument(IContext parent, string did) : base(parent, did) { }

        public CalendarSelectionPanel SelectionPanel
        {
            // This is a direct cast, so a selection panel of any other type throws
            // InvalidCastException instead of returning null.
            get { return (CalendarSelectionPanel)this.Data.SelectionPanel; }
        }	
    }
}
