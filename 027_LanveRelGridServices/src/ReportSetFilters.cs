using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;

namespace LanveRel.GridServices
{
    public partial class Report
    {
        /// <summary>
        /// Puts a filter set in the place of the report set it filters (010 ClearSetFilterCommand
        /// undo): the grid is rebuilt with the set replaced at its position.
        /// </summary>
        public void ApplyFilterSet(Set originalSet, Set filterSet)
        {
            ReplaceSets(originalSet, filterSet);
        }

        /// <summary>
        /// Clears the filter on a dimension: its set is replaced by an unfiltered set on the root
        /// slicer, captioned like that slicer. A dimension without a set is left alone.
        /// </summary>
        public void ClearSetFilter(IDimension dimension)
        {
            Set current = FindSetByDimensionality(dimension);
            if (current == null)
                return;
            ISlicer root = SlicerBase.GetRootSlicer(current.Slicer);
            Set cleared = new Set(root);
            cleared.Caption = root.Caption;
            ReplaceSets(current, cleared);
        }
    }
}
