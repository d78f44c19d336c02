using System;
using System.Linq;
using System.Threading;
using System.Timers;

namespace Scheduler
{
    /// <summary>
    /// Owns the action list and a timer that checks for due actions every five seconds; the timer
    /// only exists while there are actions.
    /// </summary>
    public class Timeline : IDisposable
    {
        #region Properties

        private const int INTERVALS = 5000;

        private System.Timers.Timer _timer;

        public bool IsUpdating { get; private set; }

        private TimedActions _actions;

        private object _lock = new object();

        #endregion properties' region

        public Timeline()
        {
            _actions = new TimedActions();
        }

        #region Timer & Update Mutex

        /// <summary>
        /// Instanciates and start the timer
        /// </summary> 
        private void InitTimer()
        {
            // Clear to re-start
            if (_timer != null)
            {
                DisposeTimer();
            }

            // System.Timers raises Elapsed on pool threads, so ticks can overlap; the lock in
            // TimerTick serialises them.
            _timer = new System.Timers.Timer(INTERVALS);
            _timer.Elapsed += TimerTick;
            _timer.Start();
        }

        /// <summary>
        /// Removes and destroys the timer
        /// </summary>   
        private void DisposeTimer()
        {
            if (_timer == null)
            {
                return; // Already disposed.
            }

            _timer.Stop();
            _timer.Elapsed -= TimerTick;
            _timer.Dispose();
            _timer = null;
        }

        #endregion

        /// <summary>
        /// While updating, timer ticks skip running actions until EndUpdate.
        /// </summary>
        public void BeginUpdate()
        {
            lock (_lock)
            {
                IsUpdating = true;
            }
        }

        public void EndUpdate()
        {
            lock (_lock)
            {
                IsUpdating = false;
            }
        }

        #region Actions

        public bool Exists(string key)
        {
            return _actions.Exists(key);
        }
        public bool Exists(TimedActionBase action)
        {
            return _actions.Exists(action);
        }
        public DateTime GetNextExecutionTime(string key)
        {
            return _actions.GetNextExecutionTime(key);
        }

        /// <summary>
        /// A null action is ignored; adding the first action starts the timer.
        /// </summary>
        public void AddAction(TimedActionBase action)
        {
            lock (_lock)
            {
                if (action == null) return;

                TimedActionBase sameAction;

                // Check if such action exists
                if (_actions.TryGetValue(action.Key, out sameAction))
                {
                    // If running, just replace schedule info
                    if (sameAction.IsRunning)
                    {
                        sameAction.ScheduleInfo = action.ScheduleInfo;
                        return;
                    }
                    // Else, replace the whole action
                    else
                    {
                        _actions.RemoveAction(action.Key);
                    }
                }

                _actions.AddAction(action);
                if (_timer == null)
                {
                    this.InitTimer();
                }
            }
        }

        /// <summary>
        /// Removes an action from the TimedActions action list.
        /// </summary>
        /// <param name="key">the key of the action to remove from the TimedActions action list</param>
        /// <returns>true if the action is removed, false if it was not found</returns>
        public bool RemoveAction(string key)
        {
            lock (_lock)
            {
                if (String.IsNullOrEmpty(key)) return false;

                var wasRemoved = false;

                wasRemoved = _actions.RemoveAction(key);

                // The timer is stopped once the list is empty, and started again by the next
                // AddAction.
                if (_actions.IsEmpty)
                {
                    DisposeTimer();
                }

                return wasRemoved;
            }
        }

        /// <summary>
        /// Removes an action from the TimedActions action list.
        /// </summary>
        /// <param name="action">the action to remove from the TimedActions action list</param>
        /// <returns>true if the action is removed, false if it was not found</returns>
        public bool RemoveAction(TimedActionBase action)
        {
            lock (_lock)
            {
                if (action == null) return false;

                var wasRemoved = false;

                wasRemoved = _actions.RemoveAction(action);

                if (_actions.IsEmpty)
                {
                    DisposeTimer();
                }

              return wasRemoved;
            }
        }

        public void ClearAllActions()
        {
            lock (_lock)
            {
                _actions.RemoveAll();
                DisposeTimer();
            }
        }

        public bool TryGet(string id, out TimedActionBase action)
        {
            return _actions.TryGetValue(id, out action);
        } 

        #endregion

        #region Handlers

        /// <summary>
        /// Runs under the same lock as add and remove so the list is not changed during the scan.
        /// </summary>
        private void TimerTick(object sender, ElapsedEventArgs e)
        {
            lock (_lock)
            {
                if (IsUpdating) return;

                _actions.RunExpiredActions();
            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            DisposeTimer();
        } 

        #endregion
    }
}
