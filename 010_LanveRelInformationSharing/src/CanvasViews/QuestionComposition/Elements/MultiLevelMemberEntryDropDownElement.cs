using System;
using System.Collections.Generic;
using System.Linq;
using LanveRel.InformationSharing.Documents.Slicers;
using LanveRel.InformationSourceManager.Cache;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Dimensions;
using LanveRel.IntelliAppServices.Data.Time;
using LanveRel.IntelliAppServices.iMenu;
using LanveRel.RepositoryServices;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.GraphicElements;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.Common.Collections;

namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition.Elements
{
    /// <summary>
    /// Provides a specialized variant of <see cref="MVMemberEntryDropDownElement"/>, allowing
    /// users to pick individual members from multi-level dimensions.
    /// </summary>
    public class MultiLevelMemberEntryDropDownElement : MVMemberEntryDropDownElement
    {
        /// <summary>
        /// Stores the dimension the element's host excludes.
        /// </summary>
        private IDimension _dimensionToExclude;

        /// <summary>
        /// Stores a cache of meta-data and information about the other dimensions
        /// linked to this <see cref="MemberEntryDropDownElement"/>'s <see cref="MemberEntryDropDownElement.Host"/>.
        /// </summary>
        private List<IDimension> _linkedDims;

        /// <summary>
        /// Initializes a new <see cref="MemberEntryDropDownElement"/> object with standard settings and
        /// with the given host, canvas, and dimension to exclude from use.
        /// </summary>
        /// <param name="host"> Host dimenson. </param>
        /// <param name="canvas"> Parent canvas. </param>
        /// <param name="dimensionToExclude">Dimension to exclude from sets and calculated members.</param>
        /// <param name="loadTree">Whether to load the tree's values.</param>
        public MultiLevelMemberEntryDropDownElement(Host host, Canvas canvas, IDimension dimensionToExclude, bool loadTree)
            : base(host, canvas, false)
        {
            _dimensionToExclude = dimensionToExclude;
            // The linked dimensions are cached before LoadTree runs, because LoadTree reads
            // _linkedDims through IsMultiLevel.
            _linkedDims = DataSourceDocument.GetLinkedDimensions(host.Dimensionality);
            // When loadTree is false, the caller must call LoadTree itself once the element is set
            // up.
            if (loadTree)
                LoadTree();
        }

        /// <summary>
        /// Initializes a new <see cref="MemberEntryDropDownElement"/> object with standard settings and
        /// with the given host and canvas.
        /// </summary>
        /// <param name="host"> Host dimenson. </param>
        /// <param name="canvas"> Parent canvas. </param>
        /// <param name="loadTree">Whether to load the tree's values.</param>
        public MultiLevelMemberEntryDropDownElement(Host host, Canvas canvas, bool loadTree)
            : this(host, canvas, null, loadTree)
        {
        }

        /// <summary>
        /// Gets whether the <see cref="MultiLevelMemberEntryDropDownElement"/> is in multi-level mode or not.
        /// </summary>
        public bool IsMultiLevel
        {
            // All three conditions are needed: without a dimension to exclude or a
            // linked-dimension list, the element falls back to single-dimension behaviour
            // everywhere IsMultiLevel is checked.
            get { return MultiLevelSupport && _dimensionToExclude != null && _linkedDims != null; }
        }

        /// <summary>
        /// Adds the folders to the tree.
        /// </summary>
        protected override void AddFolders()
        {
            base.AddFolders();

            // The expressions folder is created here, not in the base class, and it cannot be
            // checked or selected. It only groups the preset time expressions.
            _expsNode = new TreeNode("Expressions", RepositoryImages.FolderImage) { AllowUserCheck = false, Selectable = false };

            //Add the different folders
            oTree.Nodes.Add(_setsNode);
            // The order of these Add calls sets the order of the folders in the tree: sets, then
            // aggregations, then expressions.
            oTree.Nodes.Add(_aggsNode);
            oTree.Nodes.Add(_expsNode);
        }

        /// <summary>
        /// Gets and returns a list of sets of the dimension(s) being used.
        /// </summary>
        /// <returns>List&lt;Set&gt; of sets.</returns>
        protected virtual IEnumerable<Set> GetSets()
        {
            IEnumerable<Set> sets = null;
            SlicerDocument sd = _host.SlicerDocument;
            IEnumerable<Set> hostedSets = null;

            #region Slicer sets and queried dimensions
            // Hosted sets are only gathered when the element belongs to a slicer inside a
            // question. Otherwise only stored sets are listed.
            if (sd != null)
            {
                var question = sd.ParentQuestion;

                if (question != null)
                {
                    if (IsMultiLevel)
                    {
                        // The dictionary is only a lookup of linked dimensions, minus the excluded
                        // one, so each slicer's dimension can be tested by key.
                        Dictionary<IDimension, IDimension> linkedDims = DataSourceDocument.GetLinkedDimensions(_host.Dimensionality).Where(d => d != _dimensionToExclude).ToDictionary(d => d, d => d);
                        hostedSets = question.Children.OfType<SlicerDocument>().Where(sdoc => linkedDims.ContainsKey(sdoc.Dimensionality)).Select(sdoc => new Set(sdoc.Slicer, sdoc.Title, sdoc.Title, string.Empty));
                    }
                    else
                    {
                        // In single-dimension mode, only slicers on exactly the host dimension
                        // count as hosted sets.
                        hostedSets = question.Children.OfType<SlicerDocument>().Where(sdoc => sdoc.Dimensionality == _host.Dimensionality).Select(sdoc => new Set(sdoc.Slicer, sdoc.Title, sdoc.Title, string.Empty));
                    }
                }
            }
            #endregion

            // The multi-level cache call takes the excluded dimension too, so stored sets from it
            // are left out, as they are for hosted sets above.
            if (IsMultiLevel)
                sets = MetadataCache.Instance.GetSetsForMultiLevelDimensionSorted(_host.Dimensionality, _dimensionToExclude);
            else
                sets = MetadataCache.Instance.GetSetsSorted(_host.Dimensionality).OfType<Set>();

            if (hostedSets != null)
            {
                // Stored sets whose caption matches a set already used in the question, ignoring
                // case, are dropped, so the question's own filter wins. Union alone would not drop
                // them, because it compares Set objects, not captions.
                sets = sets.Where(s => hostedSets.FirstOrDefault(hs => hs.Caption.Equals(s.Caption, StringComparison.OrdinalIgnoreCase)) == null);
                List<Set> setList = hostedSets.Union(sets).ToList();
                // Sorting is by caption with the culture-aware CompareTo, so hosted and stored
                // sets end up interleaved alphabetically rather than grouped by source. A null
                // caption here would throw.
                setList.Sort((a, b) => a.Caption.CompareTo(b.Caption));
                return setList;
            }
            else
            {
                List<Set> setList = sets.ToList();
                setList.Sort((a, b) => a.Caption.CompareTo(b.Caption));
                return setList;
            }
        }

        /// <summary>
        /// Loads accesible sets and calculated members from meta-data cache.
        /// </summary>
        protected override void LoadRepositoryData()
        {
            MemberCollection calcmembers;
            if (IsMultiLevel)
                calcmembers = MetadataCache.Instance.GetCalculatedMembersForMultiLevelDimensionSorted(_host.Dimensionality, _dimensionToExclude);
            else
                calcmembers = MetadataCache.Instance.GetCalculatedMembersSorted(_host.Dimensionality);

            var sets = GetSets();

            //Load sets
            foreach (Set set in sets)
            {
                // Sets and calculated members the host cannot select are skipped rather than shown
                // disabled.
                if (_host.CanSelect(set))
                    AddSetNode(set);
            }

            //Load calculated members
            for (int i = 0; i < calcmembers.Count; i++)
            {
                // The as cast yields null for a member that is not a CalculatedMember, and that
                // null is passed to AddAggregationNode.
                if (_host.CanSelect(calcmembers[i]))
                    AddAggregationNode(calcmembers[i] as CalculatedMember);
            }
        }

        /// <summary>
        /// Loads the tree, placing the specified nodes into categories.
        /// This also loads all cached sets and calculated members.
        /// </summary>
        protected internal override void LoadTree()
        {
            // BeginUpdate and EndUpdate wrap the whole fill so the tree redraws once. An exception
            // before EndUpdate leaves the tree in update mode.
            oTree.BeginUpdate();
            AddFolders();

            //Load custom time expressions
            if (DimensionSettings.IsTimeDimension(_host.Dimensionality))
            {
                // Each flag is true only when the host itself is the day, month, quarter or year
                // dimension of its source, so usually at most one level's presets are added.
                bool aDay = DataSourceDocument.GetDayDimension(_host.Dimensionality) == _host.Dimensionality;
                bool aMonth = DataSourceDocument.GetMonthsDimension(_host.Dimensionality) == _host.Dimensionality;
                bool aQuarter = DataSourceDocument.GetQuartersDimension(_host.Dimensionality) == _host.Dimensionality;
                bool aYear = DataSourceDocument.GetYearDimension(_host.Dimensionality) == _host.Dimensionality;

                if (aDay)
                    AddCustomExpressionNode(ExpressionFactory.CreateLast(_host.Dimensionality, SimpleTimeFilterMenu.TimeLevels.Day));
                if (aMonth)
                    AddCustomExpressionNode(ExpressionFactory.CreateLast(_host.Dimensionality, SimpleTimeFilterMenu.TimeLevels.Month));
                if (aQuarter)
                    AddCustomExpressionNode(ExpressionFactory.CreateLast(_host.Dimensionality, SimpleTimeFilterMenu.TimeLevels.Quarter));
                if (aYear)
                    AddCustomExpressionNode(ExpressionFactory.CreateLast(_host.Dimensionality, SimpleTimeFilterMenu.TimeLevels.Year));
                // All "last" expressions are added before any "last available previous" ones,
                // which keeps that grouping in the folder.
                if (aDay)
                    AddCustomExpressionNode(ExpressionFactory.CreateLastAvailablePrevious(_host.Dimensionality, SimpleTimeFilterMenu.TimeLevels.Day));
                if (aMonth)
                    AddCustomExpressionNode(ExpressionFactory.CreateLastAvailablePrevious(_host.Dimensionality, SimpleTimeFilterMenu.TimeLevels.Month));
                if (aQuarter)
                    AddCustomExpressionNode(ExpressionFactory.CreateLastAvailablePrevious(_host.Dimensionality, SimpleTimeFilterMenu.TimeLevels.Quarter));
                if (aYear)
                    AddCustomExpressionNode(ExpressionFactory.CreateLastAvailablePrevious(_host.Dimensionality, SimpleTimeFilterMenu.TimeLevels.Year));
            }

            //Load all sets and calculated members
            LoadRepositoryData();

            //Load all members node
            AddAllMemberNode(false);

            //Load the lowest level of each linked dimension
            if (IsMultiLevel)
            {
                // Only the lowest level of each linked dimension is offered, and the excluded
                // dimension is skipped. Each dimension is assumed to have at least one level; an
                // empty Levels list would make the index -1.
                for (int index = 0; index < _linkedDims.Count; index++)
                {
                    if (_linkedDims[index] != _dimensionToExclude)
                        AddLevelNode(_linkedDims[index].Levels[_linkedDims[index].Levels.Count - 1]);
                }
            }
            else
                AddLevelNode(_host.Dimensionality.Levels[_host.Dimensionality.Levels.Count - 1]);

            oTree.EndUpdate();
        }
    }
}
