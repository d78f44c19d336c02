/*
 * Menu command captioned "Clear All" that deletes, in one repository call, every file listed under
 * a repository filter node. Execute reads the node from the RepositoryFilterSelectionFilter's last
 * selection rather than from the selection argument. It gathers the file of each child node of
 * that filter node and hands the whole batch to RepositoryDocument.
 */
using System;
using System.Collections.Generic;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Common;
using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;
using LanveRel.RepositoryServices;
using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using LanveRel.Repository.Interfaces;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Views.MetaDataView.MenuCommands
{
    public class ClearRepositoryFilterNode : CustomTreeMenuItem
    {
        #region Constants.
        /// <summary>
        /// Clear repository filter node command identifier.
        /// </summary>
        public const string _Key = "DX_Menu_ClearFilterNode";
        #endregion Constants.

        #region Members.
        /// <summary>
        /// The current environment.
        /// </summary>
        Environment _env = null;
        #endregion Members.

        #region Construction.
        /// <summary>
        /// Creates a new ClearRepositoryFilterNode object.
        /// </summary>
        internal ClearRepositoryFilterNode(Environment env)
            : base("&Clear All", null, _Key)
        {
            // A null environment is rejected here, so the command cannot be built without one.
            if (env == null)
            {
                throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("env");
            }

            // The ChangeAggregation base sets this to false; this item sets it to true, as
            // ChangeMeasureAggregation does.
            IsFirstInGroup = true;
            _env = env;
        }
        #endregion

        #region Execution members.
        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="tree">The owner tree.</param>
        /// <param name="filter">The selection filter.</param>       
        /// <param name="selection">The nodes selection.</param>
        public override void Execute(CustomTree tree, ISelectionFilter filter, CustomSelectedNodes selection)
        {
            // The command acts only for a repository filter selection; for any other filter it
            // returns without changing anything.
            if (!(filter is RepositoryFilterSelectionFilter))
            {
                return;
            }
            RepositoryFilterSelectionFilter selectionFilter = filter as RepositoryFilterSelectionFilter;
            // A null or empty LastSelection leaves no filter node to clear, so the command ends
            // here.
            if (selectionFilter.LastSelection == null || selectionFilter.LastSelection.IsEmpty)
            {
                return;
            }

            // Only the first element of the last selection is used; if it is not a
            // RepositoryFilterNode, or has no child nodes, there is nothing to delete.
            RepositoryFilterNode filterNode = selectionFilter.LastSelection[0] as RepositoryFilterNode;
            if (filterNode == null || !filterNode.HasNodes)
            {
                return;
            }
            // The array is sized to the child count, so each child contributes exactly one file,
            // in the order of the filter node's children.
            IFile[] toDelete = new IFile[filterNode.Nodes.Count];
            for (int i = 0; i < filterNode.Nodes.Count; i++)
            {
                toDelete[i] = (filterNode.Nodes[i] as RepositoryDataNode).CachedObject.File;
            }

            // All collected files go to RepositoryDocument in a single Remove call, with false in
            // the position where RemoveWidgets passes its silent-removal setting.
            RepositoryDocument.GetInstance().Remove(toDelete, false);
        }
        #endregion Execution members.      
    }
}
