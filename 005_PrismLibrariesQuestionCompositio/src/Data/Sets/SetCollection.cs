using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Collections;

using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Tools.Collections;
using SlicerCollection = Prism.Libraries.QuestionComposition.Data.Slicers.SlicerCollection;
using DictionaryBase = Prism.Runtime.Common.Collections.DictionaryBase;


namespace Prism.Libraries.QuestionComposition.Data.Sets
{
    /// <summary>
    /// A Linear Collection of <see cref="Set"/>.
    /// </summary>
    public class SetCollection : DictionaryBase, IAssignableCollection, IEnumerable<Set>
    {
        #region constructors
        /// <summary>
        /// Constructs a collection of Set's
        /// </summary>
        /// <overloads>Constructs a collection of Set's, given an IEnumerable, a params Set's, or a capacity</overloads>
        /// <remarks>
        /// Constructs a default instance
        /// </remarks>
        public SetCollection()
        {
            // Sets are kept twice, in order in the list and by key in the hashtable; both stores
            // must be created together.
            list = new ArrayList();
            hashtable = new Hashtable();
        }
        /// <summary>
        /// Constructs a collection of Set's
        /// </summary>
        /// <param name="capacity">The capacity of the list and hashtable</param>
        public SetCollection(int capacity)
        {
            list = new ArrayList(capacity);
            hashtable = new Hashtable(capacity);
        }
        /// <summary>
        /// Constructs a collection of Sets out of an arbitrary IEnumerable
        /// </summary>
        /// <param name="sets">The collection to initialize from</param>
        public SetCollection(IEnumerable<Set> sets)
            : this()
        {
            Add(sets);
        }
        /// <summary>
        /// Constructs a collection of Sets out of a params array
        /// </summary>
        /// <param name="sets">The params array to initialize from</param>
        public SetCollection(params Set[] sets)
            : this()
        {
            if (sets == null) throw Exceptions.NullReference("sets");
            for (int i = 0; i < sets.Length; i++)
            {
                Add(sets[i]);
            }
        }
        #endregion

        #region IAssignableCollection Members

