#region Using Directives

using System;
using System.Drawing;
using System.Linq;

using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Abacus;
using LanveRel.InformationSourceManager.Abacus.Model;
using LanveRel.InformationSourceManager.Cache;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Dimensions;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.Visualization.CustomControls.CustomTree;
using LanveRel.InformationSharing.Views.MetaDataView.VisualImplementations;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Common.Collections;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Sets;

#endregion

namespace LanveRel.InformationSharing.Views.MetaDataView.Nodes
{
    #region DimensionNode
    /// <summary>
    /// Represents a dimension node for the DataExplorer.
    /// </summary>
    public class DimensionNode : CustomTreeNode, IDataExplorerNode
    {
        /// <summary>
        /// Sets are shown by default; only the measure dimension subclasses change these flags in
        /// their constructors.
        /// </summary>
        protected bool _hasSetsNode = true , _hasCalcsNode;
        /// <summary>
        /// Null means not yet worked out; the properties below fill these in on first read and
        /// cache them.
        /// </summary>
        protected bool? _isAbacusDimension, _isDimensionMergedWithOthers;
        protected AllMemberNode _allMemberNode;
        protected LanveRel.InformationSourceManager.Abacus.Model.Dimension _abacusDimension;

        /// <summary>
        /// Initializes a new instance of the DimensionNode class.
        /// </summary>
        /// <param name="dim">The dimension this node represents.</param>
        internal DimensionNode(IDimension dim) : base(string.Empty)
        {
            Tag = dim;
            Key = GetKey(dim);
            Caption = GetCaption(dim);
            AllowMultiSelection = false;
            ShowExpansionIndicator = true;
            Image = ISImages.GetDimensionImageSmall(dim);
            Implementation = new DimensionVI();
            SelectionFilter = "DX.Filters.Dimension";

            // This runs from the base constructor, so subclass overrides of CreateNodes run before
            // the subclass constructor body sets its flags.
            CreateNodes();
        }

        /// <summary>
        /// Gets the caption of the DimensionTag of a node based for a given level.
        /// </summary>
        /// <param name="level">The selected level.</param>
        /// <returns>A string with the caption of the node's dimension tag.</returns>
        public static string GetDimensionCaption(ILevel level)
        {
            PrismNullArgumentException.VerifyNotNull(level, "level");
            // For OLAP connections the level caption is used as is, ahead of all the time-level
            // prefixes.
            if (level.ParentDataSource.ParentConnection.IsOlap)
                return level.Caption;
            if (level.ParentDimension.DimensionType == DimensionTypes.TimeStamp)
                return Dimensions_Resources.PREFIX_Timestamp;
            // A real date dimension with exactly five levels gets the calendar caption, not the
            // days one; this check must stay ahead of the plain Date check below.
            if (level.ParentDimension.IsRealDimension && level.LevelType == LevelTypes.Time_Days && level.ParentDimension.Levels.Count == 5)
                return Dimensions_Resources.PREFIX_Calendar;
            if (level.LevelType == LevelTypes.Time_Years)
                return Dimensions_Resources.PREFIX_Years;
            if (level.LevelType == LevelTypes.Time_Quarters)
                return Dimensions_Resources.PREFIX_Quarters;
            if (level.LevelType == LevelTypes.Time_Months)
                return Dimensions_Resources.PREFIX_Months;
            if (level.LevelType == LevelTypes.Time_Days)
                return Dimensions_Resources.PREFIX_Days;
            if (level.LevelType == LevelTypes.Time_Seconds)
                return Dimensions_Resources.PREFIX_Seconds;
            if (level.LevelType == LevelTypes.Time_Weeks)
                return Dimensions_Resources.PREFIX_Weeks;
            if (level.LevelType == LevelTypes.Time_Minutes)
                return Dimensions_Resources.PREFIX_Minutes;
            if (level.LevelType == LevelTypes.Time_Hours)
                return Dimensions_Resources.PREFIX_Hours;
            if (level.LevelType == LevelTypes.Time_DaysOfWeek)
                return Dimensions_Resources.PREFIX_Weekdays;
            // This is checked after the level types, so a time-typed level in a measure dimension
            // still gets a time prefix.
            if (level.ParentDimension.DimensionType == DimensionTypes.Measure)
                return Dimensions_Resources.MEASURE_DIMENSION_NAME;
            return level.Caption;
        }

