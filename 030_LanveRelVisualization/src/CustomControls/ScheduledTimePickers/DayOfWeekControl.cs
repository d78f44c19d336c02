/*
 * Lets the user choose a set of weekdays and a time of day. Seven check boxes map to day flags,
 * and an embedded hour-of-day picker holds the hour, minute and second behind pass-through
 * properties. DaysOfWeek converts between the check boxes and one combined flags value in both
 * directions. The check boxes are the only place the selected days are stored.
 */
using System;
using System.Windows.Forms;
using Prism.Runtime.AES.Managers.Timelines;

namespace LanveRel.Visualization.CustomControls.ScheduledTimePickers
{
    public partial class DayOfWeekControl : UserControl
    {
        #region Constructors
        /// <summary>
        /// InitializeComponent creates the child controls, so it must run first. Only the time is
        /// set to now, and every day box stays unchecked.
        /// </summary>
        public DayOfWeekControl()
        {
            this.InitializeComponent();
          
            this.hourOfDayControl.Hour = DateTime.Now.Hour;
            this.hourOfDayControl.Minute = DateTime.Now.Minute;
            this.hourOfDayControl.Second = DateTime.Now.Second;
        }

        /// <summary>
        /// Chains to the parameterless constructor, so these arguments overwrite the current-time
        /// defaults it sets.
        /// </summary>
        public DayOfWeekControl(ScheduleDayOfWeek.DAYS_OF_WEEK days, int hour, int minute, int second) : this()
        {
            this.DaysOfWeek = days;

            this.hourOfDayControl.Hour = hour;
            this.hourOfDayControl.Minute = minute;
            this.hourOfDayControl.Second = second;
        }
        #endregion
        #region Properties
        public ScheduleDayOfWeek.DAYS_OF_WEEK DaysOfWeek
        {
            // Starts from NONEDAY and ORs in the flag of each checked box. With no box checked it
            // returns NONEDAY; with Sunday and Friday checked it returns SUNDAY | FRIDAY.
            get
            {
                ScheduleDayOfWeek.DAYS_OF_WEEK v = ScheduleDayOfWeek.DAYS_OF_WEEK.NONEDAY;

                if (this.chkBoxSunday.Checked)
                {
                    v |= ScheduleDayOfWeek.DAYS_OF_WEEK.SUNDAY;
                }
                if (this.chkBoxMonday.Checked)
                {
                    v |= ScheduleDayOfWeek.DAYS_OF_WEEK.MONDAY;
                }
                if (this.chkBoxTuesday.Checked)
                {
                    v |= ScheduleDayOfWeek.DAYS_OF_WEEK.TUESDAY;
                }
                if (this.chkBoxWednesday.Checked)
                {
                    v |= ScheduleDayOfWeek.DAYS_OF_WEEK.WEDNESDAY;
                }
                if (this.chkBoxThursday.Checked)
                {
                    v |= ScheduleDayOfWeek.DAYS_OF_WEEK.THURSDAY;
                }
                if (this.chkBoxFriday.Checked)
                {
                    v |= ScheduleDayOfWeek.DAYS_OF_WEEK.FRIDAY;
                }
                if (this.chkBoxSaturday.Checked)
                {
                    v |= ScheduleDayOfWeek.DAYS_OF_WEEK.SATURDAY;
                }

                return v;
            }
            // Assigns every box, so a day missing from value is unchecked rather than left as it
            // was. A box is checked when value shares any bit with that day's flag. Bits that
            // match no day are lost on the next read.
            set
            {
                this.chkBoxSunday.Checked = ((value & ScheduleDayOfWeek.DAYS_OF_WEEK.SUNDAY) != 0);
                this.chkBoxMonday.Checked = ((value & ScheduleDayOfWeek.DAYS_OF_WEEK.MONDAY) != 0);
                this.chkBoxTuesday.Checked = ((value & ScheduleDayOfWeek.DAYS_OF_WEEK.TUESDAY) != 0);
                this.chkBoxWednesday.Checked = ((value & ScheduleDayOfWeek.DAYS_OF_WEEK.WEDNESDAY) != 0);
                this.chkBoxThursday.Checked = ((value & ScheduleDayOfWeek.DAYS_OF_WEEK.THURSDAY) != 0);
                this.chkBoxFriday.Checked = ((value & ScheduleDayOfWeek.DAYS_OF_WEEK.FRIDAY) != 0);
                this.chkBoxSaturday.Checked = ((value & ScheduleDayOfWeek.DAYS_OF_WEEK.SATURDAY) != 0);

            }
        }
        /// <summary>
        /// Hour, Minute and Seconds keep no state of their own; they read and write the embedded
        /// picker directly.
        /// </summary>
        public int Hour
        {
            get { return this.hourOfDayControl.Hour; }
            set { this.hourOfDayControl.Hour = value; }
        }
        public int Minute
        {
            get { return this.hourOfDayControl.Minute; }
            set { this.hourOfDayControl.Minute = value; }
        }
        public int Seconds
        {
            get { return this.hourOfDayControl.Second; }
            set { this.hourOfDayControl.Second = value; }
        }
        #endregion
    }
}
