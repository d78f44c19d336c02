/*
 * Describes how a result is sorted, either by a tuple of members (such as a single measure) or by
 * a map from string keys (a dimension's UniqueID in one constructor) to a SortingType, plus an
 * axis flag and a value sort type. Each constructor sets up one form. SortedDimensions creates an
 * empty map when read while unset. Clone copies only one form, and prefers the map over the tuple.
 */
using System.Collections.Generic;

using Prism.Runtime.Common.Sorting;
using Prism.Libraries.QuestionComposition.Data.Parameterization;


namespace Prism.Libraries.QuestionComposition.Data
{
    public class SortInfo
    {
        private IDictionary<string, SortingType> sortedDimensions;
        private IList<IMember> sortingTuple;
        private SortingType valueSortType;
        private bool sortAxisRows;

        public SortInfo()
        {
            sortAxisRows = false;

        }// initializer([])

        public SortInfo(IMember measure, bool sortAxisRows, SortingType valueSortType)
        {
            this.sortAxisRows = sortAxisRows;

            // Wraps the measure in a one-element list, so a null measure still gives a list
            // holding one null entry.
            this.SortingTuple = new List<IMember>(new IMember[] { measure });

            ValueSortType = valueSortType;

        }

        public SortInfo(IEnumerable<IMember> sortingTuple)
        {
            // Copies the sequence into a new list, so later changes to the source are not seen
            // here. A null sequence makes the List constructor throw.
            this.SortingTuple = new List<IMember>(sortingTuple);
        }

        public SortInfo(IDimension dimension, bool sortAxisRows, SortingType valueSortType)
        {
            this.sortAxisRows = sortAxisRows;
            // Goes through the property getter, which creates the dictionary before this first
            // insert.
            SortedDimensions[dimension.UniqueID] = valueSortType;
        }

        public SortInfo(IDictionary<string, SortingType> sortedDimensions)
        {
            sortAxisRows = false;
            // Keeps the caller's dictionary without copying it, so changes made through either
            // reference are shared.
            SortedDimensions = sortedDimensions;
        }

        public bool SortAxisRows
        {
            get
            {
                return sortAxisRows;
            }
            set
            {
                sortAxisRows = value;
            }

        }

        public SortingType ValueSortType
        {
            get
            {
                return valueSortType;
            }
            set
            {
                valueSortType = value;
            }

        }

        public IList<IMember> SortingTuple
        {
            get
            {
                return sortingTuple;
            }
            set
            {
                sortingTuple = value;
            }
        }

        public IDictionary<string, SortingType> SortedDimensions
        {
            get
            {
                // Reading this property creates an empty dictionary. Clone ignores an empty map
                // when a sorting tuple exists.
                if (sortedDimensions == null)
                {
                    sortedDimensions = new Dictionary<string, SortingType>();
                }
                return sortedDimensions;
            }
            set
            {
                sortedDimensions = value;
            }
        }

        public SortInfo Clone()
        {
            SortInfo si = null;
            int iCount;
            // The dimension map takes precedence. When both a non-empty map and a tuple exist, the
            // clone copies only the map.
            if (sortedDimensions != null && (sortedDimensions.Count > 0 || sortingTuple == null))
            {
                // Example: map {"D": t} with a tuple gives a clone with only the map. An empty map
                // with a tuple falls to the tuple branch. An empty map with no tuple gives an
                // empty map.
                si = new SortInfo(new Dictionary<string, SortingType>());
                foreach (KeyValuePair<string, SortingType> kvPair in sortedDimensions)
                {
                    // The clone gets a new dictionary. The keys and values are copied, so later
                    // edits to either map stay separate.
                    si.sortedDimensions.Add(kvPair.Key, kvPair.Value);
                }                
            }
            else if (sortingTuple != null)
            {
                si = new SortInfo(new List<IMember>());
                for (iCount = 0; iCount < sortingTuple.Count; ++iCount)
                {
                    // Members are added by reference rather than deep-cloned, so the clone and the
                    // source share the same member objects.
                    si.sortingTuple.Add(sortingTuple[iCount]);
                }
            }
            else 
            {
                si = new SortInfo();
            }

            // These two fields are copied whichever branch built the clone, including the bare
            // default instance.
            si.sortAxisRows = this.sortAxisRows;
            si.valueSortType = this.valueSortType;
            return si;
        }

    }
}