        /// <summary>
        /// Gets the proper caption of a dimension node,
        /// Also checks if the dimension is known by ABACUS (in order to get complete/proper name for the node).
        /// </summary>
        /// <param name="dim">The dimension.</param>
        /// <returns>The name of the node - Abacus complete column name if that's an actual dimension in Abacus</returns>
        protected virtual string GetCaption(IDimension dim)
        {
            // For other OLAP type connections, show the dimension normal caption
            if (dim.ParentDataSource.ParentConnection.IsOlap)
            {
                return dim.Caption;
            }
            if (dim.DimensionType == DimensionTypes.TimeStamp)
                return Dimensions_Resources.PREFIX_Timestamp;
            // Same order as GetDimensionCaption, but it is driven by the last level of the
            // dimension.
            if (dim.IsRealDimension && dim.LastLevel.LevelType == LevelTypes.Time_Days && dim.Levels.Count == 5)
                return Dimensions_Resources.PREFIX_Calendar;
            if (dim.LastLevel.LevelType == LevelTypes.Time_Years)
                return Dimensions_Resources.PREFIX_Years;
            if (dim.LastLevel.LevelType == LevelTypes.Time_Quarters)
                return Dimensions_Resources.PREFIX_Quarters;
            if (dim.LastLevel.LevelType == LevelTypes.Time_Months)
                return Dimensions_Resources.PREFIX_Months;
            if (dim.LastLevel.LevelType == LevelTypes.Time_Days)
                return Dimensions_Resources.PREFIX_Days;
            if (dim.LastLevel.LevelType == LevelTypes.Time_Seconds)
                return Dimensions_Resources.PREFIX_Seconds;
            if (dim.LastLevel.LevelType == LevelTypes.Time_Weeks)
                return Dimensions_Resources.PREFIX_Weeks;
            if (dim.LastLevel.LevelType == LevelTypes.Time_Minutes)
                return Dimensions_Resources.PREFIX_Minutes;
            if (dim.LastLevel.LevelType == LevelTypes.Time_Hours)
                return Dimensions_Resources.PREFIX_Hours;
            if (dim.LastLevel.LevelType == LevelTypes.Time_DaysOfWeek)
                return Dimensions_Resources.PREFIX_Weekdays;
            if (dim.DimensionType == DimensionTypes.Measure)
                return Dimensions_Resources.MEASURE_DIMENSION_NAME;

            // Prepare for Abacus
            DataSourceDocument datasourceDocument = InformationSourceManagerDocument.GetManager().GetDataSource(dim.ParentDataSource);
            // Only Abacus data sources look up the full column name; if no dimension matches the
            // caption, the plain caption is used.
            if (ProvidersService.IsAbacusProvider(datasourceDocument))
            {
                // Trying to find an Abacus dimension with this name
                LanveRel.InformationSourceManager.Abacus.Model.Dimension aDim = datasourceDocument.AbacusData.Dimensions[dim.Caption];
                if (aDim != null)
                    return aDim.Column.Column.Name;
            }

            return dim.Caption;
        }

        /// <summary>
        /// Factory method - returns a new instance of one of the dimension node types - relays on attributes.
        /// </summary>
        /// <param name="dim">The actual dimension</param>
        /// <returns>The newly created node</returns>
        public static DimensionNode Create(DataSourceDocument dsdoc, IDimension dim)
        {
            PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");
            PrismNullArgumentException.VerifyNotNull(dim, "dim");

            // Returns null for hidden or dead dimensions, so callers must check before adding the
            // node.
            if (!dim.Visible || dim.IsDeadDimension) 
                return null;

            DimensionNode node;
            // Creates a special node for a multi-level dimension
            if (DimensionSettings.IsMultiLevelDimension(dim))
                node = new MultiLevelDimensionNode(dim);
            else
            {
                node = new DimensionNode(dim);
            }
            return node;
        }

        /// <summary>
        /// Gets the key of a dimension node for the given dimension.
        /// </summary>
        /// <param name="dim">The dimension.</param>
        /// <returns>The node key.</returns>
        public static string GetKey(IDimension dim)
        {
            return GetKey(dim.ParentDataSource.Tag, dim.UniqueName);
        }

        /// <summary>
        /// Gets the key of a dimension node from the data source id and the dimension's unique name.
        /// </summary>
        /// <param name="dsdid">The data source id.</param>
        /// <param name="uniqueName">The dimension's unique name.</param>
        /// <returns>The node key.</returns>
        public static string GetKey(string dsdid, string uniqueName)
        {
            // Example: data source "ds1" and unique name "[Geo]" give the key "ds1.[Geo]".
            return dsdid + "." + uniqueName;
        }

