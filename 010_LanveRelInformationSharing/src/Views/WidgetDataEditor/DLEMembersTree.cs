/*
 * Lists and edits the members of one widget panel, keeping three structures in step: the tree
 * nodes, a dictionary from member unique ID to node, and the first parameter value of the
 * MemberSlicer held by the panel's first Set. LoadTree binds a panel and rebuilds the nodes and
 * dictionary from that slicer, or adds an empty custom-group Set. The member operations change all
 * three at the same index and can notify the host. OnDragEnter checks a dragged Set or member and
 * caches it in fields. OnDragDrop then inserts the cached members, or, for a Set dropped on an
 * Aggregation panel, opens a menu whose callback HandleAggregateSet adds the resulting calculated
 * member and clears the cached drag state.
 */
using System.Windows.Forms;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Xml.Linq;
using System.Drawing;

// Common
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.DragAndDrop;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.Common.Controls;

// Core
using LanveRel.InformationSourceManager.Dimensions;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSharing.Common;
using LanveRel.InformationSharing.Common.Tooltips;
using LanveRel.InformationSharing.Views.MVScope;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.iMenu;
using LanveRel.Repository;
using LanveRel.Visualization.CustomControls.CustomTree;

// Question Composition
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Host = Prism.Runtime.AES.Host;

namespace LanveRel.InformationSharing.Views.WidgetDataEditor
{
    /// <summary>
    ///  Implements functionality for treatment of DLEMembersTree.
    /// </summary>
    public class  DLEMembersTree : DLETree, IDragSource
    {
        #region Private Members

