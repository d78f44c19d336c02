/*
 * Menu items that act on a chosen collection of dimension members in relation to repository
 * groups. MembersBaseItem stores the host environment and a MemberSlicer, and accepts the members
 * as an array, a list or a slicer. Every constructor path verifies env, stores it and then calls
 * the virtual LoadMembers. AppendToRepositoryGroup and RemoveFromRepositoryGroup override
 * LoadMembers to rebuild their children as one entry per group of the members' dimensionality.
 * Clicking a group edits its "Members Of The Same Dimension" parameter and writes it back through
 * MetadataCache.Instance.UpdateSet, while GroupToRepositoryItem asks for a name in a modal dialog
 * and stores a new group built from the members.
 */
using System;
using System.Collections.Generic;

using Prism.Runtime.Common.Menus;
using Prism.Libraries.QuestionComposition.Data;

using LanveRel.InformationSourceManager.Cache;

using LanveRel.InformationSharing.Tools.MetadataMenu.Resources;

using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;

using Prism.Runtime.AES;

using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;

namespace LanveRel.InformationSharing.Tools.MetadataMenu.Members
{
    public abstract class MembersBaseItem : SEItem
    {
        #region private fields

        Prism.Runtime.AES.Host.Environment _env;

        /// <summary>
        /// Assigned only in LoadMembers(MemberSlicer); derived classes read it through Members,
        /// which construction has already filled.
        /// </summary>
        MemberSlicer _members;

        #endregion
        
        /// <summary>
        /// The tooltip overloads chain to the matching four-argument constructor, so Tooltip is
        /// assigned only after LoadMembers has already run.
        /// </summary>
        public MembersBaseItem(Prism.Runtime.AES.Host.Environment env,
                                IMember[] members,
                                string caption,
                                string key,
                                string tooltip)
            : this(env, members, caption, key)
        {
            Tooltip = tooltip;
        }

        public MembersBaseItem(Prism.Runtime.AES.Host.Environment env,
                                List<IMember>  members,
                                string caption,
                                string key,
                                string tooltip)
            : this(env, members, caption, key)
        {
            Tooltip = tooltip;
        }

        public MembersBaseItem(Prism.Runtime.AES.Host.Environment env,
                                MemberSlicer members, 
                                string caption, 
                                string key,
                                string tooltip)
            : this(env, members, caption, key)
        {
            Tooltip = tooltip;
        }



        public MembersBaseItem(Prism.Runtime.AES.Host.Environment env,
                                IMember[] members,
                                string caption,
                                string key)
            : base(caption, key)
        {
            PrismNullArgumentException.VerifyNotNull(env, "env");

            // env is stored before LoadMembers is called because an overriding LoadMembers can
            // build children that read Env, as AppendToRepositoryGroup does when it creates a
            // GroupToRepositoryItem.
            _env = env;

            // LoadMembers is virtual and called from the base constructor, so a derived override
            // runs before the derived constructor body; derived field initializers have already
            // run by then.
            LoadMembers(members);
        }

        public MembersBaseItem(Prism.Runtime.AES.Host.Environment env,
                                List<IMember> members,
                                string caption,
                                string key)
            : base(caption, key)
        {
            PrismNullArgumentException.VerifyNotNull(env, "env");

            _env = env;

            LoadMembers(members);
        }


        public MembersBaseItem(Prism.Runtime.AES.Host.Environment env,
                                MemberSlicer members,
                                string caption,
                                string key)
            : base(caption, key)
        {
            PrismNullArgumentException.VerifyNotNull(env, "env");

            _env = env;

            LoadMembers(members);
        }

        public Prism.Runtime.AES.Host.Environment Env
        {
            get { return _env; }
        }

        protected MemberSlicer Members
        {
            get { return _members; }
        }

        /// <summary>
        /// The array and list overloads convert through MemberSlicerTools.Create and then go
        /// through the slicer overload, so overrides of that overload see every load.
        /// </summary>
        public void LoadMembers(IMember[] members)
        {
            LoadMembers(MemberSlicerTools.Create(members));
        }

        public void LoadMembers(List<IMember> members)
        {
            LoadMembers(MemberSlicerTools.Create(members));
        }
        public virtual void LoadMembers(MemberSlicer members)
        {
            PrismNullArgumentException.VerifyNotNull(members, "members");

            _members = members;

            // The caller's slicer object itself receives the default caption when its Caption is
            // null or empty; a non-empty caption is left as it is.
            if (string.IsNullOrEmpty(_members.Caption))
            {
                _members.Caption =
                InformationSourceManager.Tools.MSTools.GetDefaultCaption(_members);
            }
        }
    }

     

