/*
 * ActionExecutionException is an InvalidOperationException whose message names the action that
 * failed.
 */
using System;

namespace LanveRel.IntelliAppServices.Actions
{
    public class ActionExecutionException : InvalidOperationException
    {
        /// <summary>
        /// Prefixes the caption: caption "Export" and message "no data" give "Failed to execute
        /// Export, no data".
        /// </summary>
        public static ActionExecutionException Generate(ActionBase action, string message)
        {
            return new ActionExecutionException("Failed to execute " + action.Caption + ", " + message);
        }
        public ActionExecutionException(string msg)
            : base(msg)
        {

        }
    }
}