        /// <summary>
        /// Set only by OnDragEnter once a drag passes every check; OnDragOver reads it to refuse
        /// the drop effect.
        /// </summary>
        private bool                                _allowDrop;
        /// <summary>
        /// Nodes flagged Replaced during a drag as visual feedback; OnDragLeave and both drop paths
        /// clear the list.
        /// </summary>
        private List<CustomTreeNode>                _replacedNodes;
        /// <summary>
        /// Members accepted by OnDragEnter; stays null when the drag is a Set to aggregate or was
        /// refused.
        /// </summary>
        private List<IMember>                       _draggedMembers;
        /// <summary>
        /// The accepted drag payload, kept until the drop finishes so its DragSource can be called
        /// back.
        /// </summary>
        private DragData                            _draggedData;
        private DimensionTypes                      _supportedDimensionType;
        private MemberMenu                          _menu;
        private IDimension                          _supportedDimension;
        private MemberSlicer                        _members;
        /// <summary>
        /// Keyed by IMember.UniqueID; InsertMember refuses duplicate IDs, so each member appears at
        /// most once in the tree.
        /// </summary>
        private Dictionary<string, DLEMemberNode>   _nodeFromMember;
        private MVScope.MVScope                     _mvScope;
        /// <summary>
        /// Non-null only when a non-Aggregation Set is dragged onto an Aggregation panel; it
        /// selects the menu path in OnDragDrop.
        /// </summary>
        private Set                                 _setToAggregate;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        internal DLEMembersTree(WidgetDataEditorControl host, PanelType panel)
            : base(host, panel)
        {
            // _members stays null here, so the member operations need LoadTree or the
            // SupportedDimension setter to run first, because they read _members.
            _menu              = new MemberMenu(this);
            _replacedNodes     = new List<CustomTreeNode>();
            _nodeFromMember    = new Dictionary<string, DLEMemberNode>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Created on first access from the host environment and disposed in Dispose.
        /// </summary>
        public MVScope.MVScope MVScope
        {
            get
            {
                if (_mvScope == null)
                {
                    _mvScope = new MVScope.MVScope(base.Host.Environment);
                }
                return _mvScope;
            }
        }

        /// <summary>
        /// Stores the set of Members used to populate the tree
        /// </summary>
        internal MemberSlicer Members
        {
            // Its first parameter value holds the members in the same order as Nodes, so one index
            // addresses both.
            get { return _members; }
        }

        /// <summary>
        /// Defines the type of Dimension supported by this WidgetPanel.
        /// Set to <see cref="DimensionTypes.Unknown"/> to disable this check.
        /// When supporting multiple types, use the logical '|' operator
        /// </summary>
        public DimensionTypes SupportedDimensionType
        {
            get { return _supportedDimensionType; }
            set { _supportedDimensionType = value; }
        }

        /// <summary>
        /// The IDimension supported by this WidgetPanel. null means 
        /// Dimension is undefined, and that any Dimension can be draggedInto us
        /// Once a Dimension is set, that same Dimnesion must be used for ALL 
        /// additions.
        /// </summary>
        public IDimension SupportedDimension
        {
            get { return _supportedDimension; }
            // Setting a dimension drops the current slicer and clears every Set of the bound
            // panel; a non-null dimension then gets a fresh empty custom-group Set. Tree nodes and
            // the dictionary are not touched. With no bound panel, _members simply becomes null.
            internal set
            {
                _supportedDimension = value;

                // Update caption
                _members = null;
                if (this._widgetPanel != null)
                {
                    _widgetPanel.Sets.Clear();

                    if (_supportedDimension != null)
                    {
                        _members = new MemberSlicer();
                        _members.Caption = this._widgetPanel.HeaderCaption;

                        Set set = new Set(_members);
                        set.IsCustomGroup = true;

                        _widgetPanel.Sets.Add(set);
                    }
                }
            }
        }

        #endregion

        #region Grid - Member Related Operations

        /// <summary>
        /// A member not in the dictionary is ignored and no notification is sent. Node, dictionary
        /// entry and slicer entry are each removed by unique ID, so the three removals don't depend
        /// on position.
        /// </summary>
        internal void RemoveMember(IMember m, bool notifyHost, bool updateHost)
        {
            PrismNullArgumentException.VerifyNotNull(m, "m");

            if (this._nodeFromMember.ContainsKey(m.UniqueID) == false) return;

            this._nodeFromMember[m.UniqueID].Remove();
            this._nodeFromMember.Remove(m.UniqueID);
            this._members.Parameters[0].Value.RemoveByUniqueId(m.UniqueID);

            if (notifyHost)
            {
                this._host.InvokeMemberRemoved(this, m, updateHost);
            }
        }

        /// <summary>
        /// Clears the nodes, dictionary and slicer together; when notifyHost is true the host gets
        /// one batch notice listing every member that was present.
        /// </summary>
        internal void ClearMembers(bool notifyHost, bool updateHost)
        {
            this.Nodes.Clear();
            this._nodeFromMember.Clear();

            var paramVal = this._members.Parameters[0].Value;
            List<IMember> removedMems = new List<IMember>(paramVal.Count);
            // The list must be filled before the slicer value is cleared below, because afterwards
            // paramVal would be empty; entries that aren't IMember go in as null.
            if (notifyHost)
            {
                for (int i = 0; i < paramVal.Count; i++)
                {
                    removedMems.Add(paramVal[i] as IMember);
                }
            }
            this._members.Parameters[0].Value.Clear();

            if (notifyHost)
            {
                this._host.InvokeMembersRemoved(this, removedMems, updateHost);
            }            
        }

        /// <summary>
        /// Appends by inserting at the current node count.
        /// </summary>
        internal void AddMember(IMember m, bool notifyHost, bool updateHost)
        {
            this.InsertMember(this.Nodes.Count, m, notifyHost, updateHost);
        }

        /// <summary>
        /// The same index is applied to Nodes and to the slicer value, which relies on both holding
        /// the members in the same order.
        /// </summary>
        internal void InsertMember(int index, IMember m, bool notifyHost, bool updateHost)
        {
            PrismNullArgumentException.VerifyNotNull(m, "m");

            // When no dimension is fixed, members from any dimension are accepted.
            if (this._supportedDimension != null && this._supportedDimension != m.ParentDimension)
            {
                throw new InvalidOperationException("Expecting members from " + 
                    this._supportedDimension.Caption + " got " + m.ParentDimension.Caption);
            }

            // check if this Member already exists
            if (this._nodeFromMember.ContainsKey(m.UniqueID) == true)
            {
                // An existing member is left where it is, and the host is not notified.
                return;
            }

            // add
            DLEMemberNode newNode = new DLEMemberNode(m);
            this.Nodes.Insert(index, newNode);
            this._nodeFromMember.Add(m.UniqueID, newNode);
            _members.Parameters[0].Value.Insert(index, new IAssignable[] {m});

            if (notifyHost)
            {
                this._host.InvokeMemberAdded(this, index, m,updateHost);
            }
        }

        /// <summary>
        /// Keeps the position: if the old member sits at index 2, its node and slicer entry are
        /// removed at 2 and the new ones inserted at 2. The host hears only of an addition of the
        /// new member. If the old member is absent, nothing changes, although the new member's
        /// dimension is still checked first.
        /// </summary>
        internal void ReplaceMember(IMember oldMember, IMember newMember, bool notifyHost, bool updateHost)
        {
            PrismNullArgumentException.VerifyNotNull(oldMember, "oldMember");
            PrismNullArgumentException.VerifyNotNull(newMember, "newMember");

            if (this._supportedDimension != null && this._supportedDimension != newMember.ParentDimension)
            {
                throw new InvalidOperationException("Expecting members from " + 
                    this._supportedDimension.Caption + " got " + newMember.ParentDimension.Caption);
            }

            // check if this Member already exists
            DLEMemberNode oldNode = null;
            if (this._nodeFromMember.TryGetValue(oldMember.UniqueID, out oldNode) == false)
            {
                return;
            }
            
            DLEMemberNode newNode = new DLEMemberNode(newMember);
            int index = oldNode.Index;

            this.Nodes.RemoveAt(index);
            this._nodeFromMember.Remove(oldMember.UniqueID);

            this.Nodes.Insert(index, newNode);
            this._nodeFromMember.Add(newMember.UniqueID, newNode);
            _members.Parameters[0].Value.RemoveAt(index);
            _members.Parameters[0].Value.Insert(index, new IAssignable[] { newMember });

            if (notifyHost)
            {
                this._host.InvokeMemberAdded(this, index, newMember, updateHost);
            }
        }

        /// <summary>
        /// Each member is inserted with notifications turned off, then the host gets one batch
        /// notice. Members that aren't IMember or are already present are skipped without taking up
        /// a slot. For example, inserting A, B, C at index 1 when B exists puts A at 1 and C at 2.
        /// The notice is sent even if nothing was added.
        /// </summary>
        internal void InsertMembers(int index, MemberSlicer members, bool notifyHost, bool updateHost)
        {
            PrismNullArgumentException.VerifyNotNull(members, "members");

            var paramVal = members.Parameters[0].Value;
            List<IMember> addedMems = new List<IMember>(paramVal.Count);
            int offset = 0;
            for (int i = 0; i < paramVal.Count; i++)
            {
                var im = paramVal[i] as IMember;
                if (im != null && this._nodeFromMember.ContainsKey(im.UniqueID) == false)
                {
                    this.InsertMember(index + offset, im, false, false);
                    addedMems.Add(im);
                    offset++;
                }
            }

            if (notifyHost)
            {
                this._host.InvokeMembersAdded(this, index, addedMems, updateHost);
            }
        }

        /// <summary>
        /// Appends the slicer's members after the existing nodes.
        /// </summary>
        internal void AddMembers(MemberSlicer members, bool notifyHost, bool updateHost)
        {
            this.InsertMembers(this.Nodes.Count, members, notifyHost, updateHost);
        }

        #endregion

        #region UI Events

        /// <summary>
        /// A right-click on empty space opens the menu with no member; clicks on nodes go to
        /// OnMouseUpOnNode.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp (e);
            if (base.CurrentNodeUnderCursor != null) return;
            if (e.Button != MouseButtons.Right) return;

            this._menu.ShowMenu(null);
        }

