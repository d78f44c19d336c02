// Stand-in for Telerik.Web.UI (RadControls for ASP.NET AJAX): month calendar and date picker rendering a
// month table and a date input with its pop-up button.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI.Calendar
{
	public enum PresentationType
	{
		Interactive,
		Preview
	}
}

namespace Telerik.Web.UI
{
	/// <summary>A selected date of a calendar.</summary>
	public class RadDate
	{
		public RadDate(DateTime date) { Date = date.Date; }
		public DateTime Date { get; private set; }
	}

	/// <summary>Month calendar: a table of the focused month with the selected dates marked.</summary>
	public class RadCalendar : RadWebControl
	{
		public RadCalendar() : base(HtmlTextWriterTag.Table)
		{
			SelectedDates = new List<RadDate>();
			ClientEvents = new ClientEvents();
			RangeMinDate = new DateTime(1980, 1, 1);
			RangeMaxDate = new DateTime(2099, 12, 30);
			FocusedDate = DateTime.Today;
			ShowRowHeaders = true;
			DayNameFormat = DayNameFormat.FirstTwoLetters;
		}

		public List<RadDate> SelectedDates { get; private set; }
		public ClientEvents ClientEvents { get; private set; }
		public DateTime RangeMinDate { get; set; }
		public DateTime RangeMaxDate { get; set; }
		public DateTime FocusedDate { get; set; }
		public CultureInfo CultureInfo { get; set; }
		public Telerik.Web.UI.Calendar.PresentationType PresentationType { get; set; }
		public bool EnableMultiSelect { get; set; }
		/// <summary>
		/// AutoPostBack is only stored in this stub, and so are PresentationType, EnableMultiSelect
		/// and the selector and navigation flags below. RenderContents never reads them, unlike
		/// Telerik's calendar, which acts on them.
		/// </summary>
		public bool AutoPostBack { get; set; }
		public DayNameFormat DayNameFormat { get; set; }
		public bool UseColumnHeadersAsSelectors { get; set; }
		public bool UseRowHeadersAsSelectors { get; set; }
		public bool ShowRowHeaders { get; set; }
		public bool ShowDayCellToolTips { get; set; }
		public bool EnableMonthYearFastNavigation { get; set; }

		internal override ClientEvents ClientEventsOf() { return ClientEvents; }

		protected override void RenderContents(HtmlTextWriter writer)
		{
			var culture = CultureInfo ?? CultureInfo.CurrentCulture;
			var fmt = culture.DateTimeFormat;
			var first = new DateTime(FocusedDate.Year, FocusedDate.Month, 1);
			int offset = ((int)first.DayOfWeek - (int)fmt.FirstDayOfWeek + 7) % 7;
			var start = first.AddDays(-offset);
			var selected = new HashSet<DateTime>(SelectedDates.Select(d => d.Date));

			writer.RenderBeginTag(HtmlTextWriterTag.Caption);
			writer.WriteEncodedText(first.ToString("Y", culture));
			writer.RenderEndTag();

			writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			if (ShowRowHeaders) { writer.RenderBeginTag(HtmlTextWriterTag.Th); writer.RenderEndTag(); }
			for (int i = 0; i < 7; i++)
			{
				var dow = (DayOfWeek)(((int)fmt.FirstDayOfWeek + i) % 7);
				string name = fmt.GetDayName(dow);
				switch (DayNameFormat)
				{
					case DayNameFormat.Short: name = fmt.GetAbbreviatedDayName(dow); break;
					case DayNameFormat.Shortest: name = fmt.GetShortestDayName(dow); break;
					case DayNameFormat.FirstLetter: name = name.Substring(0, 1); break;
					case DayNameFormat.FirstTwoLetters: name = name.Substring(0, Math.Min(2, name.Length)); break;
				}
				writer.RenderBeginTag(HtmlTextWriterTag.Th);
				writer.WriteEncodedText(name);
				writer.RenderEndTag();
			}
			writer.RenderEndTag();

			for (int week = 0; week < 6; week++)
			{
				writer.RenderBeginTag(HtmlTextWriterTag.Tr);
				if (ShowRowHeaders)
				{
					writer.RenderBeginTag(HtmlTextWriterTag.Th);
					writer.Write(culture.Calendar.GetWeekOfYear(start.AddDays(week * 7), fmt.CalendarWeekRule, fmt.FirstDayOfWeek));
					writer.RenderEndTag();
				}
				for (int d = 0; d < 7; d++)
				{
					var day = start.AddDays(week * 7 + d);
					var css = new List<string>();
					if (day.Month != first.Month) css.Add("rcOtherMonth");
					if (selected.Contains(day)) css.Add("rcSelected");
					bool enabled = day >= RangeMinDate && day <= RangeMaxDate;
					if (!enabled) css.Add("rcOutOfRange");
					if (css.Count > 0) writer.AddAttribute(HtmlTextWriterAttribute.Class, string.Join(" ", css));
					writer.AddAttribute("data-date", day.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
					if (ShowDayCellToolTips) writer.AddAttribute(HtmlTextWriterAttribute.Title, day.ToString("D", culture));
					writer.RenderBeginTag(HtmlTextWriterTag.Td);
					writer.Write(day.Day);
					writer.RenderEndTag();
				}
				writer.RenderEndTag();
			}
		}
	}