        /// <summary>
        /// Gets the abacus dimension presented by this node
        /// </summary>
        public LanveRel.InformationSourceManager.Abacus.Model.Dimension AbacusDimension
        {
            get
            {
                // The lookup runs once; a null result is also cached through the flag, so it is
                // not repeated.
                if (!_isAbacusDimension.HasValue)
                {
                    _abacusDimension = Dimension.Metadata.Tag as LanveRel.InformationSourceManager.Abacus.Model.Dimension;
                    _isAbacusDimension = _abacusDimension != null;
                }
                return _abacusDimension;
            }
        }

        /// <summary>
        /// Gets the fact that this dimension was merged with a calculated dimension, by abacus
        /// </summary>
        public bool IsDimensionMergedWithOthers
        {
            get
            {
                // Computed on first read and then kept; later changes to the Abacus column are not
                // picked up.
                if(!_isDimensionMergedWithOthers.HasValue)
                    _isDimensionMergedWithOthers = AbacusDimension != null && AbacusDimension.Column.Column.IsNestedInMerged;
                return _isDimensionMergedWithOthers.Value;
            }
        }

        /// <summary>
        /// Gets the fact that this dimension node has a sets node as one of it's child.
        /// </summary>
        public bool HasSetsNode
        {
            get { return _hasSetsNode; }
        }

        /// <summary>
        /// Gets the fact that this dimension node has a calculations node as one of it's child.
        /// </summary>
        public bool HasCalcsNode
        {
            get { return _hasCalcsNode; }
        }

        /// <summary>
        /// Gets the dimension metadata.
        /// </summary>
        public IDimension Dimension
        {
            get { return Tag as IDimension; }
        }

        /// <summary>
        /// Gets the Set's node.
        /// </summary>
        public virtual DimensionSetsNode SetsNode
        {
            // Returns null when the flag is off, even if a node with that key exists.
            get { return _hasSetsNode ? Nodes.GetNodeByKey(DimensionSetsNode.GetKey(Dimension)) as DimensionSetsNode : null; }
        }

        /// <summary>
        /// Gets the Calculations's node.
        /// </summary>
        public DimensionCalculationsNode CalcsNode
        {
            get { return _hasCalcsNode ? Nodes.GetNodeByKey(DimensionCalculationsNode.GetKey(Dimension)) as DimensionCalculationsNode : null; }
        }

        /// <summary>
        /// Gets the 'All' member node.
        /// </summary>
        public virtual AllMemberNode AllMemberNode
        {
            get { return _allMemberNode; }
            internal set { _allMemberNode = value; }
        }

        /// <summary>
        /// Updates a given member in this dimension node.
        /// </summary>
        /// <param name="m">The member metadata to update.</param>
        internal void UpdateMember(IMember m)
        {
            if (!HasNodes)
                return;

            // The checks run in order, so a node that matches more than one type is only updated
            // by the first match.
            for (int i = 0; i < Nodes.Count; i++)
            {
                // V8.5 :  ugly but safe - don't switch
                if (Nodes[i] is IMemberNode)
                    (Nodes[i] as IMemberNode).UpdateMember(m);
                else if (Nodes[i] is LevelNode)
                    (Nodes[i] as LevelNode).UpdateMember(m);
                else if (Nodes[i] is DimensionCalculationsNode)
                    (Nodes[i] as DimensionCalculationsNode).UpdateMember(m);
                else if (Nodes[i] is DimensionSetsNode)
                    (Nodes[i] as DimensionSetsNode).UpdateMember(m);
            }           
        }

        /// <summary>
        /// Removes the parent members' nodes, leaves the other nodes as is.
        /// </summary>
        internal virtual void ClearParentMemberNodes()
        {
            if (!HasNodes)
                return;

            // Parent member and level nodes are reset and marked expandable so their children
            // reload on the next expand.
            ShowExpansionIndicator = true;
            for (int i = 0; i < Nodes.Count; i++)
                if (Nodes[i] is AllMemberNode || Nodes[i] is LevelNode) // V8.5 - ugly but safe
                {
                    Nodes[i].Reset();
                    Nodes[i].ShowExpansionIndicator = true;
                }
        }

        /// <summary>
        /// Refreshes this dimension's captions.
        /// </summary>
        internal virtual void RefreshCaptions()
        {
            Caption = GetCaption(Dimension);
            // The all member is only read when members are already cached, which avoids loading
            // them just to refresh a caption.
            if (HasNodes && Dimension.Levels[0].HasCachedMembers)
            {
                AllMember allMember = Dimension.Levels[0].Members[0] as AllMember;
                if (allMember != null)
                    Nodes.GetNodeByTag(allMember).Caption = allMember.Caption;
            }
        }

