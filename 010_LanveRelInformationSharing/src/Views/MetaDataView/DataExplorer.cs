/*
 * Shows the metadata of one data source at a time as a tree of dimensions, hierarchies, measures,
 * widgets and questions, and keeps a separate root-node collection for every data source it has
 * shown, so switching back does not rebuild the nodes. The constructor sets up a CustomTree with
 * data readers, selection filters and context-menu commands. On the first visit,
 * ActivateDataSource builds the nodes with CreateDatasourceNodes and stores them in the
 * DatasourcesCache, then places them in the tree; DeactivateActiveDatasource copies the tree's
 * current root nodes back into the cache before clearing the tree. The internal Add, Remove and
 * Update methods change cached nodes in place after model changes, and repeat root-level changes
 * in the visible tree when that data source is active. Key, mouse, scroll and drag events from the
 * tree go to menu commands, context menus and a drag-and-drop payload.
 */
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using LanveRel.InformationSharing.Views.MetaDataView.DataReaders;
using LanveRel.InformationSharing.Views.MetaDataView.MenuCommands;
using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;
using LanveRel.InformationSharing.Views.MetaDataView.VisualImplementations;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Abacus;
using LanveRel.InformationSourceManager.Abacus.Model;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Dimensions;
using LanveRel.IntelliAppServices.Query;
using LanveRel.Visualization;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.CustomControls;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Common;
using Prism.Runtime.Common.DragAndDrop;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.Common.Resources;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace LanveRel.InformationSharing.Views.MetaDataView
{
    #region DataExplorer
    /// <summary>
    /// Data Explorer View which represents a tree of metadatabase objects from all data sources.
    /// </summary>
    public class DataExplorer : UserControl
    {
        /// <summary>
        /// Internal compile-time flag that other classes in the assembly can read; because it is
        /// const, its value is copied into those callers when they are compiled.
        /// </summary>
        internal const bool ALLOW_AGGREGATIONS = false;
        public const string _ResourceName = @"Prism.Runtime.Common.Resources.UI.DataeXplorer";

        /// <summary>
        /// Owning view; supplies the search box, the data source combo and its menu, and the DLE
        /// whose drag mode flag brackets drags.
        /// </summary>
        private DataView _parent;
        private CustomTree _tree;
        /// <summary>
        /// Host environment passed to every selection filter and most menu commands, and used to
        /// reach the context menu host.
        /// </summary>
        private Runtime.AES.Host.Environment _env;
        /// <summary>
        /// Holds one root-node collection per data source id, including the nodes of data sources
        /// that are not currently shown.
        /// </summary>
        private DatasourcesCache _dscache;
        /// <summary>
        /// Created last in the constructor and disposed together with the control; other classes
        /// reach it through the QueryThread property.
        /// </summary>
        private QueryThread _queryThread;
        /// <summary>
        /// When true, menus generated by the tree are not shown; the right-click menu for empty
        /// space in _tree_MouseUp ignores this flag.
        /// </summary>
        private bool _suspendMenu;
        /// <summary>
        /// Backing field for JumpWhenAddingRepositoryNodes; starts as true, and this class reads it
        /// only through that property.
        /// </summary>
        private bool _jumpWhenAddingRepositoryNodes = true;
        /// <summary>
        /// Null while no data source is shown; ActivateDataSource sets it last and
        /// DeactivateActiveDatasource clears it, so GetWidgetNode, GetQuestionNode and K_F2 depend
        /// on a data source being active.
        /// </summary>
        private DataSourceDocument _activeDatasource;

        /// <summary>
        /// Both arguments are required and are checked before any field is set, so a null argument
        /// throws and leaves no half-built tree.
        /// </summary>
        public DataExplorer(Runtime.AES.Host.Environment environment, DataView parent)
            : base()
        {
            if (environment == null)
                throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("environment");
            if (parent == null)
                throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("parent");

            _parent = parent;
            _env = environment;

            _dscache = new DatasourcesCache(this);

            // The tree sits at the control's origin, and SetBoundsCore keeps its size equal to the
            // control's size, so it always fills the control.
            _tree = new CustomTree {
                RowHeight = 20,
                HorizontalNodeMargin = 16,
                Location = Point.Empty};

            // Two KeyDown handlers are attached: HandleTreeKeyDown handles Ctrl+Space, and
            // _tree_KeyDown handles F2 and Delete. Both skip events that are already marked as
            // handled.
            _tree.KeyDown += HandleTreeKeyDown;
            _tree.BeforeDragStart += _tree_BeforeDragStart;
            _tree.MenuGenerated += _tree_MenuGenerated;
            _tree.MouseUp += _tree_MouseUp;
            _tree.KeyDown += _tree_KeyDown;
            _tree.ScrollPositionChanged += _tree_ScrollPositionChanged;

            // Layout is suspended while the tree is added; ResumeLayout(false) does not force an
            // immediate layout pass.
            SuspendLayout();
            Controls.Add(_tree);
            ResumeLayout(false);
            
            _tree.Implementation = new MemberVI();
            // Data readers supply child nodes for each kind of node. AddDimension and the lookup
            // methods depend on this, because they expand nodes to make these readers create
            // children.
            _tree.Readers.Add(new SetDataReader(this));
            _tree.Readers.Add(new LevelDataReader(this));
            _tree.Readers.Add(new MemberDataReader(this));
            _tree.Readers.Add(new RepositoryFilterDataReader());
            _tree.Readers.Add(new WidgetsDataReader(_env));
            _tree.Readers.Add(new AllMemberDataReader(this));
            _tree.Readers.Add(new MultiLevelAllMemberDataReader(this));
            _tree.Readers.Add(new MultiLevelMemberDataReader(this));

            // Selection filters decide what a given selection allows. K_Delete chooses its action
            // by checking the type of the tree's current filter against several of the types
            // registered here.
            _tree.SelectionFilters.Add(new SetSelectionFilter(environment, _tree));
            _tree.SelectionFilters.Add(new SetsSelectionFilter(environment));
            _tree.SelectionFilters.Add(new LevelSelectionFilter(environment));
            _tree.SelectionFilters.Add(new MemberSelectionFilter(environment, this));
            _tree.SelectionFilters.Add(new AggregationsSelectionFilter(environment, this));
            _tree.SelectionFilters.Add(new QuestionSelectionFilter(environment));
            _tree.SelectionFilters.Add(new DimensionSelectionFilter(environment, this));
            _tree.SelectionFilters.Add(new QuestionsSelectionFilter(environment));
            _tree.SelectionFilters.Add(new CalculationsSelectionFilter(environment));
            _tree.SelectionFilters.Add(new TimeExpressionSelectionFilter(environment));
            _tree.SelectionFilters.Add(new MultiLevelDimensionSelectionFilter(environment, this));
            _tree.SelectionFilters.Add(new WidgetSelectionFilter(environment, _tree));
            _tree.SelectionFilters.Add(new WidgetsSelectionFilter(environment));
            _tree.SelectionFilters.Add(new TimeHierarchiesSelectionFilter(environment));
            _tree.SelectionFilters.Add(new DimensionGroupSelectionFilter(environment));

            // K_F2 and K_Delete fetch commands from this collection by string keys such as
            // DX_Menu_RenameSet and DX_Menu_RemoveWidgets, so the commands answering to those keys
            // must stay registered here.
            _tree.MenuManager.Commands.Add(new SelectChildren(environment, _tree));
            _tree.MenuManager.Commands.Add(new AddCalculation(environment));
            _tree.MenuManager.Commands.Add(new FilterMembers(environment, _tree));
            _tree.MenuManager.Commands.Add(new RefreshMember(environment));
            _tree.MenuManager.Commands.Add(new CollapseToParent());
            _tree.MenuManager.Commands.Add(new CreateMemberSet(environment));
            _tree.MenuManager.Commands.Add(new SetAsDefaultMember(environment));
            _tree.MenuManager.Commands.Add(new CreateMembersTotal(environment, this));
            _tree.MenuManager.Commands.Add(new ChangeMeasureAggregation(_env, this));
            _tree.MenuManager.Commands.Add(new CreateMeasureFromMeasure(_env, this));
            _tree.MenuManager.Commands.Add(new RenameMeasure(environment));
            _tree.MenuManager.Commands.Add(new RemoveMeasure(environment, this));
            _tree.MenuManager.Commands.Add(new CalcDefaultValue(environment, this));
            _tree.MenuManager.Commands.Add(new RemoveFromGroup(environment));
            _tree.MenuManager.Commands.Add(new CloneCalcs(environment));
            _tree.MenuManager.Commands.Add(new NewQuestion(environment));
            _tree.MenuManager.Commands.Add(new CreateCustomMeasureFromSet(environment, this));
            _tree.MenuManager.Commands.Add(new EditSet(this, environment));
            _tree.MenuManager.Commands.Add(new RenameSet(this, environment));
            _tree.MenuManager.Commands.Add(new FilterSet(environment, _tree));
            _tree.MenuManager.Commands.Add(new RefreshSets(environment));
            _tree.MenuManager.Commands.Add(new SelectMembers(environment, _tree));
            _tree.MenuManager.Commands.Add(new CreateSetsTotal(environment, this));
            _tree.MenuManager.Commands.Add(new AggregateSet(environment, this));
            _tree.MenuManager.Commands.Add(new EditQuestion(environment));
            _tree.MenuManager.Commands.Add(new RenameCalculation(this, environment));
            _tree.MenuManager.Commands.Add(new EditCalculation(environment));
            _tree.MenuManager.Commands.Add(new ClearRepositoryFilterNode(environment));
            _tree.MenuManager.Commands.Add(new FilterSets(environment, _tree));
            _tree.MenuManager.Commands.Add(new CloneSets(environment));
            _tree.MenuManager.Commands.Add(new CreateAggsTotal(environment, this));
            _tree.MenuManager.Commands.Add(new RemoveRepositoryNodes(environment));
            _tree.MenuManager.Commands.Add(new RefreshRepositoryFilterNode(environment));
            _tree.MenuManager.Commands.Add(new FilterLevel(environment, _tree));
            _tree.MenuManager.Commands.Add(new RefreshLevel(environment));
            _tree.MenuManager.Commands.Add(new SelectDescendants(environment, _tree));
            _tree.MenuManager.Commands.Add(new CountDescendants(environment, this));
            _tree.MenuManager.Commands.Add(new CreateDescendantsTotal(environment, this));
            _tree.MenuManager.Commands.Add(new RemoveDimension(environment, this));
            _tree.MenuManager.Commands.Add(new CreateDimTotal(environment, this));
            _tree.MenuManager.Commands.Add(new CreateMeasure(environment, this));
            _tree.MenuManager.Commands.Add(new CountDimension(environment, this));
            _tree.MenuManager.Commands.Add(new FilterDimension(environment, _tree));
            _tree.MenuManager.Commands.Add(new RefreshDimension(environment));
            _tree.MenuManager.Commands.Add(new RenameDimension(environment));
            _tree.MenuManager.Commands.Add(new EditDimension(environment, this));
            _tree.MenuManager.Commands.Add(new AggregateDimension(environment, this));
            _tree.MenuManager.Commands.Add(new ClearWidgets(environment));
            _tree.MenuManager.Commands.Add(new RemoveWidgets(environment));
            _tree.MenuManager.Commands.Add(new RenameWidget(this, environment));

            _queryThread = new QueryThread(_env);
        }

        /// <summary>
        /// The IsDisposed check means a second Dispose call does not dereference the fields that
        /// the first call set to null. Handlers are detached before the tree is disposed, and
        /// base.Dispose runs in every case.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !IsDisposed)
            {
                _tree.BeforeDragStart -= _tree_BeforeDragStart;
                _tree.MenuGenerated -= _tree_MenuGenerated;
                _tree.MouseUp -= _tree_MouseUp;
                _tree.KeyDown -= _tree_KeyDown;
                _tree.ScrollPositionChanged -= _tree_ScrollPositionChanged;
                _tree.Dispose();
                _tree = null;
                _queryThread.Dispose();
                _queryThread = null;
                _dscache.Dispose();
                _dscache = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Walks up from the given node, starting with the node itself, to the nearest
        /// DimensionNode and returns the Tag of that dimension's data source. For example, a level
        /// under a dimension returns that dimension's data source Tag, while a node with no
        /// dimension ancestor returns null. A null argument throws.
        /// </summary>
        private string GetDatasourceId(CustomTreeNode node)
        {
            if (node == null)
                throw Runtime.Base.Exceptions.Exceptions.NullReference("node");
            string id = null;
            while (node != null)
            {
                if (node is DimensionNode)
                {
                    id = ((DimensionNode)node).Dimension.ParentDataSource.Tag;
                    break;
                }
                node = node.Parent;
            }
            return id;
        }

        #region KeyDown Handlers

        /// <summary>
        /// The event is marked handled before any check, so F2 is used up even when nothing is
        /// renamed. Only a single selected node is renamed, and the command is chosen by the node's
        /// type.
        /// </summary>
        void K_F2(KeyEventArgs e)
        {
            e.Handled = true;

            if (Tree.SelectedNodes.Count != 1)
                return;

            if (this._tree.SelectedNodes[0] is CalculatedMemberNode)
                this._tree.MenuManager.Commands["DX_Menu_RenameCalculation"].Execute(this._tree, this._tree.SelectionFilter, this._tree.SelectedNodes);
            else if (this._tree.SelectedNodes[0] is SetNode)
                this._tree.MenuManager.Commands["DX_Menu_RenameSet"].Execute(this._tree, this._tree.SelectionFilter, this._tree.SelectedNodes);
            else if (this._tree.SelectedNodes[0] is DimensionNode && !this._activeDatasource.IsAbacus)
            {
                // The DimensionNode branch has already matched, so a linked dimension node or a
                // measure dimension ends here with no rename and does not fall through to a later
                // branch.
                DimensionNode node = this._tree.SelectedNodes[0] as DimensionNode;
                if (!(this._tree.SelectedNodes[0] is LinkedDimensionNode) && node.Dimension.DimensionType != DimensionTypes.Measure)
                    this._tree.MenuManager.Commands["DX_Menu_RenameDimension"].Execute(this._tree, this._tree.SelectionFilter, this._tree.SelectedNodes);
            }
            else if (this._tree.SelectedNodes[0] is MemberNode && !this._activeDatasource.IsAbacus)
            {
                // Only members of a measure dimension, that is measures, can be renamed with F2;
                // ordinary members are ignored. Abacus data sources skip both the dimension and
                // the measure rename.
                if (((MemberNode)this._tree.SelectedNodes[0]).Member.ParentDimension.DimensionType == DimensionTypes.Measure)
                    this._tree.MenuManager.Commands["DX_Menu_RenameMeasure"].Execute(this._tree, this._tree.SelectionFilter, this._tree.SelectedNodes);
            }
            else if (this._tree.SelectedNodes[0] is WidgetNode)
                this._tree.MenuManager.Commands["DX_Menu_RenameWidget"].Execute(this._tree, this._tree.SelectionFilter, this._tree.SelectedNodes);
        }

        /// <summary>
        /// The action follows the active selection filter. MemberSelectionFilter handles the key
        /// itself. WidgetSelectionFilter is tested before the general ISupportRemoval case, so a
        /// widget selection always goes to the RemoveWidgets command and not to
        /// RemoveRepositoryNodes. A remove command runs only when the filter's AllowRemoval returns
        /// true.
        /// </summary>
        void K_Delete(KeyEventArgs e)
        {
            e.Handled = true;
            if (_tree.SelectionFilter is MemberSelectionFilter)
                ((MemberSelectionFilter)_tree.SelectionFilter).HandleDeleteKey();
            else if (_tree.SelectionFilter is WidgetSelectionFilter)
            {
                if (((WidgetSelectionFilter)Tree.SelectionFilter).AllowRemoval(Tree, Tree.SelectedNodes))
                    Tree.MenuManager.Commands["DX_Menu_RemoveWidgets"].Execute(Tree, Tree.SelectionFilter, Tree.SelectedNodes);
            }
            else if (_tree.SelectionFilter is ISupportRemoval)
                if (((ISupportRemoval)Tree.SelectionFilter).AllowRemoval(Tree, Tree.SelectedNodes))
                    Tree.MenuManager.Commands["DX_Menu_RemoveRepositoryNodes"].Execute(Tree, Tree.SelectionFilter, Tree.SelectedNodes);
        }

        #endregion

        /// <summary>
        /// Sort rank of root nodes, lowest first: table or other unshared group nodes 0, ordinary
        /// dimension and hierarchy nodes 1, groups tagged "shared" 2, measure dimensions 3, widgets
        /// 4, questions 5.
        /// </summary>
        static int Rank(CustomTreeNode n)
        {
            if (n is MeasureDimensionNode)
                return 3;
            if (n is QuestionsNode)
                return 5;
            if (n is WidgetsNode)
                return 4;
            if (n is DimensionGroupNode)
            {
                // AddDimensionNodes_Cloud tags its table groups "table", so they rank 0 and come
                // before every dimension; only a "shared" tag moves a group to 2.
                if (n.Tag is string && ((string)n.Tag) == "shared")
                    return 2;
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// Orders by rank and uses the caption only to break ties. For example, the dimensions
        /// "Region" and "Product" both rank 1 and sort as Product, then Region, while a measure
        /// dimension (rank 3) always follows them, whatever its caption. The caption comparison
        /// uses string.CompareTo, which is culture-sensitive.
        /// </summary>
        static int RootNodesCompareImp(CustomTreeNode a, CustomTreeNode b)
        {
            int aRank = Rank(a);
            int bRank = Rank(b);

            if (aRank == bRank)
                return a.Caption.CompareTo(b.Caption);

            return aRank.CompareTo(bRank);
        }

        /// <summary>
        /// The comparison is wrapped in a delegate once per instance and passed to every root-level
        /// Sort in this class, so the cache and the tree are ordered the same way.
        /// </summary>
        readonly Comparison<CustomTreeNode> RootNodesComprarer = RootNodesCompareImp;

        /// <summary>
        /// Runs in two passes. The first pass groups the dimensions that are visible, not dead and
        /// have a non-empty Hierarchy by their hierarchy name. The second pass creates the nodes; a
        /// dimension for which DimensionNode.Create returns null gets no node.
        /// </summary>
        private void AddDimensionNodes_Default(DataSourceDocument dsdoc, CustomTreeNodeCollection nodes)
        {
            IDimension dim;
            var dims = new Dictionary<string, List<IDimension>>();
            var dimHirMap = new Dictionary<IDimension, string>();
            for (int i = 0; i < dsdoc.DataSource.Dimensions.Count; i++)
            {
                dim = dsdoc.DataSource.Dimensions[i];
                if (dim.Visible && !dim.IsDeadDimension && !string.IsNullOrEmpty(dim.Hierarchy))
                {
                    List<IDimension> v;
                    if (!dims.TryGetValue(dim.Hierarchy, out v))
                    {
                        v = new List<IDimension>();
                        dims[dim.Hierarchy] = v;
                    }
                    v.Add(dim);
                    dimHirMap[dim] = dim.Hierarchy;
                }
            }

            HierarchyNode hnode;
            var hirs = new Dictionary<string, HierarchyNode>();
            for (int i = 0; i < dsdoc.DataSource.Dimensions.Count; i++)
            {
                dim = dsdoc.DataSource.Dimensions[i];

                DimensionNode dimNode = DimensionNode.Create(dsdoc, dim);
                if (dimNode != null)
                {
                    if (dsdoc.DataSource.Dimensions[i].Levels.Count == 0)
                    {
                        dimNode.Caption += " (No Data)";
                        dimNode.Enabled = false;
                        continue;
                    }

                    // A dimension goes straight to the root when the first pass did not group it,
                    // or when it is alone in its hierarchy. For example, hierarchy "Geo" holding
                    // only Country puts Country at the root, while "Date" holding Year and Month
                    // produces one hierarchy node with two children.
                    if (dimHirMap.ContainsKey(dim) == false ||
                        dims[dim.Hierarchy].Count < 2)
                    {
                        nodes.Add(dimNode);
                        continue;
                    }

                    
                    // The first dimension seen in a shared hierarchy creates the hierarchy node,
                    // adds it to the root at that point, and decides through its own time settings
                    // or type whether the node is a TimeHierarchyNode; later dimensions only
                    // append to it.
                    if (hirs.TryGetValue(dim.Hierarchy, out hnode) == false)
                    {
                        bool isTime = LanveRel.InformationSourceManager.Dimensions.DimensionSettings.IsTimeDimension(dim)
                            || dim.DimensionType == DimensionTypes.Time;
                        if (isTime)
                            hnode = new TimeHierarchyNode(dim.Hierarchy);
                        else
                            hnode = new HierarchyNode(dim.Hierarchy);
                        hirs.Add(dim.Hierarchy, hnode);
                        nodes.Add(hnode);
                    }
                    hnode.Nodes.Add(dimNode);
                }
            }
        }

        /// <summary>
        /// Turns each model dimension into the IDimensions that Orgenizer.Find matches. Two or more
        /// become children of a hierarchy node named after the model column; it is a time hierarchy
        /// if any of them is an ITimeDimension. Exactly one is added directly, and none adds
        /// nothing. Returns whether the collection grew, which the caller uses to drop empty table
        /// groups.
        /// </summary>
        private bool AddDimensionNodes_Cloud(DataSourceDocument dsdoc, CustomTreeNodeCollection nodes, IEnumerable<LanveRel.InformationSourceManager.Abacus.Model.Dimension> dimensions)
        {
            int dimCount = nodes.Count;
            foreach (LanveRel.InformationSourceManager.Abacus.Model.Dimension meta in dimensions)
            {
                List<IDimension> dims = LanveRel.InformationSourceManager.Abacus.Orgenizer.Find(meta, dsdoc.DataSource);

                if (dims.Count > 1)
                {
                    bool timenode = (dims.FirstOrDefault(ddd => ddd is ITimeDimension)) != null;
                    HierarchyNode hnode = null;
                    if (timenode)
                        hnode = new TimeHierarchyNode(meta.Column.Column.Name);
                    else
                        hnode = new HierarchyNode(meta.Column.Column.Name);
                    for (int i = 0; i < dims.Count; i++)
                        hnode.Nodes.Add(DimensionNode.Create(dsdoc, dims[i]));
                    nodes.Add(hnode);
                }
                else if (dims.Count == 1)
                {
                    nodes.Add(DimensionNode.Create(dsdoc, dims[0]));
                }
            }
            return nodes.Count != dimCount;
        }

        /// <summary>
        /// With exactly one visible table, its dimensions go straight to the root. With zero or
        /// several, each table from GetNonMergedDimensionsGroupedByTable becomes a
        /// DimensionGroupNode that is kept only if it received a child. An AbacusMeasuresNode is
        /// then always appended for the first measure dimension, so at least one measure dimension
        /// must exist.
        /// </summary>
        private void AddDimensionNodes_Cloud(DataSourceDocument dsdoc, CustomTreeNodeCollection nodes)
        {
            if (dsdoc.AbacusData.Tables.Count(t => t.IsVisible) == 1)
                AddDimensionNodes_Cloud(dsdoc, nodes,
                    dsdoc.AbacusData.Dimensions[dsdoc.AbacusData.Tables.FirstOrDefault(t => t.IsVisible)]);
            else
            {
                foreach (var table in LanveRel.InformationSourceManager.Abacus.Orgenizer.GetNonMergedDimensionsGroupedByTable(dsdoc.AbacusData))
                {
                    DimensionGroupNode dpnode = new DimensionGroupNode(table.Key.Table.Name);
                    dpnode.Tag = "table";
                    if (AddDimensionNodes_Cloud(dsdoc, dpnode.Nodes, table.Value))
                        nodes.Add(dpnode);
                }
            }
            nodes.Add(new AbacusMeasuresNode(dsdoc.DataSource.MeasureDimensions[0]));
        }

        /// <summary>
        /// Builds the full, sorted root set for one data source. Abacus sources use the table-based
        /// layout; others use the hierarchy layout plus one MeasureDimensionNode per measure
        /// dimension. The widgets and questions nodes are filled at once by their readers instead
        /// of waiting for an expand.
        /// </summary>
        private CustomTreeNodeCollection CreateDatasourceNodes(DataSourceDocument dsdoc)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");
            var rootNodes = new CustomTreeNodeCollection();

            if (dsdoc.IsAbacus)
                AddDimensionNodes_Cloud(dsdoc, rootNodes);
            else
            {
                AddDimensionNodes_Default(dsdoc, rootNodes);
                for (int i = 0; i < dsdoc.DataSource.MeasureDimensions.Count; i++)
                    rootNodes.Add(new MeasureDimensionNode(dsdoc.DataSource.MeasureDimensions[i]));
            }

            WidgetsNode widgets = new WidgetsNode(dsdoc);
            new WidgetsDataReader(_env).CreateNodes(widgets, null);
            rootNodes.Add(widgets);

            QuestionsNode questions = new QuestionsNode(dsdoc);
            new RepositoryFilterDataReader().CreateNodes(questions, null);
            rootNodes.Add(questions);

            // Sorting last fixes the final order by Rank, whatever order the nodes were added in.
            rootNodes.Sort(RootNodesComprarer);

            return rootNodes;
        }

        /// <summary>
        /// Resets all dimension nodes that belong to the active data source
        /// </summary>
        public void ResetActiveDatasourceMemberNodes()
        {
            // Calls BeginUpdate only when no update is already open, and calls EndUpdate only in
            // that case, so a caller's own update bracket is neither ended early nor left
            // unbalanced.
            bool endUpdate = false;
            if (!_tree.Updating)
            {
                _tree.BeginUpdate();
                endUpdate = true;
            }

            // The selection is cleared before member nodes are dropped, so that it does not keep
            // referring to nodes that are being removed.
            _tree.ClearSelection();

            //clear selected nodes if were in the selection
            for (int i = 0; i < _tree.Nodes.Count; i++)
            {
                // Only top-level dimension, hierarchy and group nodes are visited; each of them
                // clears the member nodes beneath it, and root nodes of other types are left
                // alone.
                if (_tree.Nodes[i] is DimensionNode)
                    ((DimensionNode)_tree.Nodes[i]).ClearParentMemberNodes();
                else if (_tree.Nodes[i] is HierarchyNode)
                    ((HierarchyNode)_tree.Nodes[i]).ClearParentMemberNodes();
                else if (_tree.Nodes[i] is DimensionGroupNode)
                    ((DimensionGroupNode)_tree.Nodes[i]).ClearParentMemberNodes();
            }

            if (endUpdate)
                _tree.EndUpdate();
        }

        public bool JumpWhenAddingRepositoryNodes
        {
            get { return _jumpWhenAddingRepositoryNodes; }
            set { _jumpWhenAddingRepositoryNodes = value; }
        }

        /// <summary>
        /// Null when no data source is shown.
        /// </summary>
        public DataSourceDocument ActiveDatasource
        {
            get { return _activeDatasource; }
        }

        public bool SuspendMenu
        {
            get { return _suspendMenu; }
            set { _suspendMenu = value; }
        }

        internal DataView DataView
        {
            get { return _parent; }
        }

        internal QueryThread QueryThread
        {
            get { return _queryThread; }
        }

        internal DatasourcesCache DatasourcesCache
        {
            get { return _dscache; }
        }

        internal CustomTree Tree
        {
            get { return _tree; }
        }

        public Runtime.AES.Host.Environment Env
        {
            get { return _env; }
        }

        /// <summary>
        /// Gets the DimensionNode with the specified caption.
        /// </summary>
        /// <param name="caption"></param>
        /// <returns>Null if cannot find the dimension node.</returns>
        public DimensionNode GetDimensionNode(string caption)
        {
            // Searches only the nodes now in the tree, that is the active data source. The visit
            // delegate keeps a node only if it is a DimensionNode whose dimension caption equals
            // caption (an exact, case-sensitive match). The other two delegates stop once a match
            // is held and offer children only for hierarchy, time hierarchy, group and multi-level
            // nodes, so levels and members under a dimension are not searched.
            if (Tree.Nodes.IsEmpty)
                return null;

            DimensionNode result = null;
            Prism.Runtime.Base.Tools.Collections.Drill<CustomTreeNode>(_tree.Nodes, delegate(CustomTreeNode n)
            {
                result = n as DimensionNode;
                if (result != null && result.Dimension.Caption.Equals(caption))
                    return;
                result = null;
            },
            delegate(CustomTreeNode n) { return result == null; },
            delegate(CustomTreeNode n)
            {
                if (result != null)
                    return null;
                if (n is TimeHierarchyNode || n is HierarchyNode || n is DimensionGroupNode || n is MultiLevelDimensionNode)
                    return n.Nodes;
                return null;
            });
            return result;
        }

        /// <summary>
        /// Gets the WidgetNode with the specified caption.
        /// </summary>
        /// <param name="caption"></param>
        /// <returns>Null if cannot find the widget node.</returns>
        public WidgetNode GetWidgetNode(string caption)
        {
            if (Tree.Nodes.IsEmpty)
                return null;

            // The WidgetsNode is found by a key built from the active data source id, and its
            // direct children are then matched by caption; a WidgetsNode that is missing or has no
            // children gives null.
            WidgetsNode wNode = Tree.Nodes.GetNodeByKey(WidgetsNode.GetKey(ActiveDatasource.DID)) as WidgetsNode;
            if (wNode == null)
                return null;

            if (!wNode.HasNodes)
                return null;

            return wNode.Nodes.GetNodeByCaption(caption) as WidgetNode;
        }

        /// <summary>
        /// Gets the QuestionNode with the specified caption.
        /// </summary>
        /// <param name="caption"></param>
        /// <returns>Null if cannot find the qusetion node.</returns>
        public QuestionNode GetQuestionNode(string caption)
        {
            if (Tree.Nodes.IsEmpty)
                return null;

            // Works like GetWidgetNode, but uses the QuestionsNode key of the active data source.
            QuestionsNode wNode = Tree.Nodes.GetNodeByKey(QuestionsNode.GetKey(ActiveDatasource.DID)) as QuestionsNode;
            if (wNode == null)
                return null;

            if (!wNode.HasNodes)
                return null;

            return wNode.Nodes.GetNodeByCaption(caption) as QuestionNode;
        }

        /// <summary>
        /// Gets the SetNode that matches the specified dimension
        /// caption and set name.
        /// </summary>
        /// <param name="dimensionCaption"></param>
        /// <param name="caption"></param>
        /// <returns></returns>
        public SetNode GetSetNode(string dimensionCaption, string caption)
        {
            // Finds the dimension by exact caption and then the set by caption without regard to
            // case. The whole lookup runs inside BeginUpdate and EndUpdate, so generating child
            // nodes does not cause repaints.
            if (Tree.Nodes.IsEmpty)
                return null;

            DimensionNode dimNode = GetDimensionNode(dimensionCaption);
            if (dimNode == null)
                return null;

            Tree.BeginUpdate();
            // Expanding makes the data readers create the dimension's child nodes, including
            // SetsNode, and collapsing at once returns the dimension to its former visual state.
            if (!dimNode.IsExpanded)
            { //expand and collapse ot generete set node
                dimNode.Expand();
                dimNode.Collapse();
            }

            SetNode setNode = null;
            // A multi-level dimension keeps its sets on its child dimensions; each child is
            // generated the same way and searched in order, and the first matching set wins.
            if (dimNode is MultiLevelDimensionNode)
            {
                for (int i = 0; i < dimNode.Nodes.Count; i++)
                {
                    DimensionNode childDimNode = dimNode.Nodes[i] as DimensionNode;
                    if (childDimNode == null)
                        continue;
                    if (!childDimNode.IsExpanded)
                    {//expand and collapse ot generete set node
                        childDimNode.Expand();
                        childDimNode.Collapse();
                    }
                    setNode = childDimNode.SetsNode.Nodes.GetNodeByCaptionNonCaseSensitive(caption) as SetNode;
                    if (setNode != null)
                        break;
                }
            }
            else
                setNode = dimNode.SetsNode.Nodes.GetNodeByCaptionNonCaseSensitive(caption) as SetNode;
            Tree.EndUpdate();

            return setNode;
        }

        /// <summary>
        /// Gets the CalculatedMeasureNode that matches the specified set name.
        /// </summary>
        /// <param name="caption"></param>
        /// <returns>The calculation node or null</returns>
        public CustomTreeNode GetCalculationNode(string caption)
        {
            // The measure dimension is located through the caption of the first measure dimension
            // of the combo's current document, so that document and the active data source are
            // expected to be the same.
            if (Tree.Nodes.IsEmpty)
                return null;

            DimensionNode dimNode = GetDimensionNode(DataView.DataSourceCombo.CurrentDataSourceDocument.DataSource.MeasureDimensions[0].Caption);
            if (dimNode == null)
                return null;

            Tree.BeginUpdate();
            if (!dimNode.IsExpanded)
            {     //expand and collapse ot generete set node
                dimNode.Expand();
                dimNode.Collapse();
            }

            CustomTreeNode calcNode = null;

            // In Abacus measure dimensions, calculations are direct children of the dimension
            // node; otherwise they sit under CalcsNode, which is expanded and left expanded so
            // that its children exist.
            if (_activeDatasource.IsAbacus && dimNode.Dimension.DimensionType == DimensionTypes.Measure)
                calcNode = dimNode.Nodes.GetNodeByCaptionNonCaseSensitive(caption);
            else
            {
                if (!dimNode.CalcsNode.IsExpanded)
                    dimNode.CalcsNode.Expand();
                calcNode = dimNode.CalcsNode.Nodes.GetNodeByCaptionNonCaseSensitive(caption);
            }
            Tree.EndUpdate();

            return calcNode;
        }

        public MemberNode GetMeasureNode(string caption)
        {
            if (Tree.Nodes.IsEmpty)
                return null;

            // Finds the measure dimension the same way as GetCalculationNode and generates its
            // children; the case-insensitive caption search happens after EndUpdate and looks only
            // at direct children.
            DimensionNode dimNode = GetDimensionNode(DataView.DataSourceCombo.CurrentDataSourceDocument.DataSource.MeasureDimensions[0].Caption);
            if (dimNode == null)
                return null;

            Tree.BeginUpdate();
            if (!dimNode.IsExpanded)
            {     //expand and collapse ot generete set node
                dimNode.Expand();
                dimNode.Collapse();
            }

            Tree.EndUpdate();

            return dimNode.Nodes.GetNodeByCaptionNonCaseSensitive(caption) as MemberNode;
        }

        /// <summary>
        /// Does nothing when no data source is shown. The tree's current root nodes replace the
        /// cached collection, so changes made while the data source was active, such as added
        /// dimensions, are kept for the next activation.
        /// </summary>
        public void DeactivateActiveDatasource()
        {
            if (_activeDatasource == null)
                return;


            CustomTreeNodeCollection nodes = _dscache.GetDataSourceNodes(_activeDatasource.DID);
            nodes.Clear();
            nodes.AddRange(_tree.Nodes);

            bool endUpdate = false;
            // When a caller, such as ActivateDataSource, already holds an update open, the tree is
            // cleared inside that update and the caller ends it.
            if (!(_tree.Updating))
            {
                _tree.BeginUpdate();
                endUpdate = true;
            }
            _tree.Nodes.Clear();
            if (endUpdate)
            {
                _tree.EndUpdate();
            }



            _activeDatasource = null;
        }

        /// <summary>
        /// A null id throws. If the removed data source is active, its nodes are first saved to the
        /// cache by deactivation and then discarded together with the cache entry. Any update still
        /// open on the tree is ended.
        /// </summary>
        public void RemoveDataSource(string dsdocid)
        {
            if (dsdocid == null)
                throw Runtime.Base.Exceptions.Exceptions.NullReference("dsdocid");

            if (_activeDatasource != null && _activeDatasource.DID == dsdocid)
            {
                DeactivateActiveDatasource();
                _tree.Nodes.Clear();
                if (_tree.Updating)
                    _tree.EndUpdate();
            }

            _dscache.Remove(dsdocid);
        }

        /// <summary>
        /// A null document only deactivates the current one. Nodes are built once, on the first
        /// activation, and reused after that. Deactivation runs inside this update, so the outgoing
        /// nodes are saved before the new ones are added; activating the data source that is
        /// already active saves its nodes and puts the same set back.
        /// </summary>
        public void ActivateDataSource(DataSourceDocument dsdoc)
        {
            if (dsdoc == null)
            {
                this.DeactivateActiveDatasource();
                return;
            }

            if (!_dscache.Contains(dsdoc.DID))
                _dscache.Add(CreateDatasourceNodes(dsdoc), dsdoc);

            _tree.BeginUpdate();
            this.DeactivateActiveDatasource();
            _tree.Nodes.AddRange(_dscache.GetDataSourceNodes(dsdoc.DID));
            _tree.EndUpdate();
            _tree.Invalidate();

            // Assigned only after the nodes are in place, so ActiveDatasource stays null during
            // the swap.
            _activeDatasource = dsdoc;
        }

        /// <summary>
        /// Changes only cached data sources. If the measure dimension's children have not been
        /// generated, there is no node to remove. Otherwise the node is found by the key built from
        /// the dimension node and the measure, and it is detached when present.
        /// </summary>
        internal void RemoveMeasure(DataSourceDocument dsdoc, IMeasure measure)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(measure, "measure");
            if (!_dscache.Contains(dsdoc))
                return;

            DimensionNode dimNode = _dscache.GetDimensionNode(dsdoc, measure.ParentDimension.UniqueName, false);
            if (dimNode.Nodes.IsEmpty)
                return;

            MemberNode n = dimNode.Nodes.GetNodeByKey(MemberNode.GetKey(dimNode, measure)) as MemberNode;
            if (n == null)
                return;
            n.Remove();
        }

        /// <summary>
        /// If the measure dimension's children have not been generated yet, Expand makes the
        /// readers create them. The key lookup then decides whether a new MemberNode must be added,
        /// in which case the children are re-sorted by caption. The tree jumps to the node only
        /// when this data source is active.
        /// </summary>
        internal void AddMeasure(DataSourceDocument dsdoc, IMeasure measure)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(measure, "measure");
            if (!_dscache.Contains(dsdoc))
                return;

            DimensionNode dimNode = _dscache.GetDimensionNode(dsdoc, measure.ParentDimension.UniqueName, false);

            if (dimNode.Nodes.IsEmpty)
                dimNode.Expand();

            MemberNode n = dimNode.Nodes.GetNodeByKey(MemberNode.GetKey(dimNode, measure)) as MemberNode;
            if (n == null)
            {
                n = new MemberNode(dimNode, measure);
                dimNode.Nodes.Add(n);
                dimNode.Nodes.SortByCaption();
            }

            if (_activeDatasource == dsdoc)
                _tree.JumpTo(n, ShowNodeType.Simple);
        }

        /// <summary>
        /// Invisible dimensions and dimensions that already have a cached node are ignored. A
        /// multi-level dimension gets a MultiLevelDimensionNode, and any other dimension a plain
        /// DimensionNode.
        /// </summary>
        internal void AddDimension(DataSourceDocument dsdoc, IDimension dimension)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(dimension, "dimension");
            if (!dimension.Visible)
                return;
            if (!_dscache.Contains(dsdoc))
                return;

            DimensionNode dimNode = _dscache.GetDimensionNode(dsdoc, dimension.UniqueName, false);
            if (dimNode != null)//dimension is in the cache
                return;

            if (DimensionSettings.IsMultiLevelDimension(dimension))
                dimNode = new MultiLevelDimensionNode(dimension);
            else
                dimNode = new DimensionNode(dimension);


            // ActivateDataSource copies the cached collection into the tree without clearing it,
            // so while a data source is active its root nodes are in both collections; the new
            // node is therefore inserted and sorted in the cache here, and in the tree below.
            _dscache.GetDataSourceNodes(dsdoc.DID).Insert(0, dimNode);
            _dscache.GetDataSourceNodes(dsdoc.DID).Sort(RootNodesComprarer);

            if (_activeDatasource == dsdoc)
            {
                _tree.Nodes.Insert(0, dimNode);


                _tree.Nodes.Sort(RootNodesComprarer);


                _tree.JumpTo(dimNode, ShowNodeType.Simple);
            }
        }


        /// <summary>
        /// Remove detaches the node from whatever holds it in the tree; the node is then also taken
        /// out of the cached root collection, so the next activation does not bring it back.
        /// </summary>
        internal void RemoveDimension(DataSourceDocument dsdoc, IDimension dimension)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(dimension, "dimension");
            if (!_dscache.Contains(dsdoc))
                return;

            DimensionNode dimNode = _dscache.GetDimensionNode(dsdoc, dimension.UniqueName, false);
            if (dimNode == null)
                return;

            dimNode.Remove();
            _dscache.GetDataSourceNodes(dsdoc.DID).Remove(dimNode);
        }

        /// <summary>
        /// Only measures whose dimension children already exist are updated: the node with the
        /// measure as its Tag gets the small image that matches the measure's new aggregation.
        /// </summary>
        internal void UpdateAggregationType(DataSourceDocument dsdoc, IMeasure measure)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(measure, "measure");
            if (!_dscache.Contains(dsdoc))
                return;

            DimensionNode dimNode = _dscache.GetDimensionNode(dsdoc, measure.ParentDimension.UniqueName, false);
            if (dimNode.Nodes.IsEmpty)
                return;

            MemberNode mNode = dimNode.Nodes.GetNodeByTag(measure) as MemberNode;
            if (mNode != null)
                mNode.Image = ISImages.GetMeasureImageSmall(measure);
        }

        /// <summary>
        /// All three arguments are required, and both members must belong to the same dimension
        /// object, otherwise InvalidOperationException is thrown. Nothing changes if the data
        /// source is not cached or the dimension's children have not been generated.
        /// </summary>
        internal void UpdateDefaultMember(DataSourceDocument dsdoc, IMember previousMember, IMember newMember)
        {
            if (dsdoc == null)
                throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("dsdoc");

            if (previousMember == null)
                throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("previousMember");

            if (newMember == null)
                throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("newMember");

            if (newMember.ParentDimension != previousMember.ParentDimension)
                throw new InvalidOperationException("Cannot update default member when previous and new are of different dimensions");

            if (!_dscache.Contains(dsdoc))
                return;

            DimensionNode dimNode = _dscache.GetDimensionNode(dsdoc, previousMember.ParentDimension.UniqueName, false);
            if (dimNode.Nodes.IsEmpty)
                return;
            dimNode.UpdateDefaultMember(previousMember, newMember);
        }

        /// <summary>
        /// Refreshes the captions of the dimension node; when the data source is active, the tree's
        /// root nodes are re-sorted because the new caption can change their order.
        /// </summary>
        internal void UpdateCaption(DataSourceDocument dsdoc, IDimension dimension)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(dimension, "dimension");
            if (!_dscache.Contains(dsdoc))
                return;

            DimensionNode dimNode = _dscache.GetDimensionNode(dsdoc, dimension.UniqueName, false);
            if (dimNode == null)
                return;
            dimNode.RefreshCaptions();

            if (_activeDatasource == dsdoc)
                _tree.Nodes.Sort(RootNodesComprarer);
        }

        /// <summary>
        /// Level nodes are direct children of their dimension node and are found by Tag; nothing
        /// happens if the dimension's children do not exist yet.
        /// </summary>
        internal void UpdateCaption(DataSourceDocument dsdoc, ILevel level)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(level, "level");
            if (!_dscache.Contains(dsdoc))
                return;

            DimensionNode dimNode = _dscache.GetDimensionNode(dsdoc, level.ParentDimension.UniqueName, false);
            if (dimNode == null || !dimNode.HasNodes)
                return;

            LevelNode lNode = dimNode.Nodes.GetNodeByTag(level) as LevelNode;
            if (lNode == null)
                return;
            lNode.RefreshCaption();
        }

        /// <summary>
        /// After the caption of the measure node is refreshed, its siblings are re-sorted by
        /// caption so the renamed measure moves to its new place.
        /// </summary>
        internal void UpdateCaption(DataSourceDocument dsdoc, IMeasure measure)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(measure, "measure");
            if (!_dscache.Contains(dsdoc))
                return;

            DimensionNode dimNode = _dscache.GetDimensionNode(dsdoc, measure.ParentDimension.UniqueID, false);
            if (dimNode == null || !dimNode.HasNodes)
                return;

            MemberNode mNode = dimNode.Nodes.GetNodeByTag(measure) as MemberNode;
            if (mNode == null)
                return;
            mNode.RefreshCaption();

            dimNode.Nodes.SortByCaption();
        }

        /// <summary>
        /// The base call and the tree resize run only when position or size actually changes; the
        /// tree copies only the width and height because it stays at the control's origin.
        /// </summary>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            if (x != Left || y != Top || width != Width || height != Height)
            {
                base.SetBoundsCore(x, y, width, height, specified);
                _tree.Size = new Size(width, height);
            }
        }

        /// <summary>
        /// Ctrl+Space moves focus to the parent view's search box; the event is not marked as
        /// handled.
        /// </summary>
        private void HandleTreeKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Handled)
                return;
            if (e.KeyCode == Keys.Space && e.Control)
                this._parent.SearchBox.SetFocus();
        }

        /// <summary>
        /// KeyData includes modifiers, so only F2 and Delete pressed without Shift, Ctrl or Alt
        /// reach their handlers.
        /// </summary>
        private void _tree_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Handled)
                return;

            if (e.KeyData == Keys.F2)
                K_F2(e);
            else if (e.KeyData == Keys.Delete)
                K_Delete(e);
        }

        /// <summary>
        /// Any open context menu is closed as soon as the tree scrolls.
        /// </summary>
        private void _tree_ScrollPositionChanged(object sender, ScrollChangedEventArgs e)
        {
            if (!this._env.GetEnvironmentWindow().ContextMenuHost.IsContextMenuVisible)
                return;
            this._env.GetEnvironmentWindow().ContextMenuHost.CloseContextMenu();
        }

        /// <summary>
        /// A single right click on empty space, with no node under the cursor, shows the data
        /// source combo's menu for the current document.
        /// </summary>
        private void _tree_MouseUp(object sender, MouseEventArgs e)
        {
            if (this._tree.CurrentNodeUnderCursor == null &&
                e.Button == MouseButtons.Right && e.Clicks == 1)
                this._env.GetEnvironmentWindow().ContextMenuHost.ShowContextMenu(_parent.DataSourceCombo.Menu.GenerateMenu(this._parent.DataSourceCombo.CurrentDataSourceDocument), null);
        }

        /// <summary>
        /// Shows the menu that the tree generated for its nodes, unless SuspendMenu is set.
        /// </summary>
        private void _tree_MenuGenerated(object sender, CustomMenuArgs e)
        {
            if (_suspendMenu)
                return;
            this._env.GetEnvironmentWindow().ContextMenuHost.ShowContextMenu(e.Menu, null);
        }

        /// <summary>
        /// The tree's own drag is always cancelled. A drag starts here only when the tree produced
        /// data that is not a CustomTreeNode, and it is tagged with the data source id of the
        /// nearest dimension ancestor.
        /// </summary>
        private void _tree_BeforeDragStart(object sender, CustomTreeNodeCancelableArgs e)
        {
            e.Cancel = true;
            if (e.GeneratedData != null)
            {
                if (e.GeneratedData is CustomTreeNode)
                    return;
                DragData data = new DragData(null, e.GeneratedData, null, GetDatasourceId(e.TreeNode), SortObjectsArrayEvent);
                // MultiLevelDimensionNode derives from DimensionNode, so it is tested first in
                // order to drag its first dimension instead of the node's own Dimension.
                if (e.TreeNode is MultiLevelDimensionNode)
                    data.DraggedUALElement = ((MultiLevelDimensionNode)e.TreeNode).FirstDimension;
                else if (e.TreeNode is DimensionNode)
                    data.DraggedUALElement = ((DimensionNode)e.TreeNode).Dimension;
                else if (e.TreeNode is LevelNode)
                    data.DraggedUALElement = ((LevelNode)e.TreeNode).Level;
                // DoDragDrop blocks until the drop ends, so the DLE's drag mode flag is set for
                // exactly the length of the drag.
                this._parent.DLE.IsDragDataMode = true;
                DoDragDrop(data, DragDropEffects.All);
                this._parent.DLE.IsDragDataMode = false;
            }
        }

        private void SortObjectsArrayEvent(object sender, DataCallbackEventArgs e)
        {

        }
    }
    #endregion
}