        /// <summary>
        /// Gets a value indicating if the collection is empty or not
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return Count == 0;
            }
        }

        /// <summary>
        /// IList accessor
        /// </summary>
        public new Set this[int index]
        {
            get { return BGetElementAt(index) as Set; }
            set { BSetElementAt(index, value); }
        }

        /// <summary>
        /// Key accessor
        /// </summary>
        public new Set this[string key]
        {
            get { return BGetElementByKey(key) as Set; }
        }
        #endregion

        #region predicate based removal
        /// <summary>
        /// Removes all items that satisfy the predicate passed in
        /// </summary>
        /// <param name="predicate">The predicate that determines a set to 
        /// be removed</param>
        /// <returns>True if something was removed, false if nothing was 
        /// removed</returns>
        public bool RemoveAll(Predicate<Set> predicate)
        {
            bool removed = false;
            int i = 0;

            // Count is read again on every pass because removal shrinks it. The index only moves
            // forward when nothing was removed, since RemoveAt shifts the next item into slot i.
            while (i < Count)
            {
                if (predicate(this[i]))
                {
                    this.RemoveAt(i);
                    removed = true;
                }
                else
                    i++;
            }

            return removed;
        }
        #endregion

        /// <summary>
        /// Clones the collection into a new instance with member-by-member
        /// references
        /// </summary>
        /// <returns>a new instance of set collection with the same members</returns>
        public SetCollection Clone()
        {
            // Each member is cloned, so the new collection does not share Set instances with this
            // one.
            SetCollection set = new SetCollection();
            foreach (Set item in this)
                set.Add(item.Clone());
            return set;
        }

        /// <summary>
        /// Determines if there is any set in the collection has a higher 
        /// dimensionality than the dimension specified
        /// </summary>
        /// <param name="d1">The dimension to compare against.</param>
        /// <param name="equalMeansLower">Whether or not having an equal 
        /// dimensionality counts as being lower</param>
        /// <returns>True if there is a set higher than this dimension, 
        /// false otherwise</returns>
        public bool IsHigher(IDimension d1, bool equalMeansLower)
        {
            PrismNullArgumentException.VerifyNotNull(d1, "d1");
            for (int i = 0; i < list.Count; i++)
            {
                IDimension d2 = this[i].Dimensionality;
                // The comparison only applies when both dimensions are time dimensions with
                // date-time members over the same base column; any other set is skipped. A set
                // with no dimensionality is also skipped.
                if (d2 != null && d1 is ITimeDimension && d2 is ITimeDimension && 
                    (d1 as ITimeDimension).HasDateTimeMembers && 
                    (d2 as ITimeDimension).HasDateTimeMembers && 
                    d1.BaseColumn == d2.BaseColumn)
                    if (d2.Levels.Count > d1.Levels.Count || (!equalMeansLower && d2.Levels.Count == d1.Levels.Count))
                        return true;
            }
            return false;
        }

        /// <summary>
        /// Converts the collection to an <see cref="ArrayList"/>
        /// </summary>
        /// <returns>A new instance with the members of this collection</returns>
        public ArrayList ToArrayList()
        {
            ArrayList al = new ArrayList(this.Count);
            for (int i = 0; i < this.Count; i++)
            {
                al.Add(this[i]);
            }
            return al;
        }

        /// <summary>
        /// Gets the datasource name of all sets in the collection. Throws an exception 
        /// if there are sets from multiple data sources inside
        /// </summary>
        public string DataSourceName
        {
            get
            {
                // An empty collection gives an empty name instead of throwing.
                if (Count == 0) return string.Empty;
                // Every set must have a dimensionality with a parent data source here, or this
                // throws a null reference.
                string name = this[0].Dimensionality.ParentDataSource.Name;
                for (int i = 1; i < Count; i++)
                    if (!this[i].Dimensionality.ParentDataSource.Name.Equals(name))
                        throw new InvalidOperationException("Cannot get single data source name from a SetCollection holding sets from multiple data sources");
                return name;
            }
        }

        /// <summary>
        /// Gets the datasource tag of all sets in the collection. Throws an exception 
        /// if there are sets from multiple data sources inside
        /// </summary>
        public string DataSourceDID
        {
            get
            {
                if (Count == 0) return string.Empty;
                string did = this[0].Dimensionality.ParentDataSource.Tag;
                for (int i = 1; i < Count; i++)
                    if (!did.Equals(this[i].Dimensionality.ParentDataSource.Tag))
                        throw new InvalidOperationException("Cannot get single data source did from a SetCollection holding sets from multiple data sources");
                return did;
            }
        }

        /// <summary>
        /// Returns the collection of sets as a dictionary of sets by dimensionality
        /// </summary>
        /// <returns>A <see cref="Dictionary"/> of <see cref="List"/>s, where the 
        /// key is a <see cref="IDimension"/></returns>
        public Dictionary<IDimension, List<Set>> ToMapByDimensionality()
        {
            Dictionary<IDimension, List<Set>> map = new Dictionary<IDimension, List<Set>>(list.Count);
            List<Set> listset;
            for (int i = 0; i < list.Count; i++)
            {
                Set s = this[i];
                // Sets without a dimensionality are left out of the map, so the map can hold fewer
                // sets than the collection.
                if (s.Dimensionality != null)
                {
                    // Sets keep their collection order inside each dimension's list.
                    if (!map.TryGetValue(s.Dimensionality, out listset))
                    {
                        listset = new List<Set>();
                        map.Add(s.Dimensionality, listset);
                    }
                    listset.Add(s);
                }
            }
            return map;
        }

        /// <summary>
        /// Returns the collection of sets as a dictionary of sets by data source
        /// </summary>
        /// <returns>A <see cref="Dictionary"/> of <see cref="SetCollection"/>s, where the 
        /// key is a <see cref="DataSource"/></returns>
        public Dictionary<DataSource, SetCollection> ToMapByDatasource()
        {
            Dictionary<DataSource, SetCollection> map = new Dictionary<DataSource, SetCollection>();
            SetCollection listset;
            for (int i = 0; i < list.Count; i++)
            {
                Set s = this[i];
                // Sets without a data source are left out of the result.
                if (s.DataSource != null)
                {
                    if (!map.TryGetValue(s.DataSource, out listset))
                    {
                        listset = new SetCollection();
                        map.Add(s.DataSource, listset);
                    }
                    listset.Add(s);
                }
            }
            return map;
        }

        /// <summary>
        /// Finds all Sets within a SetCollection with a particular data source
        /// </summary>
        /// <param name="dsource">The data source to find</param>
        /// <returns>
        /// A SetCollection containing the sets with the search 
        /// criteria or an empty SetCollection if not found.
        /// </returns>
        public SetCollection FindSetsByDatasource(DataSource dsource)
        {
            SetCollection sets = new SetCollection();
            for (int i = 0; i < list.Count; i++)
            {
                // This compares by reference, so a data source equal in value but held in a
                // different object will not match.
                if ((this[i] as Set).DataSource == dsource)
                {
                    sets.Add(this[i]);
                }
            }
            return sets;
        }

        /// <summary>
        /// Gets a <see cref="DimensionDictionary"/> [key:Name], [value:Dimension] with 
        /// the unique dimensions in this <see cref="SetCollection"/>.
        /// </summary>
        public DimensionDictionary Dimensions
        {
            get
            {
                DimensionDictionary ci = new DimensionDictionary();
                for (int i = 0; i < Count; i++)
                {
                    // Uniqueness is judged by the dimension's unique name, so the first set on
                    // each dimension decides which dimension object is kept.
                    if (!ci.Contains(this[i].Dimensionality.UniqueName))
                        ci.Add(this[i].Dimensionality);
                }
                return ci;
            }
        }
        /// <summary>
        /// Removes any set in this collection tied to the
        /// specific dimension parameter.
        /// </summary>
        /// <param name="dim">A dimension</param>
        public void RemoveSetsByDimensionality(IDimension dim)
        {
            // The exception returned here is never thrown, so a null dim gets past this line.
            if (dim == null) Exceptions.NullReference("dim");
            int i = 0;
            while (i < Count)
            {
                // Removal goes one index at a time, as in RemoveAll, so every set on the dimension
                // is removed, not just the first.
                if (this[i].Dimensionality.Equals(dim))
                {
                    RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
        }

        /// <summary>
        /// Determines if this list Contains any ListSet tied to the dimension parameter. 
        /// </summary>
        /// <param name="dim">A dimension</param>
        /// <returns>true if found false otherwise.</returns>
        public bool ContainsDimensionality(IDimension dim)
        {
            if (dim == null) Exceptions.NullReference("dim");
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Dimensionality.Equals(dim))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Determines if this list Contains any ListSet tied to the dimension parameter. 
        /// </summary>
        /// <param name="dim">A dimension</param>
        /// <param name="set">The set found, or null</param>
        /// <returns>true if found false otherwise.</returns>
        public bool TryGetByDimensionality(IDimension dim, out Set set)
        {
            // set is set to null first so the out value is defined when nothing matches.
            if (dim == null) Exceptions.NullReference("dim");
            set = null;
            for (int i = 0; i < Count; i++)
            {
                // Only the first set on the dimension is returned, even if later ones share it.
                if (this[i].Dimensionality.Equals(dim))
                {
                    set = this[i];
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the slicer collection of the sets in this collection
        /// </summary>
        /// <returns>A new instance with the members of this collection</returns>
        public SlicerCollection SlicerCollection
        {
            get
            {
                SlicerCollection sc = new SlicerCollection();
                for (int i = 0; i < base.Count; i++)
                {
                    sc.Add(this[i].Slicer);
                }
                return sc;
            }
        }
        /// <summary>
        /// Returns the set with a particular dimensionality
        /// </summary>
        /// <param name="dimension">The dimension to look for</param>
        /// <returns>The Set if found otherwise null</returns>
        public Set FindSetByDimensionality(IDimension dimension)
        {
            Set set = null;
            for (int i = 0; i < list.Count; i++)
            {
                // A null dimension is passed to Equals as it is. No match gives null.
                if (this[i].Dimensionality.Equals(dimension))
                {
                    return list[i] as Set;
                }
            }
            return set;
        }

        /// <summary>
        /// Returns the set with with a dimension that was added to this SetCollection 
        /// because it it is a measure
        /// </summary>
        /// <returns>The Set if found otherwise null</returns>
        public Set FindSetMeasure()
        {
            Set set = null;
            for (int i = 0; i < list.Count; i++)
            {
                // The first set whose dimension is a measure wins.
                if (this[i].Dimensionality.DimensionType == DimensionTypes.Measure)
                {
                    return list[i] as Set;
                }
            }
            return set;
        }

        #region adding methods
        /// <summary>
        /// Adds a set to the collection
        /// </summary>
        /// <param name="iSet">The set to add</param>
        /// <param name="overrideExisting">If the set uniq already exists we override 
        /// the existing set? false=It will throw and exception</param>
        public void Add(Set iSet,bool overrideExisting)
        {
            // The old set is only removed when overrideExisting is true. Otherwise a duplicate
            // UniqueID goes straight to BAdd.
            if (overrideExisting && this.ContainsKey(iSet.UniqueID))
            {
                 this.Remove(iSet.UniqueID);
            }
            BAdd(iSet);
        }

        /// <summary>
        /// Adds a set to the collection
        /// </summary>
        /// <param name="iSet">The set to add</param>
        public void Add(Set iSet)
        {
            BAdd(iSet);
        }

        /// <summary>
        /// Inserts a set in a specific position
        /// </summary>
        /// <param name="index">The position of the set</param>
        /// <param name="set">The set to add</param>
        public void Insert(int index, Set set)
        {
            BInsert(index, set);
        }
        /// <summary>
        /// Adds a list of sets to the collection, removing previous dimensions 
        /// in the collection that occur in these sets
        /// </summary>
        /// <param name="sets">The list of sets to add</param>
        public void AddAndReplace(IEnumerable<Set> sets)
        {
            if (sets == null) throw Exceptions.NullReference("sets");
            foreach (Set item in sets)
                AddAndReplace(item);
        }
        /// <summary>
        /// Adds a list of sets to the collection, removing previous dimensions 
        /// in the collection that occur in these sets
        /// </summary>
        /// <param name="sets">The list of sets to add</param>
        public void AddAndReplace(SetCollection sets)
        {
            if (sets == null) throw Exceptions.NullReference("sets");
            for (int i = 0; i < sets.Count; i++)
                AddAndReplace(sets[i]);
        }
        /// <summary>
        /// Adds a set to the collection assuming a previous set on the same dimension 
        /// is already there
        /// </summary>
        /// <param name="s">The set to add</param>
        public void AddAndReplace(Set s)
        {
            if (s == null) throw Exceptions.NullReference("s");
            // Removal comes first so that at most one set stays on the dimension, and the new set
            // ends up at the end of the list.
            RemoveSetsByDimensionality(s.Dimensionality);
            Add(s);
        }

        /// <summary>
        /// Adds a list of sets to this collection.
        /// </summary>
        /// <param name="c">An enumerable list of Sets</param>
        /// <param name="overrideExisting">If the set uniq already exists we override 
        /// the existing set? false=It will throw and exception</param>
        public void Add(IEnumerable<Set> c,bool overrideExisting)
        {
            // A null argument throws NullReferenceException here, not an argument exception.
            if (c == null)
            {
                throw new NullReferenceException("Non null params");
            }
            foreach( Set set in c)
                Add(set,overrideExisting);
        }

        /// <summary>
        /// Adds a list of sets to this collection.
        /// </summary>
        /// <param name="c">An enumerable list of Sets</param>
        public void Add(IEnumerable<Set> c)
        {
            if (c == null)
            {
                throw new NullReferenceException("Non null params");
            }
            foreach (Set set in c)
                Add(set);
        }

        /// <summary>
        /// Appends the sets of another set collection.
        /// </summary>
        public void Add(SetCollection c)
        {
            Add((IEnumerable<Set>)c);
        }

        /// <summary>
        /// Appends a collection to this list...no matter what the specifics are
        /// </summary>
        /// <param name="c">The collection whose sets are appended</param>
        public void Add(IAssignableEnumerator c)
        {
            if (c == null)
            {
                throw new NullReferenceException("Non null params");
            }
            // Items that are not Sets are skipped without an error.
            for (int i = 0; i < c.Count; i++)
                if (c[i] is Set)
                    this.Add(c[i] as Set);
        }
        #endregion

        #region remove methods
        /// <summary>
        /// We dont check for dimensionality
        /// </summary>
        /// <param name="existingSet">The set to replace</param>
        /// <param name="newSet">The set that takes its place</param>
        public void Replace(Set existingSet, Set newSet)
        {
            // The new set takes the old one's place without checking that both share a
            // dimensionality.
            BReplace(existingSet, newSet);
        }
        /// <summary>
        /// Removes the set from the collection.
        /// </summary>
        /// <param name="iSet">The set to remove.</param>
        public void Remove(Set iSet)
        {
            BRemove(iSet);
        }
        /// <summary>
        /// Removes the set stored under the given UniqueID key.
        /// </summary>
        public void Remove(string uniqueid)
        {
            BRemoveKey(uniqueid);
        }

        /// <summary>
        /// Removes a set by index
        /// </summary>
        /// <param name="index">The index of the set to remove</param>
        public void RemoveAt(int index)
        {
            BRemoveAt(index);
        }

        /// <summary>
        /// Removes all the sets within this collection
        /// </summary>
        public void Clear()
        {
            BClear();
        }
        #endregion

        #region finding method
        /// <summary>
        /// Determines whether the set is within this collection or not.
        /// </summary>
        /// <param name="iSet">The set to look for.</param>
        /// <returns>True if the set is found false otherwise.</returns>
        public bool Contains(Set iSet)
        {
            return BContains(iSet);
        }
        /// <summary>
        /// Determines whether the set/key provided is present in this collection or not
        /// </summary>
        /// <param name="key">The key to search.</param>
        /// <returns><b>true</b> if the set/key is found in this collection otherwise <b>false</b>.</returns>
        public bool ContainsKey(string key)
        {
            return BContainsKey(key);
        }

        public bool ContainsKey(object key)
        {
            return ContainsKey(key as string);
        }
        #endregion

        /// <summary>
        /// Transforms the SetCollection into an array of parameters fit for 
        /// used the QuestionComposition parameterization
        /// </summary>
        /// <returns>An AssignableCollection made up of the members of 
        /// the SetCollection</returns>
        public AssignableCollection ToAssignableCollection()
        {
            AssignableCollection collection = new AssignableCollection();
            for (int i = 0; i < this.Count; i++)
                collection.Add(this[i]);
            return collection;
        }

        /// <summary>
        /// Transforms the SetCollection into an AssignableCollection
        /// </summary>
        /// <returns>An AssignableCollection made up of the members of 
        /// the SetCollection</returns>
        public AssignableCollection ToCollection()
        {
            AssignableCollection collection = new AssignableCollection(Count);
            // The result holds the same Set instances, in order; nothing is cloned.
            collection.InsertRange(0, this);
            return collection;
        }

        /// <summary>
        /// Transforms the SetCollection into an array of parameters fit for 
        /// used the QuestionComposition parameterization
        /// </summary>
        /// <returns>An array of <see cref="IAssignable"/> made up of the members of 
        /// the SetCollection</returns>
        public IAssignable[] ToArray()
        {
            // This fails if the list holds anything that is not an IAssignable.
            return (IAssignable[])list.ToArray(typeof(IAssignable));
        }

        #region IAssignableEnumerator Members
        IAssignable IAssignableEnumerator.this[int index]
        {
            get { return BGetElementAt(index) as IAssignable; }
        }

        #region IAssignableCollection Members
        void IAssignableCollection.Add(IAssignable assignable)
        {
            // A non-Set argument reaches Add as null.
            Add(assignable as Set);
        }

        void IAssignableCollection.Remove(IAssignable assignable)
        {
            Remove(assignable as Set);
        }

        void IAssignableCollection.Insert(int index, IAssignable assignable)
        {
            // The value is cast directly, so an IAssignable that is not an IDictionaryElement
            // throws InvalidCastException.
            BInsert(index, (IDictionaryElement)assignable);
        }
        #endregion

        #endregion

		#region IEnumerable<Set> Members

		IEnumerator<Set> IEnumerable<Set>.GetEnumerator()
		{
			// OfType skips list entries that are not Sets.
			return list.OfType<Set>().GetEnumerator();
		}

		#endregion

        #region IEnumerable<IAssignable> Members

        IEnumerator<IAssignable> IEnumerable<IAssignable>.GetEnumerator()
        {
            return list.OfType<IAssignable>().GetEnumerator();
        }

        #endregion

        #region meged classes
        /// <summary>
        /// Combines an IEnumerable of SetCollections into a single SetCollection
        /// </summary>
        /// <param name="sets">The data to combine</param>
        /// <returns>A new SetCollection holding the sets of all collections</returns>
        public static SetCollection Combine(IEnumerable<SetCollection> sets)
        {
            SetCollection res = new SetCollection();

            // A null input gives an empty collection instead of throwing.
            if (sets == null)
                return res;

            // Sets are added with plain Add, in input order, so duplicate keys across collections
            // are not replaced.
            foreach (IEnumerable<Set> l in sets.Cast<IEnumerable<Set>>())
                res.Add(l);

            return res;
        }

        int IAssignableEnumerator.Count
        {
            get { return base.Count; }
        }
        #endregion
    }
}