        /// <summary>
        /// A right-click on a node opens the menu for that node's member.
        /// </summary>
        protected override void OnMouseUpOnNode(CustomTreeNodeMouseArgs e, CustomTreeNodeElement element)
        {
            base.OnMouseUpOnNode (e, element);

            if (e.Button == MouseButtons.Right)
            {
                this._menu.ShowMenu((e.TreeNode as DLEMemberNode).Member);
            }
        }

        /// <summary>
        /// The member comes from the node's Tag; a non-member Tag gives a null payload.
        /// </summary>
        protected override void OnBeforeDragStart(CustomTreeNodeCancelableArgs e)
        {
            IMember im = e.TreeNode.Tag as IMember;

            // However, we should not allow CalculatedMembers
            // defined in our own Panels to be moved around freely
            // because such expressions are owned by by us and cannot
            // be used in other Panels.
            if (im is CalculatedMember)
            {
                // A calculated member is deep-cloned, so the drop target receives its own copy
                // instead of this panel's expression.
                im = (im as IAssignable).DeepClone(true) as IMember;
            }

            DragData dd = new DragData(this, im, null);

            // The mouse-down element and point are reset before the drag starts.
            this.oCurrMouseDownElement = -1;
            this._mouseDownPoint = CustomTree._OutOfBoundsPoint;
            
            // Any hovered element gets its leave handling now, so its hover look is not left on
            // screen while the drag runs.
            if (this.oCurrElement > -1 && this.oCurrElement < this.oElement.Count)
            {
                CustomTreeNodeElement el = this.oElement[this.oCurrElement];

                if (el.Node != null && el.Node.Enabled)
                {
                    this.OnMouseLeaveNode(new CustomTreeNodeArgs(el.Node), el);
                }
                
                this.oCurrElement = -1;
            }

            // DoDragDrop runs a modal loop until the drop completes or is cancelled.
            this.DoDragDrop(dd, DragDropEffects.All);
        }

