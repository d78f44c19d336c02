/*
 * Keeps scheduled actions in a dictionary keyed by Key and starts the expired ones on thread-pool
 * threads. Add, remove, clear and RunExpiredActions take the private lock. So does the removal
 * done from a pool thread when an action throws InvalidActionException, while the lookup methods
 * read the dictionary without the lock. Each expired action is queued separately, so several can
 * run at once while the caller returns right away.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Prism.Runtime.Base;

namespace Scheduler
{
    class TimedActions
    {
        /// <summary>
        /// Keys are action keys, so at most one action per key is held.
        /// </summary>
        private Dictionary<string, TimedActionBase> _actions;
        private object _lock = new object();

        internal TimedActions()
        {
            _actions = new Dictionary<string, TimedActionBase>();
        }

        private bool _isRunning;
        public bool IsRunning
        {
            get { return _isRunning; }
        }

        public bool IsEmpty
        {
            get { return this._actions.Count == 0; }
        }
        public int CountActions
        {
            get { return _actions.Count; }
        }

        #region Methods

        public bool Exists(string key)
        {
            return this._actions.ContainsKey(key);
        }

        public bool TryGetValue(string key, out TimedActionBase action)
        {
            return _actions.TryGetValue(key, out action);
        }

        public bool Exists(TimedActionBase action)
        {
            if (action == null) return false;
            return Exists(action.Key);
        }

        /// <summary>
        /// Throws KeyNotFoundException when no action has this key.
        /// </summary>
        public DateTime GetNextExecutionTime(string key)
        {
            return this._actions[key].NextExecutionTime;
        }

        /// <summary>
        /// Adds an action in the TimedActions action list.
        /// </summary>
        /// <param name="action">the action to add in the TimedActions action list</param>
        public void AddAction(TimedActionBase action)
        {
            lock (_lock)
            {
                // An action with an existing key replaces the stored one. A null action throws
                // NullReferenceException when its Key is read.
                if (_actions.ContainsKey(action.Key))
                {
                    var lastExec = action.LastExecutionTime;
                    action.LastExecutionTime = lastExec;
                    _actions[action.Key] = action;
                }
                else
                {
                    _actions.Add(action.Key, action);
                }
            }
        }

        /// <summary>
        /// Removes an action from the TimedActions action list.
        /// </summary>
        /// <param name="key">the key of the action to remove from the TimedActions action list</param>
        public bool RemoveAction(string key)
        {
            lock (_lock)
            {
                // A null key makes the dictionary throw ArgumentNullException.
                if (!_actions.ContainsKey(key))
                {
                    return false;
                }

                _actions.Remove(key);
                return true;
            }
        }

        /// <summary>
        /// Removes an action from the TimedActions action list.
        /// </summary>
        /// <param name="action">the action to remove from the TimedActions action list</param>
        public bool RemoveAction(TimedActionBase action)
        {
            // Removal goes by the action's key, so any action sharing that key is removed, not
            // only this instance.
            if (action == null) return false;
            lock (_lock)
            {
                if (!_actions.ContainsKey(action.Key))
                {
                    return false;
                }

                _actions.Remove(action.Key);
                return true;
            }
        }

        public void RemoveAll()
        {
            lock (_lock)
            {
                _actions.Clear();
            }
        }

        /// <summary>
        /// Runs all expired actions in the TimedActions action list.
        /// </summary>
        public void RunExpiredActions()
        {
            lock (_lock)
            {
                // The flag is cleared in finally, so an exception during the scan still lets the
                // next call proceed.
                if (IsRunning) return;

                try
                {
                    _isRunning = true;

                    // ToArray takes a snapshot, so queued work can change the dictionary after the
                    // lock is released. Actions already running or not yet due are skipped.
                    var expiredActions = _actions.Values.Where(a => !a.IsRunning && a.HasExpired).ToArray();
                    foreach (var expiredAction in expiredActions)
                    {
                        // A fresh local per iteration gives each queued closure its own action.
                        var actionToRun = expiredAction;
                        // Work items start after this lock is taken and run outside it. A second
                        // work item for the same action that starts while the first holds that
                        // action's lock returns from Execute without running.
                        ThreadPool.QueueUserWorkItem((o) =>
                                                        {
                                                            try
                                                            {
                                                                actionToRun.Execute();
                                                            }
                                                            catch (InvalidActionException invalidAction)
                                                            {
                                                                // Remove the action from the queue.
                                                                if (invalidAction.Action != null)
                                                                {
                                                                    // This runs on a pool thread, so it takes the lock.
                                                                    lock (_lock)
                                                                    {
                                                                        // Removal is by key, so an action added under the
                                                                        // same key since this one was queued is removed too.
                                                                        _actions.Remove(invalidAction.Action.Key);
                                                                    }
                                                                }
                                                            }
                                                        });
                    }
                }
                finally
                {
                    _isRunning = false;
                }
            }
        }
        #endregion
    }
}
