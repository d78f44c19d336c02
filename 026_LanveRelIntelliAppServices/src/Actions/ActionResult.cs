/*
 * ActionResult records which action ran, whether it succeeded, and any value it produced.
 */
using LanveRel.IntelliAppServices.Parameters;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.IntelliAppServices.Actions
{
    public class ActionResult
    {
        public ActionResult(ActionBase action, bool successfull) : this(action, null, successfull)
        {
        }
        /// <summary>
        /// The action is mandatory; the result value may be null, as in the two-argument
        /// constructor.
        /// </summary>
        public ActionResult(ActionBase action, IntelliValue result, bool successfull)
        {
            PrismNullArgumentException.VerifyNotNull(action, nameof(action));
            Action = action;
            Result = result;
            SuccessfullyExecuted = successfull;
        }

        public ActionBase Action { get; private set; }
        public IntelliValue Result { get; private set; }
        public bool SuccessfullyExecuted { get; private set; }

        /// <summary>
        /// Wraps the message in an Error-typed IntelliValue from the action's environment and marks
        /// the run unsuccessful.
        /// </summary>
        public static ActionResult CreateError(ActionBase action, string errorMessage)
        {
            return new ActionResult(action, new IntelliValue(action.Env, IntelliValueType.Error, errorMessage), false);
        }
    }
}
