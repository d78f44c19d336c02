/*
 * Holds the ordered sections of a query and answers questions about them by dimension: the
 * distinct dimensions, the sections of one dimension, and the measures. The distinct-dimension
 * list and the per-dimension subsets are cached. Each single-item change clears the dimension list
 * and the cached subsets for the dimensions involved, and then raises an added or removed event.
 * Range changes clear every cache and raise no event. Through ISlicerEnumerator, each section
 * appears as its first slicer.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Data
{
    public sealed class QuerySectionCollection : Prism.Runtime.Common.Collections.CollectionBase, ISlicerEnumerator
    {
        #region Constructors

        /// <summary>
        /// The default initial capacity is 5 elements.
        /// </summary>
        public QuerySectionCollection()
            : this(5)
        {
        }

        public QuerySectionCollection(int capacity)
            : base()
        {
            list = new ArrayList(capacity);

            // This maps a dimension object to the cached subset returned by
            // GetCollectionForDimension.
            _ListPerDimension = new Hashtable();
            dimensions = null;
        }

        #endregion

        #region Methods

        public IEnumerable<ISlicer> GetNonMeasuresSlicers()
        {
            // A slicer with no dimensionality counts as non-measure and is included here.
            // GetWithoutMeasures, by contrast, drops sections whose dimension is null.
            return this.OfType<QuerySection>().SelectMany(qs => qs.Slicers.Cast<ISlicer>()
                            .Where(slicer => slicer.Dimensionality == null || slicer.Dimensionality.DimensionType != DimensionTypes.Measure));
        }

        public void Add(QuerySection querySection)
        {
            BAdd(querySection);
            dimensions = null;

            IDimension dimension = querySection.Dimension;
            // Only the subset of the added section's dimension is dropped. Cached subsets for
            // other dimensions stay valid.
            if (dimension != null && _ListPerDimension.Contains(dimension))
            {
                _ListPerDimension.Remove(dimension);
            }

            OnQuerySectionAddedEvent.Raise(this, new QuerySectionEventArgs(querySection));
        }

        public void AddRange(QuerySectionCollection querySections)
        {
            // Range changes reset the dimension list and all per-dimension caches. They raise no
            // events.
            InsertRange(Count, querySections);
        }

        /// <summary>
        /// Each slicer becomes a section of its own through Add, so one added event is raised for
        /// every slicer. The other AddRange overload raises none.
        /// </summary>
        public void AddRange(IEnumerable<ISlicer> slicers)
        {
            foreach (ISlicer slicer in slicers)
            {
                Add(new QuerySection(slicer));
            }
        }

        /// <summary>
        /// The subset is filled by the base class into a fresh collection, so its caches start
        /// empty and no events are raised on this collection.
        /// </summary>
        public QuerySectionCollection GetRange(int index, int count)
        {
            QuerySectionCollection qscSubCollection = new QuerySectionCollection();

            BGetRange(index, count, qscSubCollection);
            return qscSubCollection;
        }

        public void Remove(QuerySection querySection)
        {
            BRemove(querySection);
            dimensions = null;

            IDimension dimension = querySection.Dimension;
            if (dimension != null && _ListPerDimension.Contains(dimension))
            {
                _ListPerDimension.Remove(dimension);
            }

            OnQuerySectionRemovedEvent.Raise(this, new QuerySectionEventArgs(querySection));
        }

        public void RemoveAt(int index)
        {
            // The section is read before removal so that its dimension cache can be cleared and
            // the removed event can carry it.
            QuerySection querySection = BGetElementAt(index) as QuerySection;
            BRemoveAt(index);
            dimensions = null;

            IDimension dimension = querySection.Dimension;
            if (dimension != null && _ListPerDimension.Contains(dimension))
            {
                _ListPerDimension.Remove(dimension);
            }

            OnQuerySectionRemovedEvent.Raise(this, new QuerySectionEventArgs(querySection));
        }

        /// <summary>
        /// The caches for both the old and the new section's dimensions are cleared. The removed
        /// event is raised before the added event.
        /// </summary>
        public void Replace(QuerySection newSection, QuerySection oldSection)
        {
            BReplace(newSection, oldSection);
            dimensions = null;

            IDimension dimension = oldSection.Dimension;
            if (dimension != null && _ListPerDimension.Contains(dimension))
            {
                _ListPerDimension.Remove(dimension);
            }

            dimension = newSection.Dimension;
            if (dimension != null && _ListPerDimension.Contains(dimension))
            {
                _ListPerDimension.Remove(dimension);
            }

            OnQuerySectionRemovedEvent.Raise(this, new QuerySectionEventArgs(oldSection));
            OnQuerySectionAddedEvent.Raise(this, new QuerySectionEventArgs(newSection));
        }

        public void Insert(int index, QuerySection querySection)
        {
            BInsert(index, querySection);
            dimensions = null;

            IDimension dimension = querySection.Dimension;
            if (dimension != null && _ListPerDimension.Contains(dimension))
            {
                _ListPerDimension.Remove(dimension);
            }

            OnQuerySectionAddedEvent.Raise(this, new QuerySectionEventArgs(querySection));
        }

        /// <summary>
        /// This clears the whole per-dimension cache instead of looking at each inserted section's
        /// dimension.
        /// </summary>
        public void InsertRange(int index, QuerySectionCollection querySections)
        {
            BInsertRange(index, querySections.list);
            dimensions = null;
            _ListPerDimension.Clear();
        }

        public void Clear()
        {
            // Removing one section at a time raises a removed event for each section, so
            // subscribers see every section leave.
            while (Count > 0)
            {
                RemoveAt(0);
            }
            _ListPerDimension.Clear();
            dimensions = null;
        }

        public bool Contains(QuerySection querySection)
        {
            return BContains(querySection);
        }

        public int IndexOf(QuerySection querySection)
        {
            return BIndexOf(querySection);
        }

        public QuerySectionCollection GetWithoutMeasures()
        {
            QuerySectionCollection qscSubCollection = new QuerySectionCollection();

            for (int i = 0; i < this.Count; ++i)
            {
                QuerySection qs = this[i];
                // Sections with a null dimension are left out together with the measure sections.
                if (qs.Dimension != null && qs.Dimension.DimensionType != DimensionTypes.Measure)
                {
                    qscSubCollection.Add(qs);
                }
            }

            return qscSubCollection;
        }

        /// <summary>
        /// Cached per dimension until a change touches that dimension. Sections are
        /// matched by reference, so an equal but distinct dimension object gives a separate, likely
        /// empty result.
        /// </summary>
        public QuerySectionCollection GetCollectionForDimension(IDimension dimension)
        {
            if (dimension == null)
                throw new ArgumentNullException(GeneralExceptionStrings.ArgumentCannotBeNull("dimension"));

            QuerySectionCollection qscSubCollection = null;

            // A cached subset is returned as the same instance each time, so changes a caller
            // makes to it are seen by later callers.
            if (_ListPerDimension.Contains(dimension))
            {
                qscSubCollection = _ListPerDimension[dimension] as QuerySectionCollection;
            }
            else
            {
                qscSubCollection = new QuerySectionCollection();

                for (int i = 0; i < this.Count; ++i)
                {
                    if (object.ReferenceEquals(this[i].Dimension, dimension))
                    {
                        qscSubCollection.Add(this[i]);
                    }
                }
                // An empty result is cached too. A dimension with no sections is therefore not
                // scanned again until a change clears its entry.
                _ListPerDimension.Add(dimension, qscSubCollection);
            }

            return qscSubCollection;
        }

        /// <summary>
        /// Find the querysection (if any) in which the slicer belongs to.  If the slicer is not found
        /// in the querysections, this method returns null.
        /// </summary>
        /// <param name="slicer">The slicer</param>
        /// <returns></returns>
        public QuerySection FindSectionBySlicer(ISlicer slicer)
        {
            if (slicer == null)
                throw new ArgumentNullException(GeneralExceptionStrings.ArgumentCannotBeNull("slicer"));

            // A slicer with no dimensionality has no cached subset to search, so it is reported as
            // not found.
            if (slicer.Dimensionality == null)
                return null;

            QuerySectionCollection sectionsForSlicerDimension = this.GetCollectionForDimension(slicer.Dimensionality);
            for (int i = 0; i < sectionsForSlicerDimension.Count; i++)
            {
                if (sectionsForSlicerDimension[i].Slicers.Contains(slicer))
                {
                    return sectionsForSlicerDimension[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Joins the expression of each section's first slicer with commas, in section order. For
        /// example, two sections whose slicers give the expressions A and B produce "A,B". An empty
        /// collection gives an empty string.
        /// </summary>
        public string GetUalExpression()
        {
            if (Count == 0)
                return string.Empty;

            StringBuilder ss = new StringBuilder();
            ss.Append(this[0].Slicers[0].ToExpression());
            for (int i = 1; i < Count; i++)
            {
                ISlicer s = this[i].Slicers[0];
                ss.Append(",");
                ss.Append(s.ToExpression());
            }
            return ss.ToString();
        }

        #endregion

        #region Events

        /// <summary>
        /// Subscribers are stored in these WeakEvent objects, and the public events only add
        /// handlers to them or remove handlers from them.
        /// </summary>
        private WeakEvent<QuerySectionEventArgs> OnQuerySectionAddedEvent = new WeakEvent<QuerySectionEventArgs>("OnQuerySectionAdded");
        public event QuerySectionEventHandler OnQuerySectionAdded
        {
            add { this.OnQuerySectionAddedEvent.Add(value); }
            remove { this.OnQuerySectionAddedEvent.Remove(value); }
        }

        private WeakEvent<QuerySectionEventArgs> OnQuerySectionRemovedEvent = new WeakEvent<QuerySectionEventArgs>("OnQuerySectionRemoved");
        public event QuerySectionEventHandler OnQuerySectionRemoved
        {
            add { this.OnQuerySectionRemovedEvent.Add(value); }
            remove { this.OnQuerySectionRemovedEvent.Remove(value); }
        }

        #endregion

        #region Accessors

        public QuerySection this[int index]
        {
            get { return BGetElementAt(index) as QuerySection; }
        }

        public DimensionReadOnlyCollection Dimensions
        {
            get
            {
                // Distinct non-null section dimensions are collected in order of first appearance.
                // Dimensions are compared with Contains on the collection.
                if (dimensions == null)
                {
                    for (int i = 0; i < this.Count; ++i)
                    {
                        if (this[i].Dimension != null)
                        {
                            if (dimensions == null)
                            {//this assignment only takes place for the first non-null section dimension
                                {
                                    DataSource disregard_result_see_comments = this[i].Dimension.ParentDataSource;//the result is unused; the access loads the data source
                                }
                                dimensions = new DimensionReadOnlyCollection();
                            }

                            if (!dimensions.Contains(this[i].Dimension))
                            {
                                dimensions.Add(this[i].Dimension);
                            }
                        }
                    }
                }

                // When no section has a dimension, an empty collection is stored, so later calls
                // return it without scanning again until a change resets the field.
                if (dimensions == null)
                {
                    dimensions = new DimensionReadOnlyCollection();
                }

                return dimensions;
            }
        }

        /// <summary>
        /// This is true when any distinct section dimension is of the measure type. It uses the
        /// cached Dimensions list.
        /// </summary>
        public bool HasMeasures
        {
            get
            {
                DimensionReadOnlyCollection dimColl = this.Dimensions;
                for (int i = 0; i < dimColl.Count; ++i)
                {
                    if (dimColl[i].DimensionType == DimensionTypes.Measure)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Every slicer of every section is included, not just the first slicer of each section.
        /// </summary>
        public IEnumerable<ISlicer> Slicers
        {
            get
            {
                return this.OfType<QuerySection>().SelectMany(qs => qs.Slicers.OfType<ISlicer>());
            }
        }

        public IEnumerable<IMemberExpression> Measures
        {
            get
            {
                // Only the first member slicer on a measure dimension with an assigned selection
                // is used. Measures chosen in any later slicer are not returned.
                var selection = this.OfType<QuerySection>().SelectMany(qs => qs.Slicers.OfType<MemberSlicer>())
                    .Where(ms
                        =>
                        ms.Dimensionality != null
                        && ms.Dimensionality.DimensionType == DimensionTypes.Measure
                        && ms.Parameters[MemberSlicerParameterInfo.Selection].IsAssigned).FirstOrDefault();
                // Selection items that are not member expressions are skipped, and no matching
                // slicer gives an empty sequence.
                return selection == null
                    ? Enumerable.Empty<IMemberExpression>()
                    : selection.Parameters[MemberSlicerParameterInfo.Selection].Value
                        .OfType<IMemberExpression>();
            }
        }

        #endregion

        #region Fields

        private Hashtable _ListPerDimension;

        private DimensionReadOnlyCollection dimensions;

        #endregion

        #region ISlicerCollection Members

        /// <summary>
        /// Each section shows up as its first slicer only.
        /// </summary>
        ISlicer ISlicerEnumerator.this[int index]
        {
            get { return this[index].Slicers[0]; }
        }

        /// <summary>
        /// The count is the number of sections, not the number of slicers.
        /// </summary>
        int ISlicerEnumerator.Count
        {
            get { return base.Count; }
        }

        /// <summary>
        /// Takes the first slicer of each section and skips sections that have no slicers, so the
        /// result can be shorter than Count.
        /// </summary>
        public SlicerCollection GetSlicers()
        {
            SlicerCollection slicers = new SlicerCollection();
            for (int i = 0; i < this.Count; i++)
            {
                QuerySection qs = this[i];
                if (qs.Slicers.Count > 0)
                {
                    slicers.Add(qs.Slicers[0]);
                }
            }

            return slicers;
        }

        #endregion
    }

    /// <summary>
    /// Carries the section that was added or removed to the handlers of the collection's events.
    /// </summary>
    public class QuerySectionEventArgs : EventArgs
    {
        #region Attributes

        private QuerySection _QuerySection;

        #endregion

        #region Constructor

        public QuerySectionEventArgs(QuerySection querySection)
        {
            _QuerySection = querySection;
        }

        #endregion

        #region Accessors

        public QuerySection QuerySection
        {
            get { return _QuerySection; }
        }

        #endregion
    }
}
