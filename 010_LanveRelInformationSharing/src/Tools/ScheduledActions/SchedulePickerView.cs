/*
 * Lets the user pick a schedule mode (day of month, days of week, time of day, repeating interval,
 * or disabled) and writes the choice back into the SchedulePickerViewArgs object passed to
 * LoadView. LoadView must run first, since TriggerAfterShown and every Save method read _args.
 * TriggerAfterShown copies the args into the four picker controls and checks the matching radio
 * button. Each radio button's CheckedChanged handler shows only its own picker. OK runs Save,
 * which updates _args in place from the picker matching the checked button; Cancel closes without
 * changing _args.
 */
using Prism.Runtime.AES.Managers.Timelines;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LanveRel.InformationSharing.Tools.ScheduledActions
{
	public partial class SchedulePickerView : Prism.Runtime.AES.Views.FloatingView
	{
		/// <summary>
		/// Set by LoadView and changed in place by the Save methods, so the caller reads the result
		/// from the same object it passed in.
		/// </summary>
		private SchedulePickerViewArgs _args;

		public SchedulePickerView ()
		{
			this.InitializeComponent ();
		}

		public SchedulePickerView(Prism.Runtime.AES.Host.Environment env)
			: base(env)
		{


			this.FloatingFrameType = Prism.Runtime.AES.FloatingFrameType.TITLED_FLOATING_VIEW;
			this.InitializeComponent ();


			// Setting both limits to the designer size stops the floating frame from being
			// resized.
			MinSize = MaxSize = this.Size;

			this.ViewDefaultSize = this.Size;
			this.OKButton = this.btnOK;
			this.CancelButton = this.btnCancel;

		}



        /// <summary>
        /// Maps the five radio buttons to a schedule type. The getter falls back to DISABLED if
        /// none is checked. The setter checks one button, which unchecks the others and fires their
        /// CheckedChanged handlers.
        /// </summary>
        private ScheduleInfoBase.ScheduleTypes _type
		{
			get				
            {
				if (this.rdBtnDayOfMonth.Checked)
                {
					return ScheduleInfoBase.ScheduleTypes.DAY_OF_MONTH;
                }
				if (this.rdBtnDayOfWeek.Checked)
                {
					return ScheduleInfoBase.ScheduleTypes.DAYS_OF_WEEK;
                }
				if (this.rdBtnHourOfDay.Checked)
                {
					return ScheduleInfoBase.ScheduleTypes.HOUR_OF_DAY;
                }
				if (this.rdBtnIntervals.Checked)
                {
					return ScheduleInfoBase.ScheduleTypes.INTERVALS;
                }
				if (this.rdBtnDisable.Checked)
                {
					return ScheduleInfoBase.ScheduleTypes.DISABLED;
                }
				return ScheduleInfoBase.ScheduleTypes.DISABLED;
			}

			set
			{

				ScheduleInfoBase.ScheduleTypes _Typee = value;
				switch (_Typee)
				{
					case ScheduleInfoBase.ScheduleTypes.DAY_OF_MONTH:
						this.rdBtnDayOfMonth.Checked = true;
						break;
					case ScheduleInfoBase.ScheduleTypes.DAYS_OF_WEEK:
						this.rdBtnDayOfWeek.Checked = true;
						break;
					case ScheduleInfoBase.ScheduleTypes.HOUR_OF_DAY:
						this.rdBtnHourOfDay.Checked = true;
						break;
					case ScheduleInfoBase.ScheduleTypes.INTERVALS:
						this.rdBtnIntervals.Checked = true;
						break;
					case ScheduleInfoBase.ScheduleTypes.DISABLED:
						this.rdBtnDisable.Checked = true;
						break;
					default:
						this.rdBtnDisable.Checked = true;
						break;
				}
			}
		}

        /// <summary>
        /// Accepts exactly one argument. A null value, or an argument count other than one, throws
        /// ArgumentException. A non-null value of another type fails at the cast instead.
        /// </summary>
        public override bool LoadView(params Object[] args)
        {
         
            int argn = args.Length;

            switch (argn)
            {
                case 1:
                    _args = (SchedulePickerViewArgs)args[0];
                    if (_args == null)
                    {
                        throw new ArgumentException("No Schedule Picker args received");
                    }

                    Title = _args.Title;
                    SubTitle = _args.SubTitle;
                    break;
                default:

                    throw new ArgumentException("No Schedule Picker args received");
            }


           return base.LoadView(args);
        }


		public override void TriggerAfterShown()
		{
			base.TriggerAfterShown();

			if (_args == null)
			{
				return;
			}

			// In interval mode the stored Hour/Minute/Second are an interval length, so the
			// clock-time pickers start from the current time instead. DaysOfWeek is still taken
			// from the args.
			if (_args.ScheduleType == ScheduleInfoBase.ScheduleTypes.INTERVALS)
			{
				this.intervalsPicker.Days = _args.Days;
				this.intervalsPicker.Hour = _args.Hour;
				this.intervalsPicker.Minute = _args.Minute;
				this.intervalsPicker.Second = _args.Second;


				this.hourOfDayPicker.Hour = DateTime.Now.Hour;
				this.hourOfDayPicker.Minute = DateTime.Now.Minute;
				this.hourOfDayPicker.Second = DateTime.Now.Second;

				this.dayOfWeekPicker.DaysOfWeek = _args.DaysOfWeek;
				this.dayOfWeekPicker.Hour = DateTime.Now.Hour;
				this.dayOfWeekPicker.Minute = DateTime.Now.Minute;
				this.dayOfWeekPicker.Seconds = DateTime.Now.Second;

				this.dayOfMonthPicker.Day = DateTime.Now.Day;
				this.dayOfMonthPicker.Hour = DateTime.Now.Hour;
				this.dayOfMonthPicker.Minute = DateTime.Now.Minute;
				this.dayOfMonthPicker.Seconds = DateTime.Now.Second;


			}
			else
			{
				// Any other mode leaves the interval picker at a default of one hour, and the
				// clock-time pickers share the stored time of day.
				this.intervalsPicker.Days = 0;
				this.intervalsPicker.Hour = 1;
				this.intervalsPicker.Minute = 0;
				this.intervalsPicker.Second = 0;

				this.hourOfDayPicker.Hour = _args.Hour;
				this.hourOfDayPicker.Minute = _args.Minute;
				this.hourOfDayPicker.Second = _args.Second;

				this.dayOfWeekPicker.DaysOfWeek = _args.DaysOfWeek;
				this.dayOfWeekPicker.Hour = _args.Hour;
				this.dayOfWeekPicker.Minute = _args.Minute;
				this.dayOfWeekPicker.Seconds = _args.Second;

				this.dayOfMonthPicker.Day = _args.DayOfMonth;
				this.dayOfMonthPicker.Hour = _args.Hour;
				this.dayOfMonthPicker.Minute = _args.Minute;
				this.dayOfMonthPicker.Seconds = _args.Second;

			}

			// The order matters. Checking the mode button first and then Disable leaves Disable
			// checked when the schedule is off. The mode's values stay in the pickers, and
			// SaveDisabled uses _args.ScheduleType to find them again.
			this._type = _args.ScheduleType;

			this.rdBtnDisable.Checked = !_args.Enabled;

		}


		/// <summary>
		/// Each Save method marks the schedule enabled and records its mode. SaveDisabled relies on
		/// this and overrides Enabled afterwards.
		/// </summary>
		private void SaveDayOfMonth()
		{
			_args.Enabled = true;
			_args.ScheduleType = ScheduleInfoBase.ScheduleTypes.DAY_OF_MONTH;
			_args.DayOfMonth = this.dayOfMonthPicker.Day;
			_args.Hour = this.dayOfMonthPicker.Hour;
			_args.Minute = this.dayOfMonthPicker.Minute;
			_args.Second = this.dayOfMonthPicker.Seconds;
		}

		private void SaveDaysOfWeek()
		{
			_args.Enabled = true;
			_args.ScheduleType = ScheduleInfoBase.ScheduleTypes.DAYS_OF_WEEK;
			_args.DaysOfWeek = this.dayOfWeekPicker.DaysOfWeek;
			_args.Hour = this.dayOfWeekPicker.Hour;
			_args.Minute = this.dayOfWeekPicker.Minute;
			_args.Second = this.dayOfWeekPicker.Seconds;
		}

		private void SaveHourOfDay()
		{
			_args.Enabled = true;
			_args.ScheduleType = ScheduleInfoBase.ScheduleTypes.HOUR_OF_DAY;
			_args.Hour = this.hourOfDayPicker.Hour;
			_args.Minute = this.hourOfDayPicker.Minute;
			_args.Second = this.hourOfDayPicker.Second;

		}

		private void SaveIntervals()
		{
			_args.Enabled = true;
			_args.ScheduleType = ScheduleInfoBase.ScheduleTypes.INTERVALS;
			_args.Days = this.intervalsPicker.Days;
			_args.Hour = this.intervalsPicker.Hour;
			_args.Minute = this.intervalsPicker.Minute;
			_args.Second = this.intervalsPicker.Second;

		}

		/// <summary>
		/// Saves the values of the mode last stored in _args, then clears Enabled, so a disabled
		/// schedule keeps its settings. For example, a stored DAYS_OF_WEEK schedule saves the
		/// day-of-week picker and ends with Enabled false. If the stored type is DISABLED, or any
		/// type without a case, no picker values are saved.
		/// </summary>
		private void SaveDisabled()
		{
			switch (_args.ScheduleType)
			{
				case ScheduleInfoBase.ScheduleTypes.DAY_OF_MONTH:
					SaveDayOfMonth();
					break;
				case ScheduleInfoBase.ScheduleTypes.DAYS_OF_WEEK:
					SaveDaysOfWeek();
					break;
				case ScheduleInfoBase.ScheduleTypes.HOUR_OF_DAY:
					SaveHourOfDay();
					break;
				case ScheduleInfoBase.ScheduleTypes.INTERVALS:
					SaveIntervals();
					break;
			}

			_args.Enabled = false;
		}

		/// <summary>
		/// The mode comes from the radio buttons through _type, not from _args.ScheduleType. A type
		/// with no case writes nothing.
		/// </summary>
		private void Save()
		{
			ScheduleInfoBase.ScheduleTypes _Type = this._type;
			switch (_Type)
			{
				case ScheduleInfoBase.ScheduleTypes.DAY_OF_MONTH:
					SaveDayOfMonth();
					break;
				case ScheduleInfoBase.ScheduleTypes.DAYS_OF_WEEK:
					SaveDaysOfWeek();
					break;
				case ScheduleInfoBase.ScheduleTypes.HOUR_OF_DAY:
					SaveHourOfDay();
					break;
				case ScheduleInfoBase.ScheduleTypes.INTERVALS:
					SaveIntervals();
					break;
				case ScheduleInfoBase.ScheduleTypes.DISABLED:
					SaveDisabled();
					break;
			}
		}

		/// <summary>
		/// Changes only Enabled, never Visible.
		/// </summary>
		private void SetControls(bool enable)
		{
			dayOfMonthPicker.Enabled = dayOfWeekPicker.Enabled = hourOfDayPicker.Enabled = intervalsPicker.Enabled = enable;
		}

		private void EnableAll()
		{
			SetControls(true);
		}

		private void DisableAll()
		{
			SetControls(false);
		}

		/// <summary>
		/// CheckedChanged fires on the button losing its check as well as the one gaining it. The
		/// early return keeps only the newly checked button's handler running. Each mode handler
		/// re-enables the pickers, which Disable may have greyed out, and shows only its own
		/// picker.
		/// </summary>
		private void rdBtnHourOfDay_CheckedChanged(object sender, EventArgs e)
		{
			if (!this.rdBtnHourOfDay.Checked)
			{
				return;
			}

			EnableAll();

			dayOfMonthPicker.Visible = false;
			dayOfWeekPicker.Visible = false;
			intervalsPicker.Visible = false;

			hourOfDayPicker.Visible = true;
		}

		private void rdBtnDayOfWeek_CheckedChanged(object sender, EventArgs e)
		{
			if (!this.rdBtnDayOfWeek.Checked)
			{
				return;
			}

			EnableAll();

			dayOfMonthPicker.Visible = false;
			intervalsPicker.Visible = false;
			hourOfDayPicker.Visible = false;

			dayOfWeekPicker.Visible = true;
		}

		private void rdBtnIntervals_CheckedChanged(object sender, EventArgs e)
		{
			if (!this.rdBtnIntervals.Checked)
			{
				return;
			}

			EnableAll();

			dayOfMonthPicker.Visible = false;
			hourOfDayPicker.Visible = false;
			dayOfWeekPicker.Visible = false;

			intervalsPicker.Visible = true;
		}

		private void rdBtnDayOfMonth_CheckedChanged(object sender, EventArgs e)
		{
			if (!this.rdBtnDayOfMonth.Checked)
			{
				return;
			}

			EnableAll();

			hourOfDayPicker.Visible = false;
			dayOfWeekPicker.Visible = false;
			intervalsPicker.Visible = false;

			dayOfMonthPicker.Visible = true;
		}

		/// <summary>
		/// Greys out the pickers but leaves the last shown picker visible.
		/// </summary>
		private void rdBtnDisable_CheckedChanged(object sender, EventArgs e)
		{
			if (!this.rdBtnDisable.Checked)
			{
				return;
			}

			DisableAll();
		}

		/// <summary>
		/// Save runs before the frame closes, so _args holds the new schedule when the OK result is
		/// seen.
		/// </summary>
		private void btnOK_Click(object sender, EventArgs e)
		{
			Save();
            _dialogResult.DialogResult = DialogResult.OK;
			this.ParentFrame.Close();
		}

		/// <summary>
		/// _args is left as it was.
		/// </summary>
		private void btnCancel_Click(object sender, EventArgs e)
		{
            _dialogResult.DialogResult = DialogResult.Cancel;
			this.ParentFrame.Close();
		}
	}
}
