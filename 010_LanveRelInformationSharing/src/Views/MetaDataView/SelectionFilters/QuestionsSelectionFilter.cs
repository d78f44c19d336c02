/*
 * Adds questions-folder entries to the tree's context menu when exactly one repository filter node
 * is selected. GenerateContextMenu adds nothing if the tree or item list is null, if zero or
 * several nodes are selected, or if the single selection is not a RepositoryFilterNode. Otherwise
 * it adds the "Questions Folder" label and the new-question command, then lets the base filter
 * append its own items after them.
 */
using System;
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
  public class QuestionsSelectionFilter : RepositoryFilterSelectionFilter
  {
    /// <summary>
    /// Key under which this filter is registered; it is passed to the base constructor along with
    /// the environment.
    /// </summary>
    public const string _Key = "DX.Filters.QuestionsFilter";

    private PrismLabelItem _questionsLbl;

    public QuestionsSelectionFilter(Prism.Runtime.AES.Host.Environment env)
      : base(env, _Key)
    {
      _questionsLbl = new PrismLabelItem("Questions Folder");
    }

    public override void GenerateContextMenu(
      CustomTree tree,
      PrismCustomContextMenuItems items)
    {
      if (tree == null)
        return;
      if (items == null)
        return;

      // A menu is built only for a single selection; with two selected nodes the method returns
      // before the base class is called, so not even the base items are added.
      if (tree.SelectedNodes.Count != 1)
        return;

      RepositoryFilterNode node = tree.SelectedNodes[0] as RepositoryFilterNode;

      if (node == null)
        return;

      // The label and command are added before the base call, so they head the menu above whatever
      // the base filter contributes.
      items.Add(_questionsLbl);
      items.Add(tree.MenuManager.Commands["DX_Menu_NewQuestion"]);
      base.GenerateContextMenu(tree, items);
    }
  }
}
