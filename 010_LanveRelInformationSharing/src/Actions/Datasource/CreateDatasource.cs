/*
 * Action captioned "Create Data source" that, when run, looks up the "ISW_CreateInfosource"
 * message and executes it against the environment, then reports success.
 */
using System;
using LanveRel.IntelliAppServices.Actions;
using Prism.Runtime.Common;
using Prism.Runtime.AES.Documents;

namespace LanveRel.InformationSharing.Actions.Datasource
{
    [Caption("Create Data source")]
    [ImageFromResource("Prism.Runtime.Common.Resources", "Prism.Runtime.Common.Resources.Images.TaskpaneViews.Actions.png")]    
    public class CreateDatasource : ActionBase
    {
        #region Constructor Parameters
        public CreateDatasource(Runtime.AES.Host.Environment env) : base(env)
        {
        }
        #endregion

        #region ActionBase implementation
        /// <summary>
        /// Refreshes Action state and logic.
        /// </summary>
        public override void Refresh()
        {
            // Only delegates to the base refresh and adds no state of its own.
            base.Refresh();
        }
        #endregion
       
        /// <summary>
        /// Executes action logic
        /// </summary>
        /// <param name="args">Action arguments</param>
        /// <returns>Action processing result</returns>
        protected override ActionResult ExecutionBody(ActionArgs args)
        {            
            // The message parameters are fetched by a fixed key and executed right away. If that
            // call returns, the action reports success whatever the message did.
            Messenger.Instance.ExecuteMessage(Messenger.Instance.GetMessageParameters("ISW_CreateInfosource"), Env);

            // return success
            return new ActionResult(this, true);
        }
    }
}
