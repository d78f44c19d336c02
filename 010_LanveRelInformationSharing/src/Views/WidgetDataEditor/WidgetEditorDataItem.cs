using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Collections;
using System.Collections.Specialized;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using LanveRel.IntelliAppServices;

namespace LanveRel.InformationSharing.Views.WidgetDataEditor
{
    /// <summary>
    /// A custom class helper to hold data
    /// </summary>
    public class WidgetEditorDataItem
    {
        #region Members
        private string oCaption;
        private PanelType oPanelType;
        private string oUniqueID;
        private Set oSetItem;
        private bool oIsSynchronized;
        #endregion

        #region Constructor
        /// <summary>
        /// Caption is copied from the set's dimensionality once, here; later changes to that
        /// caption are not reflected by Caption, ToString or Equals.
        /// </summary>
        public WidgetEditorDataItem(Set setItem, string uniqueID) 
        {
            oSetItem = setItem;
            oCaption = oSetItem.Dimensionality.Caption;
            oUniqueID = uniqueID;
        }
        /// <summary>
        /// Type stays at the enum default unless this overload or the Type setter supplies it.
        /// </summary>
        public WidgetEditorDataItem(Set setItem, string uniqueID, PanelType panelType) : this(setItem, uniqueID) 
        {
            oPanelType = panelType;
        }
        public WidgetEditorDataItem(Set setItem, string uniqueID, PanelType panelType, bool isSync)
            : this(setItem, uniqueID, panelType)
        {
            // The chained constructor has already stored panelType, so the second assignment below
            // changes nothing.
            oIsSynchronized = isSync;
            oPanelType = panelType;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets IsSynchronized
        /// </summary>
        public bool IsSynchronized
        {
            set { oIsSynchronized = value; }
            get { return oIsSynchronized; }
        }
        /// <summary>
        ///  The Element Label property
        /// </summary>
        public string Caption
        {
            get { return oCaption; }
        }
        /// <summary>
        ///  The Panel Type property
        /// </summary>
        public PanelType Type
        {
            get { return oPanelType; }
            set { oPanelType = value; }
        }
        /// <summary>
        /// The Unique ID propetry
        /// </summary>
        public string UniqueID
        {
            get { return oUniqueID; }
        }
        /// <summary>
        ///  The Set property
        /// </summary>
        public Set SetItem
        {
            get { return oSetItem; }
        }
        #endregion

        public override string ToString()
        {
            return oCaption;
        }
        /// <summary>
        ///  Special equals method between items, we want to make sure that the dimensionality key, type and caption are matching.
        ///  the widget id doesnt matter in the comparison.
        /// </summary>
        /// <param name="item">A WidgetEditorDataItem Instanse</param>
        /// <returns></returns>
        public bool Equals(WidgetEditorDataItem item)
        {
            // Both items must have a SetItem with a Dimensionality, and item must not be null.
            // UniqueID is not compared, so two items from different widgets can be equal.
            return this.SetItem.Dimensionality.Key == item.SetItem.Dimensionality.Key &&
                    this.Type == item.Type && 
                    this.oCaption == item.Caption;
        }
    }
    /// <summary>
    /// A Custom class to insure uniqness of WidgetEditorDataItem variables
    /// </summary>
    public class WidgetEditorDataItems
    {
        #region Members

        /// <summary>
        /// Three views of the same items: oItems keeps insertion order, oHashItems maps the
        /// lower-cased UniqueID to its item, and oDimensionalityItems maps each dimensionality to
        /// one of its items, normally the first added for it.
        /// </summary>
        ArrayList oItems;

        HybridDictionary oHashItems;

        HybridDictionary oDimensionalityItems;

        #endregion

