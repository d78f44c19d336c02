/*
 * Represents one cached repository question as a leaf tree node with the wrapper kept in Tag. It
 * shows no expansion indicator, allows single selection only and routes selection to the
 * "DX.Filters.Question" filter.
 */
using LanveRel.InformationSharing.Documents;
using LanveRel.Visualization.CustomControls.CustomTree;

namespace LanveRel.InformationSharing.Views.MetaDataView.Nodes
{
    public class QuestionNode : RepositoryDataNode, IDataExplorerNode
    {
        internal QuestionNode(LanveRel.InformationSourceManager.Cache.CachedObjectWrap o) :
            base(o, true)
        {
            Tag = o;
            ShowExpansionIndicator = false;
            SelectionFilter = "DX.Filters.Question";
            AllowMultiSelection = false;
            Implementation = new VisualImplementations.DefaultVI();
        }
    }
}
