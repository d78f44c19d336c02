/*
 * Registers a databound action captioned "Test Panels2" with the apply-scope image. It declares no
 * parameters, its constructor only passes the environment to the base, and its execution body
 * returns null.
 */
using System;
using LanveRel.IntelliAppServices.Actions;
using Prism.Runtime.Common;

namespace LanveRel.InformationSharing.Actions.Internal
{
    [Caption("Test Panels2")]
    [ImageFromResource("Prism.Runtime.Common.Resources", "Prism.Runtime.Common.Resources.Images.Actions.apply_scope.png")]    
    public class TestPanelsAction : DataboundActionBase
    {
        public TestPanelsAction(Runtime.AES.Host.Environment env)
            : base(env)
        {
        }

        protected override ActionResult ExecutionBody(ActionArgs args)
        {
            return null;
        }
    }
}
