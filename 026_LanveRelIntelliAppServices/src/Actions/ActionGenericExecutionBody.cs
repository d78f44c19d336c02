/*
 * ActionGenericExecutionBody adapts a delegate into an execution body, so an action's behaviour
 * can be replaced without subclassing.
 */
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.IntelliAppServices.Actions
{
    public class ActionGenericExecutionBody : ActionExecutionBody
    {
        public ActionGenericExecutionBody(ActionExecutionHandler handler)
        {
            ExecutionHandler = handler;
        }
        public ActionExecutionHandler ExecutionHandler { get; set; }

        /// <summary>
        /// With no handler set, it reports an error result instead of throwing, which Execute
        /// passes back as a failed run.
        /// </summary>
        public override ActionResult Execute(ActionBase action, ActionArgs args)
        {
            if (ExecutionHandler == null)
            {
                return ActionResult.CreateError(action, "generic instance is defined. yet body not set.");
            }
            return ExecutionHandler(action, args);
        }
    }
}
