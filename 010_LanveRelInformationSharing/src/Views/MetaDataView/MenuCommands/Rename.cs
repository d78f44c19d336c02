using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Menus;

using LanveRel.Visualization.CustomControls.CustomTree;
using LanveRel.InformationSharing.Views.RenameView;
using LanveRel.InformationSourceManager.Cache;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.InformationSharing.Documents;
using LanveRel.Repository.Interfaces;
using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;
using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using LanveRel.IntelliAppServices;
using LanveRel.InformationSharing.Tools.MetadataMenu.Members;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Base.Online;
using Prism.Libraries.QuestionComposition.Data.Sets;
using LanveRel.InformationSourceManager.Documents;

using LanveRel.RepositoryServices;
using Prism.Runtime.Common.Controls;
 

using DevComponents.DotNetBar;
using System.Windows.Forms;
using System;
using LanveRel.InformationSharing.Serialization;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Views.MetaDataView.MenuCommands
{
    /// <summary>
    /// The rename menu command base-class.
    /// </summary>
    public abstract class Rename : CustomTreeMenuItem
    {
        #region Members.
        /// <summary>
        /// The current environment.
        /// </summary>
        protected Environment _env = null;
        #endregion Members.

        #region Construction.
        /// <summary>
        /// Creates a new Rename object.
        /// </summary>
        internal Rename(Environment env, string caption, string key)
            : base(caption, null, key)
        {
            PrismNullArgumentException.VerifyNotNull(env, "env");
            this._env = env;
        }
        #endregion

        #region Execution members.
        /// <summary>
        /// Creates the arguments of the rename view, or null when nothing can be renamed.
        /// </summary>
        protected abstract RenameViewArgs CreateRenameViewArgs(CustomTree tree, ISelectionFilter selectionFilter, CustomSelectedNodes selection);

        /// <summary>
        /// Applies the new caption chosen by the user.
        /// </summary>
        protected abstract void ApplyRename(CustomTree tree, ISelectionFilter selectionFilter, CustomSelectedNodes selection, string newCaption);

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="tree">The owner tree.</param>
        /// <param name="filter">The selection filter.</param>
        /// <param name="selection">The nodes selection.</param>
        public override void Execute(CustomTree tree, ISelectionFilter filter, CustomSelectedNodes selection)
        {
            // Subclasses return null to veto the command, and then no dialog is shown.
            RenameViewArgs args = CreateRenameViewArgs(tree, filter, selection);
            if (args == null)
            {
                return;
            }
            PrismDialogResultArgs result = _env.FrameManager.ShowFloatingModal(typeof(RenameView.RenameView), new object[] { args });
            if (result.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                // On OK the dialog's first return value is the new caption string; any other
                // result leaves everything unchanged.
                ApplyRename(tree, filter, selection, (string)((object[])result.ReturnValues)[0]);
            }
            // Focus returns to the tree whether or not the rename was applied.
            tree.Focus();
        }
        #endregion
    }

    /// <summary>
    /// Renames one saved widget, rejecting any name another widget already uses.
    /// </summary>
    public class RenameWidget : Rename
    {
        #region Constants.
        /// <summary>
        /// Rename widget command identifier.
        /// </summary>
        public const string _Key = "DX_Menu_RenameWidget";
        #endregion Constants.

        /// <summary>
        /// widget edited by the user
        /// </summary>
        private WidgetRepositoryWrap _editedWidget = null;
        /// <summary>
        /// data explorer needed to refresh widget node
        /// </summary>
        private DataExplorer _dexplorer = null;

        /// <summary>
        /// Collection of widget objects from repository
        /// </summary>
        private WidgetsRepositoryWraps _cachedWidgets = null;

        #region Construction.
        /// <summary>
        /// Creates a new RenameWidget object.
        /// </summary>
        internal RenameWidget(DataExplorer dexplorer, Environment env)
            : base(env, "R&ename", _Key)
        {
            this._dexplorer = dexplorer;
        }
        #endregion
        #region Execution members.
        /// <summary>
        /// Creates the rename view arguments for the selected widget.
        /// </summary>
        /// <param name="tree">The owner tree.</param>
        /// <param name="filter">The selection filter.</param>
        /// <param name="selection">The nodes selection.</param>
        protected override RenameViewArgs CreateRenameViewArgs(CustomTree tree, ISelectionFilter filter, CustomSelectedNodes selection)
        {
            if (!(filter is WidgetSelectionFilter))
            {
                return null;
            }
            // Only a single selected widget can be renamed.
            if (selection.Count != 1)
            {
                return null;
            }
            // The node's data is cloned, so nothing changes in the repository until ApplyRename
            // writes it.
            _editedWidget = (selection[0] as WidgetNode).WidgetData.Clone();
            // The siblings are captured when the dialog opens and are used by BeforeApplied for
            // the duplicate-name check.
            _cachedWidgets = WidgetsRepositoryWraps.GetSiblingsFromLocalRepsitory(_editedWidget);

            BeforeAppliedHandler isOk = new BeforeAppliedHandler(BeforeApplied); 

            string falseForm = "Assign new name for " + _editedWidget.Caption;
            string caption = "Rename " + _editedWidget.Caption;
            return new RenameViewArgs(_editedWidget.Caption, falseForm, caption, isOk);
        }
        #endregion

        #region Members

        /// <summary>
        /// invoked when user applies the name
        /// We implement the external rename rules and verify the name is not used before by another widget
        /// </summary>
        private void BeforeApplied(RenameView.RenameView sender, BeforeAppliedArgs e)
        {
            // With no cached state, for example after ApplyRename has cleared it, the name is
            // accepted without a check.
            if (_cachedWidgets == null || _editedWidget == null)
            {
                return;
            }
            for (int i = 0; i < _cachedWidgets.Count; i++)
            {
                // Names are compared ignoring case, so "Sales" clashes with "sales". The widget
                // being renamed is excluded by its key, so keeping the old name or changing only
                // its case is accepted.
                if (_cachedWidgets[i].Caption.Equals(e.NewCaption, StringComparison.OrdinalIgnoreCase) && !_cachedWidgets[i].ObjectKey.Equals(_editedWidget.ObjectKey))
                {
                    // Cancelling keeps the dialog open and shows the error message.
                    e.Cancel = true;
                    // The caption is passed through ReplaceIllegalChars before it is placed in the
                    // bold markup of the message.
                    e.ErrorMsg = "<b>" + TooltipData.ReplaceIllegalChars(e.NewCaption) + " Already exists in repository" + "</b>";
                    return;
                }
            }
        }

        /// <summary>
        /// override applying the rename in widget case
        /// </summary>
        protected override void ApplyRename(CustomTree tree, ISelectionFilter filter, CustomSelectedNodes selection, string newCaption)
        {
            _editedWidget.Caption = newCaption;
            // Jumping is turned off only while the widget is written, then turned back on, so the
            // tree jumps once below to the renamed node.
            _dexplorer.JumpWhenAddingRepositoryNodes = false;

            _editedWidget.WriteToLocalRepsitory();
            _dexplorer.JumpWhenAddingRepositoryNodes = true;

            // The node is found by its new caption.
            CustomTreeNode  node = _dexplorer.GetWidgetNode(_editedWidget.Caption);
            if (node != null)
            {
                _dexplorer.Tree.JumpTo(node, ShowNodeType.ScrollToCenter);
            }   

            // Clearing the siblings stops a later check from using this stale list.
            _cachedWidgets = null;
        }
        #endregion

    }
}
