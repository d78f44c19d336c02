/*
 * Narrows a metadata tree selection to level nodes and, when exactly one remains, stores its level
 * as the current selection, offers the filter's drag commands and builds a level context menu.
 * FilterSelection sets the inherited _generatedSelection that Level and DescendantsSlicer read,
 * and Deactivate clears it along with the drag command state. Context menu entries are fetched by
 * key from the tree's MenuManager; only the time filter submenu depends on the selected level.
 */
using System;
using System.Linq;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.AES.Host;
using LanveRel.Visualization;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
using LanveRel.Repository;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.InformationSourceManager.Dimensions;
using LanveRel.IntelliAppServices.iMenu;
using LanveRel.InformationSharing.Tools;
using DRAGCOMMANDS = LanveRel.InformationSharing.Views.MetaDataView.DragCommands;
using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using LanveRel.InformationSharing.Views.MetaDataView.DragCommands;
using LanveRel.InformationSharing.Views.MetaDataView.MenuCommands;
using Host = Prism.Runtime.AES.Host;

namespace LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters
{
    public class LevelSelectionFilter : SelectionFilterBase
    {
        public const string _Key = "DX.Filters.Level";
		private Host.Environment _env;
        private PrismLabelItem _levelLbl;
        private PrismLabelItem _filterAndAggLbl;

        public LevelSelectionFilter(Host.Environment env)
            : base(_Key)
        {
			// Kept for the RepositorySetHandler that backs the time filter menu.
			_env = env;

            // Add the drag commands avaulable for this filter
            DragCommands.Add(new DRAGCOMMANDS.DragDescendants(env));

            // The labels for the context menu
            _levelLbl = new PrismLabelItem("Level");
            // could be many combinations of slicers and aggregation but we will keep it simple for now
            _filterAndAggLbl = new PrismLabelItem("Filter and Aggregate");

        }

        public DescendantsSlicer DescendantsSlicer
        {
            get
            {
                if (_generatedSelection == null)
                {
                    return null;
                }
                else
                {
                    // The slicer covers the level's parent dimension rather than the level alone,
                    // and is rebuilt on each get.
                    return FilterTools.CreateAllDimensionSlicer(Level.ParentDimension);
                }
            }
        }

        /// <summary>
        /// Null when nothing is selected or the selection is not an ILevel.
        /// </summary>
        public ILevel Level { get { return _generatedSelection as ILevel; } }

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

            // Header, "Level"
            items.Add(_levelLbl);
            // Refresh
            items.Add(tree.MenuManager.Commands["DX_Menu_RefreshLevel"]);

            // Select the descendants
            items.Add(tree.MenuManager.Commands["DX_Menu_SelectDescendants"]);
            
            // Header, "Filter and Aggregate"
            items.Add(_filterAndAggLbl);
            // Filter Data
			items.Add(tree.MenuManager.Commands["DX_Menu_FilterLevel"]);
			// Every entry up to here is added even when no level is selected; only the time filter
			// block checks Level.
			items.Add(tree.MenuManager.Commands["DX_Menu_CountDescendants"]);

			// Time filters appear only for a selected level whose parent dimension is an OLAP time
			// dimension, and the level's own LevelType is passed to the menu; the submenu is added
			// without checking whether it is empty.
			if (Level != null && DimensionSettings.IsOlapTimeDimension(Level.ParentDimension))
			{
				// Simple time filters.  These are available when the parent dimension IsOlapTimeDimension.
				SimpleTimeFilterMenu menu = null;
				menu = new SimpleTimeFilterMenu(Level.ParentDimension,
					new RepositorySetHandler(_env, false).Handler, Level.LevelType);

				PrismContextMenuItem filtersMenu = new PrismContextMenuItem(menu.Name);
				filtersMenu.Items.Add(menu);

				items.Add(filtersMenu);
			}
        }

        public override void RemovedFromSelection(CustomTreeNode node)
        {
        }

        public override void Deactivate()
        {
            // Clearing the selection makes Level and DescendantsSlicer return null.
            _generatedSelection = null;
            AvailableDragCommands.Clear();
            CurrentDragCommand = null;
        }

        public override void FilterSelection(CustomSelectedNodes selectedNodes, CustomTreeNodeCollection nodes)
        {
            // Removes nodes that are not LevelNode in place; i advances only when the current node
            // is kept.
            for (int i = 0; i < nodes.Count; )
            {
                if (!(nodes[i] is LevelNode))
                {
                    nodes.RemoveAt(i);
                }
                else
                {
                    ++i;
                }
            }
            // When no level node remains, the method returns before Deactivate, so the previous
            // state is kept.
            if (nodes.IsEmpty)
            {
                return;
            }

            // Saved first because Deactivate sets CurrentDragCommand to null.
            ICommand curDragCommand = CurrentDragCommand;
            Deactivate();

            if (nodes.Count == 1)
            {
                // Adds the whole DragCommands collection, which the constructor filled with
                // DragDescendants.
                AvailableDragCommands.Add(DragCommands);
                ILevel l = (nodes[0] as LevelNode).Level;
                _generatedSelection = l;
            }

            // Falls back to the first available command only when none was current.
            if (curDragCommand == null && !AvailableDragCommands.IsEmpty)
            {
                curDragCommand = AvailableDragCommands[0];
            }

            // If the saved command is not in the available list, CurrentDragCommand is left null
            // as Deactivate set it, with no fallback to the first entry.
            if (curDragCommand != null && AvailableDragCommands.Contains(curDragCommand))
            {
                CurrentDragCommand = curDragCommand;
            }
        }
    }
}
