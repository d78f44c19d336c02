/*
 * Wraps a DispatcherTimer that ticks at Render priority on the dispatcher of the creating thread,
 * and counts ticks since the timer was last enabled or disabled. Start, Stop and the IsEnabled
 * setter all go through the virtual Enabled property, which zeroes the count unless Restart is
 * running.
 */
using System;
using System.Reflection;

using System.Windows.Threading;

namespace Prism.Runtime.Common.Timers
{
	[Obfuscation(Exclude=true,ApplyToMembers=true)]
	public class UITimerWorker : DispatcherTimer
	{
		protected int _tickCount;
        protected bool _restarting = false;

        public UITimerWorker() : this(20)
		{
		}

        public UITimerWorker(int interval) : base(DispatcherPriority.Render, Dispatcher.CurrentDispatcher)
        {
            this.Interval = TimeSpan.FromMilliseconds(interval);
            Tick += UITimerWorker_Tick;
        }

		private object _tag;
		public object Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}

		public int TickCount
		{
			get { return _tickCount; }
			set { _tickCount = value; }
		}


		/// <summary>
		/// A stopped timer is simply started with a fresh count. A running one is stopped and
		/// started with _restarting set, so the Enabled setter keeps the tick count.
		/// </summary>
		public virtual void Restart()
		{
			if (!Enabled)
			{
				Start();
				return;
			}
			_restarting = true;
			Stop();
			Start();
			_restarting = false;
		}

		protected virtual void UITimerWorker_Tick(object sender, EventArgs e)
		{
			_tickCount++;
        }

        /// <summary>
        /// These hide the base members, so calls made through a DispatcherTimer reference skip the
        /// count reset.
        /// </summary>
        new public bool IsEnabled { get => base.IsEnabled; set => Enabled = value; }
        new public void Start() { Enabled = true; }
        new public void Stop() { Enabled = false; }

        new public virtual bool Enabled { get => base.IsEnabled; set
            {
                base.IsEnabled = value;
                if (!_restarting)
                {
                    _tickCount = 0;
                }
            }
        }
        
    }
}