        #endregion

        #region Drag and Drop

        /// <summary>
        /// Handles every drag entering the tree, checks the payload and caches what a drop would
        /// insert.
        /// </summary>
        protected override void OnDragEnter(System.Windows.Forms.DragEventArgs drgevent)
        {
            base.OnDragEnter(drgevent);

            // All drag state from an earlier drag is reset first, so a refused drag can never
            // reuse stale data.
            this._allowDrop = false;
            this.ShowDragIndication = true;
            this._replacedNodes.Clear();
            this._draggedMembers = null;
            this._setToAggregate = null;
            this._draggedData = null;

            // With no bound panel, every drag is refused and the border is left unchanged.
            if (this._widgetPanel == null) return;

            // The border stays red unless a check below accepts the drag and turns it green.
            this.BorderColor = Color.Red;

            // Examine Data
            object o = drgevent.Data.GetData(drgevent.Data.GetFormats()[0]);

            if (o is DragData == false)
            {
                this.ShowDropTooltip(new UnsupportedDragTooltip());
                this.Invalidate();
                return; 
            }

            DragData ddrag = o as DragData;

            // Opertate on Data Source
            if (ddrag.Data is Set)
            {
                Set s = ddrag.Data as Set;

                // A Set without a data source or dimensionality is refused silently, with no
                // tooltip.
                if (s.ParentDataSource == null || s.Dimensionality == null)
                {
                    return; // Invalid Set
                }

                // Once the host has a data source, drags from any other data source are refused.
                if (this._host.Datasource != null && this._host.Datasource.DataSource != s.ParentDataSource)
                {
                    this.ShowDropTooltip(new UnexpctedDatasourceDragTooltip(this._host.Datasource, InformationSourceManagerDocument.GetManager().GetDataSource(s.ParentDataSource)));
                    this.Invalidate();
                    return;
                }

                // VALIDATION STARTS HERE
                if (this._supportedDimensionType == DimensionTypes.Aggregation &&
                    s.Dimensionality.DimensionType != DimensionTypes.Aggregation)
                {
                    // An Aggregation panel takes a whole Set from a non-Aggregation dimension for
                    // aggregation, skipping the member checks below. This test runs before the
                    // dimension-type check, which would otherwise refuse such a Set.
                    // _draggedMembers stays null, which sends OnDragDrop down the menu path.
                    this._setToAggregate = s;
                    this._draggedData = ddrag;
                    this._allowDrop = true;

                    this.ShowDropTooltip(new DragSetToAggregateTooltip(_widgetPanel.HeaderCaption + " Panel", s));
                    this.BorderColor = Color.Green;
                    return;
                }

                // Check against Accouptable dimension type for this Panel
                if (this._supportedDimensionType != DimensionTypes.Unknown &&
                    s.Dimensionality.DimensionType != this._supportedDimensionType)
                {
                    // Refused when a dimension type is set and differs; DimensionTypes.Unknown
                    // turns this check off.
                    this.ShowDropTooltip(new SingleDimensionalityDefinedTooltip(_widgetPanel.HeaderCaption + " Panel", this._supportedDimensionType, s.Dimensionality));
                    this.Invalidate();
                    return;
                }
                
                // Check if a 'unique' Dimension is supported per this panel
                if (this._supportedDimension != null &&
                    s.Dimensionality != this._supportedDimension)
                {
                    // Once a dimension is fixed, Sets from any other dimension are refused.
                    this.ShowDropTooltip(new SingleDimensionalityDefinedTooltip(_widgetPanel.HeaderCaption + " Panel", this._supportedDimensionType, s.Dimensionality));
                    this.Invalidate();
                    return;
                }

                // If no measure was Dragged in, we do not accept this drop
                if (s.Members == null || s.Members.Parameters[0].Value.Count == 0)
                {
                    // A Set with no members is refused.
                    this.ShowDropTooltip(new ExpectingMembersTooltip(s));
                    this.Invalidate();
                    return;
                }

                // Check if multiple members are accepted
                if (this._widgetPanel.AcceptMultiElements == false &&
                    s.Members.Parameters[0].Value.Count > 1)
                {
                    // A single-element panel refuses a Set holding more than one member.
                    this.ShowDropTooltip(new SingleMeasureDefinedTooltip(_widgetPanel.HeaderCaption + " Panel"));
                    this.Invalidate();
                    return;
                }

                // Time panels accept only Sets from a time dimension.
                if (_widgetPanel.IsTime && !DimensionSettings.IsTimeDimension(s.Dimensionality))
                {
                    ShowDropTooltip(new ExpectingTimeDimensionTooltip(s.Dimensionality));
                    base.Invalidate();
                    return;
                }

                // The Set's members are copied into a fresh list so that the drop works on a
                // snapshot.
                ParameterValue paramVal = s.Members.Parameters[0].Value;
                this._draggedMembers = new List<IMember>(paramVal.Count);
                for (int i = 0; i < paramVal.Count; i++)
                {
                    this._draggedMembers.Add(paramVal[i] as IMember);
                }
            }
            else if (ddrag.Data is IMember)
            {
                // Check against the Accepted Member Type
                IMember m = ddrag.Data as IMember;

                // A single member goes through the same data-source check as a Set.
                if (this._host.Datasource != null && _host.Datasource.DataSource != m.ParentDataSource)
                {
                    ShowDropTooltip(new UnexpctedDatasourceDragTooltip(this._host.Datasource, 
                        InformationSourceManagerDocument.GetManager().GetDataSource(m.ParentDataSource)));
                    base.Invalidate();
                    return;
                }

                // Check if a 'unique' Dimension is supported per this panel
                if (_supportedDimension != null && m.ParentDimension != _supportedDimension)
                {
                    // A fixed dimension rejects members from any other dimension; no
                    // dimension-type check is applied to single members.
                    this.ShowDropTooltip(new SingleDimensionalityDefinedTooltip(_widgetPanel.HeaderCaption + " Panel", this._supportedDimension, m.ParentDimension));
                    this.Invalidate();
                    return;
                }

                // Time panels accept only members from a time dimension.
                if (_widgetPanel.IsTime && !DimensionSettings.IsTimeDimension(m.ParentDimension))
                {
                    ShowDropTooltip(new ExpectingTimeDimensionTooltip(m.ParentDimension));
                    base.Invalidate();
                    return;
                }

                // A single accepted member is wrapped as a one-item list, so the drop code handles
                // Sets and members the same way.
                this._draggedMembers = new List<IMember>(1);
                this._draggedMembers.Add(m);
            }
            else
            {
                // Any other payload is refused; the red border is not repainted here.
                this.ShowDropTooltip(new UnsupportedDragTooltip());
                return;
            }

            // Should we be allowing multiple Members in this Panel
            if (this._widgetPanel.AcceptMultiElements == false)
            {
                // Select the Element at Position 0, so that we can
                // have some visual feedback with show the drop indication:
                if (this.Nodes.IsEmpty == false)
                {
                    // In a single-element panel, the drop would replace the first node, so that
                    // node is flagged Replaced and the usual insert indicator is hidden.
                    DLEMemberNode n = this.Nodes[0] as DLEMemberNode;
                    (n.Implementation as EditorViewCustomTreeNodeImplementation).Replaced = true;
                    this._replacedNodes.Add(n);
                    this.ShowDragIndication = false;                    
                }
            }
            else
            {
                // draggedMembers have new AssignabeIDs attached to them
                for (int i = 0; i < this._draggedMembers.Count; i++)
                {
                    // In a multi-element panel, nodes whose members are already present are
                    // flagged, because the drop moves them instead of adding copies.
                    DLEMemberNode draggedNode = null;
                    if (this._nodeFromMember.TryGetValue(_draggedMembers[i].UniqueID, out draggedNode))
                    {
                        (draggedNode.Implementation as EditorViewCustomTreeNodeImplementation).Replaced = true;
                        this._replacedNodes.Add(draggedNode);
                    }
                }
            }

            // Reached only after every check passes; OnDragOver will now let the drop through.
            this._allowDrop = true;
            this._draggedData = ddrag;

            this.ShowDropTooltip(new DragMembersSupportedTooltip(_widgetPanel.HeaderCaption + " Panel", _draggedMembers));
            this.BorderColor = Color.Green;

            this.Invalidate();
        }

