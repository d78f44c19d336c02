/*
 * Delays a slider's ValueChanged event. A user change starts a timer, and listeners are notified
 * only once a tick finds no mouse button held, so a drag raises one event instead of many. The
 * attached label is updated at once on each change. Values set through ValueWithNoTimer, and
 * changes made while ChartPreferences.OnLoad is set, raise the event straight away.
 */
using System;
using System.Windows.Forms;
using DevComponents.DotNetBar.Controls;
using Prism.Runtime.Common.Timers;

namespace LanveRel.InformationSharing.Dialogs.Chart
{
    internal class TrackBarTimered:Slider
    {
        #region Instance Fields
        private UITimerWorker oUITimer;	//	timer 
        /// <summary>
        /// True from the first change until the tick that raises the event, so further changes
        /// during a drag don't start the timer again.
        /// </summary>
        private bool oStarted;
        private Label oLabel;
        /// <summary>
        /// Set only while ValueWithNoTimer assigns Value.
        /// </summary>
        private bool oLocked;
        #endregion

        #region Constructors

        public TrackBarTimered()
        {
        }
        #endregion

        #region Properties

        internal int Intervals
        {
            get
            {
                // Reads oUITimer directly, so the setter or StartTimer must have created the timer
                // first.
                return (int) oUITimer.Interval.TotalMilliseconds;
            }
            set
            {
                if (oUITimer == null)
                {
                    oUITimer = new UITimerWorker(500);
                    oUITimer.Tick += oUITimer_Elapsed;
                }
                oUITimer.Interval = TimeSpan.FromMilliseconds(value);
            }
        }

        /// <summary>
        /// Set value of TrackBarTimered without starting the timer
        /// </summary>
        public int ValueWithNoTimer
        {
            set
            {
                oLocked = true;
                Value = value;
                oLocked = false;
            }
        }

        /// <summary>
        /// Label that should be attached
        /// </summary>
        public Label LabelAttachment
        {
            get
            {
                return oLabel;
            }
            set
            {
                oLabel = value;
            }
        }
        #endregion
            
        #region Overrides

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Stopping and unhooking the timer means no further tick reaches this control after it
            // is disposed.
            if ((disposing) && (oUITimer != null))
            {
                oUITimer.Stop();
                oUITimer.Tick -= oUITimer_Elapsed; 
                oUITimer = null;
            }
        }

        protected override void OnValueChanged(EventArgs e)
        {
            // Bypassed changes raise the event at once and leave the label untouched.
            if (ChartPreferences.OnLoad || oLocked)
            {
                base.OnValueChanged(e);
                return;
            }
            if (!oStarted)
            {
                oStarted = true; 
                StartTimer();
            }

            // The label follows every change right away, even while the event itself waits for the
            // timer.
            if (oLabel!= null)
                oLabel.Text = Value.ToString();
        }
        #endregion
        /// <summary>
        /// Start timed delay before the slider value change activates
        /// </summary>
        private void StartTimer()
        {
            if (oUITimer == null)
            {
                oUITimer = new UITimerWorker(500);
                oUITimer.Tick += oUITimer_Elapsed;
            }
            oUITimer.Start();
        }

        #region Events
        private void oUITimer_Elapsed(Object sender, EventArgs e)
        {
            // MouseButtons is the current state of the mouse buttons. While any button is pressed,
            // the timer is restarted, so the event waits until the drag ends and a full interval
            // has passed.
            if(MouseButtons==MouseButtons.None)
            {
                oUITimer.Stop();
                oStarted = false;
                // The base event receives the timer's EventArgs, not the ones from the original
                // change.
                base.OnValueChanged(e);    
            }
            else
            {
                oUITimer.Restart();
            }
        }
        #endregion




    }
}
