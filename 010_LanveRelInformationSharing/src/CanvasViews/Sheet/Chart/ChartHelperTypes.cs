/*
 * Holds the helper types for the chart editor: a point paired with a list index, an exception for
 * too many X axis items, a data item that wraps a slicer, and a keyed collection of those items.
 * The collection keeps three structures in step: an ordered list, a table keyed by lower-cased
 * unique ID, and a table that maps each dimension to one item holding it. Add, Insert, the index
 * setter and the Remove overloads update all three. When the item recorded for a dimension leaves,
 * the first remaining item with that dimension in list order takes its place.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Common.Collections;

namespace LanveRel.InformationSharing.CanvasViews.Sheet.Chart
{
    public struct LabelRangeElement
    {
        public System.Drawing.Point rangePostion;
        //Shows in which list item this began
        public int IndexInCollection;
        /// <summary>
        /// Two elements are equal only when both the point (X and Y) and the list index match; null
        /// or an object of another type is never equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is LabelRangeElement)
            {
                LabelRangeElement element = (LabelRangeElement)obj;
                return ((element.rangePostion.Equals(this.rangePostion)) && (element.IndexInCollection == this.IndexInCollection));
            }
            return false;
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public class ChartOverflowException : Exception
    {
        /// <summary>
        /// The counts go into the message, so count 120 and max 100 read "Number is 120 and maximum
        /// allowed is 100."
        /// </summary>
        public ChartOverflowException(int count, int max)
            : base(string.Format("The number of maximum X axis items has been exceeded. Number is {0} and maximum allowed is {1}.", count, max))
        {

        }
        public ChartOverflowException()
            : base("X axis items limit exceeded.")
        {
        }
    }

    /// <summary>
    /// The caption is read once, at construction, from the slicer's dimension, so a null slicer
    /// throws there. The list type starts as ListType.None unless the second constructor sets it.
    /// </summary>
    public class ChartEditorDataItem
    {
        #region Fields
        private string oCaption;
        private ListType oListType;
        private string oUniqueID;
        private Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer oSlicer;
        #endregion

        #region Constructor

        public ChartEditorDataItem(ISlicer slicer, string uniqueID)
        {
            oSlicer = slicer;
            oCaption = oSlicer.Dimensionality.Caption;
            oUniqueID = uniqueID;
            oListType = ListType.None;
        }
        public ChartEditorDataItem(ISlicer slicer, string uniqueID, ListType listType)
            : this(slicer, uniqueID)
        {
            oListType = listType;
        }
        #endregion
        #region Properties
        public string Caption
        {
            get
            {
                return oCaption;
            }
        }

        public ListType Type
        {
            get
            {
                return oListType;
            }
            set
            {
                oListType = value;
            }
        }

        public string UniqueID
        {
            get
            {
                return oUniqueID;
            }
        }
        public ISlicer Slicer
        {
            get
            {
                return oSlicer;
            }
        }
        #endregion
        public override string ToString()
        {
            return oCaption;
        }
        /// <summary>
        /// Dimension keys are compared by reference, so two distinct key objects never match even
        /// if they hold equal values; list type and caption must also match, and the unique ID
        /// plays no part. A null argument throws.
        /// </summary>
        public bool Equals(ChartEditorDataItem item)
        {
            return ((object)this.Slicer.Dimensionality.Key == (object)item.Slicer.Dimensionality.Key &&
                            (Type == item.Type) &&
                            (oCaption == item.Caption));
        }
    }

    public class ChartEditorDataItems
    {
        #region Fields
            /// <summary>
            /// Keeps insertion order and serves index access and enumeration.
            /// </summary>
            ArrayList oItems;
            /// <summary>
            /// Maps each lower-cased unique ID to its item.
            /// </summary>
            HybridDictionary oHashItems;
            /// <summary>
            /// Maps a dimension to one item that holds it, normally the first one added.
            /// </summary>
            HybridDictionary oDimensionalityItems;
        #endregion

        #region Constructors
            public ChartEditorDataItems()
            {

                oItems = new ArrayList();
                oHashItems = new HybridDictionary();
                oDimensionalityItems = new HybridDictionary();
            }
        #endregion
        #region Contains Methods

            public bool Contains(string key)
            {
                // The key is lower-cased before matching, as stored keys are lower-cased.
                return oHashItems.Contains(key.ToLower());
            }
        #endregion
        #region this
            public ChartEditorDataItem this[int index]
            {
                get
                {
                    if (index < 0 || index >= Count)
                    {
                        throw new IndexOutOfRangeException();
                    }
                    return ((ChartEditorDataItem)(oItems[index]));
                }
                set
                {
                    if (index < 0 || index >= Count)
                    {
                        throw new IndexOutOfRangeException();
                    }
                    if (value == null)
                    {
                        throw new ArgumentNullException("InfoSourceConnection cant be null!");
                    }
                    // The list slot and the key and dimension tables all move to the new item.
                    ChartEditorDataItem old = (ChartEditorDataItem)oItems[index];
                    oHashItems.Remove(old.UniqueID.ToLower());
                    oItems[index] = value;
                    // This runs after the list slot already holds the new item, so the old item
                    // can't be picked again as its own replacement. If the new item shares the
                    // dimension, it can take over the entry here.
                    RemoveDimensionality(old);
                    oHashItems[value.UniqueID.ToLower()] = value;
                    // A dimension that already has an item keeps that item.
                    if (!oDimensionalityItems.Contains(value.Slicer.Dimensionality))
                    {
                        oDimensionalityItems.Add(value.Slicer.Dimensionality, value);
                    }

                }
            }
            /// <summary>
            /// Lookup ignores case because both the stored and the given keys are lower-cased; a
            /// null or unknown key throws ArgumentException.
            /// </summary>
            public ChartEditorDataItem this[string key]
            {
                get
                {
                    if (key == null)
                    {
                        throw new ArgumentException("ChartEditorDataItem key is null!");
                    }
                    string keyLower = key.ToLower();
                    if (!oHashItems.Contains(keyLower))
                    {
                        throw new ArgumentException("InfoSourceConnection key does not exists in the collection");
                    }
                    return ((ChartEditorDataItem)oHashItems[keyLower]);
                }
            }
        #endregion

        #region Remove / Removeat
            public void Remove(int index)
            {
                if (index < 0 || index >= Count)
                {
                    throw new IndexOutOfRangeException(index.ToString() + " is out of bounds");
                }

                ChartEditorDataItem item = (ChartEditorDataItem)oItems[index];

                // The item leaves the list before RemoveDimensionality scans it, so the scan can't
                // choose the removed item.
                oItems.RemoveAt(index);
                oHashItems.Remove(item.UniqueID.ToLower());
                // The dimension entry passes to another remaining item that shares this
                // dimension, if there is one.
                RemoveDimensionality(item);
            }

            /// <summary>
            /// Does nothing unless the item is the one recorded for its dimension. Otherwise it
            /// drops the entry and scans the list in order for a replacement. For example, with
            /// list A, B, C where A and C share dimension D and A is recorded, removing A leaves B,
            /// C and the scan records C. The caller must take the item out of the list first.
            /// </summary>
            private void RemoveDimensionality(ChartEditorDataItem item)
            {
                object dimensionality = item.Slicer.Dimensionality;
                if (oDimensionalityItems[dimensionality] != (object)item)
                {
                    return;
                }
                oDimensionalityItems.Remove(dimensionality);
                foreach (ChartEditorDataItem other in oItems)
                {
                    if (object.Equals(other.Slicer.Dimensionality, dimensionality))
                    {
                        oDimensionalityItems.Add(dimensionality, other);
                        break;
                    }
                }
            }

            public void Remove(string key)
            {
                if (key == null)
                {
                    throw new ArgumentNullException("key cant be null");
                }
                string keyLower = key.ToLower();
            // For an unknown key this is null; removing null from the list then changes nothing,
            // so an unknown key is silently ignored.
            ChartEditorDataItem item=(ChartEditorDataItem)oHashItems[keyLower];
                    
                    oHashItems.Remove(keyLower);
                    oItems.Remove(item);
                    if (item != null)
                    {
                        RemoveDimensionality(item);
                    }

            }
        #endregion

            public void Remove(ChartEditorDataItem member)
            {
                // Removal is by the member's own ID, so a null member throws here.
                string unitKey = member.UniqueID.ToLower();
                oHashItems.Remove(unitKey);
                oItems.Remove(member);
                RemoveDimensionality(member);
            }

        ///Inserts Element in the last position
        public void Add(ChartEditorDataItem member)
        {
            if (member == null)
            {
                throw new ArgumentNullException("given ChartEditorDataItem cant be null");
            }
            // Keys collide regardless of case, so "Q1" and "q1" clash. The duplicate check runs
            // before any structure changes, so a rejected item leaves the collection as it was.
            string key = member.UniqueID.ToLower();
                
            if (oHashItems.Contains(key))
            {
                throw new ArgumentException("key " + key + " already exists");
            }
            oItems.Add(member);
            oHashItems.Add(key, member);
            // Only the first item of a dimension is recorded.
            if (!oDimensionalityItems.Contains(member.Slicer.Dimensionality))
            {
                oDimensionalityItems.Add(member.Slicer.Dimensionality, member);
            }
        }

        /// Inserts Element to given index
        public void Insert(int index, ChartEditorDataItem element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("Given ChartEditorDataItem cant be null");
            }
            string key = element.UniqueID.ToLower();

            if (oHashItems.Contains(key))
            {
                throw new ArgumentException("key " + key + " already exists");
            }
            // The list insert runs before the key table is written, so an out-of-range index
            // throws before the tables change. The position has no effect on which item is
            // recorded for a dimension; an inserted item is recorded only if its dimension is new.
            oItems.Insert(index, element);
            oHashItems.Add(key, element);
            if (!oDimensionalityItems.Contains(element.Slicer.Dimensionality))
            {
                oDimensionalityItems.Add(element.Slicer.Dimensionality, element);
            }
        }

        public int Count
        {
            get
            {
                return oItems.Count;
            }
        }

        public void Clear()
        {
            // All three structures are cleared together so no key or dimension entry outlives its
            // item.
            oItems.Clear();
            oHashItems.Clear();
            oDimensionalityItems.Clear();
        }

        /// <summary>
        /// Returns the item recorded for the dimension, or null when no item holds it.
        /// </summary>
        public ChartEditorDataItem DimensionalityItem(IDimension dimensionality)
        {
            if (oDimensionalityItems[dimensionality] != null)
            {
                return (ChartEditorDataItem)(oDimensionalityItems[dimensionality]);
            }
            else
                return null;
        }

        public bool ContainsDimensionality(IDimension dimensionality)
        {
            return oDimensionalityItems.Contains(dimensionality);
        }

        /// <summary>
        /// The result holds the same item objects, not copies. Its key and dimension tables are
        /// rebuilt through Add, so for each dimension the first matching item in list order is
        /// recorded.
        /// </summary>
        public ChartEditorDataItems AllDataItemsByType(ListType listType)
        {
            ChartEditorDataItems dataItems = new ChartEditorDataItems();
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].Type == listType)
                {
                    dataItems.Add(this[i]);
                }
            }
            return dataItems;
        }
        /// Enumerates items
        public IEnumerator GetEnumerator()
        {
            // Items come as ChartEditorDataItem in list order.
            return oItems.GetEnumerator();
        }
    }
}