	/// <summary>Text input of a date picker.</summary>
	public class RadDateInput : TextBox
	{
		public RadDateInput() { ClientEvents = new ClientEvents(); DateFormat = "d"; }

		public ClientEvents ClientEvents { get; private set; }
		/// <summary>Format of the shown date.</summary>
		public string DateFormat { get; set; }

		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			base.AddAttributesToRender(writer);
			Telerik.Web.ClientSettingsWriter.AddAttributes(writer, "client", ClientEvents.Handlers);
		}
	}

	/// <summary>Date input, pop-up button and pop-up calendar.</summary>
	public class RadDatePicker : RadWebControl
	{
		public RadDatePicker() : base(HtmlTextWriterTag.Div)
		{
			DateInput = new RadDateInput();
			Calendar = new RadCalendar();
			DatePopupButton = new HyperLink { Text = "Open the calendar popup." };
			ClientEvents = new ClientEvents();
			EnableTyping = true;
		}

		public RadDateInput DateInput { get; private set; }
		public RadCalendar Calendar { get; private set; }
		public HyperLink DatePopupButton { get; private set; }
		public ClientEvents ClientEvents { get; private set; }
		public bool EnableShadows { get; set; }
		public bool AutoPostBack { get; set; }
		public bool EnableTyping { get; set; }
		public bool ShowPopupOnFocus { get; set; }
		/// <summary>
		/// SelectedDate is only written into the input at pre-render. This stub never reads a
		/// posted or typed date back into it, unlike Telerik's picker, which does.
		/// </summary>
		public DateTime? SelectedDate { get; set; }
		public DateTime FocusedDate { get { return Calendar.FocusedDate; } set { Calendar.FocusedDate = value; } }

		internal override ClientEvents ClientEventsOf() { return ClientEvents; }

		protected override void CreateChildControls()
		{
			base.CreateChildControls();
			DateInput.ID = "dateInput";
			Calendar.ID = "calendar";
			DatePopupButton.ID = "popupButton";
			// The calendar is rendered hidden, and this stub writes no script of its own to show
			// it or to handle the popup button.
			Calendar.Style[HtmlTextWriterStyle.Display] = "none";
			Controls.Add(DateInput);
			Controls.Add(DatePopupButton);
			Controls.Add(Calendar);
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			EnsureChildControls();
			DateInput.ReadOnly = !EnableTyping;
			if (SelectedDate.HasValue) DateInput.Text = SelectedDate.Value.ToString(DateInput.DateFormat, Calendar.CultureInfo ?? CultureInfo.CurrentCulture);
		}
	}
}
