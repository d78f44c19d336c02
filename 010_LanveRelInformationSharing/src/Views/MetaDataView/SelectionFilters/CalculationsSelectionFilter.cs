using System;
using System.Windows;

using Prism.Runtime.AES;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using LanveRel.Visualization.CustomControls.CustomTree;
using LanveRel.InformationSourceManager.Tools;
using Prism.Runtime.Common.Menus;
using LanveRel.InformationSharing.Views.MetaDataView.MenuCommands;
using Prism.Runtime.AES.Host;


namespace LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters
{
    /// <summary>
    /// Overrides RepositoryFilterSelectionFilter class to alter the contextmenu
    /// so that user is allowed to add calculations in measures folder only and only is user has proper role.
    /// </summary>
    public class CalculationsSelectionFilter : RepositoryFilterSelectionFilter
    {
        public const string _Key = "DX.Filters.CalculationsFilter";
        PrismLabelItem _filtersLbl;
        
        public CalculationsSelectionFilter(Prism.Runtime.AES.Host.Environment env): base(env, _Key)
        {
            // The label text is replaced each time the menu is built, so this text is only a
            // starting value.
            _filtersLbl = new PrismLabelItem("Aggregations Folder");
        }

        /// <summary>
        /// The descendants slicer corresponding to the last selection. Should be the dimension children for a dimension or level
        /// descendants of one of the members for a member.
        /// </summary>
        public DescendantsSlicer DescendantsSlicer
        {
            get
            {
                Prism.Libraries.QuestionComposition.Data.IDimension d = Dimension;
                // Measures dimensions have no members to slice by, so they get no descendants
                // slicer.
                if (d == null || d.DimensionType == DimensionTypes.Measure)
                {
                    return null;
                }
                return FilterTools.CreateAllDimensionSlicer(d);
            }
        }

        /// <summary>
        /// The dimension corresponding to the last selection.
        /// </summary>
        public Prism.Libraries.QuestionComposition.Data.IDimension Dimension
        {
            get
            {
                // A dimension is returned only for a single selected calculations node. Any other
                // selection gives null.
                if (LastSelection != null && LastSelection.Count == 1 && LastSelection[0] is DimensionCalculationsNode)
                {
                    return (LastSelection[0] as DimensionCalculationsNode).Dimension;
                }
                return null;
            }
        }

        /// <summary>
        /// Updates the context menu passed as arguemnt with items specific
        /// to the nodes being selected at the moment.
        /// </summary>
        /// <param name="tree">The tree firing the context menu.</param>
        /// <param name="items">The items to be added to the context menu.</param>
        public override void GenerateContextMenu(CustomTree tree, PrismCustomContextMenuItems items)
        {
            if (tree == null)
            {
                return;
            }
            if (items == null)
            {
                return;
            }
            if (tree.SelectedNodes.Count != 1)
            {
                return;
            }

            RepositoryFilterNode rfn = tree.SelectedNodes[0] as RepositoryFilterNode;
            if (rfn == null)
            {
                return;
            }
            // Dimension reads LastSelection, which FilterSelection sets, and not
            // tree.SelectedNodes, so both must refer to the same selection.
            bool isOK = (Dimension != null);
            bool isMeasures = isOK && Dimension.DimensionType == DimensionTypes.Measure;
            if (isMeasures)
            {
                _filtersLbl.Caption = "Custom Measures Folder";
                items.Add(_filtersLbl);
                items.Add(tree.MenuManager.Commands["DX_Menu_AddCalculation"]);
                (items["DX_Menu_AddCalculation"] as AddCalculation).UpdateEnabledState(Env);
            }
            else
            {
                // For a dimension other than measures, or no dimension, the menu is emptied and
                // the base "Clear" item is not added either.
                items.Clear();
                return;
            }
            base.GenerateContextMenu(tree, items);
        }
    }
}
