/*
 * ActionChain runs the actions stored in its Actions parameter in order, all with the same
 * ActionArgs, and stops at the first action that fails.
 */
using System;
using System.Linq;
using LanveRel.IntelliAppServices.Parameters;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.IntelliAppServices.Actions
{
    /// <summary>
    /// SetAttachedAttributes turns this declaration into the Actions parameter that
    /// ActionsParameter reads.
    /// </summary>
    [DeclareParameter(ActionChain.Parameter_Actions, "Actions", "Chain of actions to be executed as sequence", IntelliValueType.Action)]
    [DeclareResult(IntelliValueType.Void)]
    public class ActionChain : ActionBase
    {
        public const string Parameter_Actions = "Actions";
        public ActionChain(Environment env)
            : base(env)
        {
        }
        public IntelliParameter ActionsParameter
        {
            get
            {
                return Parameters[Parameter_Actions];
            }
        }
        /// <summary>
        /// Values that are not actions are skipped. An empty chain succeeds, and otherwise the last
        /// result run is returned: with three actions where the second fails, the third never runs
        /// and the second's result is returned.
        /// </summary>
        protected override ActionResult ExecutionBody(ActionArgs args)
        {
            ActionResult result = new ActionResult(this, true);
            foreach (var action in ActionsParameter.Values.Where(value => value.IsAction).Select(value => value.ValueAsAction))
            {
                result = action.Execute(args);
                if (!result.SuccessfullyExecuted)
                {
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// Adds no rule of its own; assignments are checked exactly as in ActionBase.
        /// </summary>
        public override IntelliValidationResult ValidateAssignment(IntelliParameter param, IntelliValue o)
        {
            return base.ValidateAssignment(param, o);
        }
    }
}