        /// <summary>
        /// Updates the default member presented in the dimension node.
        /// </summary>
        /// <param name="previousMember">The member to replace.</param>
        /// <param name="newMember">The member to update.</param>
        /// <remarks>Throws an exceptions if the previous member or the new member do not belong to this dimension node's dimension.</remarks>
        public virtual void UpdateDefaultMember(IMember previousMember, IMember newMember)
        {
            if (previousMember == null)
                throw Exceptions.NullReference("previousMember");
            if (newMember == null)
                throw Exceptions.NullReference("newMember");
            // The member's ParentDimension is compared with Tag by reference.
            if (((IMemberExpression)newMember).ParentDimension != Tag || ((IMemberExpression)previousMember).ParentDimension != Tag)
                throw new InvalidOperationException("Cannot update default member when previous/ new members are not of the current dimension");

            if (TreeView != null)
                TreeView.BeginUpdate();

            // The all member node is never removed or inserted, only given a new caption; other
            // default members are swapped out.
            if (!(previousMember is AllMember))
            {
                Nodes.RemoveByTag(previousMember);
                UpdateMember(previousMember);
            }
            else
                Nodes.GetNodeByTag(previousMember).Caption = MemberNode.GetCaption(previousMember);

            if (!(newMember is AllMember))
            {
                // Index 2 puts the new default member after the aggregations and sets nodes that
                // CreateNodes adds first.
                Nodes.Insert(2, new MemberNode(this, newMember));
                UpdateMember(newMember);
            }
            else
                Nodes.GetNodeByTag(newMember).Caption = MemberNode.GetCaption(newMember);

            if (TreeView != null)
                TreeView.EndUpdate();
        }

        /// <summary>
        /// Creates a node for the default member of the dimension tag metadata.
        /// </summary>
        protected void CreateDefaultMemberNode()
        {
            // Ignores the default member if it's an 'all' member
            if (Dimension.DefaultMember is AllMember)
                return;
            
            // If a member is missing, skip
            if (Dimension.DefaultMember == null)
                return;

            MemberNode node = new MemberNode(this, Dimension.DefaultMember);
            Nodes.Add(node);
        }

        /// <summary>
        /// Creates a node for the 'all' member.
        /// </summary>
        protected virtual void CreateAllMemberNode()
        {
            // The first member of the top level is taken as the all member; if it is not one, the
            // node gets null.
            AllMemberNode allMemberNode = new AllMemberNode(this, Dimension.Levels[0].Members[0] as AllMember);
            Nodes.Add(allMemberNode);
            AllMemberNode = allMemberNode;
        }

        /// <summary>
        /// Creates the sets node and it's child nodes if any.
        /// </summary>
        protected void CreateSetsNode()
        {
            // Measure dimensions get no sets or aggregations nodes.
            if (Dimension.DimensionType == DimensionTypes.Measure)
                return;
            
            DimensionSetsNode node = new DimensionSetsNode(this);
            Nodes.Add(node);
            node.RefreshNodes(false);
        }

        /// <summary>
        /// Creates the aggregations node.
        /// </summary>
        protected void CreateAggregationsNode()
        {
            if (Dimension.DimensionType == DimensionTypes.Measure)
                return;
            
            DimensionAggregationsNode node = new DimensionAggregationsNode(this);
            Nodes.Add(node);
        }

        /// <summary>
        /// Creates the calculations node and it's child nodes if any.
        /// </summary>
        protected void CreateCalculationsNode()
        {
            DimensionCalculationsNode node = new DimensionCalculationsNode(this);
            Nodes.Add(node);
            node.RefreshNodes(false);
        }

        /// <summary>
        /// Creates the basic nodes of a dimension node - default member for normal dimension , sets and all member nodes.
        /// </summary>
        public virtual void CreateNodes()
        {
            // The order matters: UpdateDefaultMember inserts at index 2, which assumes
            // aggregations and sets come first.
            Nodes.Clear();
            CreateAggregationsNode();
            CreateSetsNode();
            CreateDefaultMemberNode();
            CreateAllMemberNode();
            // Levels are listed only when there are more than two; index 0, the all level, is
            // skipped. With three levels, levels 1 and 2 are added.
            if (Dimension.Levels.Count > 2)
                for (int i = 1; i < Dimension.Levels.Count; i++)
                    Nodes.Add(new LevelNode(Dimension.Levels[i]));
        }
    }
    #endregion DimensionNode