    public class AppendToRepositoryGroup : MembersBaseItem
    {
        /// <summary>
        /// Field initializers run before the base constructor, so this is already true when the
        /// base constructor's LoadMembers call reaches CreateChildren and adds the new-group entry.
        /// </summary>
        private bool _showNewGroup = true;

        public AppendToRepositoryGroup(Prism.Runtime.AES.Host.Environment env,
                                        IMember[] members) 
            : base(env, 
                    members, 
                    Resources.Members.AppendToRepositoryGroup_Caption,
                    Resources.Members.AppendToRepositoryGroup_Key,
                    Resources.Members.AppendToRepositoryGroup_Tooltip)
        {
        }

        public AppendToRepositoryGroup(Prism.Runtime.AES.Host.Environment env,
                                        List<IMember> members)
            : base(env,
                    members,
                    Resources.Members.AppendToRepositoryGroup_Caption,
                    Resources.Members.AppendToRepositoryGroup_Key,
                    Resources.Members.AppendToRepositoryGroup_Tooltip)
        {
        }

        public AppendToRepositoryGroup(Prism.Runtime.AES.Host.Environment env,
                                        MemberSlicer members)
            : base(env,
                    members,
                    Resources.Members.AppendToRepositoryGroup_Caption,
                    Resources.Members.AppendToRepositoryGroup_Key,
                    Resources.Members.AppendToRepositoryGroup_Tooltip)
        {
        }

        /// <summary>
        /// Setting this rebuilds the whole child list, so toggling it after construction adds or
        /// drops the new-group entry.
        /// </summary>
        public bool ShowNewGroup
        {
            get { return _showNewGroup; }
            set 
            {
                _showNewGroup = value;

                CreateChildren();
            }
        }


        /// <summary>
        /// Replaces Items wholesale with the groups for the members' dimensionality. A sender that
        /// is not a SetItem arrives as null and is stopped by the assert in ExecuteChildItem.
        /// </summary>
        private void CreateChildren()
        {
            Items = SetItem.CreateGroupItemsFor(Members.Dimensionality,
                                                true,
                                                (object sender, EventArgs e) =>
                                                {
                                                    ExecuteChildItem(sender as SetItem);
                                                });

            if (_showNewGroup)
            {
                // The new-group entry works on the same Env and Members as this item and is
                // flagged to start its own group after the listed groups.
                PrismContextMenuItem newGroupItem = new GroupToRepositoryItem(Env, Members);
                
                newGroupItem.IsFirstInGroup = true;
                Items.Add(newGroupItem);
            }
        }

        /// <summary>
        /// Reloading members must also rebuild the children, because both the group list and the
        /// new-group entry depend on Members.
        /// </summary>
        public override void LoadMembers(MemberSlicer members)
        {
            base.LoadMembers(members);

            CreateChildren();
        }

        private void ExecuteChildItem(SetItem executedItem)
        {
            // When ErrorReporting.Assert gives false, the method returns without touching any
            // group.
            if (!ErrorReporting.Assert(executedItem != null,
                                        "AppendToRepositoryGroup",
                                        "ExecuteChildItem",
                                        "Null SetItem"))
                return;

            // g is read once from the clicked item's Set property and edited below; the edit is
            // kept only through the UpdateSet call at the end.
            Set g = executedItem.Set;

            if (!ErrorReporting.Assert(g.IsGroup,
                                        "AppendToRepositoryGroup",
                                        "ExecuteChildItem",
                                        "Set isn't a group"))
                return;


            ParameterValue groupMembers = g.Members.Parameters["Members Of The Same Dimension"].Value;

            ParameterValue membersToAdd = this.Members.Parameters["Members Of The Same Dimension"].Value;

            // Each member to add is appended unless a member with the same UniqueID is already in
            // the group; for example, group {A, B} plus members {B, C} becomes {A, B, C}.
            for (int i = 0; i < membersToAdd.Count; i++)
            {
                if (!groupMembers.ContainsUniqueId(membersToAdd[i].UniqueID))
                    groupMembers.Append(membersToAdd[i]);
            }

            MetadataCache.Instance.UpdateSet(g);
        }

