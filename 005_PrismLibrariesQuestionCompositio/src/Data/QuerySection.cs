/*
 * Groups the slicers of one section of a query together with its drill, exclude and sorting
 * settings, and derives the section's dimension and levels from those slicers. A change to the
 * slicer collection raises OnModified, which clears the cached dimension and levels so that they
 * are rebuilt from the current slicers. The drill and exclude collections are created empty on
 * first read, so callers never receive null from those getters.
 */
using System;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Sorting;

namespace Prism.Libraries.QuestionComposition.Data
{
    public sealed class QuerySection
    {
        #region fields
        private SlicerCollection slicers;
        private IMemberEnumerator membersToDrill;
        private IMemberEnumerator membersToExclude;
        private LevelReadOnlyCollection levels;
        private IDimension dimension;
        private System.Collections.Generic.List<IMember> sortingTuple;
        SortingType sortType;
        #endregion fields

        #region constructor
        public QuerySection()
        {
            slicers = new SlicerCollection();
            // Subscribing here is what keeps the cached Dimension in step with later slicer edits.
            slicers.OnModified += Slicers_OnModified;
            membersToDrill = null;
            membersToExclude = null;
            sortingTuple = new System.Collections.Generic.List<IMember>();
        }

        /// <summary>
        /// Each slicer is added through the Slicers property after the parameterless constructor
        /// has run, so the modification handler is already attached.
        /// </summary>
        public QuerySection(params ISlicer[] slicers) : this()
        {
            foreach (ISlicer slicer in slicers)
            {
                this.Slicers.Add(slicer);
            }
        }
        #endregion constructor

        #region event handlers
        private void Slicers_OnModified(DictionaryEventArgs e)
        {
            levels = null;
            dimension = null;
        }
        #endregion event handlers

        #region methods
        /// <summary>
        /// Rebuilds the list on every call, so the levels field set to null by the modification
        /// handler is not read here. Levels from the slicers come first, then levels taken from the
        /// drill members. Duplicates are dropped by UniqueName.
        /// </summary>
        public LevelReadOnlyCollection GetLevels()
        {
            levels = new LevelReadOnlyCollection();
            for (int i = 0; i < slicers.Count; i++)
            {
                LevelReadOnlyCollection tmpLevels = slicers[i].GetLevels();
                for (int j = 0; j < tmpLevels.Count; j++)
                {
                    if (!levels.Contains(tmpLevels[j].UniqueName))
                    {
                        levels.Add(tmpLevels[j]);
                    }
                }
            }

            // Example: a drill member on level ordinal 1 of a three-level dimension adds levels 1
            // and 2. A member on ordinal 2 adds only level 2.
            for (int i = 0; i < this.MembersToDrill.Count; i++)
            {
                ILevel parentLevel = this.MembersToDrill[i].ParentLevel;
                if (!levels.Contains(parentLevel.UniqueName))
                {
                    levels.Add(parentLevel);
                }
                // Adds the level at Ordinal + 1 when it exists; a member on the deepest level
                // has no level below it.
                if (parentLevel.Ordinal + 1 < this.MembersToDrill[i].ParentDimension.Levels.Count)
                {
                    ILevel childLevel = this.MembersToDrill[i].ParentDimension.Levels[parentLevel.Ordinal + 1];
                    if (!levels.Contains(childLevel.UniqueName))
                    {
                        levels.Add(childLevel);
                    }
                }
            }

            return levels;
        }

        #endregion methods

        #region properties
        public SlicerCollection Slicers
        {
            get { return slicers; }
        }

        /// <summary>
        /// The dimension is the Dimensionality of the first slicer and stays cached until the
        /// slicers change.
        /// </summary>
        public IDimension Dimension
        {
            get
            {
                if (dimension == null)
                {
                    // An empty section returns null without caching anything. A first slicer whose
                    // Dimensionality is null leaves the cache empty too, so that slicer is read
                    // again on the next call.
                    if (this.Slicers.Count == 0) { return null; }
                    dimension = this.Slicers[0].Dimensionality; 
                }
                return dimension;
            }
        }

        public DimensionReadOnlyCollection DimensionalScope
        {
            get
            {
                DimensionReadOnlyCollection ds; 
                // When Dimension is null, an empty collection is returned even if later slicers
                // have a dimensional scope. Otherwise the scopes of all slicers are merged,
                // without duplicates by UniqueName.
                if (this.Dimension != null)
                {
                    ds = new DimensionReadOnlyCollection();
                    for (int i = 0; i < this.Slicers.Count; i++)
                    {
                        DimensionReadOnlyCollection dims = this.Slicers[i].DimensionalScope;
                        for (int j = 0; j < dims.Count; j++)
                        {
                            if (!ds.Contains(dims[j].UniqueName))
                                ds.Add(dims[j]);
                        }
                    }
                }
                else
                {
                    ds = new DimensionReadOnlyCollection();
                }
                return ds;
				
            }
        }

        public IMemberEnumerator MembersToDrill
        {
            get
            {
                if (membersToDrill == null)
                {
                    membersToDrill = new MemberCollection();
                }
                return membersToDrill;
            }
            // Assigning null is allowed; the getter then replaces it with a new empty collection
            // on the next read.
            set
            {
                membersToDrill = value;
            }
        }

        public IMemberEnumerator MembersToExclude
        {
            get
            {
                if (membersToExclude == null)
                {
                    membersToExclude = new MemberCollection();
                }

                return membersToExclude;
            }
            set
            {
                membersToExclude = value;
            }
        }

        public System.Collections.Generic.List<IMember> SortingTuple
        {
            get { return sortingTuple; }
            set { sortingTuple = value; }
        }

        public SortingType SortingType
        {
            get { return sortType; }
            set { sortType = value; }
        }
        #endregion properties
    }
}
