/*
 * Set counterpart of the calculated-member duplicate: copies every SetNode in the selection with
 * SetTools and writes each copy to the metadata cache. Execute acts only under a
 * SetSelectionFilter and brackets the loop with DataView.BeginUpdate and DataView.EndUpdate
 * messages that carry the environment. Nodes that are not sets are skipped, and a duplicate that
 * throws is reported and skipped so the loop continues with the next node.
 */
using Prism.Runtime.AES.Host;

using LanveRel.Visualization.CustomControls.CustomTree;
using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;
using System.Windows.Forms;
using LanveRel.InformationSourceManager.Cache;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using LanveRel.IntelliAppServices.Tools;

namespace LanveRel.InformationSharing.Views.MetaDataView.MenuCommands
{
    public class CloneSets : CustomTreeMenuItem
    {
        #region Constants.

        /// <summary>
        /// Clone Sets command identifier.
        /// </summary>
        public const string _Key = "DX_Menu_CloneSets";

        #endregion

        #region Members.
        /// <summary>
        /// The current environment.
        /// </summary>
        private Environment _env = null;
        #endregion

        #region Construction.
        /// <summary>
        /// Creates a new CloneSets object.
        /// </summary>
        internal CloneSets(Environment env)
            : base("&Duplicate", null, _Key)
        {
            // A null environment is rejected at construction; Execute later sends it with both
            // update messages.
            if (env == null)
            {
                throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("env");
            }
            this._env = env;
        }
        #endregion

        #region Execution members.
        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="tree">The owner tree.</param>
        /// <param name="filter">The selection filter.</param>
        /// <param name="selection">The nodes selection.</param>
        public override void Execute(CustomTree tree, ISelectionFilter filter,
            CustomSelectedNodes selection)
        {
            // Any other filter type returns before the begin message is sent, so no update is left
            // open.
            if (!(filter is SetSelectionFilter))
            {
                return;
            }
            Prism.Runtime.AES.Documents.Messenger.Instance.ExecuteMessage("DataView.BeginUpdate", new object[] { _env });
            // Execute the cloning command
            for (int i = 0; i < selection.Count; i++)
            {
                SetNode setNode = selection[i] as SetNode;                
                // Reset to null on each pass, so a failed duplicate leaves nothing from an earlier
                // node to store.
                Prism.Libraries.QuestionComposition.Data.Sets.Set set = null;
                if (setNode != null)
                {
                    try
                    {
                        // The copy is made from the node's original set.
                        set = SetTools.Duplicate(setNode.GetOriginalSet());
                    }
                    catch (System.Exception ex)
                    {
                        // Reported with the source tag CloneSets.Execute; set stays null and the
                        // loop moves on to the next node.
                        Prism.Runtime.Base.Online.ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "CloneSets.Execute"));
                    }
                    if (set != null)
                    {
                        // Each successful copy is written to the cache separately.
                        MetadataCache.Instance.UpdateSet(set);
                    }
                }
            }
            // Closes the update opened before the loop.
            Prism.Runtime.AES.Documents.Messenger.Instance.ExecuteMessage("DataView.EndUpdate", new object[] { _env });
        }
        #endregion
    }
}
