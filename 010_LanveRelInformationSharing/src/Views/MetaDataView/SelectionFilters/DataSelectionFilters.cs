namespace LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters
{
    using System;
    using System.Linq;
    using System.Windows.Forms;

    using Prism.Runtime.AES.Host;
    using Prism.Runtime.AES.Tools;
    using Prism.Runtime.Common;
    using Prism.Runtime.Common.Collections;
    using Prism.Runtime.Common.Menus;
    using Prism.Runtime.Base.Exceptions;
    using LanveRel.Visualization.CustomControls.CustomTree;
    using LanveRel.InformationSharing.Tools.MetadataMenu.Members;
    using LanveRel.InformationSharing.Views;
    using LanveRel.InformationSharing.Views.MetaDataView;
    using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
    using LanveRel.InformationSharing.Views.MetaDataView.DragCommands;
    using LanveRel.InformationSharing.Views.MetaDataView.MenuCommands;

    using LanveRel.InformationSourceManager.Documents;
    using LanveRel.InformationSourceManager.Dimensions;
    using LanveRel.InformationSourceManager.Tools;

    using LanveRel.RepositoryServices;

    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Parameterization;
    using Prism.Libraries.QuestionComposition.Data.Calculations;
    using Prism.Libraries.QuestionComposition.Data.Slicers;

    /*
         Member selection filter
     */
    /// <summary>
    /// A selection filter for a "Member" data selection node.
    /// </summary>
    public class MemberSelectionFilter : SelectionFilterBase, ISupportRemoval
    {
        #region "Constructor + fields"

        // Public and private constants

        /// <summary>
        /// Key to identify a "Member" selection filter
        /// </summary>
        public const string _Key = "DX.Filters.Member";


        // Private fields
        private DataExplorer    _dexplorer          = null;
        private MemberSlicer    _members            = null;
        private bool            _hasCalculatedMember = false;
        private bool            _hasMember          = false;
        private bool            _hasAllMember       = false;
        private bool            _hasDefaultMemberSelection = false;
        private CustomTreeNode  _singleParentNode   = null;
        private Prism.Runtime.AES.Host.Environment _env = null;

        // Private menu label fields
        private PrismLabelItem _membersLabel        = null;
        private PrismLabelItem _measuresLabel       = null;
        private PrismLabelItem _filterAndAggLbl     = null;

        /// <summary>
        /// MemberSelectionFilter constructor
        /// </summary>
        /// <param name="env">The prism environment</param>
        /// <param name="dexplorer">A reference to the data explorer control</param>
        public MemberSelectionFilter(Prism.Runtime.AES.Host.Environment env, DataExplorer dexplorer) : base(_Key)
        {
            _env        = env;
            _dexplorer  = dexplorer;
            DragCommands.Add(new DragMembers(env));
            DragCommands.Add(new DragSubtree(env));
            DragCommands.Add(new DragAllMember(env));
            _membersLabel   = new PrismLabelItem("Member(s)");
            _measuresLabel  = new PrismLabelItem("Measures(s)");
            _filterAndAggLbl= new PrismLabelItem("Filter and Aggregate");
        }
        #endregion

        #region "Drag handling"

        /// <summary>
        /// Clears the drag command
        /// </summary>
        /// <returns>The cleared drag command</returns>
        internal ICommand ClearDragCommands()
        {
            // Returns the command that was current so a caller can try to restore it through
            // UpdateDragCommands once the selection is rebuilt.
            ICommand dragCommand = CurrentDragCommand;
            CurrentDragCommand = null;
            AvailableDragCommands.Clear();
            return dragCommand;
        }

        /// <summary>
        /// Updates the mebmers drag command based on the current member selection
        /// </summary>
        /// <param name="dragCommand">The current drag command</param>
        internal void UpdateDragCommands(ICommand dragCommand)
        {
            if (_members == null || _members.Dimensionality == null)
            {
                return;
            }
            // When the All member is mixed with other members of the dimension, no drag command is
            // offered and CurrentDragCommand stays null after ClearDragCommands.
            if (_hasAllMember && _members.Parameters["Members Of The Same Dimension"].Value.Count > 1)
            {
                return;
            }
            
            // Only one drag command is ever made available: DragAllMember if the selection holds
            // the All member, otherwise DragMembers. DragSubtree is registered but never added
            // here.
            if (_hasAllMember)
            {
                AvailableDragCommands.Add(DragCommands["DX.DragCommands.DragAllMember"]);
            }
            else
            {
                AvailableDragCommands.Add(DragCommands["DX.DragCommands.DragMembers"]);
            }
            // A previous drag command is restored only if it is still available for the new
            // selection. With no previous command, or one the new selection does not offer, the
            // first available one is set. Here that is the single command just added.
            if (!AvailableDragCommands.IsEmpty)
            {
                CurrentDragCommand = (dragCommand != null && AvailableDragCommands.Contains(dragCommand)) ? dragCommand : AvailableDragCommands[0];
            }
        }

        #endregion

        #region "Menu Generation"

        /// <summary>
        /// Generates a measures context menu based on environment
        /// </summary>
        /// <param name="tree">The tree generating the menu</param>
        /// <param name="items">The collection of items within the menu</param>
        /// <param name="multiSelection">Whether there are multiple elements selected</param>
        /// <param name="calculatedSelection">Whether there is a calculated member selected</param>
        private void GenerateMeasuresMenu(CustomTree tree, PrismCustomContextMenuItems items, 
            bool multiSelection, bool calculatedSelection)
        {
            // Get the data source document for more environmnet information
            bool canModify = (_members != null && DimensionSettings.CanModifyMeasures(InformationSourceManagerDocument.GetManager().GetDataSource(_members.DataSource)));
            // The same data source lookup as canModify. It is read for IsAbacus, which suppresses
            // rename, remove-measure and the aggregation items.
            DataSourceDocument doc = InformationSourceManagerDocument.GetManager().GetDataSource(_members.DataSource);

            // Add label
            items.Add(_measuresLabel);

            // Only generate new calculation menu items if there's one measure selected or none
            if (!multiSelection)
            {
                // Generate calculated member context measures
                if (calculatedSelection)
                {
                    items.Add(tree.MenuManager.Commands["DX_Menu_EditCalculation"]);
                    (tree.MenuManager.Commands["DX_CalcDefaultValue"] as CalcDefaultValue).UpdateCalculatedMember(_members.Parameters[0].Value[0] as CalculatedMember);
                    items.Add(tree.MenuManager.Commands["DX_CalcDefaultValue"]);
                    items.Add(tree.MenuManager.Commands["DX_Menu_RenameCalculation"]);
                }
            }
            
            // All-up query results cannot rename measures
            if (!_hasCalculatedMember &&           
                !doc.IsAbacus)
            {
                items.Add(tree.MenuManager.Commands["DX_Menu_RenameMeasure"]);
                tree.MenuManager.Commands["DX_Menu_RenameMeasure"].Enabled = !multiSelection;
            }

            items.Add(tree.MenuManager.Commands["DX_Menu_SetAsDefaultMember"]);
            items.Add(tree.MenuManager.Commands["DX_Menu_CollapseToParent"]);
            // The default member cannot be set again while it is already selected, or for more
            // than one member at once.
            tree.MenuManager.Commands["DX_Menu_SetAsDefaultMember"].Enabled = !multiSelection && !_hasDefaultMemberSelection;
            
            // Generates remove nodes menu item for calculated measures, calculated measure sets, and query nodes
            if (calculatedSelection)
            {
                items.Add(tree.MenuManager.Commands["DX_Menu_CloneCalcs"]);
                items.Add(tree.MenuManager.Commands["DX_Menu_RemoveRepositoryNodes"]);
                // Removal is disabled while the selection includes the dimension's default member.
                tree.MenuManager.Commands["DX_Menu_RemoveRepositoryNodes"].Enabled = !_hasDefaultMemberSelection;
            }
            
            // Only generate menu items for measures and all up
            else if (!_hasCalculatedMember &&
                     !doc.IsAbacus)
            {
                // Only allow the user to remove measures if they can modify measures in the current doc
                items.Add(tree.MenuManager.Commands["DX_Menu_RemoveMeasure"]);
                // Measures are removable only when the data source allows modifying measures and
                // the default member is not selected.
                tree.MenuManager.Commands["DX_Menu_RemoveMeasure"].Enabled = _hasDefaultMemberSelection ? false : canModify;

            }

            // Only generate the change measure aggregation and create measure menu items for a single selection
            // if the environment can modify the measures
            if (canModify && !multiSelection && !doc.IsAbacus)
            {
                ChangeMeasureAggregation agg = tree.MenuManager.Commands["DX_Menu_ChangeAggregation"] as ChangeMeasureAggregation;
                // Each of these commands refreshes its own menu state before being added, so its
                // items reflect the current selection.
                agg.UpdateMenu();
                items.Add(agg);

                CreateMeasureFromMeasure createMeasure = tree.MenuManager.Commands["DX_Menu_CreateMeasureFromMeasure"] as CreateMeasureFromMeasure;
                createMeasure.UpdateMenu();
                items.Add(createMeasure);
            }
        }

        /// <summary>
        /// Generates a member context menu that is non-measures based
        /// </summary>
        /// <param name="tree">The tree generating the menu</param>
        /// <param name="items">The collection of items within the menu</param>      
        private void GenerateMembersMenu(
            CustomTree tree, PrismCustomContextMenuItems items, 
            bool multiSelection, bool calculatedSelection, 
            bool hasChildren,    bool multiLevel)
        {
            // Check for a group node; group nodes can feature custom menu items for editing and naming
            bool groupNode = _singleParentNode != null && _singleParentNode is SetNode && (_singleParentNode as SetNode).GetOriginalSet().IsGroup;

            // Label menu
            items.Add(_membersLabel);

            // Add refresh command only call this when members have children
            if (hasChildren && !_hasCalculatedMember)
            {
                items.Add(tree.MenuManager.Commands["DX_Menu_RefreshMember"]);
            }
            // Only generate rename calculation menu items for a single selection
            if (!multiSelection)
            {
                // Generate calculated member context menu items
                if (calculatedSelection)
                {
                    items.Add(tree.MenuManager.Commands["DX_Menu_RenameCalculation"]);
                }
            }

            // Always generate set as default member and collapse to parent commands
            items.Add(tree.MenuManager.Commands["DX_Menu_SetAsDefaultMember"]);
            items.Add(tree.MenuManager.Commands["DX_Menu_CollapseToParent"]);
            // Unlike the measures menu, calculated members can never be set as the default member
            // here.
            tree.MenuManager.Commands["DX_Menu_SetAsDefaultMember"].Enabled = !multiSelection && !_hasDefaultMemberSelection && !calculatedSelection;
            
            // Add select children command only when members have children
            if (hasChildren && !_hasCalculatedMember)
            {
                items.Add(tree.MenuManager.Commands["DX_Menu_SelectChildren"]);
            }
            // Generates remove nodes menu item for calculated members
            if (calculatedSelection)
            {
                items.Add(tree.MenuManager.Commands["DX_Menu_RemoveRepositoryNodes"]);
            }
            // Adding member custom context menu items for groups
            if (groupNode)
            {
                items.Add(tree.MenuManager.Commands["DX_Menu_RemoveFromGroup"]);
            }

            items.Add(_filterAndAggLbl);

            // Always generate the create member set menu item
            items.Add(tree.MenuManager.Commands["DX_Menu_CreateMemberSet"]);


            // Always allow the append to repository group
            items.Add(new AppendToRepositoryGroup(_env, Members));

            // We don't want to allow the filter members on all-up since that's a no-op
            if (multiSelection && !_hasAllMember)
            {
                items.Add(tree.MenuManager.Commands["DX_Menu_FilterMembers"]);
            }
        }

        /// <summary>
        /// Generates a context menu based on the target node's data
        /// </summary>
        /// <param name="tree">The tree invoking the menu</param>
        /// <param name="items">The  menu items collection being populated with menu commands</param>
        public override void GenerateContextMenu(CustomTree tree, PrismCustomContextMenuItems items)
        {
            if (tree == null)
            {
                return;
            }
            if (items == null)
            {
                return;
            }
            if (_members == null)
            {
                return;
            }
            if (_members.Dimensionality == null)
            {
                return;
            }

            // A selection counts as calculated only when it holds calculated members and no plain
            // Member.
            bool calculatedSelection = !_hasMember && _hasCalculatedMember;
            bool measures = _members.Dimensionality.DimensionType == DimensionTypes.Measure;
            // More than one assigned member counts as a multi selection. It disables the single
            // item commands further down.
            bool multiSelection = _members.Parameters["Members Of The Same Dimension"].Value.Count > 1;

            // Update single parent node member
            _singleParentNode = tree.SelectedNodes.ParentNode;
            if (measures)
            {
                GenerateMeasuresMenu(tree, items, multiSelection, calculatedSelection);
                return;
            }
            
            // Calculate if we need to show the filter members option -- needs more than just the default levels (which is 2)
            bool multiLevel = _members.GetLevels().Count > 2;
            
            // Calculate if members are leaf members or not
            bool hasChildren = true;
            IMember member;
            ParameterValue pVal = _members.Parameters["Members Of The Same Dimension"].Value;
            bool isMultiLevelDimension = false;
            // A member of a multi-level dimension that has a following dimension is treated as
            // having children even when its own HasChildren is false.
            if (DimensionSettings.IsMultiLevelDimension(_members.Dimensionality))
            {
                isMultiLevelDimension = (DataSourceDocument.GetNextDimension(_members.Dimensionality) != null);
            }
            for (int i = 0; i < pVal.Count; i++)
            {
                member = pVal[i] as IMember;
                // One leaf member is enough to hide the refresh and select-children items for the
                // whole selection.
                if (member != null && !member.HasChildren && !isMultiLevelDimension)
                {
                    hasChildren = false;
                    break;
                }
            }
            GenerateMembersMenu(
                tree, items, multiSelection, calculatedSelection,
                hasChildren, multiLevel);       
        }

        #endregion

        #region "Selection Filtering"

        /// <summary>
        /// Removes a node's member from the current member selection
        /// </summary>
        /// <param name="node">The node removed from the selection</param>
        public override void RemovedFromSelection(LanveRel.Visualization.CustomControls.CustomTree.CustomTreeNode node)
        {
            if (node is IMemberNode)
            {
                // Drag commands are cleared first and rebuilt at the end, so the available command
                // matches the reduced selection. For example, dropping the All member switches
                // back to DragMembers.
                ICommand dragCommand = ClearDragCommands();

                // Remove the selected member 
                ParameterValue selectedMembers = _members.Parameters["Members Of The Same Dimension"].Value;
                IDimension dim = (node as IMemberNode).Member.ParentDimension;
                if (selectedMembers.Count > 0)
                {
                    selectedMembers.RemoveByUniqueId((node as IMemberNode).MemberUniqueId);

                    // Only update the flags if we need to
                    if (_hasCalculatedMember || _hasMember || _hasAllMember)
                    {
                        _hasCalculatedMember = false;
                        _hasMember = false;
                        _hasAllMember = false;
                        _hasDefaultMemberSelection = false;

                        // Determine what kind of members are selected, based on the new user selection
                        for (int i = 0; i < selectedMembers.Count; i++)
                        {
                            if (selectedMembers[i] is CalculatedMember)
                            {
                                _hasCalculatedMember = true;
                            }
                            if (selectedMembers[i] is AllMember)
                            {
                                _hasAllMember = true;
                            }
                            // The default member is read from the removed node's dimension. This
                            // assumes every remaining member belongs to that same dimension, which
                            // FilterSelection enforces.
                            if (dim.DefaultMember != null &&
                                selectedMembers[i].UniqueID.Equals(dim.DefaultMember.UniqueID))
                            {
                                _hasDefaultMemberSelection = true;
                            }
                            if (selectedMembers[i] is Member)
                            {
                                _hasMember = true;
                            }
                        }
                    }
                }
                UpdateDragCommands(dragCommand);
            }
        }
        /// <summary>
        /// Deactivates the member selection filter and resets any needed information
        /// </summary>
        public override void Deactivate()
        {
            // Resets every flag and the slicer so the next FilterSelection starts a new selection
            // from any dimension.
            _members = null;
            _generatedSelection = null;
            _hasMember = false;
            _hasAllMember = false;
            _hasCalculatedMember = false;
            _hasDefaultMemberSelection = false;
            CurrentDragCommand = null;
            AvailableDragCommands.Clear();
        }
        /// <summary>
        /// Removes any selected nodes that don't pass the filter
        /// </summary>
        /// <param name="nodes">The nodes to be filtered</param>
        public override void FilterSelection(CustomSelectedNodes selectedNodes, CustomTreeNodeCollection nodes)
        {
            // The generated selection is cleared first and stays null if nodes is empty. In that
            // case the drag commands cleared above are not rebuilt either.
            _generatedSelection = null;
            ICommand dragCommand = ClearDragCommands();

            if (!nodes.IsEmpty)
            { 
                if (_members == null)
                {
                    _members = new MemberSlicer();
                }
                ParameterValue assigned = _members.Parameters["Members Of The Same Dimension"].Value;
                // An empty slicer that is still bound to a dimension is replaced. This lets the
                // next pick come from any dimension instead of the one that was last selected.
                if (assigned.Count == 0 && _members.Dimensionality != null)
                {
                    _members = new MemberSlicer();
                    assigned = _members.Parameters["Members Of The Same Dimension"].Value;
                }
                
                // Check all nodes selected to see whether they pass the filter
                int i = 0;
                // The index only advances when a node is kept, because RemoveAt shifts the next
                // node into position i.
                while (i < nodes.Count)
                {
                    bool remove = true;
                    if (nodes[i] is IMemberNode)
                    {
                        IMember member = (nodes[i] as IMemberNode).Member;
                        // A node passes only if its member shares the slicer's dimension and the
                        // level of the first member already assigned. An unbound slicer or one
                        // with no levels accepts any member.
                        if (member != null && (_members.Dimensionality == null || _members.Dimensionality.Equals(member.ParentDimension)) &&
                            (_members.GetLevels() == null || _members.GetLevels().Count == 0 || _members.GetLevels()[0].Equals(member.ParentLevel)))
                        {
                            // These flags are only ever set here, never cleared. They accumulate
                            // across calls until Deactivate or a removal recomputes them.
                            if (member is CalculatedMember)
                            {
                                _hasCalculatedMember = true;
                            }
                            if (member is AllMember)
                            {
                                _hasAllMember = true;
                            }
                            // Update has default member flag if member unique id equals dimension default member id
                            if (member.ParentDimension.DefaultMember != null &&
                                member.UniqueID.Equals(member.ParentDimension.DefaultMember.UniqueID))
                            {
                                _hasDefaultMemberSelection = true;
                            }
                            if (member is Member)
                            {
                                _hasMember = true;
                            }

                            // Only add members that aren't already in the array
                            if (!assigned.ContainsUniqueId(member.UniqueID))
                            {
                                assigned.Append(member);
                                remove = false;
                            }
                            
                        }
                    }
                    if (remove)
                    {
                        nodes.RemoveAt(i);
                    }
                    else
                    {
                        i++;
                    }
                }
                
                // Finalize filter selection
                if (_members.Dimensionality != null)
                {
                     // A caption is only derived once the slicer is bound to a dimension, which
                     // happens when the first member is appended.
                     _members.Caption = MSTools.GetDefaultCaption(_members);
                }
                // The generated selection is this filter's own slicer, not a copy. Later changes
                // to the selection are therefore visible through it.
                _generatedSelection = _members;
                UpdateDragCommands(dragCommand);
            }            
        }

        #endregion

        #region "ISupportRemoval"
        /// <summary>
        /// Returns a bool for whether the current node selection allows for a remove functionality
        /// </summary>
        /// <param name="tree">The requesting custom tree</param>
        /// <param name="nodes">The current user node selection</param>
        /// <returns>Returns a boolean based on whether nodes can be removed from the current node selection</returns>
        public bool AllowRemoval(CustomTree tree, CustomSelectedNodes nodes)
        {
            // Calc mem - allow remove
            // Calc set - allow remove
            // Mem - No remove
            // Set - No remove
            // Query - Allow remove
            return Count > 0 && !_hasMember && _hasCalculatedMember && !_hasDefaultMemberSelection;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Property which determines whether this filter is for measures or attributes
        /// </summary>
        public bool IsMeasures
        {
            get
            {
                return _members != null && _members.Dimensionality != null && _members.Dimensionality.DimensionType == DimensionTypes.Measure;
            }
        }
        /// <summary>
        /// Property which determines whether the member selection includes  calculated members
        /// </summary>
        public bool HasCalculatedMember
        {
            get
            {
                return _hasCalculatedMember;
            }
        }
        public bool HasMember
        {
            get
            {
                return _hasMember;
            }
        }

        public bool HasDefaultMemberSelection
        {
            get
            {
                return _hasDefaultMemberSelection;
            }
        }

        public bool HasAllMember
        {
            get
            {
                return _hasAllMember;
            }
        }
        /// <summary>
        /// Property which contains the number of members selected in this filter
        /// </summary>
        public int Count
        {
            get
            {
                // Zero when no slicer exists, for example after Deactivate.
                return _members != null ? _members.Parameters["Members Of The Same Dimension"].Value.Count : 0;
            }
        }

        /// <summary>
        /// Property which returns the single IMember which represents the potential selection
        /// </summary>
        public IMember Member
        {
            get
            {
                if (_members == null)
                {
                    return null;
                }
                ParameterValue pvalue = _members.Parameters["Members Of The Same Dimension"].Value;
                if (pvalue.Count == 0)
                {
                    return null;
                }
                // With several members selected, this returns only the first one assigned.
                return pvalue[0] as IMember;
            }
        }

        /// <summary>
        /// Property which returns a clone of the current member slicer
        /// </summary>
        public MemberSlicer ClonedMembers
        {
            get
            {
                MemberSlicer result = null;
                if (_members != null)
                {
                    ExceptionHandler eh = new ExceptionHandler("DataExplorer.DragMembers", true, false);
                    // RunSafe returns false when the clone fails. In that case the error window is
                    // shown and the returned value should not be relied on.
                    if (!eh.RunSafe(delegate()
                    {
                        result = _members.DeepClone(true) as MemberSlicer;
                        // Remove tags for cloned members
                        foreach (IMember m in result.Parameters[0].Value.OfType<IMember>())
                        {
                            // Tags are blanked on the cloned members only, so the dropped copy
                            // does not carry the source nodes' tags.
                            m.Tag = string.Empty;
                        }
                    }))
                    {
                        ExceptionWindow.ShowWindow(eh.LastExceptionWrap, "Unexpected Repository Error");
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Property which returns the member slicer associated with this member selection filter
        /// </summary>
        public MemberSlicer Members
        {
            get
            {
                return _members;
            }
        }

        #endregion

        /// <summary>
        /// Handles a delete key press for the current member selection
        /// </summary>
        internal void HandleDeleteKey()
        {
            // Nothing happens unless a slicer exists and its member parameter has been assigned.
            if (_members == null || !_members.Parameters["Members Of The Same Dimension"].IsAssigned)
            {
                return;
            }
            string cmd = null;

            if (IsMeasures)
            {
                // Nothing can be deleted while the dimension's default measure is selected.
                if (_hasDefaultMemberSelection)
                {
                    return;
                }
                // Calculated measures only: no prompt is shown here, and the repository removal
                // command is run directly.
                if (_hasCalculatedMember && !_hasMember)
                {
                    cmd = "DX_Menu_RemoveRepositoryNodes";
                }
                else if (_hasMember && !_hasCalculatedMember)
                {
                    // A single selected node is confirmed by its caption, several nodes by their
                    // count. Declining the prompt aborts the whole key press.
                    if (_dexplorer.Tree.SelectedNodes.Count == 1)
                    {
                        if (!RepositoryUI.ConfirmRemoval(_dexplorer.DataView.GetEnvironment(), _dexplorer.Tree.SelectedNodes[0].Caption))
                        {
                            return;
                        }
                    }
                    else if (!RepositoryUI.ConfirmRemoval(_dexplorer.DataView.GetEnvironment(), _dexplorer.Tree.SelectedNodes.Count))
                    {
                        return;
                    }
                    cmd = "DX_Menu_RemoveMeasure";
                }
                else
                {
                    if (!RepositoryUI.ConfirmRemoval(_dexplorer.DataView.GetEnvironment(), _dexplorer.Tree.SelectedNodes.Count))
                    {
                        return;
                    }
                    RemoveRepositoryNodes rrn = _dexplorer.Tree.MenuManager.Commands["DX_Menu_RemoveRepositoryNodes"] as RemoveRepositoryNodes;
                    // The user has already confirmed, so the repository removal runs silently for
                    // the calculated part. The flag is reset so later menu use prompts again.
                    // Plain measures are then removed through the measure command.
                    rrn.SilentRemoval = true;
                    rrn.Execute(_dexplorer.Tree, this, _dexplorer.Tree.SelectedNodes);
                    rrn.SilentRemoval = false;
                    cmd = "DX_Menu_RemoveMeasure";
                }
            }
            else
            {
                // For non-measure members, deletion only applies inside a group set and removes
                // the selection from that group. In any other set the key is ignored.
                SetNode sn = _dexplorer.Tree.SelectedNodes.ParentNode as SetNode;
                if (sn != null && sn.GetOriginalSet().IsGroup)
                {
                    if (_dexplorer.Tree.SelectedNodes.Count == 1)
                    {
                        if (!RepositoryUI.ConfirmRemoval(_dexplorer.DataView.GetEnvironment(), _dexplorer.Tree.SelectedNodes[0].Caption))
                        {
                            return;
                        }
                    }
                    else if (!RepositoryUI.ConfirmRemoval(_dexplorer.DataView.GetEnvironment(), _dexplorer.Tree.SelectedNodes.Count))
                    {
                        return;
                    }
                    cmd = "DX_Menu_RemoveFromGroup";
                }                
            }
            if (cmd != null)
            {
                _dexplorer.Tree.MenuManager.Commands[cmd].Execute(_dexplorer.Tree, this, _dexplorer.Tree.SelectedNodes);
                // Focus returns to the tree after the command runs so further key presses reach
                // it.
                _dexplorer.Tree.Focus();
            }           
        }
        
    }
    /*
         Question selection filter
     */
    /// <summary>
    /// A selection filter for a "Question" data selection node.
    /// </summary>
    public class QuestionSelectionFilter : SelectionFilterBase, ISupportRemoval
    {
        #region "Constructor + fields"
        public const string _Key = "DX.Filters.Question";

        private PrismLabelItem _questionLbl = null;

        /// <summary>
        /// QuestionSelectionFilter constructor
        /// </summary>
        /// <param name="env">The prism environment</param>
        public QuestionSelectionFilter(Prism.Runtime.AES.Host.Environment env)
            : base(_Key)
        {
            _questionLbl = new PrismLabelItem("Question");
        }
        #endregion

        #region "Menu Generation"

        /// <summary>
        /// Generates a context menu based on the target node's data
        /// </summary>
        /// <param name="tree">The tree invoking the menu</param>
        /// <param name="items">The  menu items collection being populated with menu commands</param>
        public override void GenerateContextMenu(CustomTree tree, PrismCustomContextMenuItems items)
        {
            if (tree == null)
            {
                return;
            }
            if (items == null)
            {
                return;
            }
            items.Add(_questionLbl);

            items.Add(tree.MenuManager.Commands["DX_Menu_EditQuestion"]);
            // Editing needs exactly one selected question. Removal stays enabled for any number.
            items["DX_Menu_EditQuestion"].Enabled = (tree.SelectedNodes.Count == 1);

            items.Add(tree.MenuManager.Commands["DX_Menu_RemoveRepositoryNodes"]);
            items["DX_Menu_RemoveRepositoryNodes"].Enabled = true;
        }

        #endregion

        #region "Selection Filtering"

        /// <summary>
        /// Handles a node being removed from the selection; nothing needs updating
        /// </summary>
        /// <param name="node">The node removed from the selection</param>
        public override void RemovedFromSelection(CustomTreeNode node)
        {

        }
        /// <summary>
        /// Deactivates the question selection filter and resets any needed information
        /// </summary>
        public override void Deactivate()
        {
            _generatedSelection = null;
        }
        /// <summary>
        /// Removes any selected nodes that don't pass the filter
        /// </summary>
        /// <param name="nodes">The nodes to be filtered</param>
        public override void FilterSelection(CustomSelectedNodes selectedNodes, CustomTreeNodeCollection nodes)
        {            
            // Check all nodes selected to see whether they pass the filter
            int i = 0;

            while (i < nodes.Count)
            {
                // Anything that is not a question node is dropped. The index only advances past
                // kept nodes, because RemoveAt shifts the list.
                if (!(nodes[i] is QuestionNode))
                {
                    nodes.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }

            if (nodes.IsEmpty)
            {
                return;
            }
            _generatedSelection = nodes[0].Tag;
        }
        #endregion

        #region "ISupportRemoval"

        /// <summary>
        /// Returns a bool for whether the current node selection allows for a remove functionality
        /// </summary>
        /// <param name="tree">The requesting custom tree</param>
        /// <param name="nodes">The current user node selection</param>
        /// <returns>Returns a boolean based on whether nodes can be removed from the current node selection</returns>
        public bool AllowRemoval(CustomTree tree, CustomSelectedNodes nodes)
        {
            return (base.GeneratedSelection != null);
        }

        #endregion
    }
}
