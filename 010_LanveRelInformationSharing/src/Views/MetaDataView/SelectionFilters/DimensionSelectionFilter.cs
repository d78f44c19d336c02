/*
 * Narrows a metadata tree selection to dimension nodes and, when exactly one remains, makes it the
 * filter's current selection. It then picks drag commands and context menu entries by whether that
 * dimension is a measure dimension. FilterSelection must run first: it stores the dimension in the
 * inherited _generatedSelection, which Dimension, DescendantsSlicer and GenerateContextMenu all
 * read back. Deactivate clears that state together with the available and current drag commands,
 * and FilterSelection calls it before choosing new ones. Menu entries are fetched by string key
 * from the tree's MenuManager, and drag commands by key from DragCommands.
 */
using System;
using System.Linq;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Interfaces;
using LanveRel.Visualization;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
using LanveRel.Repository;
using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using LanveRel.InformationSharing.Views.MetaDataView.DragCommands;
using LanveRel.InformationSharing.Views.MetaDataView.MenuCommands;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.InformationSourceManager.Dimensions;
using LanveRel.IntelliAppServices.iMenu;
using LanveRel.InformationSharing.Tools;
using Host = Prism.Runtime.AES.Host;

namespace LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters
{
    public class DimensionSelectionFilter : SelectionFilterBase
    {

        /// <summary>
        /// Passed to the base constructor as this filter's key; the level and multi-level filters
        /// pass their own keys.
        /// </summary>
        public const string _Key = "DX.Filters.Dimension";

        private PrismLabelItem _measureDimLbl;
        private PrismLabelItem _dimensionLbl;
        private PrismLabelItem _filterAndAggLbl;
	    private Host.Environment _env;

        public DimensionSelectionFilter(Host.Environment env, DataExplorer dexplorer)
            : base(_Key)
        {
            // The environment is kept for Env, for the drag commands and for the
            // RepositorySetHandler built when a time filter menu is created.
            if (env == null) { throw Exceptions.NullReference("env"); }
			_env = env;

            // Add the drag commands avaulable for this filter
            DragCommands.Add(new DragLastLevel(env));
            // FilterSelection later fetches these from DragCommands by the keys
            // DX.DragCommands.DragLastLevel and DX.DragCommands.DragAllMeasures.
            DragCommands.Add(new DragAllMeasures(env, dexplorer));

            // The labels for the context menu
            _dimensionLbl = new PrismLabelItem("Dimension");
            // The labels are created once and reused as headers each time the context menu is
            // built.
            _measureDimLbl = new PrismLabelItem("Measure Dimension");

            // could be many combinations of slicers and aggregation but we will keep it simple for now
            _filterAndAggLbl = new PrismLabelItem("Filter and Aggregate");
        }

        public DescendantsSlicer DescendantsSlicer
        {
            get
            {
                // Null until FilterSelection has stored exactly one dimension, and again after
                // Deactivate.
                if (_generatedSelection == null)
                {
                    return null;
                }
                // Measure dimensions get no descendants slicer.
                if (Dimension.DimensionType == DimensionTypes.Measure)
                {
                    return null;
                }
                // A new slicer is built from the selected dimension on every get.
                return FilterTools.CreateAllDimensionSlicer(Dimension);
            }
        }

        public Host.Environment Env
        {
            get { return _env; }
        }


        /// <summary>
        /// Null both when nothing is selected and when _generatedSelection is not an IDimension,
        /// since the as cast yields null instead of throwing.
        /// </summary>
        public IDimension Dimension { get { return _generatedSelection as IDimension; } }

