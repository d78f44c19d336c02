/*
 * Typed, ordered list of sorts over CollectionBase: the indexer, Add and Insert go through
 * base.List, List hands out the inner ArrayList, and generic enumeration yields items in list
 * order.
 */
using System.Collections;
using System.Collections.Generic;

namespace LanveRel.GridServices.Sorting
{
    /// <summary>
    /// Ordered list of the sorts applied to a matrix (ReportMatrix.SortingInfoCollection); List is
    /// handed to SortingInformationCollectionWriter.
    /// </summary>
    public class SortingInformationCollection : CollectionBase, IEnumerable<SortingInformation>
    {
        /// <summary>
        /// Changes made through this ArrayList skip CollectionBase's On* hooks and accept any
        /// object.
        /// </summary>
        public new ArrayList List
        {
            get { return InnerList; }
        }

        public SortingInformation this[int index]
        {
            // An item of another type added through List makes this cast throw
            // InvalidCastException.
            get { return (SortingInformation)base.List[index]; }
            set { base.List[index] = value; }
        }

        public int Add(SortingInformation info)
        {
            return base.List.Add(info);
        }

        public void Insert(int index, SortingInformation info)
        {
            base.List.Insert(index, info);
        }

        IEnumerator<SortingInformation> IEnumerable<SortingInformation>.GetEnumerator()
        {
            foreach (SortingInformation info in base.List)
                yield return info;
        }
    }
}