        /// <summary>
        /// Refusing the effect here is what stops a move from being offered for a refused drag.
        /// </summary>
        protected override void OnDragOver(DragEventArgs drgevent)
        {
            if (_allowDrop == false)
            {
                // We must explicitly cancel "Move" methods via target
                drgevent.Effect = DragDropEffects.None;
                return;
            }

            base.OnDragOver(drgevent);
        }

        /// <summary>
        /// Clears the Replaced flags and cached drag data; _allowDrop is reset on the next
        /// OnDragEnter.
        /// </summary>
        protected override void OnDragLeave(EventArgs e)
        {
            base.OnDragLeave(e);

            // Clean out the DragData Indicators
            for (int i = 0; i < this._replacedNodes.Count; i++)
            {
                (this._replacedNodes[i].Implementation as EditorViewCustomTreeNodeImplementation).Replaced = false;
            }

            this._replacedNodes.Clear();
            this._draggedData        = null;
            this._setToAggregate    = null;
            this._draggedMembers    = null;
        }

        /// <summary>
        /// Reached only for drags OnDragEnter accepted, so either _draggedMembers or
        /// _setToAggregate is set.
        /// </summary>
        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);

            #region Check DataSource matches

            // Resolve datasource (if we need to)
            if (this._supportedDimension == null)
            {
                // With no fixed dimension, the host's data source is taken from the first dragged
                // member, or else from the Set to aggregate.
                if (this._draggedMembers != null)
                {
                    this._host.Datasource = InformationSourceManagerDocument.GetManager().GetDataSource(_draggedMembers[0].ParentDataSource);
                }
                else if (this._setToAggregate != null)
                {
                    this._host.Datasource = InformationSourceManagerDocument.GetManager().GetDataSource(_setToAggregate.ParentDataSource);
                }
                else
                {
                    // Neither member list nor Set is cached, so the drop cannot be resolved.
                    throw new NotImplementedException("Unknown Drop");
                }
            }
            #endregion

