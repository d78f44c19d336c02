/*
 * Shows a TimeSpan in hh:mm:ss form on six StopClockDigit controls. Setting Timespan runs
 * Timespan_ValueChanged, which passes the value to SetValue(TimeSpan). That method splits hours,
 * minutes and seconds into tens and units digits, then shows or collapses each digit group and its
 * separator depending on the value.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace LanveRel.Abacus.UI.Diagram.Controls
{
	///<summary>
	/// StopClock class.
	///</summary>
	public partial class StopClock : UserControl
	{
		#region ID

		private const string ID = "StopClock";

		#endregion

		#region CTORS 
		/// <summary>
		/// Default constructor.
		/// </summary>
		public StopClock() 
        {
            InitializeComponent();
        }

        #endregion

        #region STATICS

        public static readonly DependencyProperty TimespanProperty = DependencyProperty.Register("Timespan", typeof(TimeSpan), typeof(StopClock),
            new PropertyMetadata(TimeSpan.Zero, new PropertyChangedCallback(Timespan_ValueChanged)));

        /// <summary>
        /// This runs only on an actual change, so on a new control, setting Timespan to
        /// TimeSpan.Zero does not call SetValue.
        /// </summary>
        private static void Timespan_ValueChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            if ((d != null) && (e.NewValue is TimeSpan))
            {
                (d as StopClock).SetValue((TimeSpan)e.NewValue);
            }
        }

        #endregion 

        #region PROPERTIES

        public TimeSpan Timespan
        {
            get { return (TimeSpan)GetValue(TimespanProperty); }
            set { SetValue(TimespanProperty, value); }
        }

        #endregion #PROPERTIES

        #region FUNCTIONS 

        /// <summary>
        /// Days are dropped and TimeSpan.Hours is at most 23, so the hours pair covers 00 to 23. A
        /// span of 1:05:37 gives seconds digits 3 and 7, minutes digits 0 and 5, and hours digits 0
        /// and 1, with every group visible. A span with zero hours, minutes and seconds collapses
        /// every digit and separator, even when it holds whole days. The hours pair shows only when
        /// Hours is nonzero. Calling this overload directly leaves the Timespan property unchanged.
        /// </summary>
        public void SetValue(TimeSpan ts)
        {
            if ((ts.Seconds == 0) && (ts.Minutes == 0) && (ts.Hours == 0))
            {
                _digitSecondsRight.Visibility = _digitSecondsLeft.Visibility = _digitMinutessRight.Visibility = 
                    _digitMinutesLeft.Visibility = _digitHoursRight.Visibility = _digitHoursLeft.Visibility = 
                    _digitSeperatorMinutesHours.Visibility = _digitSeperatorSecondsMinutes.Visibility = Visibility.Collapsed;
            }
            else
            {
                _digitSecondsRight.Visibility = _digitSecondsLeft.Visibility = _digitMinutesLeft.Visibility =
                    _digitMinutessRight.Visibility = _digitSeperatorSecondsMinutes.Visibility = Visibility.Visible;
            }

            int secs = ts.Seconds % 60;
            _digitSecondsRight.Digit = secs % 10;
            _digitSecondsLeft.Digit = secs / 10;

            int mins = ts.Minutes % 60;
            _digitMinutessRight.Digit = mins % 10;
            _digitMinutesLeft.Digit = mins / 10;

            _digitHoursRight.Digit = ts.Hours % 10;
            _digitHoursLeft.Digit = (ts.Hours / 10) % 10;


            if (ts.Hours == 0)
            {
                _digitHoursRight.Visibility = _digitHoursLeft.Visibility = _digitSeperatorMinutesHours.Visibility = Visibility.Collapsed;
            }
            else
            {
                _digitHoursRight.Visibility = _digitHoursLeft.Visibility = _digitSeperatorMinutesHours.Visibility = Visibility.Visible;
            }

        }
        #endregion

    }
}
