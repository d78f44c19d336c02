/*
 * Menu command captioned "Duplicate" that copies each selected calculated member and stores the
 * copy in the metadata cache. Execute runs only under a member selection filter and wraps the
 * whole batch between DataView.BeginUpdate and DataView.EndUpdate messages that carry the
 * environment. For each CalculatedMemberNode it duplicates the node's original member through
 * CMTools. Selected nodes of other types are skipped, and a failed duplicate is reported and
 * skipped without stopping the loop.
 */
using System;

using Prism.Runtime.AES.Host;

using LanveRel.Visualization.CustomControls.CustomTree;
using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;
using System.Windows.Forms;
using LanveRel.InformationSourceManager.Cache;
using Prism.Runtime.Base.Exceptions;
using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using LanveRel.InformationSourceManager.Tools;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using LanveRel.IntelliAppServices.Tools;   
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Views.MetaDataView.MenuCommands
{
    public class CloneCalcs : CustomTreeMenuItem
    {
        #region Constants.

        /// <summary>
        /// Clone calculated member command identifier.
        /// </summary>
        public const string _Key = "DX_Menu_CloneCalcs";

        #endregion

        #region Members.
        /// <summary>
        /// The current environment.
        /// </summary>
        private Environment _env = null;
        #endregion

        #region Construction.

        /// <summary>
        /// Creates a new CloneCalcs object.
        /// </summary>
        internal CloneCalcs(Environment env)
            : base("&Duplicate", null, _Key)
        {
            // The environment is required because Execute sends it with both update messages.
            if (env == null)
            {
                throw Exceptions.NullReference("env");
            }
            this._env = env;
        }

        #endregion

        #region Execution members
        /// <summary>
        /// Executes the clone command.
        /// </summary>
        /// <param name="tree">The owner tree.</param>
        /// <param name="filter">The selection filter.</param>
        /// <param name="selection">The nodes selection.</param>
        public override void Execute(CustomTree tree, ISelectionFilter filter, CustomSelectedNodes selection)
        {
            // Duplicating acts only on member selections; any other filter returns before the
            // begin message is sent, so no begin/end pair is left open.
            if(!(filter is MemberSelectionFilter))
            {
                return;
            }
            // The begin and end messages bracket every cache update made in the loop below.
            Prism.Runtime.AES.Documents.Messenger.Instance.ExecuteMessage("DataView.BeginUpdate", new object[] { _env });
            for (int i = 0; i < selection.Count; i++)
            {
                CalculatedMemberNode calcNode = selection[i] as CalculatedMemberNode;                                               
                // cm is declared inside the loop, so it starts as null for each node and a failed
                // duplicate never reuses the previous node's copy.
                CalculatedMember cm = null;
                if (calcNode != null)
                {
                    try                    
                    {
                        // The copy is made from the member returned by GetOriginalMember, not from
                        // the node itself.
                        cm = CMTools.Duplicate(calcNode.GetOriginalMember());
                    }
                    catch (Exception ex)
                    {
                        // The failure is reported through ErrorReporting and cm stays null, so
                        // this node gets no copy while the rest of the selection is still
                        // processed.
                        Prism.Runtime.Base.Online.ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "CloneCalcs.Execute"));
                    }
                    
                  
                    if (cm != null)
                    {

                        // Only a successful copy reaches the cache, one update per duplicated
                        // member.
                        MetadataCache.Instance.UpdateCalculatedMember(cm);
                    }
                }
            }
            // Sent after the loop, closing the update opened before it.
            Prism.Runtime.AES.Documents.Messenger.Instance.ExecuteMessage("DataView.EndUpdate", new object[] { _env });
        }
        #endregion
    }
}
