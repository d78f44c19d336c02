/*
 * A hierarchy node for time-based dimensions that shows a time image. It carries the
 * TimeHierarchiesSelectionFilter key, so that filter handles the node when it is selected.
 * YearsDimension derives the year dimension from the first child's dimension through
 * DataSourceDocument.GetYearDimension, and TimeHierarchiesSelectionFilter and
 * DimensionGroupSelectionFilter both read it.
 */
using LanveRel.InformationSourceManager;
using LanveRel.Visualization.CustomControls.CustomTree;
using LanveRel.InformationSharing.Views.MetaDataView.VisualImplementations;
using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Common.Resources;
using LanveRel.InformationSourceManager.Documents;

namespace LanveRel.InformationSharing.Views.MetaDataView.Nodes
{
    /// <summary>Defines this as a node that holds a time-based dimensional hierarchy.</summary>
    public class TimeHierarchyNode
        : HierarchyNode
    {

        internal TimeHierarchyNode(string name)
            : base(name)
        {
            Tag = name;
            AllowMultiSelection = false;
            ShowExpansionIndicator = true;
            Image = ResourceExtractor.GetImage("ISM.Metadata.dimension_time_small.png");
            Implementation = new FolderVI();
            // Links this node to TimeHierarchiesSelectionFilter, whose FilterSelection reads
            // YearsDimension from a single selected node of this type.
            SelectionFilter = TimeHierarchiesSelectionFilter._Key;
        }

        public IDimension YearsDimension
        {
            get
            {
                if (!HasNodes)
                    return null;

                // Only the first child is consulted, and it must be a DimensionNode for the
                // Dimension access to succeed.
                DimensionNode firstDimNode = this.Nodes[0] as DimensionNode;
                return DataSourceDocument.GetYearDimension(firstDimNode.Dimension);
            }
        }
    }
}
