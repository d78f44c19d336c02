using System;
using System.Windows;
using System.Windows.Forms;

namespace Prism.Runtime.Common.Controls
{
	/// <summary>
	/// A textbox holding an internal timer. When the timer ticks, the TimerTick event is raised
	/// and the timer is stopped.
	/// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class TimerTextbox : System.Windows.Forms.TextBox
	{
		/// <summary>
		/// The Windows Forms timer raises Tick on the UI thread, so TimerTick handlers may touch
		/// the control directly.
		/// </summary>
		private System.Windows.Forms.Timer _timer;
		private const int _Interval = 200; 

		public TimerTextbox()
		{
			_timer = new System.Windows.Forms.Timer();
			_timer.Interval = _Interval;
			_timer.Tick += new System.EventHandler(_timer_Tick);
		}

        /// <summary>
		/// Gets /sets the interval (in milliseconds) of the internal timer. Default is 200ms
		/// </summary>
		public int Interval
		{
			get
			{
				return this._timer.Interval;
			}
			set
			{
				// Values of zero or less are rejected here, before they reach the timer.
				if (value < 1)
				{
					throw new System.ArgumentException("Invalid interval, Must be larger than 0");
				}
				this._timer.Interval = value;
			}
		}

		protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
		{
			base.OnKeyDown(e);
		}
		

		protected override  void OnKeyUp(System.Windows.Forms.KeyEventArgs e)
		{
			base.OnKeyUp(e);
		}

		public event System.EventHandler TimerTick;

		/// <summary>
		/// One-shot behaviour: subscribers get one TimerTick for each time the timer is started,
		/// and the timer is stopped after they run.
		/// </summary>
		private void _timer_Tick(object sender, System.EventArgs e)
		{
            if (this.TimerTick != null)
			{
                this.TimerTick(this, e);
			}
			// Stopping after the handlers run means a tick is raised once per start rather than
			// repeating every Interval.
			_timer.Stop();
		}
	}
}
