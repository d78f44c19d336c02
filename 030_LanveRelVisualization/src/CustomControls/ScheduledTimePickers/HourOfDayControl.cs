/*
 * Shows an "At:" label beside a spin-style, time-only DateTimePicker whose date part is always
 * today. Hour, Minute and Second each read one field of the picker's value. Each setter rebuilds
 * the whole time through SetTime and passes the other two fields back unchanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LanveRel.Visualization.CustomControls.ScheduledTimePickers
{
	/// <summary>
	/// Picks a time of day (hour, minute, second) for the day-of-week and day-of-month schedule
	/// pickers: a label and a time-only DateTimePicker.
	/// </summary>
	public class HourOfDayControl : UserControl
	{
		private Label _label;
		private DateTimePicker _picker;

		public HourOfDayControl()
		{
			_label = new Label();
			_label.Text = "At:";
			_label.AutoSize = true;
			_label.Location = new Point(0, 3);

			_picker = new DateTimePicker();
			_picker.Format = DateTimePickerFormat.Time;
			_picker.ShowUpDown = true;
			_picker.Location = new Point(40, 0);
			_picker.Width = 100;
			_picker.Value = DateTime.Today;

			Controls.Add(_label);
			Controls.Add(_picker);
		}

		public int Hour
		{
			get { return _picker.Value.Hour; }
			set { SetTime(value, Minute, Second); }
		}

		public int Minute
		{
			get { return _picker.Value.Minute; }
			set { SetTime(Hour, value, Second); }
		}

		public int Second
		{
			get { return _picker.Value.Second; }
			set { SetTime(Hour, Minute, value); }
		}

		/// <summary>
		/// TimeSpan carries any overflow upward, so SetTime(9, 75, 0) yields 10:15 today.
		/// </summary>
		private void SetTime(int hour, int minute, int second)
		{
			_picker.Value = DateTime.Today.Add(new TimeSpan(hour, minute, second));
		}
	}
}