            #region Drop is Set and Set needs to be aggregated

            // Aggregation path: a menu is shown and its result arrives later in
            // HandleAggregateSet, so the cached drag state is kept until then.
            if (this._setToAggregate != null)
            {
                List<string> existingMeasures = new List<string>();
                // In multi-element panels, the captions of the current members are passed to the
                // menu.
                if (this._widgetPanel.AcceptMultiElements == true)
                {
                    existingMeasures.AddRange(Members.Parameters[0].Value.OfType<IMember>().Select(m => m.Caption));
                }

                PrismCustomContextMenuItems menu = new SimpleSetToValueMenu(this._setToAggregate, Host.Environment, existingMeasures, new CMHandler(HandleAggregateSet));

                // Determine where to open the Menu
                Point loc = new Point(2, 2);
                // The menu opens just below the last node. For example, a last node with Left 0
                // and Bottom 40 gives (2, 42); an empty tree gives (2, 2). The point is in client
                // coordinates and is converted to screen coordinates below.
                if (Nodes.Count > 0)
                {
                    Rectangle r = Nodes[Nodes.Count - 1].DisplayRect;
                    loc = new Point(r.Left + 2, r.Bottom + 2);
                }
                this.Host.Environment.GetEnvironmentWindow().ContextMenuHost.ShowContextMenu(menu, null, PointToScreen(loc));
            }
            #endregion

