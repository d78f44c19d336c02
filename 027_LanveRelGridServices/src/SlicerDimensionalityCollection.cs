/*
 * Groups slicers by their dimension's UniqueName into SlicerContainers, kept in list for order and
 * in table for lookup. Each add, replace, insert and remove clears isRefreshed. Refresh rebuilds
 * availablePermutations as the cartesian product, taking one slicer per group in list order, so
 * slicers are changed first and Refresh is called before AvailablePermutations is read.
 */
#region Using directives

#region .NET Framework 4

using System;
using System.Collections;

#endregion

#region Prism Enterprise Libraries

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;

#endregion


#endregion

namespace LanveRel.GridServices
{
    public class SlicerDimensionalityCollection
    {
        private Hashtable table = new Hashtable();
        private ArrayList list = new ArrayList();

        /// <summary>
        /// Each entry is a fresh SlicerContainer holding one slicer per group, in group order.
        /// </summary>
        private ArrayList availablePermutations = new ArrayList();

        private bool isRefreshed = false;

        public SlicerDimensionalityCollection()
        {

        }

        public int Count
        {
            get
            {
                return list.Count;
            }

        }

        /// <summary>
        /// Returns the live list; the next Refresh clears and refills this same instance.
        /// </summary>
        public ArrayList AvailablePermutations
        {
            get
            {
                return availablePermutations;
            }
        }

        public bool IsRefreshed
        {
            get
            {
                return isRefreshed;
            }
        }

        public void Refresh()
        {
            //rebuild permutation table
            isRefreshed = true;
            CreatePermutations();
        }


        public SlicerContainer GetContainerByDimension(IDimension dimension)
        {
            return table[dimension.UniqueName] as SlicerContainer;
        }

        public bool ContainsSlicer(ISlicer slicer)
        {
            // Looks only in the group for the slicer's own dimension, matching by UniqueID there.
            if (!table.ContainsKey(slicer.Dimensionality.UniqueName))
                return false;

            SlicerContainer container = table[slicer.Dimensionality.UniqueName] as SlicerContainer;
            return container.Contains(slicer);
        }


        /// <summary>
        /// "hard" add method: 
        /// we directly add slicer to collection in this method
        /// </summary>
        public void AddSlicer(ISlicer slicer)
        {
            //
            // we changed slicers so we have to rebuild combinations
            //
            isRefreshed = false;

            // An existing group appends the slicer unless its UniqueID is already there; a new
            // dimension gets its group at the end of list.
            if (table.ContainsKey(slicer.Dimensionality.UniqueName))
            {
                SlicerContainer cont = table[slicer.Dimensionality.UniqueName] as SlicerContainer;
                if (!cont.Contains(slicer))
                    cont.Add(slicer);
            }
            else
            {
                SlicerContainer c = new SlicerContainer();
                c.Add(slicer);

                table.Add(slicer.Dimensionality.UniqueName, c);
                list.Add(c);
            }
        }

        public void ReplaceSlicer(ISlicer newSlicer, ISlicer existingSlicer)
        {
            isRefreshed = false;

            // Both slicers go through existingSlicer's group, so newSlicer must share its
            // dimension; if that group is missing, container is null and the call throws
            // NullReferenceException.
            SlicerContainer container = table[existingSlicer.Dimensionality.UniqueName] as SlicerContainer;
            container.Replace(newSlicer, existingSlicer);
        }

        public void InsertSlicerIntoExistingContainer(ISlicer newSlicer, ISlicer existingSlicer, SlicerInsertMode insertMode)
        {
            isRefreshed = false;

            SlicerContainer container = table[existingSlicer.Dimensionality.UniqueName] as SlicerContainer;

            // With group [A, B] and existing B, After gives [A, B, N]; any other mode gives [A, N,
            // B].
            if (insertMode == SlicerInsertMode.After)
            {
                container.Insert(container.IndexOf(existingSlicer) + 1, newSlicer);
            }
            else
            {
                container.Insert(container.IndexOf(existingSlicer), newSlicer);
            }

        }

        public void InsertSlicerIntoNewContainer(ISlicer newSlicer, IDimension dimension, SlicerInsertMode insertMode)
        {
            isRefreshed = false;

            // If dimension has no group, container is null and IndexOf returns -1, so After
            // inserts at index 0 while other modes throw ArgumentOutOfRangeException.
            SlicerContainer container = table[dimension.UniqueName] as SlicerContainer;
            SlicerContainer newContainer = new SlicerContainer();
            newContainer.Add(newSlicer);

            if (insertMode == SlicerInsertMode.After)
            {
                list.Insert(list.IndexOf(container) + 1, newContainer);
            }
            else
            {
                list.Insert(list.IndexOf(container), newContainer);
            }

            // newSlicer's dimension must not have a group yet, or Hashtable.Add throws
            // ArgumentException.
            table.Add(newSlicer.Dimensionality.UniqueName, newContainer);

        }

        public void RemoveSlicer(ISlicer slicer)
        {
            isRefreshed = false;

            // The slicer's dimension must have a group, or container is null and Remove throws
            // NullReferenceException.
            SlicerContainer container = table[slicer.Dimensionality.UniqueName] as SlicerContainer;
            container.Remove(slicer);

            // An emptied group is dropped from both stores, so this path leaves no empty group for
            // CreatePermutations.
            if (container.Count == 0)
            {
                list.Remove(container);
                table.Remove(slicer.Dimensionality.UniqueName);
            }

        }

        private void CreatePermutations()
        {
            availablePermutations.Clear();

            if (list.Count == 1)
            {
                SlicerContainer container = list[0] as SlicerContainer;
                for (int i = 0; i < container.Count; i++)
                {
                    SlicerContainer c = new SlicerContainer();
                    c.Add(container[i]);
                    availablePermutations.Add(c);
                }
            }

            // Groups [A1, A2] and [B1, B2, B3] give 2 × 3 = 6 permutations: A1B1, A1B2, A1B3,
            // A2B1, A2B2, A2B3. An empty group anywhere gives none.
            if (list.Count > 1)
            {
                SlicerContainer firstContainer = list[0] as SlicerContainer;
                for (int i = 0; i < firstContainer.Count; i++)
                {
                    SlicerContainer container1 = new SlicerContainer();
                    container1.Add(firstContainer[i]);
                    IterateOverSlicerContainer(1, container1);
                }

            }
        }

        /// <summary>
        /// we have to recursivelly iterate through all hierarchies (SlicerContainer class) and make all
        /// available dimension/level Permutations in the form of SlicerContainer class
        /// </summary>
        private void IterateOverSlicerContainer(int containerIndex, SlicerContainer permutationContainer)
        {
            //last list contaner = last hierarchy
            SlicerContainer container = list[containerIndex] as SlicerContainer;
            for (int i = 0; i < container.Count; i++)
            {
                // Cloning before each Add keeps the partial permutation intact for the next slicer
                // of this group.
                SlicerContainer c = (permutationContainer.Clone() as SlicerContainer);
                c.Add(container[i]);

                // The last group stores finished permutations and earlier ones recurse with the
                // next index, so recursion goes as deep as there are groups after the first.
                if (containerIndex == list.Count - 1)
                {
                    availablePermutations.Add(c);
                }
                else
                {
                    int k = containerIndex + 1;
                    IterateOverSlicerContainer(k, c);
                }
            }
        }

    }
}
