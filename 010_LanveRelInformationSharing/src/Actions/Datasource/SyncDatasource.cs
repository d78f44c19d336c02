/*
 * Synchronizes the selected data sources and can optionally refresh the whole document. Execution
 * first goes through the data sources resolved from the "Datasource to Synchronize" parameter: if
 * there is one, a "Non Local Data Source" error box naming it is shown and an error result is
 * returned. Otherwise a command chain is built. When AutoRefresh resolves to true and the host
 * root is a PrismDocument, the chain holds a refresh command that also updates metadata and the
 * data source. The chain is then run and success is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Actions;
using LanveRel.IntelliAppServices.Parameters;
using Prism.Runtime.Common;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Tools;
using LanveRel.IntelliAppServices.Data;
using Prism.Runtime.Base.Tools;
using LanveRel.InformationSharing.Actions.Resources;

namespace LanveRel.InformationSharing.Actions.Datasource
{
    [DeclareParameter(SyncDatasource.Prm_Datasource, "Datasource to Synchronize", "Selected Data sources to Synchronize when clicked.", IntelliValueType.DataSourceDocument, true, true)]
    [DeclareParameter(SyncDatasource.Prm_AutoRefresh, "Refresh Entire Document",             
        "Defines whether the entire Document will be refreshed after the synchronization ends.", 
        IntelliValueType.Bool, false, false)]
    [ImageFromResource("LanveRel.InformationSharing", "LanveRel.InformationSharing.Actions.Resources.Images.syncDatasource.png")]
    public class SyncDatasource : ActionBase
    {
        #region Constructor Parameters

        /// <summary>
        /// The value of this key is the same text as the parameter caption declared in the
        /// attribute.
        /// </summary>
        public const string Prm_Datasource = "Datasource to Synchronize";
        public const string Prm_AutoRefresh = "AutoRefresh";
        /// <summary>
        /// Besides setting the caption and tooltip from resources, the constructor assigns true to
        /// AutoRefresh, so a refresh is requested unless the user changes it.
        /// </summary>
        public SyncDatasource(Runtime.AES.Host.Environment env) : base(env)
        {
            Caption = ActionsResources.SyncDatasourceCaption;
            Tooltip = ActionsResources.SyncDatasourceTooltip;

            // set default values
            Parameters[Prm_AutoRefresh].Assign(new IntelliValue(env, IntelliValueType.Bool, true));
        }

        #endregion

        #region ActionBase implementation

        /// <summary>
        /// Refreshes Action state and logic.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();         
        }
        #endregion

        protected override ActionResult ExecutionBody(ActionArgs args)
        {
            IEnumerable<DataSourceDocument> dss =
                Parameters[Prm_Datasource].ResolvedValues.OfType<DataSourceDocument>();

            #region Validate all data sources are not PRISM
            // Returns at the first resolved data source, so execution gets past this loop only
            // when no DataSourceDocument resolves.
            foreach (DataSourceDocument ds in dss)
            {
                string msg = String.Format("The Data source, '{0}', works against Remote server, thus cannot be Synchronized.", ds.Title);
                Env.FrameManager.ShowMessageBox(msg, "Non Local Data Source",
                  System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return ActionResult.CreateError(this, "data source cannot be synchronized");
            }
            #endregion


            ExeChain cmds = new ExeChain(Env);
            
            // All three checks must pass. If the parameter has no resolved bool, FirstOrDefault
            // yields false and no refresh is queued.
            if (Parameters.Contains(Prm_AutoRefresh) && !Parameters[Prm_AutoRefresh].IsEmpty &&
                Parameters[Prm_AutoRefresh].ResolvedValues.OfType<bool>().FirstOrDefault())
            {
                // When the root is any other document type, nothing is added and the chain stays
                // empty.
                if (Host.Root is PrismDocument)
                {
                    // create the refresh command
                    RefreshCommand refCmd = (((PrismDocument)Host.Root).CreateContextCommand("IntelliApp_RefreshElement") as RefreshCommand);
                    // These two flags make the refresh command also update the metadata and mark
                    // the refresh as a data source update.
                    refCmd.UpdatePrismMetadata = true;
                    refCmd.IsUpdatingDatasource = true;
                    cmds.AddCommand(refCmd);
                }
            }
            // The chain runs even when it is empty.
            cmds.Execute();

            return new ActionResult(this, true);
        }
    }
}
