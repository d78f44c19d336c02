/*
 * Maps a desktop date combo widget onto a service calendar widget. Size keeps the desktop width at
 * a fixed height, ConvertData copies the calendar set, base parameters and the selected date
 * range, and ConvertStyle picks a range picker or a single date picker from the combo type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Documents.Widgets;
using LanveRel.IntelliAppServices.Data.Panels;
using Prism.Runtime.AES;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Common;
using System.Drawing;

namespace Prism.Service.Migration
{
	public class DateComboMigrator : WidgetMigratorBase<DateComboDocument, CalendarDocument>
	{
		protected override Size GetWidgetSize(DateComboDocument desktopWidget)
		{
			// Only the width follows the desktop widget; the height is always 22.
			return new Size(desktopWidget.Width, 22);
		}

		/// <summary>
		/// Selected dates become one range from the first to the last entry, so [d1, d2, d3] gives
		/// d1 to d3 and a single date gives d1 to d1; a null or empty array leaves the selection
		/// untouched.
		/// </summary>
		protected override void ConvertData(DateComboDocument desktopWidget, CalendarDocument serviceWidget)
		{
			if (desktopWidget.Set != null)
			{
				// The set is deep-cloned, so the service calendar panel never holds the desktop
				// widget's own object.
				serviceWidget.Data.Panels.Get<CalendarPanel>("CALENDAR")
					.Add(desktopWidget.Set.DeepClone());
			}

			// add base
			serviceWidget.Data.Panels.Get<BgPanel>("BG")
				.AddRange(desktopWidget.Panels
				.Where(p => p.Type == LanveRel.IntelliAppServices.PanelType.KPI)
				.FirstOrDefault()
				.Sets.Cast< Prism.Libraries.QuestionComposition.Data.Parameterization.IAssignable>());

			// SelectedDates

			if (desktopWidget.SelectedDates != null && desktopWidget.SelectedDates.Length > 0)
			{
				// start date
				serviceWidget.SelectionPanel.SetRange(desktopWidget.SelectedDates[0],
					desktopWidget.SelectedDates[desktopWidget.SelectedDates.Length - 1], false, false, false);
			}
		}


		protected override void ConvertStyle(DateComboDocument desktopWidget, CalendarDocument serviceWidget)
		{
			if (desktopWidget.ComboType == DateComboType.Range)
			{
				// Returning here keeps the range settings from reaching the single-date check
				// below.
				serviceWidget.Type = "selector/rangepicker";
				serviceWidget.WidgetTypeTEMPSUPPORT =  WidgetType.Selector_DaterangepickerSelector;
				return;
			}
			// Combo types other than Range and Single leave Type and WidgetTypeTEMPSUPPORT
			// unchanged.
			if (desktopWidget.ComboType == DateComboType.Single)
			{
				serviceWidget.Type = "selector/datepicker";
				serviceWidget.WidgetTypeTEMPSUPPORT = WidgetType.Selector_DatepickerSelector; 
			}
		}
	}
}
