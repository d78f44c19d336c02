/*
 * Keeps an ordered group of slicers twice: list holds their order and table finds them by
 * IAssignable UniqueID, so every add, insert, replace, remove and clear updates both. Clone yields
 * a new container sharing the same slicer objects, the form SlicerDimensionalityCollection uses
 * for its dimension groups and its permutations.
 */
#region Using directives

#region .NET Framework 4

using System;
using System.Collections;
using System.Text;

#endregion

#region Prism Enterprise Libraries

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
#endregion

#endregion

namespace LanveRel.GridServices
{
    public class SlicerContainer : ICloneable
    {

        protected int levelCounter;
        /// <summary>
        /// Set only by the Report constructor; Clone does not copy it, so a clone's report is null.
        /// </summary>
        protected Report report;
        protected bool countChanged = true;
        /// <summary>
        /// Hashtable.Add throws ArgumentException on a UniqueID already present, so each slicer can
        /// be added once.
        /// </summary>
        protected Hashtable table = new Hashtable();
        protected ArrayList list = new ArrayList();

        public SlicerContainer()
        {
		
        }

        public SlicerContainer(Report report)
        {
            this.report = report;
        }

        // indexer - by index
        public ISlicer this[int index]
        {
            get { return list[index] as ISlicer; }
        }
        // indexer - by String
        public ISlicer this[String key]
        {
            get { return table[key] as ISlicer; }
        }

        public int Count
        {
            get { return (list.Count); }
        }


        public int CountAllLevels()
        {
            return list.Count;
        }


        /// <summary>
        /// Matches by reference, unlike the UniqueName test in SlicerFromDimension, so an equal but
        /// separate IDimension object is not found.
        /// </summary>
        public bool ContainsDimensionality(IDimension dimension)
        {
            for (int i = 0; i < list.Count; i++)
            {
                ISlicer slicer = list[i] as ISlicer;

                if (slicer.Dimensionality == dimension)
                {
                    return true;
                }
            }
            return false;

        }

        public void Add(ISlicer slicer)
        {
            list.Add(slicer);

            table.Add(((IAssignable)slicer).UniqueID, slicer);
            countChanged = true;
        }
        public void Remove(ISlicer slicer)
        {
            // Both removals ignore an absent item, so removing a missing slicer only sets
            // countChanged.
            list.Remove(slicer);
            table.Remove(((IAssignable)slicer).UniqueID);
            countChanged = true;
        }

        public void Insert(int index, ISlicer newSlicer)
        {
            if (index == list.Count)
            {
                list.Add(newSlicer);
                table.Add(((IAssignable)newSlicer).UniqueID, newSlicer);
            }
            else
            {
                list.Insert(index, newSlicer);
                table.Add(((IAssignable)newSlicer).UniqueID, newSlicer);
            }
            countChanged = true;
        }

        public void Replace(ISlicer newSlicer, ISlicer oldSlicer)
        {
            // Inserting first pushes the old slicer one place right, and it is then removed:
            // replacing B in [A, B, C] with X gives [A, X, B, C], then [A, X, C]. If oldSlicer is
            // absent, IndexOf returns -1 and Insert throws.
            list.Insert(list.IndexOf(oldSlicer), newSlicer);
            table.Add(((IAssignable)newSlicer).UniqueID, newSlicer);

            list.Remove(oldSlicer);
            table.Remove(((IAssignable)oldSlicer).UniqueID);
            countChanged = true;
        }
        public bool Contains(ISlicer slicer)
        {
            // Tests by UniqueID, so a different object with the same UniqueID counts as contained.
            return table.ContainsKey(((IAssignable)slicer).UniqueID);
        }

        public int IndexOf(ISlicer slicer)
        {
            return list.IndexOf(slicer);
        }

        public ISlicer SlicerFromDimension(IDimension dimension)
        {
            for (int i = 0; i < list.Count; i++)
            {
                ISlicer sl = list[i] as ISlicer;
                IDimension dim = sl.Dimensionality;
                // Ordinal, case-sensitive match; the first matching slicer wins.
                if (dim.UniqueName.Equals(dimension.UniqueName))
                {
                    return list[i] as ISlicer;
                }
            }
            return null;

        }

        /// <summary>
        /// remove all slicers from container
        /// </summary>
        public void Clear()
        {
            list.Clear();
            table.Clear();
        }


        public override string ToString()
        {
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < list.Count; i++)
            {
                // Two slicers with ids a and b give 0 a 1 b followed by a trailing space.
                text.Append(i.ToString() + " " + ((list[i] as ISlicer) as IAssignable).UniqueID + " ");
            }
            return text.ToString();
        }

        public void Dispose()
        {
            // Runs at most once: with any slicer present it clears and nulls both stores and then
            // breaks, so the instance must not be used again.
            for (int i = 0; i < list.Count; i++)
            {
                table.Clear();
                list.Clear();

                table = null;
                list = null;
                break;
            }
        }

        public string Serialize()
        {
            LanveRel.GridServices.SlicerContainerWriter serializer = new SlicerContainerWriter(this);
            string output = serializer.Serialize();

            return output;
        }

        public object Clone()
        {
            // Shallow copy through Add, with the same slicers in the same order but no report;
            // IterateOverSlicerContainer clones before each Add, so the source stays as it was.
            SlicerContainer clone = new SlicerContainer();
            for (int i = 0; i < list.Count; i++)
            {
                ISlicer asl = list[i] as ISlicer;

                clone.Add(asl);
            }

            return clone;
        }
    }
}
