/*
 * Replacement for an action's own ExecutionBody, registered through ActionManifest.
 */
namespace LanveRel.IntelliAppServices.Actions
{
    public abstract class ActionExecutionBody
    {
        public abstract ActionResult Execute(ActionBase action, ActionArgs args);
    }
}
