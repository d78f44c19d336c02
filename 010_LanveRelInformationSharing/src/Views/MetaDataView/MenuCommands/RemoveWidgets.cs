using System.Collections.Generic;

using Prism.Runtime.AES.Host;

using LanveRel.Visualization.CustomControls.CustomTree;
using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;
using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using LanveRel.RepositoryServices;
using LanveRel.Repository.Interfaces;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSharing.Views.MetaDataView.MenuCommands
{
    /// <summary>
    /// Context-menu command that deletes the files behind the selected widget nodes from the
    /// repository.
    /// </summary>
    public class RemoveWidgets: CustomTreeMenuItem
    {
        #region Constants.
        /// <summary>
        /// Remove widgets command identifier.
        /// </summary>
        public const string _Key = "DX_Menu_RemoveWidgets";
        #endregion Constants.

        #region Members.
        /// <summary>
        /// The current environment.
        /// </summary>
        private Environment _env = null;

        /// <summary>
        /// Defines whether the removal needs to be silent
        /// </summary>
        private bool _silentRemoval = false;
        #endregion Members.

        #region Properties
        /// <summary>
        /// When true, the repository removal runs with its silent flag set.
        /// </summary>
        internal bool SilentRemoval
        {
            get
            {
                return _silentRemoval;
            }
            set
            {
                _silentRemoval = value;
            }
        }
        #endregion

        #region Construction.
        /// <summary>
        /// Creates a new RemoveWidgets object.
        /// </summary>
        internal RemoveWidgets(Environment env)
            : base("Dele&te", null, _Key)
        {
            PrismNullArgumentException.VerifyNotNull(env, "env");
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
            // Every selected node must be a WidgetNode; any other node makes the cast null and
            // throws before anything is removed.
            List<IFile> filesList = new List<IFile>(selection.Count);
            for (int i = 0; i < selection.Count; i++)
            {
                filesList.Add((selection[i] as WidgetNode).WidgetData.File);
            }
            RepositoryDocument.GetInstance().Remove(filesList, _silentRemoval);
            // Focus goes back to the tree after the removal.
            tree.Focus();
        }
        #endregion
    }
}
