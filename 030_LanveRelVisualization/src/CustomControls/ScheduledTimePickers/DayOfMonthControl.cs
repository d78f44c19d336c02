/*
 * Lets the user pick a day of the month and a time of day. A spin box holds the day, and an
 * embedded hour-of-day picker holds the hour, minute and second; the time properties pass straight
 * through to that picker. Setting Day clamps the value, while stepping the spin box wraps it
 * around.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using LanveRel.Visualization.Properties;

namespace LanveRel.Visualization.CustomControls.ScheduledTimePickers
{
    public partial class DayOfMonthControl : UserControl
    {
        #region Constructors
        /// <summary>
        /// The child controls exist only after InitializeComponent has run. The current day and
        /// time then replace the designer's fixed 16:02:26.
        /// </summary>
        public DayOfMonthControl()
        {
            this.InitializeComponent();
           
            this.Day = DateTime.Now.Day;

            this.hourOfDayPicker.Hour = DateTime.Now.Hour;
            this.hourOfDayPicker.Minute = DateTime.Now.Minute;
            this.hourOfDayPicker.Second = DateTime.Now.Second;
        }

        /// <summary>
        /// Chains to the parameterless constructor, so the arguments overwrite the current-date
        /// defaults.
        /// </summary>
        public DayOfMonthControl(int day, int hour, int minute , int second) : this()
        {
            this.Day = day;

            this.hourOfDayPicker.Hour = hour;
            this.hourOfDayPicker.Minute = minute;
            this.hourOfDayPicker.Second = second;
        }
        #endregion
        #region Properties
        public int Day
        {
            get { return (int)this.numericUpDownDay.Value; }
            // Clamps rather than wraps: 0 or -5 becomes 1 and 40 becomes 31. Values in range pass
            // through unchanged, so the change handler has nothing to correct.
            set 
            {
                if (value < 1)
                {
                    this.numericUpDownDay.Value = 1;
                }
                else if (value > 31)
                {
                    this.numericUpDownDay.Value = 31;
                }
                else
                {
                    this.numericUpDownDay.Value = value;
                }
            }
        }
        public int Hour
        {
            get { return this.hourOfDayPicker.Hour; }
            set { this.hourOfDayPicker.Hour = value; }
        }
        public int Minute
        {
            get { return this.hourOfDayPicker.Minute; }
            set { this.hourOfDayPicker.Minute = value; }
        }
        public int Seconds
        {
            get { return this.hourOfDayPicker.Second; }
            set { this.hourOfDayPicker.Second = value; }
        }
        #endregion
        #region Methods
        /// <summary>
        /// The designer sets Maximum to 32 and keeps the default Minimum of 0. One step past 31
        /// lands on 32 and wraps to 1; one step below 1 lands on 0 and wraps to 31.
        /// </summary>
        private void numericUpDownDay_ValueChanged(object sender, EventArgs e)
        {
            if (numericUpDownDay.Value > 31)
            {
                numericUpDownDay.Value = 1;
            }
            else if (numericUpDownDay.Value < 1)
            {
                numericUpDownDay.Value = 31;
            }
        }
        #endregion
    }
}
