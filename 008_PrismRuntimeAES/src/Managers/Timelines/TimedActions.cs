/*
 * Keeps the registered timed actions keyed by UniqueID. On each call to RunExpiredActions it picks
 * the actions whose next run is near and calls their CountDown. Timeline owns one instance, adds
 * and removes actions through it, and calls RunExpiredActions from its timer tick. The _isRunning
 * flag makes a call that arrives while another is in progress return at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Runtime.AES.Managers.Timelines
{
    internal class TimedActions
    {
        /// <summary>
        /// Keys are the actions' UniqueID strings, so one action object is held at most once.
        /// </summary>
        Dictionary<string, TimedActionBase> _actions;

        private bool _isRunning = false;

        internal TimedActions()
        {
            _actions = new Dictionary<string, TimedActionBase>();
        }

        public bool IsRunning { get { return _isRunning; } }

        public bool IsEmpty { get { return (_actions.Count == 0); } }
        public int CountActions { get { return (_actions.Count); } }

        public bool Exists(string key)
        {
            return _actions.ContainsKey(key);
        }

        public bool Exists(TimedActionBase action)
        {
            if (action == null)
            {
                return false;
            }
            return Exists(action.UniqueID);
        }

        public void AddAction(TimedActionBase action)
        {
            // Adding the same action a second time throws KeyAlreadyExistsException instead of
            // replacing the stored one.
            if (_actions.ContainsKey(action.UniqueID))
            {
                throw KeyAlreadyExistsException.Generate(action.UniqueID);
            }

            _actions.Add(action.UniqueID, action);
        }

        public void RemoveAction(string key)
        {
            // Removing an unknown key does nothing.
            if (!_actions.ContainsKey(key))
            {
                return;
            }
            _actions.Remove(key);
        }

        public void RemoveAction(TimedActionBase action)
        {
            if (action == null)
            {
                return;
            }
            RemoveAction(action.UniqueID);
        }

        public void RemoveAll()
        {
            _actions.Clear();
        }


        //Go through all the timedActions in the collection, if they are about to expire then start their countdown.
        public void RunExpiredActions()
        {
            // Returns at once while an earlier call is still in progress, so a re-entrant call
            // does nothing.
            if (IsRunning)
            {
                return;
            }
            try
            {
                _isRunning = true;


                //For each action that's enabled, about to expire and not already running start its countdown
                List<TimedActionBase> actionsWithCountdown = new List<TimedActionBase>();

                // Actions are chosen first and counted down afterwards, so CountDown can add or
                // remove actions without disturbing this loop.
                string[] keys = _actions.Keys.ToArray();
                foreach (var key in keys)
                {
                    var action = _actions[key];
                    if (action.Enabled)
                    {
                        if (!action.IsRunning)
                        {
                            if (!action.IsCountdownStarted)
                            {
                                // Skips actions whose environment has its waiting handler
                                // installed; an action with no environment is still eligible.
                                if ((action.Environment == null) || (!action.Environment.WaitingHandler.Installed))
                                {
                                    // An action is selected when its next run is at most Countdown
                                    // seconds away, and overdue times give negative values.
                                    // Example: Countdown 10, next run at 12:00:08, now 12:00:00: 8
                                    // ≤ 10, so the action is selected.
                                    if (action.NextExecutionTime.Subtract(DateTime.Now).TotalSeconds <= action.Countdown)
                                    {
                                        actionsWithCountdown.Add(action);
                                    }
                                }
                            }
                        }
                    }
                }

                foreach (var action in actionsWithCountdown)
                {
                    // The base CountDown does nothing; derived actions override it.
                    action.CountDown();
                }
            }
            finally
            {
                // Reset in finally, so an exception from CountDown does not leave every later call
                // returning early.
                _isRunning = false;
            }
        }
    }
}