    #region MeasureDimensionNode
    /// <summary>
    /// Represents the measure dimension node.
    /// </summary>
    public class MeasureDimensionNode : DimensionNode
    {
        /// <summary>
        /// Initializes a new instance of the MeasureDimensionNode class.
        /// </summary>
        /// <param name="dim">The Measure dimension node.</param>
        internal MeasureDimensionNode(IDimension dim) : base(dim)
        {
            _hasCalcsNode = true;
        }

        /// <summary>
        /// Does nothing in measure dimension node.
        /// </summary>
        internal override void ClearParentMemberNodes()
        {
        }

        /// <summary>
        /// Updates the default member presented in the dimension node. 
        /// </summary>
        /// <param name="previousMember">The member to replace.</param>
        /// <param name="newMember">The member to update.</param>
        /// <remarks>Throws an exceptions if the previous member or the new member do not belong to this dimension node's dimension.</remarks>
        public override void UpdateDefaultMember(IMember previousMember, IMember newMember)
        {
            if (previousMember == null)
                throw Exceptions.NullReference("previousMember");
            if (newMember == null)
                throw Exceptions.NullReference("newMember");
            if (((IMemberExpression)newMember).ParentDimension != Tag || ((IMemberExpression)previousMember).ParentDimension != Tag)
                throw new InvalidOperationException("Cannot update default member when previous/ new members are not of the current dimension");

            // If the children were never built, nothing is rebuilt now; they are created on
            // expand.
            if (Nodes.IsEmpty)
                return;

            if (TreeView == null)
            {
                // Without a tree the children are just dropped, so they are built again later.
                if (IsExpanded)
                    Collapse();
                Nodes.Clear();
                return;
            }
            // The expansion state of the first child, the calculations node, is kept across the
            // rebuild.
            bool expanded = Nodes[0].IsExpanded;
            TreeView.BeginUpdate();
            CreateNodes();
            if( expanded )
                Nodes[0].Expand();
            TreeView.EndUpdate();
        }

        /// <summary>
        /// Creates nodes of this dimension, reset the entire tree (included nodes of measure node).
        /// </summary>
        public override void CreateNodes()
        {
            Nodes.Clear();
            CreateCalculationsNode();
            MemberReadOnlyCollection measures = Dimension.Levels[0].Members;
            CreateDefaultMemberNode();
            for (int i = 0; i < measures.Count; i++)
            {
                IMeasure measure = measures[i] as IMeasure;
                // The default member was already added above, so it is skipped here to avoid
                // showing it twice.
                if (measure != null && measure.Visible && measure != Dimension.DefaultMember)
                    Nodes.Add(new MemberNode(this, measure));
            }
            // Sorting starts at index 1, so the calculations node stays first.
            Nodes.SortByCaption(1);
        }
    }
    #endregion MeasureDimensionNode

    public class AbacusMeasuresNode : MeasureDimensionNode 
    {
        internal AbacusMeasuresNode(IDimension dim) : base(dim)
        {
            // These flags are set after the base constructors have already run CreateNodes; this
            // override never reads them.
            _hasCalcsNode = false;
            _hasSetsNode = false;
        }

        public override void UpdateDefaultMember(IMember previousMember, IMember newMember)
        {
            if (previousMember == null)
                throw Exceptions.NullReference("previousMember");
            if (newMember == null)
                throw Exceptions.NullReference("newMember");
            if (((IMemberExpression)newMember).ParentDimension != Tag || ((IMemberExpression)previousMember).ParentDimension != Tag)
                throw new InvalidOperationException("Cannot update default member when previous/ new members are not of the current dimension");

            if (Nodes.IsEmpty)
                return;

            if (TreeView == null)
            {
                if (IsExpanded)
                    Collapse();
                Nodes.Clear();
                return;
            }

            // Unlike the parent class, the expansion state of this node itself is kept, since it
            // has no calculations child.
            bool expanded = IsExpanded;
            TreeView.BeginUpdate();
            CreateNodes();
            if (expanded)
                Expand();
            TreeView.EndUpdate();
        }

        public override void CreateNodes()
        {
            // Clear existing
            Nodes.Clear();

            var measures = MetadataCache.Instance.GetWrappedCalculatedMeasures(Dimension);
            measures.SortByCaptionAccending();

            for (int n = 0; n < measures.Count; n++)
            {
                // One bad measure is reported and skipped so the rest still appear.
                try
                {
                    Nodes.Add(new CalculatedMemberNode(measures[n]));
                }
                catch (Exception ex)
                {
                    ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "MeasuresNode.CreateNodes"));
                }
            }
        }
    }
}
