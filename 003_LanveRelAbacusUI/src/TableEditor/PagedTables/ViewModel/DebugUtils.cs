/*
 * Holds a list of actions plus, for each action, lists of actions meant to run before or after it,
 * keyed by the action itself. The indexer picks the pre or post list for a given action.
 * DebugTimePerformanceUtils starts from an empty list.
 */
using System;
using System.Collections.Generic;

namespace LanveRel.Abacus.UI.TableEditor.PagedTables.ViewModel
{
    public abstract class DebugUtilsBase
    {
        protected List<Action> _actions;
        protected Dictionary<Action, List<Action>> _preActions;
        protected Dictionary<Action, List<Action>> _postActions;
        
        public enum Behavior 
        { 
            PreAction,
            PostAction
        }

        public DebugUtilsBase(List<Action> actions)
        {
            _actions = actions;
        }

        public List<Action> Actions
        {
            get { return _actions; }
            protected set { _actions = value; }
        }

        public Dictionary<Action, List<Action>> PreActions
        {
            get { return _preActions; }
            protected set { _preActions = value; }
        }

        public Dictionary<Action, List<Action>> PostActions
        {
            get { return _postActions; }
            protected set { _postActions = value; }
        }

        /// <summary>
        /// Returns an semi-ordered list of actions
        /// including the action parameter in the orderer behavior
        /// </summary>
        public IEnumerable<Action> this[Action action, Behavior behavior]
        {
            // The dictionary lookup throws KeyNotFoundException when the action has no entry; a
            // behavior value outside the enum returns null.
            get
            {
                switch (behavior)
                {
                    case Behavior.PreAction:
                        return PreActions[action];
                    case Behavior.PostAction:
                        return PostActions[action];
                    default:
                        return null;
                }
            }
        }
    }

    public class DebugTimePerformanceUtils : DebugUtilsBase
    {
        private Action _action;

        public DebugTimePerformanceUtils() : base(new List<Action>())
        {
        }
    }
}