        public override void GenerateContextMenu(LanveRel.Visualization.CustomControls.CustomTree.CustomTree tree, PrismCustomContextMenuItems items)
        {
            if (tree == null)
            {
                return;
            }
            if (items == null)
            {
                return;
            }
            // Dimension is set only for a single selected node; otherwise no menu is built.
            if (Dimension == null)
            {
                return;
            }

            // Looked up once per menu build; its IsAbacus flag decides whether rename, remove and
            // edit appear and which entry closes the menu.
            DataSourceDocument dataSourceDocument = InformationSourceManagerDocument.GetManager().GetDataSource(Dimension.ParentDataSource);

            // is this a dimension or a measure?
            if (Dimension.DimensionType == DimensionTypes.Measure)
            {
                // header, "Measure Dimension"
                items.Add(_measureDimLbl);
                // Add a calculation
                items.Add(tree.MenuManager.Commands["DX_Menu_AddCalculation"]);
                // The command is read back out of items after being added, so its enabled state
                // can be refreshed against the current environment.
                AddCalculation addCalcCommand = items["DX_Menu_AddCalculation"] as AddCalculation;
                addCalcCommand.UpdateEnabledState(Env);
            }
            else
            {
                // Header, "Dimension"
                items.Add(_dimensionLbl);

				// Refresh
				items.Add(tree.MenuManager.Commands["DX_Menu_RefreshDim"]);

				// Rename, remove and edit appear only for real dimensions whose data source is not
				// abacus; refresh and filter entries appear in every case.
				if (Dimension.IsRealDimension && !dataSourceDocument.IsAbacus)
				{
					// Rename Dimension
					items.Add(tree.MenuManager.Commands["DX_Menu_RenameDimension"]);

					// Remove the dimension
					items.Add(tree.MenuManager.Commands["DX_Menu_RemoveDimension"]);

					// Edit Dimension
					if (DimensionSettings.CanEditDimension(Dimension))
					{
						items.Add(tree.MenuManager.Commands["DX_Menu_EditDimension"]);
					}
				}

                // Header, "Filter and Aggregate"
                items.Add(_filterAndAggLbl);
                // Filter Data
				items.Add(tree.MenuManager.Commands["DX_Menu_FilterDimension"]);

				// Simple time filters, for dimensions supported by SimpleTimeFilterMenu.
				if (SimpleTimeFilterMenu.IsSupportedDimension(Dimension))
				{
					SimpleTimeFilterMenu menu = null;
        			// The node type is taken from the tree's first selected node, not from
        			// Dimension; a linked dimension passes the LevelType of its last level to the
        			// menu.
        			if (tree.SelectedNodes[0] is LinkedDimensionNode)
        			{
						// for a linked dimension use the level type of its last level
						menu = new SimpleTimeFilterMenu(Dimension,
							new RepositorySetHandler(_env, false).Handler, Dimension.LastLevel.LevelType);
        			}
        			else
        			{
						menu = new SimpleTimeFilterMenu(Dimension,
							new RepositorySetHandler(_env, false).Handler);
					}

					// An empty time filter menu is not shown; otherwise it is wrapped in a submenu
					// titled with the menu's Name.
					if (menu != null && !menu.IsEmpty)
					{
						PrismContextMenuItem filtersMenu = new PrismContextMenuItem(menu.Name);
						filtersMenu.Items.Add(menu);

						items.Add(filtersMenu);
					}
				}

                //
                // If this is an abacus node, then allow the user to aggregate the fact. 
                //
                if ( dataSourceDocument.IsAbacus) 
                { 
                    // For abacus sources the aggregate command is updated with this dimension and
                    // closes the menu; the return skips the create-measure branch below.
                    AggregateDimension aggregateCommand = (AggregateDimension)tree.MenuManager.Commands["DX_Menu_AggregateDimension"]; 
                    aggregateCommand.Update(Dimension); 
                    items.Add(aggregateCommand); 
                    return; 
                } 

                //
                // A measure can not be created under the following conditions:
                //      1.  The dimension is not visible.
                //      2.  Or, the data source does not allow it.
                //
                if (Dimension.Visible && 
                    DimensionSettings.CanModifyMeasures(dataSourceDocument)
                    ) 
                { 
                    // Create measure is offered only when the dimension is visible and the data
                    // source allows measure changes; otherwise aggregate is offered, so a
                    // non-measure dimension always ends with exactly one of the two.
                    CreateMeasure createMeasure = tree.MenuManager.Commands["DX_Menu_CreateMeasure"] as CreateMeasure; 
                    createMeasure.UpdateMenu(); 
                    items.Add(createMeasure); 
                } 
                else 
                { 
                    AggregateDimension aggregateCommand = (AggregateDimension)tree.MenuManager.Commands["DX_Menu_AggregateDimension"]; 
                    aggregateCommand.Update(Dimension); 
                    items.Add(aggregateCommand); 
                }
            }
        }

        /// <summary>
        /// Nothing is done here; FilterSelection replaces the stored selection and drag commands as
        /// a whole.
        /// </summary>
        public override void RemovedFromSelection(CustomTreeNode node)
        {
        }

        public override void Deactivate()
        {
			// Clearing _generatedSelection makes Dimension and DescendantsSlicer return null and
			// GenerateContextMenu add nothing.
			_generatedSelection = null;
            AvailableDragCommands.Clear();
            CurrentDragCommand = null;
        }

        public override void FilterSelection(CustomSelectedNodes selectedNodes, CustomTreeNodeCollection nodes)
        {
            // Removes non-dimension nodes in place, so the caller sees the pruned collection; i
            // advances only when nothing was removed. E.g. [dimension, level, dimension]: index 1
            // is removed, i stays 1, the second dimension is kept, leaving two nodes.
            for (int i = 0; i < nodes.Count; )
            {
                if (!(nodes[i] is DimensionNode))
                {
                    nodes.RemoveAt(i);
                }
                else
                {
                    ++i;
                }
            }
            // When no dimension node remains, the method returns before Deactivate, so the
            // previous selection and drag commands stay in place.
            if (nodes.IsEmpty)
            {
                return;
            }

            // Saved first because Deactivate sets CurrentDragCommand to null.
            ICommand curDragCommand = CurrentDragCommand;
            Deactivate();

            // With two or more dimension nodes nothing is stored and no drag command is made
            // available, so CurrentDragCommand stays null and no context menu is built.
            if (nodes.Count == 1)
            {
                IDimension d = (nodes[0] as DimensionNode).Dimension;
                // if it is a measure dimension then add the many to one option
               if (d.DimensionType != DimensionTypes.Measure)
					{
                    // Non-measure dimensions are dragged by their last level, measure dimensions
                    // by all measures.
                    AvailableDragCommands.Add(DragCommands["DX.DragCommands.DragLastLevel"]);
                }
                else
                {
                    AvailableDragCommands.Add(DragCommands["DX.DragCommands.DragAllMeasures"]);
                }
                _generatedSelection = d;
            }

            if (!AvailableDragCommands.IsEmpty)
            {
                // The saved command is kept if it is still available, otherwise the first
                // available one is used. E.g. with DragAllMeasures current from a measure
                // selection, selecting a plain dimension offers only DragLastLevel, which becomes
                // current.
                CurrentDragCommand = (curDragCommand != null && AvailableDragCommands.Contains(curDragCommand)) ? curDragCommand : AvailableDragCommands[0];
            }
        }
    }
}
