/*
 * Migrates desktop date-time widgets into service calendar selector widgets. SetTitleStyle clears
 * the title bar background before the base styling runs. ConvertData copies the calendar set, the
 * background panel's sets and the selected date range into the service panels. ConvertOptions adds
 * the current month to the options before passing them on to the base class.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using LanveRel.InformationSharing.Documents;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Service.Actions;
using Prism.Service.Serialization;
using Prism.Runtime.Common.Drawing;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data;
using LanveRel.InformationSharing.Actions;
using X = LanveRel.IntelliAppServices;
using System.Runtime.CompilerServices;

namespace Prism.Service.Migration
{
    public class CalendarMigrator : WidgetMigratorBase<DateTimeDocument, CalendarDocument>
    {
        protected override void SetTitleStyle(DateTimeDocument desktopWidget, CalendarDocument serviceWidget)
        {
            // This changes the desktop widget's own theme, and it happens before the base method
            // runs, so the base title styling sees a transparent title bar background.
            desktopWidget.Theme[ThemeBodyColorDefs.TitleBarBodyBackground].MainColor = Color.Transparent;
            base.SetTitleStyle(desktopWidget, serviceWidget);
        }
        protected override void ConvertData(DateTimeDocument desktopWidget, CalendarDocument serviceWidget)
        {
            serviceWidget.Type = "selector/calendar";
            serviceWidget.WidgetTypeTEMPSUPPORT = WidgetType.Calendar;

            if (desktopWidget.Set != null)
            {
                // The set is deep-cloned, so the service calendar panel does not share the same
                // set object with the desktop widget.
                serviceWidget.Data.Panels.Get<CalendarPanel>("CALENDAR").Add((IAssignable)desktopWidget.Set.DeepClone());
            }
            // Only the sets of the first panel whose type is Background are copied into the BG
            // panel.
            serviceWidget.Data.Panels.Get<BgPanel>("BG").AddRange(
                desktopWidget.Panels.Where(p => p.Type == X.PanelType.Background).FirstOrDefault().Sets.Cast<IAssignable>());

            // Only the first and last selected dates are used, as the ends of the range. For
            // example, selections of Jan 3, Jan 5 and Jan 9 become the range Jan 3 to Jan 9.
            if (desktopWidget.SelectedDates != null && desktopWidget.SelectedDates.Length > 0)
            {
                serviceWidget.SelectionPanel.SetRange(desktopWidget.SelectedDates[0], desktopWidget.SelectedDates[desktopWidget.SelectedDates.Length - 1], false, false, false);
            }
        }
        protected override dynamic ConvertOptions(DateTimeDocument desktopWidget, CalendarDocument serviceWidget, dynamic options)
        {
            options.currentMonth = desktopWidget.CurrentMonth;
            return base.ConvertOptions(desktopWidget, serviceWidget, (object)options);
        }
    }
}
