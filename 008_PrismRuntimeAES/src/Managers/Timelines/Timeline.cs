using System;
using System.Linq;
using Prism.Runtime.Common.Timers;

//TIMELINE ===========================================
//This object holds a timer and queue of objects derived 
//from the TimedActionBase object
//
//Notes:
//RunExpiredActions is called (See Tick)
//

namespace Prism.Runtime.AES.Managers.Timelines
{
    /// <summary>
    /// Owns a one-second timer that drives TimedActions; the timer runs only while at least one
    /// action is held.
    /// </summary>
    public class Timeline : IDisposable
    {
        /// <summary>
        /// Tick period in milliseconds.
        /// </summary>
        private const int INTERVALS = 1000;

        private TimedActions _actions;
        private UITimerWorker _timer;

        public Timeline()
        {
            _actions = new TimedActions();
            _timer = new UITimerWorker(Timeline.INTERVALS);

            //Hook up the tick
            _timer.Tick += new EventHandler(Tick);
        }

        public bool Exists(string key)
        {
            return _actions.Exists(key);
        }

        public bool Exists(TimedActionBase action)
        {
            return _actions.Exists(action);
        }

        public void AddAction(TimedActionBase action)
        {
            if (action == null)
            {
                return;
            }

            // A duplicate UniqueID throws here before the timer is touched.
            _actions.AddAction(action);

            if (_actions.CountActions > 0)
            {
                //If the timer is off turn it on.
                if (!_timer.IsEnabled)
                {
                    _timer.Start();
                }
            }
        }

        public void RemoveAction(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return;
            }
            _actions.RemoveAction(key);

            // Stops the timer once the last action is gone so idle timelines do not tick.
            if (_actions.IsEmpty)
            {
                _timer.Stop();
            }
        }

        public void RemoveAction(TimedActionBase action)
        {
            if (action == null)
            {
                return;
            }
            _actions.RemoveAction(action);

            if (_actions.IsEmpty)
            {
                _timer.Stop();
            }
        }

        public void ClearAllActions()
        {
            _actions.RemoveAll();
            // Always true right after RemoveAll.
            if (_actions.IsEmpty)
            {
                _timer.Stop();
            }
        }
        //Every second look through the scheduled actions for ones that have expired.
        private void Tick(object sender, EventArgs e)
        {
            RunExpiredActions();
        }

        //Look for expired actions.. if so perform those actions.
        private void RunExpiredActions()
        {
            _actions.RunExpiredActions();
        }

        #region IDisposable Members

        public void Dispose()
        {
            if (_timer == null)
            {
                return;
            }
            _timer.Stop();
            // Removing a new delegate works because delegate equality compares target and method.
            _timer.Tick -= new EventHandler(Tick);
            // After Dispose, adding or removing actions throws NullReferenceException because the
            // timer is gone.
            _timer = null;
        }
        #endregion
    }
}