        #region Constructors
        public WidgetEditorDataItems()
        {
            oItems = new ArrayList();
            oHashItems = new HybridDictionary();
            oDimensionalityItems = new HybridDictionary();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Checks to see if a WidgetEditorDataItem exists with this key.
        /// </summary>
        /// <param name="key">a unique key generated from the dimensionality and it associated widget</param>
        /// <returns></returns>
        public bool Contains(string key)
        {
            // Stored keys are always lower case, so the key is lower-cased before the lookup,
            // as the string indexer does.
            return oHashItems.Contains(key.ToLower());
        }

        public WidgetEditorDataItem this[int index]
        {
            get
            {
                // Indexes are checked against Count so an out-of-range index gives
                // IndexOutOfRangeException rather than the ArrayList's own exception type.
                if (index < 0 || index >= Count)
                {
                    throw new IndexOutOfRangeException();
                }
                return (WidgetEditorDataItem)oItems[index];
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
                // The list and both maps are moved from the previous item to the new one.
                WidgetEditorDataItem previous = (WidgetEditorDataItem)oItems[index];
                string previousKey = previous.UniqueID.ToLower();
                string valueKey = value.UniqueID.ToLower();
                if (valueKey != previousKey && oHashItems.Contains(valueKey))
                {
                    throw new ArgumentException("key " + valueKey + " already exists");
                }
                oItems[index] = value;
                oHashItems.Remove(previousKey);
                oHashItems.Add(valueKey, value);
                RemoveDimensionalityEntry(previous);
                if (!oDimensionalityItems.Contains(value.SetItem.Dimensionality))
                {
                    oDimensionalityItems.Add(value.SetItem.Dimensionality, value);
                }
            }
        }
        public WidgetEditorDataItem this[string key]
        {
            get
            {
                if (key == null)
                {
                    throw new ArgumentException("WidgetEditorDataItem key is null!");
                }
                // Keys are matched without regard to case because Add and Insert store them
                // lower-cased.
                string lowerKey = key.ToLower();
                if (!oHashItems.Contains(lowerKey))
                {
                    throw new ArgumentException("InfoSourceConnection key does not exists in the collection");
                }
                return (WidgetEditorDataItem)oHashItems[lowerKey];
            }
        }

        public void Remove(int index)
        {
            if (index < 0 || index >= Count)
            {
                throw new IndexOutOfRangeException(index + " is out of bounds");
            }

            WidgetEditorDataItem member = (WidgetEditorDataItem)oItems[index];
            oItems.RemoveAt(index);
            oHashItems.Remove(member.UniqueID.ToLower());
            // The dimensionality entry is passed on to another item that shares it, if any.
            RemoveDimensionalityEntry(member);
        }

        private void RemoveDimensionalityEntry(WidgetEditorDataItem member)
        {
            object dimensionality = member.SetItem.Dimensionality;
            if (!object.ReferenceEquals(oDimensionalityItems[dimensionality], member))
            {
                return;
            }
            oDimensionalityItems.Remove(dimensionality);
            foreach (WidgetEditorDataItem item in oItems)
            {
                if (object.Equals(item.SetItem.Dimensionality, dimensionality))
                {
                    oDimensionalityItems.Add(dimensionality, item);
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
            string lowerKey = key.ToLower();
            // An unknown key yields null, and the removal then does nothing without throwing.
            WidgetEditorDataItem removedMember = (WidgetEditorDataItem)oHashItems[lowerKey];
            oHashItems.Remove(lowerKey);
            oItems.Remove(removedMember);
            if (removedMember != null)
            {
                RemoveDimensionalityEntry(removedMember);
            }
        }
        public void Remove(WidgetEditorDataItem member)
        {
            // The key map is cleared by UniqueID, while the list removal relies on the list's own
            // equality for the instance.
            string lowerKey = member.UniqueID.ToLower();
            oHashItems.Remove(lowerKey);
            oItems.Remove(member);
            RemoveDimensionalityEntry(member);
        }

        /// <summary>
        /// Adds an WidgetEditorDataItem instance to the collection, it only adds it if the Unique ID generated is unique.
        /// </summary>
        /// <param name="member">the WidgetEditorDataItem instance to add</param>
        public void Add(WidgetEditorDataItem member)
        {
            if (member == null)
            {
                throw new ArgumentNullException("given WidgetEditorDataItem cant be null");
            }
            // UniqueID is stored lower-cased, so IDs that differ only in case count as duplicates.
            string memberUniqueID = member.UniqueID.ToLower();

            if (oHashItems.Contains(memberUniqueID))
            {
                throw new ArgumentException("key " + memberUniqueID + " already exists");
            }
            // The list is added to before the key map; a failure in the key map after that would
            // leave the two out of step.
            oItems.Add(member);
            oHashItems.Add(memberUniqueID, member);
            // Only the first item for a dimensionality is indexed; later ones sharing it are not
            // reachable through DimensionalityItem.
            if (!oDimensionalityItems.Contains(member.SetItem.Dimensionality))
            {
                oDimensionalityItems.Add(member.SetItem.Dimensionality, member);
            }
        }

        public void Insert(int index, WidgetEditorDataItem element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("Given WidgetEditorDataItem cant be null");
            }
            string memberUniqueID = element.UniqueID.ToLower();
            if (oHashItems.Contains(memberUniqueID))
            {
                throw new ArgumentException("key " + memberUniqueID + " already exists");
            }
            // The index is passed straight to ArrayList.Insert, which takes 0 to Count inclusive.
            oItems.Insert(index, element);
            oHashItems.Add(memberUniqueID, element);
            if (!oDimensionalityItems.Contains(element.SetItem.Dimensionality))
            {
                oDimensionalityItems.Add(element.SetItem.Dimensionality, element);
            }
        }

        /// <summary>
        /// gets the number of elements in this collextion
        /// </summary>
        public int Count
        {
            get { return oItems.Count; }
        }

        /// <summary>
        /// removes all elements from this collection
        /// </summary>
        public void Clear()
        {
            oItems.Clear();
            oHashItems.Clear();
            oDimensionalityItems.Clear();
        }

        /// <summary>
        /// Retrieves the WidgetEditorDataItem for a specific dimensionality instance, if exists,
        /// this is based on just the dimensionality and does not consider the WidgetID
        /// </summary>
        /// <param name="dimensionality">input dimensionality object </param>
        /// <returns>a DataItem object assigned to this dimensionality, if exists.</returns>
        public WidgetEditorDataItem DimensionalityItem(IDimension dimensionality)
        {
            // Lookup uses the dimensionality object's own equality and hashing, not its Key; a
            // missing entry returns null.
            if (oDimensionalityItems[dimensionality] != null)
            {
                return (WidgetEditorDataItem)oDimensionalityItems[dimensionality];
            }
            return null;
        }

        /// <summary>
        /// Checks to see if a key that is the same as the provided dimensionality exists.
        /// this is based on just the dimensionality and does not consider the WidgetID
        /// </summary>
        /// <param name="dimensionality">a given dimensionality instance</param>
        /// <returns></returns>
        public bool ContainsDimensionality(IDimension dimensionality)
        {
            return oDimensionalityItems.Contains(dimensionality);
        }

        /// <summary>
        /// returns a list of all the Set.Dimensionality Items that have a designated PanelType.
        /// </summary>
        /// <param name="panelType">input PanelType</param>
        /// <returns>a list of WidgetEditorDataItem Items</returns>
        public WidgetEditorDataItems AllDataItemsByType(PanelType panelType)
        {
            // The result is a new collection holding the same item instances; Add on it can still
            // throw if duplicates exist, though unique IDs here prevent that.
            WidgetEditorDataItems result = new WidgetEditorDataItems();
            for (int itemIndex = 0; itemIndex < Count; itemIndex++)
            {
                if (this[itemIndex].Type == panelType)
                {
                    result.Add(this[itemIndex]);
                }
            }
            return result;
        }
        #endregion

    }
}
