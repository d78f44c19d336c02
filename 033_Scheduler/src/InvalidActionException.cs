using System;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Reflection;
using Prism.Runtime.Base.Reporting;

namespace Scheduler
{
    /// <summary>
    /// Thrown from an action to have the scheduler drop it from the list.
    /// </summary>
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
