using System;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Branding;
using LanveRel.InformationSharing.Actions.Resources;
using LanveRel.InformationSharing.Documents;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Actions;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Resources.Branding;

namespace LanveRel.InformationSharing.Actions
{
    /// <summary>
    /// Action class for the "Refresh Document" action. <para />
    /// 
    /// This action re-calculates the the document in the current context.
    /// 
    /// </summary>
    [ImageFromResource("LanveRel.InformationSharing", "LanveRel.InformationSharing.Actions.Resources.Images.refresh.png")]
    public class RefreshAllDocument : ActionBase
    {
        #region Constructors
        /// <summary>
        /// Initializing a new instance of the <see cref="RefreshAllDocument"/> class. <para />
        /// Create the default instance of the Action
        /// </summary>
        public RefreshAllDocument(Prism.Runtime.AES.Host.Environment env) : base(env)
        {
            Caption = ActionsResources.RefreshAllDocumentCaption;
            this.Tooltip = BrandStringFormatter.Convert(new[]{ActionsResources.RefreshAllDocumentTooltip, Brand.Brand_prism});
        }

        #endregion

        #region Methods


        /// <summary>
        /// Handles the refresh for the Action
        /// </summary>
        public override void Refresh()
        {
            // The action is enabled only when the host's container root is a PrismDocument, which
            // is the same check ExecutionBody repeats.
            base.Refresh();

            bool enabled = false;

            if (Host != null && Host.Container != null)
            {
                var doc = Host.Container.Root as PrismDocument;
                if (doc != null)
                {
                    enabled = true;
                }
            }

            this.Enabled = enabled;
        }

        /// <summary>
        /// Executes the action's business logic.
        /// </summary>
        /// <param name="args">Action arguments</param>
        /// <returns>The result of the execution</returns>
        protected override ActionResult ExecutionBody(ActionArgs args)
        {
            // This is checked again at run time because the enabled state can be stale by the time
            // the action runs.
            var doc = Host.Container.Root as PrismDocument;
            if (doc == null)
            {
                return ActionResult.CreateError(this, BrandStringFormatter.Convert(new[]{"{0} document not found", Brand.Brand_prism}));
            }

            // The refresh command is made in the context of the whole document, so every element
            // under the root is recalculated.
            var cmd = doc.CreateContextCommand("IntelliApp_RefreshElement") as RefreshCommand;
            cmd.Execute();

            return new ActionResult(this, true);
        }
        #endregion
    }
}
