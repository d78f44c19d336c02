/*
 * Handles a single selected dimension node for the multi-level dimension view. FilterSelection
 * keeps only dimension nodes and, when one remains, stores its dimension and offers
 * DragFirstDimension as the drag command. GenerateContextMenu reads that stored dimension back
 * through Dimension and builds refresh, rename, remove, edit, filter and time filter entries,
 * skipping rename, remove and edit for abacus data sources. Deactivate resets the stored selection
 * and drag commands, and FilterSelection calls it before each new choice. SelectedMLDimensionNode
 * reads the explorer tree's selection directly instead of the stored dimension.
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
using LanveRel.Repository;
using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using LanveRel.InformationSharing.Views.MetaDataView.DragCommands;
using LanveRel.InformationSharing.Views.MetaDataView.MenuCommands;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.InformationSourceManager.Dimensions;
using LanveRel.InformationSharing.Tools;
using LanveRel.IntelliAppServices.iMenu;
using DRAGCOMMANDS = LanveRel.InformationSharing.Views.MetaDataView.DragCommands;
using Host = Prism.Runtime.AES.Host;

namespace LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters
{
	public class MultiLevelDimensionSelectionFilter : SelectionFilterBase
	{

		public const string _Key = "DX.Filters.MLDimension";

		private PrismLabelItem _dimensionLbl;
		private PrismLabelItem _filterAndAggLbl;
		private Host.Environment _env;
		private DataExplorer _dexplorer;

		public MultiLevelDimensionSelectionFilter(Host.Environment env, DataExplorer dexplorer)
			: base(_Key)
		{
			// Both arguments go through VerifyNotNull before being stored; the explorer is needed
			// by SelectedMLDimensionNode.
			PrismNullArgumentException.VerifyNotNull(env, "env");
			PrismNullArgumentException.VerifyNotNull(dexplorer, "dexplorer");

			_env = env;
			_dexplorer = dexplorer;

			// Add the drag commands available for this filter
			DragCommands.Add(new DRAGCOMMANDS.DragFirstDimension(env));

			// The labels for the context menu
			_dimensionLbl = new PrismLabelItem("Multi-Level Dimension");

			// The header text is Filter because the section below holds only filter entries,
			// although the field name also mentions aggregation.
			_filterAndAggLbl = new PrismLabelItem("Filter");
		}

		public MultiLevelDimensionNode SelectedMLDimensionNode
		{
			// Null when the tree has no selection or when its first selected node is not a
			// MultiLevelDimensionNode.
			get { return _dexplorer.Tree.SelectedNodes.IsEmpty ? null : _dexplorer.Tree.SelectedNodes[0] as MultiLevelDimensionNode; }
		}

		public Host.Environment Env
		{
			get { return _env; }
		}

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

			// Dimension comes from _generatedSelection, so this runs only after FilterSelection
			// has set a single dimension; otherwise Dimension is null and no menu is built.
			if (Dimension == null)
			{
				return;
			}
			// The IsAbacus flag of this document decides whether rename, remove and edit are
			// offered.
			DataSourceDocument dataSourceDocument = InformationSourceManagerDocument.GetManager().GetDataSource(Dimension.ParentDataSource);

			// Header, "Multi-Level Dimension"
			items.Add(_dimensionLbl);

			// Refresh
			items.Add(tree.MenuManager.Commands["DX_Menu_RefreshDim"]);

			if (dataSourceDocument.IsAbacus == false)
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

			// Header, "Filter"
			items.Add(_filterAndAggLbl);

			// Filter Data
			items.Add(tree.MenuManager.Commands["DX_Menu_FilterDimension"]);

			// Simple time filters
			SimpleTimeFilterMenu menu = new SimpleTimeFilterMenu(Dimension,
				new RepositorySetHandler(_env, false).Handler);

			// The time filter submenu is added for every selected dimension, without checking the
			// dimension type or whether the menu is empty.
			PrismContextMenuItem filtersMenu = new PrismContextMenuItem(menu.Name);
			filtersMenu.Items.Add(menu);

			items.Add(filtersMenu);
		}

		public override void RemovedFromSelection(CustomTreeNode node)
		{
		}

		public override void Deactivate()
		{
			// Clearing the selection makes Dimension null, so GenerateContextMenu adds nothing
			// until FilterSelection runs again.
			_generatedSelection = null;
			AvailableDragCommands.Clear();
			CurrentDragCommand = null;
		}

		public override void FilterSelection(CustomSelectedNodes selectedNodes, CustomTreeNodeCollection nodes)
		{
			// Removes nodes that are not DimensionNode in place; i advances only when the current
			// node is kept.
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
			// When no dimension node remains, the method returns before Deactivate, keeping the
			// previous selection.
			if (nodes.IsEmpty)
			{
				return;
			}

			// Saved first because Deactivate sets CurrentDragCommand to null.
			ICommand curDragCommand = CurrentDragCommand;
			Deactivate();

			if (nodes.Count == 1)
			{
				IDimension dimension = (nodes[0] as DimensionNode).Dimension;
				// The only drag command offered here, looked up by its key.
				AvailableDragCommands.Add(DragCommands["DX.DragCommands.DragFirstDimension"]);
				_generatedSelection = dimension;
			}

			// Falls back to the first available command only when none was current.
			if (curDragCommand == null && !AvailableDragCommands.IsEmpty)
			{
				curDragCommand = AvailableDragCommands[0];
			}

			// A saved command that is no longer available is not replaced, so CurrentDragCommand
			// stays null as Deactivate left it.
			if (curDragCommand != null && AvailableDragCommands.Contains(curDragCommand))
			{
				CurrentDragCommand = curDragCommand;
			}
		}
	}
}
