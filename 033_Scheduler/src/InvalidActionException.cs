/*
 * An exception that carries the failed timed action, so TimedActions can remove that action by its
 * key.
 */
using System;
using Prism.Runtime.Base;

namespace Scheduler
{
    public class InvalidActionException : Exception
    {
        public InvalidActionException(TimedActionBase action)
            : base("invalid action")
        {
            Action = action;
        }
        
        public TimedActionBase Action { get; private set; }
    }
}
