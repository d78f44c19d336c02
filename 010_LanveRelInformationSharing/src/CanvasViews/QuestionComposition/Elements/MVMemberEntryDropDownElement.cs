/*
 * Shows a drop-down panel on the canvas with a check-box tree for choosing items of one dimension:
 * sets, calculated members, custom expressions, and members reached through level nodes or the All
 * member. The constructor builds the OK and Clear buttons and the tree, then loads it if asked:
 * folders first, then repository sets and calculated members, then level nodes and the All member.
 * Member children load lazily: an expandable node carries a "Loading.." placeholder, and on
 * expansion it is filled either from cache or from the completion callback of an asynchronous
 * query. The chosen items live in oSelection, keyed by UniqueID. InitSelection seeds it from an
 * existing assignable, check events from the tree rewrite it, UpdateCheckedMemberNodes copies it
 * back onto the check boxes, and OK raises ApplyClicked before closing the hosting popup.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Documents.Slicers;
using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Cache;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.IntelliAppServices.Query;
using LanveRel.RepositoryServices;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Resources;
using TreeNode = LanveRel.Visualization.Canvas.GraphicElements.TreeNode;

namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition.Elements
{
    /// Proivdes a members selection tree for member-based associated elements, with self data-loading support
    public class MVMemberEntryDropDownElement : GraphicElementContainer
    {
        /// <summary>
        /// Node type tags stored in TreeNode.Type; tree_BeforeNodeExpand only lazy-loads nodes
        /// typed _LevelNodeType or _MemberNodeType, so the other three only tag leaf nodes inside
        /// the folders.
        /// </summary>
        private const int _SetNodeType = 10001;  // designated node types to be compatible with UI looks (icon etc.)
        private const int _AggNodeType = 10002;
        private const int _ExpNodeType = 10003;
        private const int _LevelNodeType = 10;
        private const int _MemberNodeType = 20;

        /// <summary>
        /// Tag of placeholder children ("Loading.." and "Query Error"); a node whose first child
        /// carries this tag still has its real children to load.
        /// </summary>
        private const string _TempNodeKey = "TempNode";

        /// <summary>
        /// Layout: the tree is inset by cTreeMargin on each side and leaves the bottom
        /// _ButtonsPanelHeight pixels for the button strip.
        /// </summary>
        private const int cTreeMargin = 4;
        private const int cTreeRightPadding = 8;
        private const int _ButtonsPanelHeight = 28; //border + buttons + border = _ButtonsPanelHeight
        private const int _ButtonsWidth = 72;

        /// <summary>
        /// Used for the initial Size and as the reference for button and strip placement, both here
        /// and in OnSizeChanged and DrawObjectBody.
        /// </summary>
        private static Size cDefaultSize = new Size(300, 250);

        /// <summary>
        /// Null until InitSelection, AddMember or ClearSelection(IAssignable) creates it; lookups
        /// and removals go by UniqueID, and callers that read it first check for null.
        /// </summary>
        private AssignableDictionary oSelection = null;
        protected SITree oTree;

        // buttons controls
        private SITextButton _applyButton;
        private SITextButton _resetButton;

        /// <summary>
        /// Released in Dispose and dropped whenever the size really changes.
        /// </summary>
        private Bitmap _background;
        private SolidBrush _mainBackgroundBrush;

        /// <summary>
        /// Folder roots; AddSetNode, AddAggregationNode and AddCustomExpressionNode add to them
        /// without a null check, so the matching folder must exist before those are called.
        /// </summary>
        protected TreeNode _setsNode = null;    // folders
        protected TreeNode _aggsNode = null;    // calculated
        protected TreeNode _expsNode = null;    // custom sets as expressions
        /// <summary>
        /// Set only by AddAllMemberNode; InitSelection expands it when a selected item is a cached
        /// child of the All member.
        /// </summary>
        protected TreeNode _allMemberNode = null;   // special node added to the "tree"

        /// <summary>
        /// Read by LoadTree only when multi-level support is off and the data source is an OLAP
        /// provider; it must be set before LoadTree runs.
        /// </summary>
        protected ILevel _levelToShowInOLAP = null;
        protected Host _host = null;

        /// Holds back reference to the host displaying the dialog
        public interface Host
        {
            /// Reference to the related slicer document
            SlicerDocument SlicerDocument { get; }
            /// Can Select
            bool CanSelect(IAssignable assignable);
            /// Related DataSource
            DataSourceDocument Datasource { get; }
            /// Related IDimension
            IDimension Dimensionality { get; }
            /// Current user's environment
            Prism.Runtime.AES.Host.Environment Env { get; }
            /// Related QueryThread
            QueryThread QueryThread { get; }
        }
        /// Creates a new instance of MVMemberEntryDropDownElement
        /// The HOST to be used.
        public MVMemberEntryDropDownElement(Host host, LanveRel.Visualization.Canvas.Canvas canvas)
            : this(host, canvas, true)
        {
        }

        /// <summary>
        /// Both flags are read while the tree is built, so with the public constructor, which loads
        /// immediately, they keep their defaults for the root nodes; LoadMembers still reads
        /// _multiLevelSupport each time children load.
        /// </summary>
        protected bool _multiLevelSupport = true;
        protected bool _allowAllMemberSelection = true;


        /// <summary>
        /// Passing loadTree false lets a caller set MultiLevelSupport, AllowAllMemberSelection or
        /// LevelToShowInOLAP first and call LoadTree afterwards.
        /// </summary>
        internal MVMemberEntryDropDownElement(Host host, LanveRel.Visualization.Canvas.Canvas canvas, bool loadTree)
            : base(canvas)
        {
            PrismNullArgumentException.VerifyNotNull(host, "host");

            this._host = host;
            this.oMouseOverPen = this.oBorderPen = null;

            // Buttons are created before the tree, because InitSelection and ClearSelection may
            // touch _resetButton once the tree exists.
            this.InitButtons();
            this.InitTree();            

            // LoadTree is virtual, so an override runs here before any derived constructor body
            // has run.
            if (loadTree)
            {
                this.LoadTree();
            }

            this.Size = cDefaultSize;
            //make the surface of the container less transparent so it's easier to work with over crowded surfaces
            this._mainBackgroundBrush = CBrushes.GetSolidBrush(Color.FromArgb(50, Color.White));
        }

        #region ApplyClicked event related
        /// <summary>
        /// Backing delegate for ApplyClicked; applyButton_Clicked invokes it before the popup is
        /// closed.
        /// </summary>
        EventHandler _applyClicked;
        /// Occurs when [apply clicked].
        public event EventHandler ApplyClicked
        {
            add { this._applyClicked += value; }
            remove { this._applyClicked -= value; }
        }
        #endregion

        #region Selection property
        /// The current selection on this user control
        internal AssignableDictionary Selection
        {
            get { return oSelection; }
        }
        #endregion

        /// Resets the entry. No check, no OK needed to clear a list entry.
        internal void ResetEntry()
        {
            // Empties the dictionary but keeps the instance, then unchecks every root subtree; the
            // Clear button's visibility is left unchanged here, unlike in ClearSelection.
            if (oSelection != null)
            {
                oSelection.Clear();
            }
            for (int i = 0; i < oTree.Nodes.Count; i++)
            {
                oTree.Nodes[i].UnCheckAndDeSelectAllChildren(false);
            }
        }
        /// Determins if this element has given calculated member added already
        /// The cm.
        protected bool HasCalculatedMember(CalculatedMember cm)
        {
            if (cm == null)
            {
                return false;
            }

            // Every child of the folder is assumed to carry an IAssignable tag; the match is by
            // UniqueID, so a copy with the same id counts as present.
            if (_aggsNode == null)
            {
                return false;
            }
            //loop through children, return true on match
            for (int i = 0; i < _aggsNode.Nodes.Count; i++)
            {
                // Linear scan, used by InitCustomData and InitSelection to avoid adding a second
                // node for the same calculated member.
                if ((_aggsNode.Nodes[i].Tag as IAssignable).UniqueID.Equals(cm.UniqueID))
                {
                    return true;
                }
            }
            return false;
        }
        /// Determins if this element has given set added already
        protected bool HasSet(Set set)
        {
            if (set == null)
            {
                return false;
            }

            if (_setsNode == null)
            {
                return false;
            }
            //loop through children, return true on match
            for (int i = 0; i < _setsNode.Nodes.Count; i++)
            {
                // Same UniqueID test as for calculated members, against the sets folder.
                if ((_setsNode.Nodes[i].Tag as IAssignable).UniqueID.Equals(set.UniqueID))
                {
                    return true;
                }
            }
            return false;
        }

        protected bool HasCustomExpression(IMemberExpression exp)
        {
            if (exp == null)
            {
                return false;
            }

            if (_expsNode == null)
            {
                return false;
            }
            //loop through children, return true on match
            for (int i = 0; i < _expsNode.Nodes.Count; i++)
            {
                // Each child tag is cast to IMemberExpression and then to IAssignable, so
                // expression nodes must be tagged with objects that are both.
                if (((IAssignable)(_expsNode.Nodes[i].Tag as IMemberExpression)).UniqueID.Equals(exp.UniqueID))
                {
                    return true;
                }
            }
            return false;
        }

        /// Gets or sets a value indicating whether [allow all member selection].
        public bool AllowAllMemberSelection
        {
            get { return _allowAllMemberSelection; }
            set { _allowAllMemberSelection = value; }
        }

        /// Gets or sets the level to show in olap.
        public ILevel LevelToShowInOLAP
        {
            get { return _levelToShowInOLAP; }
            set { _levelToShowInOLAP = value; }
        }

        /// Gets or sets a value indicating whether [multi level support].
        public bool MultiLevelSupport
        {
            get { return this._multiLevelSupport; }
            set { this._multiLevelSupport = value; }
        }

        /// Get all exisitng and loaded sets in this document.
        protected virtual IEnumerable<Set> GetSets()
        {
            // Stays null when there is no slicer document or parent question; then only the cached
            // repository sets are returned.
            IEnumerable<Set> hostedSets = null;
            #region Get all the slicers as hosted sets related to this document:
            
            SlicerDocument sDoc = this._host.SlicerDocument;
            if (sDoc != null)
            {
                var doc = sDoc.ParentQuestion;
                if (doc != null)
                {
                    // Each sibling slicer document of the same question whose Dimensionality is ==
                    // to the host's becomes a new Set, with the document title as both caption and
                    // name. The query is lazy, so it runs again on every enumeration.
                    hostedSets = doc.Children.OfType<SlicerDocument>().Where((sdoc) => { return sdoc.Dimensionality == _host.Dimensionality; })
                        .Select((sdoc) => { return new Set(sdoc.Slicer, sdoc.Title, sdoc.Title, string.Empty); });
                }
            }
            #endregion
            
            // Repository sets whose caption matches a hosted set ignoring case are dropped, so the
            // hosted one wins: hosted "Region A" with cached "region a" and "Top 10" yields
            // "Region A" and "Top 10".
            var sets = MetadataCache.Instance.GetSetsSorted(_host.Dimensionality).OfType<Set>();
            List<Set> list;
            if (hostedSets != null)
            {
                sets = sets.Where((s) =>
                {
                    return hostedSets.FirstOrDefault((hs) =>
                    {
                        return hs.Caption.Equals(s.Caption, StringComparison.OrdinalIgnoreCase);
                    }) == null;
                });
                // Hosted sets come first in the union, and the whole list is then re-sorted by
                // caption with string.CompareTo.
                list = hostedSets.Union(sets).ToList();
            }
            else
            {
                list = sets.ToList();
            }
            list.Sort((a, b) => { return a.Caption.CompareTo(b.Caption); });
            return list;
        }
        /// Loads the repository data.
        protected virtual void LoadRepositoryData()
        {
            // Only items the host lets the user select get nodes; sets go under _setsNode, so
            // AddFolders must already have run.
            foreach (Set set in GetSets())
            {
                if (this._host.CanSelect(set))
                {
                    AddSetNode(set);
                }
            }

            {
                // Calculated members are taken in the cache's sorted order and added through
                // AddAggregationNode, which needs _aggsNode to exist.
                var members = MetadataCache.Instance.GetCalculatedMembersSorted(_host.Dimensionality);
                for (int i = 0; i < members.Count; i++)
                {
                    if (this._host.CanSelect(members[i]))
                    {
                        AddAggregationNode(members[i] as CalculatedMember);
                    }
                }
            }                                    
        }
        /// Adds all member node to the tree.
        /// if set to true [allow expand].
        protected void AddAllMemberNode(bool allowExpand)
        {
            // With neither expansion nor selection allowed the node would be useless, so none is
            // created.
            if (!allowExpand && !_allowAllMemberSelection)
            {
                return;
            }
            // The All member is taken as the first member of the first level, cast with as
            // AllMember.
            AllMember member = _host.Dimensionality.Levels[0].Members[0] as AllMember;
            //Make node for it
            _allMemberNode = new TreeNode(MemberNode.GetCaption(member),
                    ISImages.GetMemberImageSmall(member), member);
            // Typed as a member so that expanding it goes through ReadChildren(TreeNode, IMember)
            // and loads the All member's children.
            _allMemberNode.Type = _MemberNodeType;
            //Add a temporary node to it
            if (allowExpand)
            {
                // Expandable: a placeholder child plus expand on single click; otherwise a click
                // toggles its check box.
                _allMemberNode.Nodes.Add(CreateTemporaryNode());
                _allMemberNode.AutoExpandOnSingleClick = true;
            }
            else
            {
                _allMemberNode.AutoCheckOnClick = true;
            }
            // With allowExpand true and selection disallowed, the node still expands but cannot
            // itself be checked; its loaded children can be.
            _allMemberNode.AllowUserCheck = _allowAllMemberSelection;
            _allMemberNode.Selectable = _allowAllMemberSelection;
            //Add the node to the tree
            oTree.Nodes.Add(_allMemberNode);
        }
        /// Adds the folders.
        protected virtual void AddFolders()
        {
            //Create the folders
            _setsNode = new TreeNode(DimensionSetsNode.NodeCaption, RepositoryImages.FolderImage);
            // The folder is only a container and can never enter the selection; it is virtual so
            // an override can create further folders.
            _setsNode.AllowUserCheck = false;
            _setsNode.Selectable = false;
            //Add them to oTree
            oTree.Nodes.Add(_setsNode);
        }
        /// Adds the aggregation node.
        /// The member.
        protected void AddAggregationNode(CalculatedMember member)
        {
            //Create node
            TreeNode node = new TreeNode(member.Caption,
                    ISImages.GetCalculationImageSmall(member), member);
            // AutoCheckOnClick lets a click on the caption toggle the check, which raises
            // CheckChanged and updates oSelection.
            node.Type = _AggNodeType;
            node.AutoCheckOnClick = true;

            //Add node
            _aggsNode.Nodes.Add(node);

            //Node Selection
            if (oSelection != null && oSelection.Contains(member.UniqueID))
            {
                // Nodes created after the selection was set start out checked, which is why
                // InitSelection adds to oSelection before adding a node.
                node.Check();
            }
        }
        /// Adds the set node.
        /// The set.
        protected void AddSetNode(Set set)
        {
            //Create node
            TreeNode node = new TreeNode(set.Caption,
                    ISImages.GetSetImageSmall(set), set);
            // Same pattern as the aggregation node: clickable check, set type, and a pre-check
            // from the current selection.
            node.AutoCheckOnClick = true;
            node.Type = _SetNodeType;
            //Add node
            _setsNode.Nodes.Add(node);
            //Node Selection
            if (oSelection != null && oSelection.Contains(set.UniqueID))
            {
                node.Check();
            }
        }
        /// Adds the custom expression node.
        /// The expression.
        protected void AddCustomExpressionNode(Set expression)
        {
            //Create node
            TreeNode node = new TreeNode(expression.Caption, ISImages.GetImage(ISImageTypes.expressionSmall16x16), expression);
            // Expression nodes are matched elsewhere by caption, not by UniqueID (see
            // UpdateCheckedMemberNodes).
            node.AutoCheckOnClick = true;
            node.Type = _ExpNodeType;

            //Add node
            _expsNode.Nodes.Add(node);

            //Node Selection
            if (oSelection != null && oSelection.Contains(expression.UniqueID))
            {
                node.Check();
            }
        }
        /// Adds the node for a level.
        protected void AddLevelNode(ILevel level)
        {
            // Level nodes are containers for lazy loading; the level is kept in Tag for
            // ReadChildren.
            TreeNode node = new TreeNode(DimensionNode.GetDimensionCaption(level),
                        ISImages.GetLevelImageSmall(_host.Dimensionality), level);
            node.AllowUserCheck = false;
            node.AutoExpandOnSingleClick = true;
            node.Type = _LevelNodeType;
            // The placeholder makes the node show as expandable and marks it for loading on first
            // expansion.
            node.Nodes.Add(CreateTemporaryNode());
            oTree.Nodes.Add(node);
        }
        /// Inits the custom data.
        /// The custom sets.
        /// The custom aggs.
        /// The custom exps.
        internal void InitCustomData(SetCollection customSets, MemberCollection customAggs, AssignableCollection customExps)
        {
            // Adds caller-supplied sets and calculated members not already in their folders
            // (matched by UniqueID); entries of customAggs that are not CalculatedMember are
            // skipped.
            if (customSets != null)
            {
                for (int i = 0; i < customSets.Count; i++)
                {
                    if (!HasSet(customSets[i]))
                    {
                        AddSetNode(customSets[i]);
                    }
                }
            }
            if (customAggs != null)
            {
                for (int i = 0; i < customAggs.Count; i++)
                {
                    if (customAggs[i] is CalculatedMember)
                    {
                        CalculatedMember cm = customAggs[i] as CalculatedMember;
                        if (!HasCalculatedMember(cm))
                        {
                            AddAggregationNode(cm);
                        }
                    }
                }
            }
        }
        /// Inits the buttons.
        private void InitButtons()
        {

            // OK sits right-aligned: x = 300 − 72 − 8 = 220 with the default size.
            int x = cDefaultSize.Width - _ButtonsWidth - cTreeRightPadding;
            //**Ok Button**//
            _applyButton = new SITextButton(oCanvas);
            _applyButton.AutoScale = false;
            _applyButton.Text = "OK";
            _applyButton.Width = _ButtonsWidth;
            _applyButton.Enabled = true;

            // Vertically centred in the bottom strip: with a button height of 22, y = 250 − 28 +
            // (28 − 22) / 2 = 225.
            int y = cDefaultSize.Height - _ButtonsPanelHeight + ((_ButtonsPanelHeight - _applyButton.Height) / 2);
            _applyButton.Location = new Point(x, y);
            _applyButton.Clicked += new EventHandler(applyButton_Clicked);


            //**Reset Button**//
            _resetButton = new SITextButton(oCanvas);
            _resetButton.AutoScale = false;
            _resetButton.Text = "Clear";
            _resetButton.Width = _ButtonsWidth;
            // Clear sits one button width plus 4 pixels left of OK (x = 144 with the defaults),
            // and stays hidden until something is selected.
            _resetButton.Location = new Point(x - _ButtonsWidth - 4, y);
            _resetButton.Clicked += new EventHandler(resetButton_Clicked);
            _resetButton.Visible = false;

            this.Add(_applyButton);
            this.Add(_resetButton);
        }
        /// Inits the selection.
        /// The assignable to select.
        protected internal void InitSelection(IAssignable assignable)
        {
            // A null assignable means nothing is selected; ClearSelection returns at once when no
            // dictionary exists yet.
            if (assignable == null)
            {
                _resetButton.Visible = false;
                ClearSelection();
                return;
            }

            // The tree is batched between BeginUpdate and EndUpdate, and any previous selection is
            // replaced by a new dictionary.
            bool hasChildren = false;
            oTree.BeginUpdate();
            oSelection = new AssignableDictionary();

            //Determine location in tree for this assignable and change the selection accordingly
            bool isAggregationMember = false;
            bool isSet = false;
            bool isExpression = false;
            MemberSlicer ms = null;
            #region if slicer or set is for the MVMemberSlicer, then use on that, if not then no need to do any node/tree stuff and skip to the selection part
            // A member slicer captioned "MEASURED_VALUE_MEMBERSLICER", given directly or as the
            // slicer of a Set, holds a list of items; it is unpacked item by item instead of being
            // treated as a single set.
            if (assignable is MemberSlicer)
            {
                MemberSlicer slicer = assignable as MemberSlicer;
                if (slicer.Caption != null && slicer.Caption.Equals("MEASURED_VALUE_MEMBERSLICER"))
                {
                    ms = slicer;
                }
            }
            else if (assignable is Set)
            {
                Set set = assignable as Set;
                if (set.Slicer is MemberSlicer && 
                    set.Slicer.Caption != null && set.Slicer.Caption.Equals("MEASURED_VALUE_MEMBERSLICER"))
                {
                    ms = set.Slicer as MemberSlicer;
                }
            }
            #endregion
            // The first parameter's value holds the selected items; each goes into oSelection
            // before its node is created, so AddAggregationNode checks the node at once.
            if (ms != null)
            {                
                AllMember member = _host.Dimensionality.Levels[0].Members[0] as AllMember;
                IAssignable[] assignables = ms.Parameters[0].Value.AsIAssignableArray;
                for (int i = 0; i < assignables.Length; i++)
                {
                    oSelection.Add(assignables[i]);
                    //aggregation node?
                    if (assignables[i] is CalculatedMember)
                    {
                        isAggregationMember = true;
                        if (!this.HasCalculatedMember(assignables[i] as CalculatedMember))
                        {
                            AddAggregationNode(assignables[i] as CalculatedMember);
                        }

                    }
                    // Tested once per item until it first succeeds, and only against children
                    // already cached, so nothing is queried here.
                    if (_allMemberNode != null && !hasChildren && member.HasCachedChildren &&
                        member.Children.Contains(assignables[i].UniqueID))
                    {
                        hasChildren = true;
                    }
                }
            }
            else if (assignable is Set)
            {
                //Custom Set or Custom Expression?
                if (_expsNode != null && _expsNode.Nodes.ContainsByCaption((assignable as Set).Caption))
                {
                    // A Set whose caption matches an existing expression node counts as a custom
                    // expression and gets no new node; any other Set is treated as a saved set and
                    // added to the sets folder if its UniqueID is missing.
                    isExpression = true;
                    oSelection.Add(assignable);
                }
                else
                {
                    isSet = true;
                    oSelection.Add(assignable);
                    if (!this.HasSet(assignable as Set))
                    {
                        AddSetNode(assignable as Set);
                    }
                }
            }
            else if (assignable is CalculatedMember)
            {
                // A calculated member is tested before the generic IMember branch, so it takes
                // this path even if it also implements IMember.
                oSelection.Add(assignable);
                isAggregationMember = true;
                if (!this.HasCalculatedMember(assignable as CalculatedMember))
                {
                    AddAggregationNode(assignable as CalculatedMember);
                }
            }
            else if (assignable is IMember)
            {
                //Anything else put it in the default assignableDictionary
                oSelection.Add(assignable);
            }

            //expand appropriate nodes for the current selection
            if (hasChildren && _allMemberNode != null)
            {
                // Only folders that hold a selected item are expanded; expanding may raise
                // BeforeNodeExpand and so start lazy loads.
                _allMemberNode.Expand();
            }
            if (isAggregationMember)
            {
                _aggsNode.Expand();
            }
            if (isSet)
            {
                _setsNode.Expand();
            }
            if (isExpression)
            {
                _expsNode.Expand();
            }

            //Update checked node
            for (int i = 0; i < oTree.Nodes.Count; i++)
            {
                // Check boxes are re-synchronised from oSelection across the whole tree, including
                // nodes that already existed.
                this.UpdateCheckedMemberNodes(oTree.Nodes[i]);
            }

            oTree.EndUpdate();

            //Show reset button if it should be
            _resetButton.Visible = (oSelection != null && oSelection.Count > 0);
        }
        /// Inits the tree.
        protected void InitTree()
        {
            #region setup tree control
            // Tree size with the defaults is (300 − 4 − 4 − 2, 250 − 4 − 4 − 28) = (290, 214),
            // leaving the button strip free.
            this.oTree = new SITree(this.oCanvas);
            this.oTree.Location = new Point(cTreeMargin, cTreeMargin);
            this.oTree.Size = new Size(cDefaultSize.Width - oTree.X - cTreeMargin - 2, cDefaultSize.Height - oTree.Y - cTreeMargin - _ButtonsPanelHeight);

            this.oTree.BorderPen = this.oTree.MouseOverPen = null;
            this.oTree.DisplaySelection = false;
            this.oTree.AllowDragOut = false;
            this.oTree.AllowDragDrop = false;
            this.oTree.AllowMultipleSelection = false;
            // MinDepthToDrawCheckBox 0 draws check boxes on root nodes too, which lets the All
            // member and level members be checked.
            this.oTree.DrawCheckBoxes = true;
            this.oTree.MinDepthToDrawCheckBox = 0;
            this.oTree.HighLightTreeNodes = true;
            this.oTree.DisableHorizontalScrolling = true;
            this.oTree.BackColor = Color.Transparent;
            // BeforeNodeExpand drives lazy loading and CheckChanged keeps oSelection in step with
            // the check boxes.
            this.oTree.BeforeNodeExpand += new TreeNodeHandler(tree_BeforeNodeExpand);
            this.oTree.CheckChanged += new TreeCheckChangedHandler(oTree_CheckChanged);
            this.Add(oTree);
            #endregion
        }
        /// Loads the tree.
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        protected internal virtual void LoadTree()
        {
            // Folders come first so that LoadRepositoryData has a sets folder to add to.
            oTree.BeginUpdate();
            //Add Folders
            AddFolders();
            //Load Aggs and Sets
            LoadRepositoryData();
            //Add first level found in hierarchy on the tree
            bool addAllNode = true;
            // Level 0 holds the All member, so level nodes start at index 1 and are added only
            // when there are more than two levels. With three levels, nodes for levels 1 and 2
            // appear beside the All node; with two, only the All node, whose children come from
            // expansion.
            if (_multiLevelSupport)
            {
                //Add levels to the tree
                //Only add first level if there is more than one level
                if (_host.Dimensionality.Levels.Count > 2)
                {
                    //Add all levels but the first one found in the hieracrchy as the first one is synonymous with the All Node
                    for (int i = 1; i < this._host.Dimensionality.Levels.Count; i++)
                    {
                        AddLevelNode(this._host.Dimensionality.Levels[i]);
                    }
                }
            }
            else if (ProvidersService.ISOlapProvider(this._host.Dimensionality.ParentDataSource)) //single level slicer
            {
                //Don't Add All Member Folder
                addAllNode = false;
                //Add preselected level node if any
                this.AddLevelNode(this._levelToShowInOLAP);
            }
            //Add All member 
            if (addAllNode)
            {
                // Reached for multi-level trees and for single-level trees on non-OLAP sources.
                AddAllMemberNode(true);
            }
            oTree.EndUpdate();
        }
        /// Adds the member to the selection.
        /// The member.
        protected void AddMember(IMember member)
        {
            // Created on demand, so a member check works even if InitSelection was never called.
            if (oSelection == null)
            {
                oSelection = new AssignableDictionary();
            }
            oSelection.Add(member);
        }
        /// Removes the member to the selection.
        /// The member.
        protected void RemoveMember(IMember member)
        {
            // Removal is by UniqueID and expects oSelection to exist.
            oSelection.Remove(member.UniqueID);
        }
        /// Clears the selection.
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        protected void ClearSelection()
        {
            // With no dictionary there is nothing to uncheck, and the Clear button is left as it
            // is.
            if (oSelection == null)
            {
                return;
            }
            // Emptying the dictionary and then refreshing unchecks every assignable node in the
            // tree.
            oTree.BeginUpdate();
            oSelection.Clear();
            for (int i = 0; i < oTree.Nodes.Count; i++)
            {
                this.UpdateCheckedMemberNodes(oTree.Nodes[i]);
            }
            oTree.EndUpdate();
            // Also the Clear button's handler, so the button hides itself after use.
            _resetButton.Visible = false;
        }
        /// Clears the selection.
        /// The ass.
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        protected void ClearSelection(IAssignable ass)
        {
            // Makes the given item the only selection; the Clear button's visibility is left to
            // the caller.
            if (oSelection == null)
            {
                this.oSelection = new AssignableDictionary();
            }
            oSelection.Clear();
            if (ass != null)
            {
                oSelection.Add(ass);
            }
            oTree.BeginUpdate();
            for (int i = 0; i < oTree.Nodes.Count; i++)
            {
                this.UpdateCheckedMemberNodes(oTree.Nodes[i]);
            }
            oTree.EndUpdate();
        }
        /// Clears the set selection.
        protected void ClearSetSelection()
        {
            // Only unchecks set nodes and expects _setsNode to exist; unlike
            // ClearCustomExpsSelection it has no null guard.
            foreach (TreeNode node in this._setsNode.Nodes)
            {
                if (node.Checked)
                {
                    node.UnCheck();
                }
            }
        }
        /// Clears the custom exps selection.
        protected void ClearCustomExpsSelection()
        {
            // Tolerates a missing expressions folder.
            if (this._expsNode == null)
            {
                return;
            }
            foreach (TreeNode node in this._expsNode.Nodes)
            {
                if (node.Checked)
                {
                    node.UnCheck();
                }
            }
        }
        /// Updates the checked member nodes.
        /// The node.
        protected void UpdateCheckedMemberNodes(TreeNode node)
        {
            // Depth-first walk over the subtree; only nodes tagged with an IAssignable change
            // state, folders and placeholders are only recursed through.
            if (node == null)
            {
                return;
            }
            if (node.Tag != null && node.Tag is IAssignable)
            {
                bool found = false;
                // Expression children are matched by caption ignoring case against any Set in the
                // selection; a selected Set "Last 7 Days" with another UniqueID still checks the
                // node "last 7 days".
                if (node.Parent == _expsNode)
                {
                    // Handle the special case where a custom range might have the same caption
                    // but different unique names
                    Set set;
                    for (int i = 0; i < oSelection.Count; i++)
                    {
                        set = oSelection[i] as Set;

                        if (set != null && set.Caption.Equals(node.Text, StringComparison.OrdinalIgnoreCase))
                        {
                            found = true;
                            break;
                        }
                    }
                }
                else
                {
                    // All other nodes are matched by UniqueID; oSelection must be non-null once an
                    // assignable node is reached.
                    found = oSelection.Contains((node.Tag as IAssignable).UniqueID);
                }

                if (found)
                {
                    node.Check();
                }
                else
                {
                    node.UnCheck();
                }
            }
            for (int i = 0; i < node.Nodes.Count; i++)
            {
                this.UpdateCheckedMemberNodes(node.Nodes[i]);
            }
        }
        /// Creates the temporary node.
        protected TreeNode CreateTemporaryNode()
        {
            // The key passed here is what tree_BeforeNodeExpand finds as the first child's Tag;
            // the placeholder cannot be checked.
            return new TreeNode("Loading..", _TempNodeKey) { AllowUserCheck = false };
        }
        /// Reads the children.
        /// The parent.
        /// The level.
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        private void ReadChildren(TreeNode parent, ILevel level)
        {
            // Members already cached load synchronously under a wait cursor; otherwise a query is
            // sent to the host's query thread and the node keeps its placeholder until the
            // callback fills it.
            if (level.HasCachedMembers)
            {
                //Show wait cursor while loading
                Cursor.Current = this.Cursor = Cursors.WaitCursor;
                LoadMembers(level.Members, parent);
                Cursor.Current = this.Cursor = Cursors.Default;
            }
            else
            {
                // create query wrap for the level to retrieve its members (at first level is usually all)
                LevelQueryWrap levelQuery = new LevelQueryWrap(_host.Env, level);
                // The parent node rides along in the query's Tag so that the completion handler
                // knows where to put the members.
                levelQuery.Tag = parent;
                levelQuery.BeforeExecutionFinished += new EventHandler(levelQuery_BeforeExecutionFinished);
                // object is disposed automatically after query is finished
                levelQuery.RunQuery(_host.QueryThread, true, true);
            }
        }
        /// Reads the children.
        /// The parent.
        /// The member.
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        private void ReadChildren(TreeNode parent, IMember member)
        {
            // Same cached-or-query choice as for levels, based on the member's cached children.
            if (member.HasCachedChildren)
            {
                Cursor.Current = this.Cursor = Cursors.WaitCursor;
                LoadMembers(member.Children, parent);
                Cursor.Current = this.Cursor = Cursors.Default;
            }
            else
            {
                MemberQueryWrap memberQuery = new MemberQueryWrap(
                    _host.Env, member);
                memberQuery.Tag = parent;
                memberQuery.BeforeExecutionFinished += new EventHandler(memberQuery_BeforeExecutionFinished);
                memberQuery.RunQuery(_host.QueryThread, true, true);
            }
        }

        /// Loads the members.
        /// The query wrap.
        /// The parent.
        private void LoadMembers(IMembersQueryWrap queryWrap, TreeNode parent)
        {
            // On failure the children become a single "Query Error" node tagged with the
            // placeholder key, so expanding again retries the query.
            if (queryWrap.InQueryErrorState)
            {
                TreeNode node = new TreeNode("Query Error", _TempNodeKey);
                node.Selectable = false;
                node.AllowUserCheck = false;
                parent.Nodes.Clear();
                parent.Nodes.Add(node);
                return;
            }
            LoadMembers(queryWrap.ResultMembers, parent);
        }

        /// Loads the members.
        /// The members.
        /// The parent.
        private void LoadMembers(MemberReadOnlyCollection members, TreeNode parent)
        {
            // Opens an update batch only if none is open, so a call made inside LoadTree or
            // InitSelection does not end the caller's batch early.
            bool noUpdate = false;
            if (!oTree.Updating)
            {
                noUpdate = true;
                oTree.BeginUpdate();
            }
            //Remove children from the parent
            parent.Nodes.Clear();

            IMember member;
            Image image;
            TreeNode node;
            // Replaces the placeholder with one node per member; an empty collection leaves the
            // parent with no children.
            for (int i = 0; i < members.Count; i++)
            {
                member = members[i];
                // Every node uses the image of the first member, since all members loaded here
                // share one parent.
                image = ISImages.GetMemberImageSmall(members[0]);
                node = new TreeNode(members[i].Caption, image, members[i]);
                node.Type = _MemberNodeType;
                // Checked here by UniqueID, as the other paths match.
                if (oSelection != null && oSelection.Contains(members[i].UniqueID))
                {
                    // Newly loaded members that are already selected show as checked.
                    node.Checked = true;
                }
                // Members with children get a placeholder only in multi-level mode; otherwise they
                // are leaves that toggle on click.
                if (_multiLevelSupport && members[i].HasChildren)
                {
                    node.Nodes.Add(CreateTemporaryNode());
                }
                else
                {
                    node.AutoCheckOnClick = true;
                }
                parent.Nodes.Add(node);
            }
            if (noUpdate)
            {
                oTree.EndUpdate();
            }

        }
        /// Releases the resources used by this element.
        public override void Dispose()
        {
            // Guards against a second Dispose; the bitmap is released after the base cleanup.
            if (Disposed) return;
            base.Dispose();
            if (_background != null)
            {
                _background.Dispose();
                _background = null;
            }
        }
        /// Raises the <see cref="E:Sizechanged" /> event.
        /// The e.
        protected override void OnSizeChanged(SizeChangedEventArgs e)
        {
            base.OnSizeChanged(e);
            // The tree follows the current size, while both buttons are placed from cDefaultSize:
            // OK at x = 300 − 72 − 4 = 224 and y one pixel below the centred value, Clear moved to
            // the left margin.
            if (!e.NewSize.Equals(e.PreviousSize))
            {
                this.oTree.Size = new Size(this.Width - oTree.X - cTreeMargin - 2, this.Height - oTree.Y - cTreeMargin - _ButtonsPanelHeight);

                int x = cDefaultSize.Width - _ButtonsWidth - cTreeMargin;
                int y = cDefaultSize.Height - _ButtonsPanelHeight + ((_ButtonsPanelHeight - _applyButton.Height) / 2) + 1;
                _applyButton.Location = new Point(x, y);
                _resetButton.Location = new Point(cTreeMargin, y);
                // The bitmap is dropped after a real size change.
                if (_background != null)
                {
                    _background.Dispose();
                    _background = null;
                }
            }
        }

        /// Handles the mouse wheel on the tree
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Wheel input anywhere on the panel is forwarded to the tree, so it scrolls even when
            // the pointer is not over it; the base handler is not called.
            this.oTree.TriggerMouseWheel(e);
        }
        protected override void DrawObjectBody(ExtendedGraphics eg)
        {
            // The translucent backdrop covers everything above the button strip.
            eg.Graphics.FillRectangle(_mainBackgroundBrush, new Rectangle(Point.Empty, new Size(this.Width, this.Height - _ButtonsPanelHeight)));

            // The strip starts at 250 − 28 − 1 = 221 and is 29 pixels high; it is placed from the
            // default height, not the current one.
            Rectangle r = new Rectangle(
                0, cDefaultSize.Height - _ButtonsPanelHeight - 1, this.Width, _ButtonsPanelHeight + 1);

            // A one-pixel-wide vertical gradient brush is tiled across the strip;
            // SetSigmaBellShape(1) puts the dark end of the bell at the bottom.
            using (LinearGradientBrush gb = new LinearGradientBrush(
                new Rectangle(0, r.Y - 1, 1, r.Height + 2), Header.TopBackgroundLight, Header.TopBackgroundDark, LinearGradientMode.Vertical))
            {
                gb.SetSigmaBellShape(1);
                eg.Graphics.FillRectangle(gb, r);
            }

            // Three top lines of falling alpha (full, 47, 13) draw a soft shadow under the top
            // edge.
            eg.Graphics.DrawLine(
                CPens.GetPen(0, Header.TopBackgroundDark), 0, 0, this.Width, 0);

            eg.Graphics.DrawLine(
                CPens.GetPen(0, Color.FromArgb(47, Header.TopBackgroundDark)), 0, 1, this.Width, 1);

            eg.Graphics.DrawLine(
                CPens.GetPen(0, Color.FromArgb(13, Header.TopBackgroundDark)), 0, 2, this.Width, 2);
        }
        /// Recalcs the size of the graphic path.
        protected override void RecalcGraphicsPath()
        {
            // Hit testing and bounds use a plain rectangle over the element; the old path is
            // disposed before it is replaced.
            if (oGraphicsPath != null)
            {
                oGraphicsPath.Dispose();
            }
            oGraphicsPath = new GraphicsPath();
            oGraphicsPath.AddRectangle(LocalRectangle);
            oPathBounds = oGraphicsPath.GetBounds();
        }
        /// <summary>
        /// Passes the tree's value through.
        /// </summary>
        public int CurrentMaximalHeight
        {
            get
            {
                return this.oTree.CurrentMaximalHeight;
            }
        }
        public int CurrentMaximalWidth
        {
            get
            {
                return this.oTree.CurrentMaximalWidth;
            }
        }
        private void resetButton_Clicked(object sender, EventArgs e)
        {
            ClearSelection();
        }
        private void applyButton_Clicked(object sender, EventArgs e)
        {
            // Handlers run first and can read Selection while the popup is still open.
            if (this._applyClicked != null)
            {
                this._applyClicked(this, EventArgs.Empty);
            }

#pragma warning disable 618
            // The popup is closed only when the canvas is an ElementContainer whose parent is a
            // PopupForm; otherwise the panel stays open.
            if (!(this.Canvas is ElementContainer) || !((this.Canvas as ElementContainer).Parent is PopupForm))
            {
                return;
            }
            ((this.Canvas as ElementContainer).Parent as PopupForm).ParentCanvas.ClosePopupForm();
#pragma warning restore 618
        }
        private void levelQuery_BeforeExecutionFinished(object sender, EventArgs e)
        {
            // Runs when a level query completes; the target node comes back from the query's Tag.
            LevelQueryWrap levelQuery = sender as LevelQueryWrap;
            TreeNode parent = levelQuery.Tag as TreeNode;

            // Skips filling nodes once the canvas is gone or disposed.
            if (this.Canvas == null || this.Canvas.IsDisposed)
            {
                return;
            }
            LoadMembers(levelQuery, parent);
        }
        private void memberQuery_BeforeExecutionFinished(object sender, EventArgs e)
        {
            MemberQueryWrap memberQuery = sender as MemberQueryWrap;
            TreeNode parent = memberQuery.Tag as TreeNode;

            if (this.Canvas == null || this.Canvas.IsDisposed)
            {
                return;
            }
            LoadMembers(memberQuery, parent);
        }
        private void oTree_CheckChanged(object sender, TreeCheckChangedArgs e)
        {
            // Checking a set, calculated member or expression makes it the only selection;
            // unchecking removes it.
            if (e.Node.Tag is Set)
            {
                Set set = e.Node.Tag as Set;
                if (e.EventType == SelectionChangedType.Select)
                {
                    ClearSelection(set);
                }
                else if (set.IsCustomRange)
                {
                    //Handle the special case where a custom range might have the same caption
                    //but different unique names
                    int i = 0;
                    Set toRemove = null;

                    // Custom ranges are removed by caption ignoring case, so every same-named Set
                    // goes: with {Set "Q1" id A, Set "q1" id B, a member}, unchecking "Q1" leaves
                    // only the member.
                    while (i < oSelection.Count)
                    {
                        toRemove = oSelection[i] as Set;
                        if (toRemove != null && toRemove.Caption.Equals(set.Caption, StringComparison.OrdinalIgnoreCase))
                        {
                            oSelection.RemoveAt(i);
                        }
                        else
                        {
                            i++;
                        }
                    }
                }
                else
                {
                    oSelection.Remove(set.UniqueID);
                }
            }
            else if (e.Node.Tag is CalculatedMember)
            {
                CalculatedMember mc = e.Node.Tag as CalculatedMember;
                if (e.EventType == SelectionChangedType.Select)
                {
                    ClearSelection(mc);
                }
                else
                {
                    oSelection.Remove(mc.UniqueID);
                }
            }
            else if (e.Node.Tag is IMember)
            {
                IMember m = e.Node.Tag as IMember;
                if (e.EventType == SelectionChangedType.Select)
                {
                    // Checking a member first unchecks any set and expression nodes, since members
                    // are not mixed with them.
                    ClearSetSelection();
                    ClearCustomExpsSelection();
                    bool add = true;

                    // Members must share one parent level: with {January, February} at Month
                    // level, checking a Year member replaces the selection with just that member,
                    // while checking March appends it.
                    if (oSelection != null && oSelection.Count != 0)
                    {
                        // don't allow the selection of members from different parent levels
                        IMember existing = oSelection[0] as IMember;

                        if (m.ParentLevel != existing.ParentLevel)
                        {
                            ClearSelection(m);
                            add = false;
                        }
                    }

                    if (add)
                    {
                        AddMember(m);
                    }
                }
                else
                {
                    // Unchecking a member removes it by UniqueID.
                    RemoveMember(m);
                }
            }
            else if (e.Node.Tag is IMemberExpression)
            {
                IMemberExpression cl = e.Node.Tag as IMemberExpression;
                if (e.EventType == SelectionChangedType.Select)
                {
                    ClearSelection(cl);
                }
                else
                {
                    oSelection.Remove(cl.UniqueID);
                }
            }
            //Show reset button if it should be
            _resetButton.Visible = (oSelection != null && oSelection.Count > 0);
        }

        /// <summary>
        /// Runs before a node expands and decides between refreshing check boxes and starting a
        /// load.
        /// </summary>
        private void tree_BeforeNodeExpand(object sender, TreeNodeEventArgs e)
        {
            // A node with no children has nothing to load or refresh.
            if (e.TreeNode.Nodes.Count == 0)
            {
                return;
            }

            if (e.TreeNode.Nodes.Count > 0)
            {
                // A first child without the placeholder key means the children are already loaded;
                // they only need their check boxes refreshed, and only when something is selected.
                string key = e.TreeNode.Nodes[0].Tag as string;
                if (key == null || !key.Equals(_TempNodeKey))
                {
                    //Update checked items
                    bool noUpdate = false;
                    if (!oTree.Updating)
                    {
                        noUpdate = true;
                        oTree.BeginUpdate();
                    }

                    if (oSelection != null && oSelection.Count > 0)
                    {
                        for (int i = 0; i < e.TreeNode.Nodes.Count; i++)
                        {
                            this.UpdateCheckedMemberNodes(e.TreeNode.Nodes[i]);
                        }
                    }

                    if (noUpdate)
                    {
                        oTree.EndUpdate();
                    }
                    return;
                }
            }

            // Only level and member nodes hold placeholders; the node's Tag supplies the level or
            // member whose children are read.
            if (e.TreeNode.Type == _LevelNodeType)
            {
                this.ReadChildren(e.TreeNode, e.TreeNode.Tag as ILevel);
            }
            else if (e.TreeNode.Type == _MemberNodeType)
            {
                this.ReadChildren(e.TreeNode, e.TreeNode.Tag as IMember);
            }
        }
    }
}
