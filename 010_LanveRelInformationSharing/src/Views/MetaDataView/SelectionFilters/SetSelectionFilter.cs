/*
 * Tracks the set nodes picked in the tree and decides which drag commands and context-menu entries
 * they allow. FilterSelection removes every non-SetNode from an incoming selection, adds the
 * original sets of the remaining nodes to _sets and publishes that collection as the generated
 * selection. It then rebuilds the available drag commands: DragSet only when exactly one set is
 * held, and DragSetTotal always. RemovedFromSelection drops a set by node key and rebuilds the
 * same list, Deactivate empties all of this state, and AllowRemoval reports whether any set is
 * held. GenerateContextMenu enables most set commands only when exactly one node is selected.
 */
using System;
using System.Collections.Generic;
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
  public class SetSelectionFilter : SelectionFilterBase, ISupportRemoval
  {
    public const string _Key = "DX.Filters.Set";

    private PrismLabelItem _setLbl;
    private PrismLabelItem _filterAndAggLbl;

    /// <summary>
    /// Tree whose live selection ClonedSets and GenerateContextMenu read; the constructor rejects a
    /// null tree.
    /// </summary>
    private CustomTree _tree;

    /// <summary>
    /// Sets gathered from filtered selections; this same object is handed out as the generated
    /// selection, so later additions and removals show through it.
    /// </summary>
    private SetCollection _sets = new SetCollection();

    public SetSelectionFilter(Prism.Runtime.AES.Host.Environment env, CustomTree tree)
      : base(_Key)
    {
      _setLbl = new PrismLabelItem("Filter(s)");
      _filterAndAggLbl = new PrismLabelItem("Filter and Aggregate");

      Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(tree, "tree");
      _tree = tree;

      // Both drag commands are registered once here; FilterSelection and RemovedFromSelection
      // later pick them by key into AvailableDragCommands.
      DragCommands.Add(new DragSet(env));
      DragCommands.Add(new DragSetTotal(env));
    }

    public SetCollection Sets
    {
      get
      {
        return _sets;
      }
    }

    public SetCollection ClonedSets
    {
      get
      {
        // Builds a new collection on each read from the tree's current selection, taking a cloned
        // set from each SetNode and skipping other node types, so callers get copies rather than
        // the originals.
        SetCollection clone = new SetCollection();
        for (int i = 0; i < _tree.SelectedNodes.Count; i++)
        {
          if (_tree.SelectedNodes[i] is SetNode)
          {
            clone.Add(((SetNode)_tree.SelectedNodes[i]).GetClonedSet());
          }
        }
        return clone;
      }
    }

    public override void GenerateContextMenu(
      CustomTree tree,
      PrismCustomContextMenuItems items)
    {
      if (tree == null)
        return;
      if (items == null)
        return;

      // With exactly one selected node, isEnable is true and that node's original set is read; a
      // custom-range set further disables editing and filtering below.
      bool isEnable = tree.SelectedNodes.Count == 1;
      bool isCustomRange = isEnable && ((SetNode)_tree.SelectedNodes[0]).GetOriginalSet().IsCustomRange;

      Prism.Libraries.QuestionComposition.Data.Sets.Set set = null;
      if (isEnable)
      {
        set = ((SetNode)_tree.SelectedNodes[0]).GetOriginalSet();
        bool isGroup = set.IsGroup;
      }

      items.Add(_setLbl);
      items.Add(tree.MenuManager.Commands["DX_Menu_EditSet"]);
      items.Add(tree.MenuManager.Commands["DX_Menu_RenameSet"]);
      //We show always the clone sets, regardless of the selection
      items.Add(tree.MenuManager.Commands["DX_Menu_CloneSets"]);
      //We show always the remove option, regardless of the selection
      items.Add(tree.MenuManager.Commands["DX_Menu_RemoveRepositoryNodes"]);
      items.Add(tree.MenuManager.Commands["DX_Menu_RefreshSets"]);
      items.Add(tree.MenuManager.Commands["DX_Menu_SelectMembers"]);
      items.Add(_filterAndAggLbl);
      items.Add(tree.MenuManager.Commands["DX_Menu_FilterSet"]);
      // The aggregate command is given the selected set, or null when the selection is not exactly
      // one node, before it is added to the menu.
      AggregateSet set1 = tree.MenuManager.Commands["DX_Menu_AggregateSet"] as AggregateSet;
      set1.Update(set);
      items.Add(tree.MenuManager.Commands["DX_Menu_AggregateSet"]);

      // Example: one custom-range set selected enables aggregate, rename, refresh and
      // select-members but disables edit and filter; with two nodes selected only clone and remove
      // stay enabled.
      items["DX_Menu_AggregateSet"].Enabled = isEnable;
      items["DX_Menu_EditSet"].Enabled = isEnable && !isCustomRange; 
      items["DX_Menu_RenameSet"].Enabled = isEnable;
      items["DX_Menu_FilterSet"].Enabled = isEnable && !isCustomRange;
      items["DX_Menu_CloneSets"].Enabled = true;
      items["DX_Menu_RefreshSets"].Enabled = isEnable;
      items["DX_Menu_SelectMembers"].Enabled = isEnable;
      items["DX_Menu_RemoveRepositoryNodes"].Enabled = true;
    }

    public override void RemovedFromSelection(CustomTreeNode node)
    {
      if (node is SetNode)
      {
        // Sets are removed by the node's key cast to string.
        _sets.Remove((string)node.Key);
      }

      // Once no set remains, the method returns here, leaving AvailableDragCommands and
      // CurrentDragCommand as they were.
      if (_sets.IsEmpty)
        return;

      // Example: with two sets held and one removed, one set remains, so the list becomes DragSet
      // then DragSetTotal and DragSet becomes current.
      AvailableDragCommands.Clear();
      if (_sets.Count == 1)
        AvailableDragCommands.Add(DragCommands["DX.DragCommands.DragSet"]);
      AvailableDragCommands.Add(DragCommands["DX.DragCommands.DragSetTotal"]);

      if (!AvailableDragCommands.IsEmpty)
        CurrentDragCommand = AvailableDragCommands[0];
    }

    /// <summary>
    /// Resets everything FilterSelection builds, so the next activation starts with no sets, no
    /// generated selection and no drag command.
    /// </summary>
    public override void Deactivate()
    {
      _sets.Clear();
      _generatedSelection = null;
      CurrentDragCommand = null;
      AvailableDragCommands.Clear();
    }

    /// <summary>
    /// Perform filtering to selection collection.
    /// </summary>
    public override void FilterSelection(
      CustomSelectedNodes selectedNodes,
      CustomTreeNodeCollection nodes)
    {
      // Filters the passed collection in place; index advances only when a node is kept, because
      // RemoveAt shifts the following node into the same position.
      int index = 0;
      while (index < nodes.Count)
      {
        if (nodes[index] is SetNode)
          index++;
        else
          nodes.RemoveAt(index);
      }

      // If no SetNode was in the selection, the existing sets, generated selection and drag
      // commands stay unchanged.
      if (nodes.IsEmpty)
        return;

      _generatedSelection = null;

      // The current command is saved before being cleared, so it can be restored below if it is
      // still offered.
      ICommand command = CurrentDragCommand;
      CurrentDragCommand = null;

      AvailableDragCommands.Clear();

      // go over all nodes
      if (!nodes.IsEmpty)
      {
        for (int i = 0; i < nodes.Count; i++)
        {
          // Sets are appended to whatever _sets already holds; the collection is emptied only in
          // Deactivate.
          if (nodes[i] is SetNode)
            _sets.Add(((SetNode)nodes[i]).GetOriginalSet());
        }

        _generatedSelection = _sets;

        // Example: holding three sets offers only DragSetTotal; holding one set offers DragSet
        // first, then DragSetTotal.
        if (_sets.Count == 1)
          AvailableDragCommands.Add(DragCommands["DX.DragCommands.DragSet"]);

        AvailableDragCommands.Add(DragCommands["DX.DragCommands.DragSetTotal"]);

        // The earlier command is restored only if it is still in the rebuilt list. With no
        // previous command, or one no longer offered, the first available one is set; with one
        // set that is DragSet, otherwise DragSetTotal.
        if (!AvailableDragCommands.IsEmpty)
          CurrentDragCommand = ((command != null) && AvailableDragCommands.Contains(command)) ? command : AvailableDragCommands[0];
      }
    }

    /// <summary>
    /// Removal is allowed whenever at least one set is held, regardless of the tree or nodes passed
    /// in.
    /// </summary>
    public bool AllowRemoval(CustomTree tree, CustomSelectedNodes nodes)
    {
      return !_sets.IsEmpty;
    }
  }
}