        protected override void ExecutionBody()
        {
            //
            // this item doesn't have an execution body. it simply contains 
            // a list of set items at a perticular scope
            //
        }
    }

    /// <summary>
    /// Lists the groups like AppendToRepositoryGroup but without a new-group entry; clicking a
    /// group removes the members from it through Run.
    /// </summary>
    public class RemoveFromRepositoryGroup : MembersBaseItem
    {

        public RemoveFromRepositoryGroup (Prism.Runtime.AES.Host.Environment env,
                                        IMember[] members)
            : base(env,
                    members,
                    Resources.Members.RemoveFromRepositoryGroup_Caption,
                    Resources.Members.RemoveFromRepositoryGroup_Key,
                    Resources.Members.RemoveFromRepositoryGroup_Tooltip)
        {
        }

        public RemoveFromRepositoryGroup (Prism.Runtime.AES.Host.Environment env,
                                        List<IMember> members)
            : base(env,
                    members,
                    Resources.Members.RemoveFromRepositoryGroup_Caption,
                    Resources.Members.RemoveFromRepositoryGroup_Key,
                    Resources.Members.RemoveFromRepositoryGroup_Tooltip)
        {
        }

        public RemoveFromRepositoryGroup (Prism.Runtime.AES.Host.Environment env,
                                        MemberSlicer members)
            : base(env,
                    members,
                    Resources.Members.RemoveFromRepositoryGroup_Caption,
                    Resources.Members.RemoveFromRepositoryGroup_Key,
                    Resources.Members.RemoveFromRepositoryGroup_Tooltip)
        {
        }

        private void CreateChildren()
        {
            Items = SetItem.CreateGroupItemsFor(Members.Dimensionality,
                                                true,
                                                (object sender, EventArgs e) =>
                                                {
                                                    ExecuteChildItem(sender as SetItem);
                                                });
        }

        public override void LoadMembers(MemberSlicer members)
        {
            base.LoadMembers(members);

            CreateChildren();
        }

        /// <summary>
        /// Static so the removal can run without a menu item, with ExecuteChildItem as one caller.
        /// A null env throws, while the other arguments are checked with ErrorReporting.Assert and
        /// the method returns quietly on failure.
        /// </summary>
        public static void Run(Prism.Runtime.AES.Host.Environment env,
                                Set groupToRemoveFrom,
                                MemberSlicer membersToRemove)
        {
            PrismNullArgumentException.VerifyNotNull(env, "env");

            if(!ErrorReporting.Assert(groupToRemoveFrom != null,
                                		"RemoveFromRepositoryGroup",
                                		"Run", "groupToRemoveFrom is null"))
                return;


            if (!ErrorReporting.Assert(groupToRemoveFrom.IsGroup,
                                        "RemoveFromRepositoryGroup",
                                        "Run",
                                        "groupToRemoveFrom isn't a group"))
                return;

            if (!ErrorReporting.Assert(membersToRemove != null,
                                        "RemoveFromRepositoryGroup",
                                        "Run",
                                        "membersToRemove is null"))
                return;


            //
            // remove members
            //
            ParameterValue groupMembers = groupToRemoveFrom.Members.Parameters["Members Of The Same Dimension"].Value;
            ParameterValue membersToRemoveValue = membersToRemove.Parameters["Members Of The Same Dimension"].Value;

            // Only members found in the group by UniqueID are removed; for example, removing {B,
            // C} from {A, B} leaves {A}.
            for (int i = 0; i < membersToRemoveValue.Count; i++)
            {
                if (groupMembers.ContainsUniqueId(membersToRemoveValue[i].UniqueID))
                    groupMembers.RemoveByUniqueId(membersToRemoveValue[i].UniqueID);
            }
            
            // The member count is checked after the removals. If no members are left, for example
            // after removing {A, B} from {A, B}, a warning is shown and UpdateSet is skipped.
            if(groupToRemoveFrom.Members.Members.Count == 0)
            {
                env.FrameManager.ShowWarningMessageBox("Requested operation will remove all members from the group. " +
                    											"This feature is currently unsupported and execution will not take place. " +
                                                                System.Environment.NewLine +
                                                                System.Environment.NewLine +
                                                                "sorry for the inconvinience",
                                                                "Unsupported Operation",
                                                                System.Windows.Forms.MessageBoxButtons.OK);

                return;
            }


            //
            // update this set
            //
            MetadataCache.Instance.UpdateSet(groupToRemoveFrom);
        }



