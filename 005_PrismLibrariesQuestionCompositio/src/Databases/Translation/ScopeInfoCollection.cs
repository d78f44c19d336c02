using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    /// <summary>
    /// An ordered set of <see cref="ScopeInfo"/> entries: the background scope of an aggregation,
    /// or one axis of a query. An axis is visible when its dimensions appear in the result.
    /// </summary>
    public class ScopeInfoCollection : List<ScopeInfo>
    {
        private bool isVisible = true;

        public ScopeInfoCollection()
        {
        }

        /// <summary>
        /// One entry for each slicer of <paramref name="slicers"/>.
        /// </summary>
        public ScopeInfoCollection(SlicerCollection slicers)
            : this(slicers, false)
        {
        }

        public ScopeInfoCollection(SlicerCollection slicers, bool isVisible)
        {
            if (slicers != null)
            {
                foreach (ISlicer slicer in slicers)
                    this.Add(new ScopeInfo(slicer));
            }
            this.isVisible = isVisible;
        }

        public ScopeInfoCollection(ISlicer slicer)
        {
            this.Add(new ScopeInfo(slicer));
        }

        public bool IsVisible
        {
            get { return isVisible; }
            set { isVisible = value; }
        }

        /// <summary>
        /// The slicers of the entries, in order.
        /// </summary>
        public SlicerCollection GetSlicers()
        {
            SlicerCollection slicers = new SlicerCollection();
            foreach (ScopeInfo info in this)
                slicers.Add(info.Slicer);
            return slicers;
        }

        /// <summary>
        /// The dimensions of the entries, each once.
        /// </summary>
        public DimensionReadOnlyCollection Dimensions
        {
            get { return GetDimensions(new ScopeInfoCollection[] { this }); }
        }

        /// <summary>
        /// Each entry in a collection of its own, with the visibility of this collection.
        /// </summary>
        public List<ScopeInfoCollection> GetSeparateCollections()
        {
            List<ScopeInfoCollection> result = new List<ScopeInfoCollection>();
            foreach (ScopeInfo info in this)
            {
                ScopeInfoCollection single = new ScopeInfoCollection();
                single.Add(info);
                single.IsVisible = this.isVisible;
                result.Add(single);
            }
            return result;
        }

        /// <summary>
        /// The entries whose slicer is on <paramref name="dimension"/>.
        /// </summary>
        public ScopeInfoCollection GetByDimension(IDimension dimension)
        {
            ScopeInfoCollection result = new ScopeInfoCollection();
            result.IsVisible = this.isVisible;
            foreach (ScopeInfo info in this)
            {
                if (IsOnDimension(info, dimension))
                    result.Add(info);
            }
            return result;
        }

        /// <summary>
        /// The entries whose slicer is not on <paramref name="dimension"/>.
        /// </summary>
        public ScopeInfoCollection GetWithoutDimension(IDimension dimension)
        {
            ScopeInfoCollection result = new ScopeInfoCollection();
            result.IsVisible = this.isVisible;
            foreach (ScopeInfo info in this)
            {
                if (!IsOnDimension(info, dimension))
                    result.Add(info);
            }
            return result;
        }

        /// <summary>
        /// The entries whose slicer is on none of <paramref name="dimensions"/>.
        /// </summary>
        public ScopeInfoCollection GetWithoutDimensions(DimensionReadOnlyCollection dimensions)
        {
            ScopeInfoCollection result = new ScopeInfoCollection();
            result.IsVisible = this.isVisible;
            foreach (ScopeInfo info in this)
            {
                if (info.Slicer.Dimensionality == null || !dimensions.Contains(info.Slicer.Dimensionality.UniqueID))
                    result.Add(info);
            }
            return result;
        }

        /// <summary>
        /// Each entry replaced by all members of its dimension (Descendants of the last level).
        /// </summary>
        public ScopeInfoCollection GetAsDescendantSlicers()
        {
            ScopeInfoCollection result = new ScopeInfoCollection();
            result.IsVisible = this.isVisible;
            foreach (ScopeInfo info in this)
                result.Add(new ScopeInfo(DescendantsSlicer.Create(info.Slicer.Dimensionality.LastLevel)));
            return result;
        }

        public static List<ScopeInfoCollection> GetVisible(IEnumerable<ScopeInfoCollection> collections)
        {
            List<ScopeInfoCollection> result = new List<ScopeInfoCollection>();
            foreach (ScopeInfoCollection c in collections)
            {
                if (c != null && c.IsVisible)
                    result.Add(c);
            }
            return result;
        }

        public static List<ScopeInfoCollection> GetWithoutEmpties(IEnumerable<ScopeInfoCollection> collections)
        {
            List<ScopeInfoCollection> result = new List<ScopeInfoCollection>();
            foreach (ScopeInfoCollection c in collections)
            {
                if (c != null && c.Count > 0)
                    result.Add(c);
            }
            return result;
        }

        /// <summary>
        /// The dimensions of all entries of all collections, each once, in order of appearance.
        /// </summary>
        public static DimensionReadOnlyCollection GetDimensions(IEnumerable<ScopeInfoCollection> collections)
        {
            DimensionReadOnlyCollection result = new DimensionReadOnlyCollection();
            foreach (ScopeInfoCollection c in collections)
            {
                if (c == null)
                    continue;
                foreach (ScopeInfo info in c)
                {
                    IDimension dimension = info.Slicer.Dimensionality;
                    if (dimension != null && !result.Contains(dimension.UniqueID))
                        result.Add(dimension);
                }
            }
            return result;
        }

        private static bool IsOnDimension(ScopeInfo info, IDimension dimension)
        {
            IDimension d = info.Slicer.Dimensionality;
            if (d == null || dimension == null)
                return d == dimension;
            return d == dimension || d.UniqueID == dimension.UniqueID;
        }
    }
}
