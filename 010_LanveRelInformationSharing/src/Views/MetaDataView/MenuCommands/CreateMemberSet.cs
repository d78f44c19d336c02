/*
 * Turns the members selected in the tree into a new named group (a set) stored in the metadata
 * cache. Execute wraps the cloned member slicer in a new set and shows a modal rename dialog
 * seeded with the set's caption. On OK it writes the chosen name to both the set and its slicer,
 * then updates the cache. While the dialog is open, BeforeApplied checks each proposed name
 * against the cached sets of the same dimensionality. Execute must therefore assign _newSet before
 * the dialog can call back.
 */
namespace LanveRel.InformationSharing.Views.MetaDataView.MenuCommands
{
    using System.Windows.Forms;
    using LanveRel.Visualization.CustomControls.CustomTree;
    using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;
    using LanveRel.InformationSourceManager.Cache;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Slicers;
    using Prism.Libraries.QuestionComposition.Data.Sets;
    using Prism.Runtime.AES;
    using Prism.Runtime.AES.Host;
    using Prism.Runtime.Base.Exceptions;
    using Prism.Runtime.Common;
    using Prism.Runtime.Common.Controls;
    using Prism.Runtime.Common.Resources;
    using Prism.Runtime.Common.Collections;

    public class CreateMemberSet : CustomTreeMenuItem
    {
        public const string _Key = "DX_Menu_CreateMemberSet";

        /// <summary>
        /// The environment that the selected nodes are living into
        /// </summary>
        private Environment _env;

        /// <summary>
        /// Holds the set being created. It is assigned in Execute before the dialog opens, and
        /// BeforeApplied reads it to find sibling sets and to exclude itself from the duplicate
        /// check.
        /// </summary>
        private Set _newSet;


        internal CreateMemberSet(Environment env)
            : base("&Group", null, _Key)
        {
            if (env == null)
            {
                throw Exceptions.NullReference("env");
            }

            _env = env;
        }

        public override void Execute(CustomTree tree, ISelectionFilter filter, CustomSelectedNodes selection)
        {
            if (!(filter is MemberSelectionFilter))
            {
                return;
            }

            if (filter.GeneratedSelection == null)
            {
                return;
            }

            MemberSlicer ms = (filter as MemberSelectionFilter).ClonedMembers;

            // With no members assigned to the slicer's member parameter there is nothing to group,
            // so no dialog is shown.
            if (!ms.Parameters["Members Of The Same Dimension"].IsAssigned)
            {
                return;
            }

            string message = "Assign a name for the newly created Group:";
            string caption = "Add new Group";
            _newSet = new Set(ms);
            RenameView.RenameViewArgs args = new RenameView.RenameViewArgs(_newSet.Caption, message, caption, this.BeforeApplied);

            PrismDialogResultArgs dialogResult = _env.FrameManager.ShowFloatingModal(typeof(RenameView.RenameView), new object[] { args });

            if (dialogResult.DialogResult == DialogResult.OK)
            {
                // The dialog returns an object array whose first element is the new name. Both the
                // set and its slicer receive it, so their captions match.
                _newSet.Slicer.Caption = _newSet.Caption = (string)((object[])dialogResult.ReturnValues)[0];

                LanveRel.InformationSourceManager.Cache.MetadataCache.Instance.UpdateSet(_newSet);
            }
        }

        void BeforeApplied(RenameView.RenameView sender, RenameView.BeforeAppliedArgs e)
        {
            if (_newSet == null)
            {
                return;
            }

            Prism.Libraries.QuestionComposition.Data.Sets.SetCollection coll = LanveRel.InformationSourceManager.Cache.MetadataCache.Instance.GetSets(_newSet.Dimensionality);
            // The name check is case-insensitive. With an existing group "North", typing "NORTH"
            // is rejected unless that entry has the new set's own unique ID.
            string newName = e.NewCaption.ToLower();
            for (int i = 0; i < coll.Count; i++)
            {
                if (coll[i].Caption.ToLower().Equals(newName))
                {
                    if ((!_newSet.UniqueID.Equals(coll[i].UniqueID)))
                    {
                        e.Cancel = true;
                        e.ErrorMsg = "A Group named <b>" + TooltipData.ReplaceIllegalChars(e.NewCaption) + "</b> already exists, please select a different name.";
                        return;
                    }
                }
            }
        }
    }     
}