            #region Drop were Direct Set Members
            else
            {
                // Batches the node changes into one repaint.
                BeginUpdate();

                // Replace object if Multi isn't supported and the node isn't empty
                if (this._widgetPanel.AcceptMultiElements == false)
                {
                    // A single-element panel drops its current member without notifying the host
                    // before taking the new one.
                    if (this.IsEmpty == false)
                    {
                        this.ClearMembers(false, false);
                    }
                }
                for (int i = 0; i < this._draggedMembers.Count; i++)
                {
                    // The target is recomputed for each member: the index of the node under the
                    // cursor, or the end of the tree.
                    int insertPos = this.Nodes.Count;
                    if (this.CurrentNodeUnderCursor != null)
                    {
                        insertPos = this.CurrentNodeUnderCursor.Index;
                    }

                    // A member already in the tree is moved: it is removed first and then inserted
                    // again at the target.
                    if (this._nodeFromMember.ContainsKey(_draggedMembers[i].UniqueID) == true)
                    {
                        // This is a little of a hack. Since DragData is cloned
                        // as it gets, such that the Members exist undef different
                        // AssignableID's, we need to test the Captions of the objects
                        // to make sure no two identical one's show up next to one-another
                        // (which could happed when Dragging a Value back onto itself.

                        CustomTreeNode cn = this._nodeFromMember[_draggedMembers[i].UniqueID];
                        // Removing a node that sits before the target shifts the target down one.
                        // For example, existing node at 1 and cursor on 3 give 2, which after
                        // removal is the node first at 3.
                        if (cn.Index < insertPos) 
                        {
                            insertPos--; // decrese before we replace
                        }

                        // Host notifications here pass updateHost false; the widget is updated
                        // once at the end when AutoUpdate is on.
                        RemoveMember(_draggedMembers[i], true, false);
                    }
                    InsertMember(insertPos, _draggedMembers[i], true, false);
                }
                
                // The drag source is told that the drop completed.
                if (this._draggedData.DragSource != null)
                {
                    this._draggedData.DragSource.DragDropped(this._draggedData);
                }

                EndUpdate();

                // Cleanup
                this._draggedData = null;
                // The cached drag state is cleared so that a later drop cannot reuse it.
                this._draggedMembers = null;
                this._setToAggregate = null;
                this._replacedNodes.Clear();


                // Cause the update widget button to Refresh
                this._host.RefreshUpdateButtonEnabledState();
                // With AutoUpdate on, the widget is refreshed once for the whole drop.
                if (this._host.AutoUpdate == true)
                {
                    this._host.UpdateWidget();
                }
            }
            #endregion
        }

        /// <summary>
        /// Menu callback for the aggregation path. A null result inserts nothing, but the drag
        /// source is still notified and the cached drag state cleared.
        /// </summary>
        private void HandleAggregateSet(CalculatedMember calcMember)
        {
            if (calcMember != null)
            {
                // Unlike direct drops, the calculated member is appended at the end and the host
                // is told to update at once.
                BeginUpdate();
                // Replace object if Multi isn't supported
                if (this._widgetPanel.AcceptMultiElements == false)
                {
                    if (!IsEmpty)
                    {
                        this.ClearMembers(false, false);
                    }
                }
                InsertMember(Nodes.Count, calcMember, true, true);
                EndUpdate();
            }

            // DropDestination is set to this tree before the source is called back.
            if (_draggedData.DragSource != null)
            {
                this._draggedData.DropDestination = this;
                this._draggedData.DragSource.DragDropped(_draggedData);
            }

            // Cleanup
            _draggedData = null;
            _draggedMembers = null; 
            _setToAggregate = null;
            _replacedNodes.Clear();
        }
        #endregion

        #region Unloading

        /// <summary>
        /// The base class is disposed first; then the menu reference is dropped and MVScope is
        /// disposed only if it was ever created.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose (disposing);
            if (disposing)
            {
                this._menu = null;
                if (this._mvScope != null)
                {
                    this._mvScope.Dispose();
                    this._mvScope = null;
                }
            }
        }

        #endregion

        #region Implementation Methods

        /// <summary>
        /// The tooltip delay is returned through the ref parameter from the editor's measure
        /// setting; the node is cast to DLEMemberNode.
        /// </summary>
        protected override TooltipData GenerateTooltip(CustomTreeNode node, ref int delay)
        {
            delay = WidgetDataEditorControl.Settings.TooltipDelay_Measures;
            return new MemberTooltipData((node as DLEMemberNode).Member);
        }

        #endregion

        #region Load and Clear Tree

        /// <summary>
        /// A null panel unbinds the tree and clears nodes, dictionary, dimension and slicer
        /// together.
        /// </summary>
        internal override void LoadTree(WidgetPanel panel)
        {
            this._widgetPanel = panel;
            if (this._widgetPanel == null)
            {
                this._nodeFromMember.Clear();
                this.Nodes.Clear();
                this._supportedDimension = null;
                this._members = null;
                return;
            }

            // The tree serves a single panel type, set at construction.
            if (panel.Type != this._panel)
            {
                throw new ArgumentException("Expecting " + this._panel.ToString() + ", got " + panel.Type.ToString());
            }

            // A panel without Sets gets an empty custom-group Set and no nodes.
            if (panel.Sets.Count == 0)
            {
                this._members = new MemberSlicer();
                this._members.Caption = panel.HeaderCaption;

                Set set = new Set(_members);
                set.IsCustomGroup = true;

                panel.Sets.Add(set);
                
                return; // No existing Members/Slicers
            }

            // Otherwise the first Set's slicer is reused, and one node per member is added in
            // slicer order, each keyed by its unique ID.
            this._members = (panel.Sets[0] as Set).Members;
            ParameterValue paramVal = this._members.Parameters[0].Value;
            for (int i = 0; i < paramVal.Count; i++)
            {
                DLEMemberNode node = new DLEMemberNode(paramVal[i] as IMember);
                this.Nodes.Add(node);
                this._nodeFromMember.Add(paramVal[i].UniqueID, node);
            }
        }

        /// <summary>
        /// Does nothing unless the tree is loaded; otherwise it unbinds through LoadTree(null).
        /// </summary>
        internal override void ClearTree()
        {
            if (IsLoaded == false) return;
        
            this.LoadTree(null);       
        }

        #endregion

        #region IDragSource Members

        /// <summary>
        /// Members dragged out of this tree stay in it; the source callbacks do nothing.
        /// </summary>
        public void DragDropped(DragData dd)
        {
            return;
        }

        /// <summary>
        /// A cancelled drag started here also leaves the tree unchanged.
        /// </summary>
        public void DragCanceled(DragData dd)
        {
            return;
        }
        #endregion
    }
}
