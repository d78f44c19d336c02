using System.Drawing;
using System.Windows.Forms;

namespace LanveRel.Visualization.CustomControls.ScheduledTimePickers
{
	/// <summary>
	/// Picks the length of a refresh interval for the interval schedule picker: one up-down box
	/// each for days, hours, minutes and seconds, one row each.
	/// </summary>
	public class IntervalsControl : UserControl
	{
		private NumericUpDown _days, _hour, _minute, _second;

		public IntervalsControl()
		{
			_days = AddRow("Days:", 0, 365);
			_hour = AddRow("Hours:", 1, 23);
			_minute = AddRow("Minutes:", 2, 59);
			_second = AddRow("Seconds:", 3, 59);
		}

		private NumericUpDown AddRow(string caption, int row, int maximum)
		{
			Label label = new Label();
			label.Text = caption;
			label.AutoSize = true;
			label.Location = new Point(0, row * 27 + 3);

			NumericUpDown box = new NumericUpDown();
			box.Minimum = 0;
			box.Maximum = maximum;
			box.Location = new Point(70, row * 27);
			box.Width = 70;

			Controls.Add(label);
			Controls.Add(box);
			return box;
		}

		public int Days
		{
			get { return (int)_days.Value; }
			set { _days.Value = value; }
		}

		public int Hour
		{
			get { return (int)_hour.Value; }
			set { _hour.Value = value; }
		}

		public int Minute
		{
			get { return (int)_minute.Value; }
			set { _minute.Value = value; }
		}

		public int Second
		{
			get { return (int)_second.Value; }
			set { _second.Value = value; }
		}
	}
}
