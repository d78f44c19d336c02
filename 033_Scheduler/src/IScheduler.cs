using System;
using System.Linq;

namespace Scheduler
{
    /// <summary>
    /// Public face of a scheduler; actions are identified by their key string.
    /// </summary>
    public interface IScheduler
    {
        bool IsRunning { get;}

        /// <summary>
        /// True while the action with this id is executing.
        /// </summary>
        bool IsActionRunning(string id);

        /// <summary>
        /// Adds an action in the TimedActions action list.
        /// </summary>
        /// <param name="action">the action to add in the TimedActions action list</param>
        void AddAction(TimedActionBase action);

        /// <summary>
        /// Removes an action from the TimedActions action list.
        /// </summary>
        /// <param name="action">the action to remove from the TimedActions action list</param>
        /// <returns>true if the action is removed, false if it was not found</returns>
        bool RemoveAction(TimedActionBase action);
        
        /// <summary>
        /// Removes an action from the TimedActions action list.
        /// </summary>
        /// <param name="id">the id of the action to remove from the TimedActions action list</param>
        /// <returns>true if the action is removed, false if it was not found</returns>
        bool RemoveAction(string id);
        
        #region Getters
        
        bool TryGet(string id, out TimedActionBase action);

        /// <summary>
        /// Next time the action with this id comes due.
        /// </summary>
        DateTime GetNextExecutionTime(string id);
        #endregion

        /// <summary>
        /// Stops the scheduling process;
        /// </summary>
        void Stop();

        /// <summary>
        /// Starts the scheduling process;
        /// </summary>
        /// <returns>True if the process was started from stopped.</returns>
        bool Start();
    }
}