        private void ExecuteChildItem(SetItem executedItem)
        {
            if (!ErrorReporting.Assert(executedItem != null,
                                        "RemoveFromRepositoryGroup",
                                        "ExecuteChildItem",
                                        "Null SetItem"))
                return;

            // Hands this item's Members and the clicked item's Set to Run.
            RemoveFromRepositoryGroup.Run(Env, executedItem.Set, this.Members);
        }

        protected override void ExecutionBody()
        {
            //
            // this item doesn't have an execution body. it simply contains 
            // a list of set items at a perticular scope
            //
        }
    }

    public class GroupToRepositoryItem : MembersBaseItem
    {
        /// <summary>
        /// Holds the group being named, so the dialog's BeforeApplied callback can check its
        /// caption against the repository.
        /// </summary>
        Set _tempSet;

        public GroupToRepositoryItem(Prism.Runtime.AES.Host.Environment env,
                                        IMember[] members)
            : base(env,
                    members,
                    Resources.Members.GroupToRepository_Caption,
                    Resources.Members.GroupToRepository_Key,
                    Resources.Members.GroupToRepository_Tooltip)
        { 
        }

        public GroupToRepositoryItem(Prism.Runtime.AES.Host.Environment env,
                                        List<IMember> members)
            : base(env,
                    members,
                    Resources.Members.GroupToRepository_Caption,
                    Resources.Members.GroupToRepository_Key,
                    Resources.Members.GroupToRepository_Tooltip)
        {
        }

        public GroupToRepositoryItem(Prism.Runtime.AES.Host.Environment env,
                                        MemberSlicer members)
            : base(env,
                    members,
                    Resources.Members.GroupToRepository_Caption,
                    Resources.Members.GroupToRepository_Key,
                    Resources.Members.GroupToRepository_Tooltip)
        {
        }



        #region execution

        protected override void ExecutionBody()
        {
            string msgText =    "Assign a name for the newly created Group:";

            string title = "Add new Group";

            // _tempSet must be assigned before the dialog opens, because BeforeApplied reads it
            // while the dialog is showing.
            _tempSet = new Set(Members);

            InformationSharing.Views.RenameView.RenameViewArgs renameArgs =
            new InformationSharing.Views.RenameView.RenameViewArgs(_tempSet.Caption,
                                                msgText,
                                                title,
                                                BeforeApplied);
            
            // Only an OK result stores the group; any other result leaves the cache unchanged.
            Runtime.Common.PrismDialogResultArgs result = 
                Env.FrameManager.ShowFloatingModal(typeof(InformationSharing.Views.RenameView.RenameView),
                renameArgs);

            if (result.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                // The dialog returns an object array whose first element is the new caption; it is
                // written to both the slicer and the set before UpdateSet stores the set.
                _tempSet.Slicer.Caption = 
                _tempSet.Caption = (string)((object[])result.ReturnValues)[0];

                MetadataCache.Instance.UpdateSet(_tempSet);
            }
           
        }

        private void BeforeApplied(Views.RenameView.RenameView sender,
                                    Views.RenameView.BeforeAppliedArgs e)
        {
            // There is nothing to check before ExecutionBody has created _tempSet.
            if (_tempSet == null)
                return;

            SetCollection  sets= MetadataCache.Instance.GetSets(this._tempSet.Dimensionality);

            // Captions are compared case-insensitively by lowering both sides, so "Top Items"
            // clashes with an existing "top items".
            string lowerCase = e.NewCaption.ToLower();

            for (int i = 0; i < sets.Count; i++)
            {
                if (sets[i].Caption.ToLower().Equals(lowerCase) &&
                     !_tempSet.UniqueID.Equals(sets[i].UniqueID))
                {
                    // Setting Cancel with an ErrorMsg blocks the rename; the entered caption goes
                    // through ReplaceIllegalChars before being wrapped in bold markup.
                    e.Cancel = true;

                    e.ErrorMsg = "<b>" + 
                        Runtime.Common.Controls.TooltipData.ReplaceIllegalChars(e.NewCaption) +
                        " Already exists in repository" + 
                        "</b>";

                    return;
                }
            }
        }

        #endregion
    }
}
