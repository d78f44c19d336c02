/*
 * Builds the context menu for a single selected repository filter node that holds filter sets.
 * After the same null and single-selection checks as the other repository filters, it adds the
 * "Filters Folder" label and the filter-sets command. If the first node of the last selection sits
 * under a dimension that the time filter menu supports, it also adds a submenu wrapping a
 * SimpleTimeFilterMenu. The base class items are appended last.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Prism.Runtime.Common.Resources;
using LanveRel.InformationSharing;
using LanveRel.InformationSharing.Views.MetaDataView.VisualImplementations;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Runtime.AES.Host;
using LanveRel.InformationSharing.Documents;
using LanveRel.Visualization.Canvas;
using LanveRel.IntelliAppServices;
using LanveRel.InformationSharing.Commands;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Base.Online;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSharing.Common;
using LanveRel.InformationSharing.Common.Tooltips;
using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using LanveRel.InformationSharing.Views.MetaDataView.MenuCommands;
using LanveRel.InformationSharing.Views.MetaDataView.DragCommands;
using LanveRel.InformationSharing.Tools;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using LanveRel.Repository;
using Prism.Runtime.Base;
using Prism.Dravovex;
using LanveRel.RepositoryServices;
using Prism.Runtime.Common;
using Prism.Runtime.Base.Exceptions;
using LanveRel.Visualization;
using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;
using LanveRel.IntelliAppServices.iMenu;

namespace LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters
{
  public class SetsSelectionFilter : RepositoryFilterSelectionFilter
  {
    public const string _Key = "DX.Filters.SetsFilter";

    private PrismLabelItem _filtersLbl;

    public SetsSelectionFilter(Prism.Runtime.AES.Host.Environment env)
      : base(env, _Key)
    {
      _filtersLbl = new PrismLabelItem("Filters Folder");
    }

    public override void GenerateContextMenu(
      CustomTree tree,
      PrismCustomContextMenuItems items)
    {
      if (tree == null)
        return;
      if (items == null)
        return;

      if (tree.SelectedNodes.Count != 1)
        return;

      RepositoryFilterNode node = tree.SelectedNodes[0] as RepositoryFilterNode;

      if (node == null)
        return;

      items.Add(_filtersLbl);
      items.Add(tree.MenuManager.Commands["DX_Menu_FilterSets"]);

      // LastSelection comes from the base filter; only the parent dimension of its first node is
      // consulted.
      if (LastSelection != null && !LastSelection.IsEmpty)
      {
        DimensionNode dimensionNode = LastSelection[0].Parent as DimensionNode;

        if (SimpleTimeFilterMenu.IsSupportedDimension(dimensionNode.Dimension))
        {
          SimpleTimeFilterMenu menu = null;
          // A linked dimension gets a time menu limited to the level type of its dimension's last
          // level; any other supported dimension is offered all time levels.
          if (dimensionNode is LinkedDimensionNode)
          {
            // Both branches route menu picks through a new RepositorySetHandler built from this
            // filter's environment with a false second argument.
            menu = new SimpleTimeFilterMenu(dimensionNode.Dimension, new RepositorySetHandler(this.Env, false).Handler, dimensionNode.Dimension.LastLevel.LevelType);
          }
          else
          {
            menu = new SimpleTimeFilterMenu(dimensionNode.Dimension, new RepositorySetHandler(this.Env, false).Handler, SimpleTimeFilterMenu.TimeLevels.All);
          }
          
          // The time menu is nested under an item captioned with the menu's own name rather than
          // being added at the top level.
          PrismContextMenuItem item = new PrismContextMenuItem(menu.Name);
          item.Items.Add(menu);
          items.Add(item);
        }
      }

      base.GenerateContextMenu(tree, items);
    }
  }
}
