using System.Collections.Generic;

namespace LanveRel.InformationSourceManager.Tools
{
    using System;
    using System.Dynamic;
    using System.Drawing;
    using LanveRel.InformationSourceManager.Documents;
    using LanveRel.InformationSourceManager.Dimensions;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Calculations;
    using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
    using Prism.Libraries.QuestionComposition.Data.Parameterization;
    using Prism.Libraries.QuestionComposition.Data.Slicers;
    using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;
    using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
    using Prism.Libraries.QuestionComposition.Data.Time;
    using Prism.Runtime.Base.Exceptions;
    using Prism.Runtime.Common.Resources;
    /// <summary>
    /// Provides helper functions related to <see cref="ISlicer"/> manipulations.
    /// </summary>
    public static class SlicerTools
    {
        #region constants

        /// <summary>
        /// Gets the name of the embedded resource that hosts the slicer names.
        /// </summary>
        public const string SlicerNamesResource = "Prism.Runtime.Common.Resources.UI.QuestionComposition.SlicerNames";

        /// <summary>
        /// The intersection image key.
        /// </summary>
        private const string IntersectionImageKey = "QuestionComposition.slicer_intersection_small.png";

        /// <summary>
        /// The exception image key.
        /// </summary>
        private const string ExceptionImageKey = "QuestionComposition.exception_slicer_small.png";

        /// <summary>
        /// The union image key.
        /// </summary>
        private const string UnionImageKey = "QuestionComposition.slicer_union_small.png";

        #region filter

        /// <summary>
        /// The filter by measure image key
        /// </summary>
        private const string FilterByMeasureImageKey = "QuestionComposition.slicer_filter_small.png";

        /// <summary>
        /// The filter by label image key
        /// </summary>
        private const string FilterByLabelImageKey = "QuestionComposition.slicer_filter_small.png";

        /// <summary>
        /// The filter by value image key
        /// </summary>
        private const string FilterByValueImageKey = "QuestionComposition.slicer_filter_small.png";

        /// <summary>
        /// The filter by attribute image key
        /// </summary>
        private const string FilterByAttributeImageKey = "QuestionComposition.slicer_filter_small.png";
        #endregion

        #region ranking

        /// <summary>
        /// The top ranking image key.
        /// </summary>
        private const string TopRankingImageKey = "QuestionComposition.slicer_top_ranking_small.png";

        /// <summary>
        /// The bottom ranking image key.
        /// </summary>
        private const string BottomRankingImageKey = "QuestionComposition.slicer_bottom_ranking_small.png";

        /// <summary>
        /// The top percentile image key.
        /// </summary>
        private const string TopPercentileImageKey = "QuestionComposition.slicer_top_percentile_small.png";

        /// <summary>
        /// The bottom percentile image key.
        /// </summary>
        private const string BottomPercentileImageKey = "QuestionComposition.slicer_bottom_percentile_small.png";
        #endregion

        #endregion

        #region converters

        /// <summary>
        /// Creates the dimension to slicer(s) map.
        /// </summary>
        /// <param name="input">The input <see cref="SlicerCollection"/> instance.</param>
        /// <returns>
        /// Dictionary holds dimension as key and list of the dimension's slicers as the value.
        /// </returns>
        public static Dictionary<IDimension, List<ISlicer>> ToMapByDimensionality(SlicerCollection input)
        {
            // Slicers with a null Dimensionality are skipped, so the map can hold fewer entries
            // than the input, and an empty input gives an empty map.
            PrismNullArgumentException.VerifyNotNull(input, "input");
            Dictionary<IDimension, List<ISlicer>> map = new Dictionary<IDimension, List<ISlicer>>(input.Count);
            List<ISlicer> group;
            for (int i = 0; i < input.Count; i++)
            {
                if (input[i].Dimensionality == null)
                {
                    continue;
                }

                // Slicers on the same dimension share one list, kept in the order they appear in
                // the input.
                if (!map.TryGetValue(input[i].Dimensionality, out group))
                {
                    group = new List<ISlicer>();
                    map.Add(input[i].Dimensionality, group);
                }

                group.Add(input[i]);
            }

            return map;
        }
        #endregion

        #region migration

        /// <summary>
        /// Determines whether the specified dimension can be migrated by the given destination <see cref="DataSourceDocument"/>.
        /// </summary>
        /// <param name="dim">The dimension.</param>
        /// <param name="ds_dest">The chosen destination data source document.</param>
        /// <returns>
        /// True, if migration possible, else - false.
        /// </returns>
        public static bool CanMigrate(IDimension dim, DataSourceDocument ds_dest)
        {
            // A null dimension is never migratable, which also covers a slicer whose
            // Dimensionality is null.
            if (dim == null)
            {
                return false;
            }

            // Calculated dimensions are refused before the destination is looked at, even when it
            // is their own data source.
            if (dim.DimensionType == DimensionTypes.Calculated)
            {
                return false;
            }

            // Same data source needs no lookup. ds_dest is not null-checked, so a null destination
            // throws here.
            if (ds_dest.DataSource == dim.ParentDataSource)
            {
                return true;
            }

            return ds_dest.DataSource.FindIdenticalDimension(dim) != null;
        }

        /// <summary>
        /// Determines whether the specified slicer can be migrated by the given destination data source document.
        /// </summary>
        /// <param name="slicer">The slicer.</param>
        /// <param name="ds_dest">The chosen destination data source document.</param>
        /// <returns></returns>
        public static bool CanMigrate(ISlicer slicer, DataSourceDocument ds_dest)
        {
            if (slicer == null)
            {
                return false;
            }

            // Both the dimension check and the slicer's own CanChangeDataSource flag must pass.
            return CanMigrate(slicer.Dimensionality, ds_dest) && slicer.CanChangeDataSource;
        }

        #endregion

        #region compare

        /// <summary>
        /// Determines whether the specified slicerA is equals to the specified slicerB.
        /// </summary>
        /// <param name="slicerA">The slicerA.</param>
        /// <param name="slicerB">The slicerB.</param>
        /// <returns>
        ///   <c>true</c> if the specified slicerA equals to the specified slicerB; otherwise, <c>false</c>.
        /// </returns>
        public static bool Equals(ISlicer slicerA, ISlicer slicerB)
        {
            PrismNullArgumentException.VerifyNotNull(slicerA, "slicerA");
            PrismNullArgumentException.VerifyNotNull(slicerB, "slicerB");
            // Equality is by UniqueID only, so two distinct instances with the same ID compare
            // equal.
            return slicerA.UniqueID.Equals(slicerB.UniqueID);
        }

        /// <summary>
        /// Determines whether the specified slicer is input of the other.
        /// </summary>
        /// <param name="slicerA">The slicerA.</param>
        /// <param name="slicerB">The slicerB.</param>
        /// <returns>
        ///   <c>true</c> if the specified slicer A is input if the specified slicer B; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsInput(ISlicer slicerA, ISlicer slicerB)
        {
            // A slicer counts as an input of itself. Both arguments must be non-null or Equals
            // throws.
            if (SlicerTools.Equals(slicerA, slicerB))
            {
                return true;
            }

            Parameter p = slicerA.InputParameter;
            if (p == null)
            {
                return false;
            }

            if (!p.IsAssigned)
            {
                return false;
            }

            // Recursive walk through the assigned input values. A value that is not an ISlicer
            // becomes null and makes the nested Equals throw, and a cycle of inputs would never
            // end.
            for (int i = 0; i < p.Value.Count; i++)
            {
                if (IsInput(p.Value[i] as ISlicer, slicerB))
                {
                    return true;
                }
            }

            return false;
        }

        #endregion

        #region images

        /// <summary>
        /// Gets the slicer init title.
        /// </summary>
        /// <param name="slicer">The slicer.</param>
        /// <returns></returns>
        public static string GetSlicerInitTitle(this ISlicer slicer)
        {
            PrismNullArgumentException.VerifyNotNull(slicer, "slicer");
            // The caption is first looked up by the runtime type name, and the branches below may
            // replace it.
            string caption = ResourceExtractor.GetString(SlicerNamesResource, slicer.GetType().ToString());

            if (slicer is FilterSlicer)
            {
                FilterTypes _type = FilterTools.GetFilterType(slicer as FilterSlicer);

                switch (_type)
                {
                    case FilterTypes.ByMeasure:
                        caption = ResourceExtractor.GetString(SlicerNamesResource, "FILTER_BY_MEASURE");
                        break;

                    case FilterTypes.ByLabel:
                        caption = ResourceExtractor.GetString(SlicerNamesResource, "FILTER_BY_LABEL");
                        break;

                    case FilterTypes.ByAttribute:
                        caption = ResourceExtractor.GetString(SlicerNamesResource, "FILTER_BY_ATTRIBUTE");
                        break;

                    case FilterTypes.ByValue:
                        caption = ResourceExtractor.GetString(SlicerNamesResource, "FILTER_BY_VALUE");
                        break;

                    // Unknown filter types keep the type-name caption.
                    default:
                        break;
                }
            }
            else if (slicer is MemberSlicer)
            {
                caption = MSTools.GetDefaultCaption(slicer as MemberSlicer);
            }
            else if (slicer is RangeSlicer)
            {
                var start = ((IParameterized)slicer).Parameters["Start Member"];
                var end = ((IParameterized)slicer).Parameters["End Member"];
                // The range caption is built only when both ends are assigned; otherwise the
                // type-name caption stays.
                if (start.IsAssigned && end.IsAssigned)
                {
                    // Each end shows its first value's caption, e.g. "10 - 20".
                    caption = (start.Value[0] as IMemberExpression).Caption + " - " + (end.Value[0] as IMemberExpression).Caption;
                }
                
            }

            // A missing resource or empty caption is shown as "N/A" rather than blank.
            if (string.IsNullOrEmpty(caption))
            {
                caption = "N/A";
            }

            return caption;
        }

        /// <summary>
        /// Gets the image small.
        /// </summary>
        /// <param name="slicer">The slicer.</param>
        /// <returns></returns>
        /// <exception cref="System.NotImplementedException"></exception>
        public static Image GetSlicerImageSmall(ISlicer slicer)
        {
            PrismNullArgumentException.VerifyNotNull(slicer, "slicer");

            // Type checks run in a fixed order, so a slicer matching several types gets the first
            // image listed.
            if (slicer is TopRankingSlicer)
            {
                return ResourceExtractor.GetImage(TopRankingImageKey);
            }

            if (slicer is BottomRankingSlicer)
            {
                return ResourceExtractor.GetImage(BottomRankingImageKey);
            }

            if (slicer is TopPercentileSlicer)
            {
                return ResourceExtractor.GetImage(TopPercentileImageKey);
            }

            if (slicer is BottomPercentileSlicer)
            {
                return ResourceExtractor.GetImage(BottomPercentileImageKey);
            }

            if (slicer is ExceptionSlicer)
            {
                return ResourceExtractor.GetImage(ExceptionImageKey);
            }

            if (slicer is UnionSlicer)
            {
                return ResourceExtractor.GetImage(UnionImageKey);
            }

            if (slicer is IntersectionSlicer)
            {
                return ResourceExtractor.GetImage(IntersectionImageKey);
            }

            // Descendants slicers use the generic dimension icon instead of a slicer image.
            if (slicer is DescendantsSlicer)
            {
                return ISImages.GetImage(ISImageTypes.Dimension);
            }
            
            if (slicer is FilterSlicer)
            {
                FilterTypes _type = FilterTools.GetFilterType(slicer as FilterSlicer);

                switch (_type)
                {
                    case FilterTypes.ByMeasure:
                        return ResourceExtractor.GetImage(FilterByMeasureImageKey);

                    case FilterTypes.ByLabel:
                        return ResourceExtractor.GetImage(FilterByLabelImageKey);

                    case FilterTypes.ByAttribute:
                        return ResourceExtractor.GetImage(FilterByAttributeImageKey);

                    case FilterTypes.ByValue:
                        return ResourceExtractor.GetImage(FilterByValueImageKey);

                    // All filter kinds currently share one image, so the default falls back to the
                    // measure key.
                    default:
                        return ResourceExtractor.GetImage(FilterByMeasureImageKey);
                }
            }

            if (slicer is MemberSlicer)
            {
                return ResourceExtractor.GetImage("ISM.group_small.png");
            }

            // Any slicer type not listed above throws, so a new slicer type needs an entry here.
            throw new NotImplementedException(slicer.GetType().Name);
        }
        #endregion

        /// <summary>
        /// Creates a descendants slicer.
        /// </summary>
        /// <param name="d">The d.</param>
        /// <returns></returns>
        public static ISlicer CreateDescendantsSlicer(IDimension d)
        {
            // d is not null-checked here. The slicer is built on the dimension's last level.
            DescendantsSlicer _s = DescendantsSlicer.Create(d.LastLevel);

            _s.Caption = MetadataCaptions.ResolveAllDimensionCaption(d);

            return _s;
        }

        /// <summary>
        /// Wraps with all function.
        /// </summary>
        /// <param name="d">The d.</param>
        /// <returns></returns>
        public static ISlicer WrapWithAllFunction(IDimension d)
        {
            PrismNullArgumentException.VerifyNotNull(d, "d");
            AllFunction _all_function = new AllFunction();

            // The whole dimension is passed to the All function, which is then wrapped as a group
            // slicer.
            _all_function.Parameters["Dimension Expression"].Assign(d);

            return MemberSlicer.CreateFromMember(_all_function);
        }

        /// <summary>
        /// Determines whether the specified slicer is dimension.
        /// </summary>
        /// <param name="s">The s.</param>
        /// <returns>
        ///   <c>true</c> if the specified s is dimension; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsDimension(this ISlicer s)
        {
            return s != null && s is DescendantsSlicer;
        }

        /// <summary>
        /// Determines whether the specified slicer is group.
        /// </summary>
        /// <param name="s">The s.</param>
        /// <returns>
        ///   <c>true</c> if the specified s is group; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsGroup(this ISlicer s)
        {
            return s != null && s is MemberSlicer;
        }

        /// <summary>
        /// Trys to optimizes a group.
        /// Detects if the commulative group could be aproximated as a range.
        /// </summary>
        /// <param name="dimension">The dimension.</param>
        /// <param name="group">The group.</param>
        /// <returns>If optimization possible - returns a range slicer, else - return the MemberSlicer</returns>
        public static ISlicer OptimizeGroup(IDimension dimension, List<IMember> group)
        {
            PrismNullArgumentException.VerifyNotNull(group, "group");
            PrismNullArgumentException.VerifyNotNull(dimension, "dimension");

            ISlicer _s = null;

            // A group of one or zero members is never turned into a range.
            if (group.Count > 1)
            {
                if (DimensionSettings.IsNumericDimension(dimension))
                {
                    bool _approx = true;

                    double _d;
                    // s starts at MaxValue and e at MinValue as "unset" markers; s takes the first
                    // parsed value.
                    double s = double.MaxValue;
                    double e = double.MinValue;

                    for (int i = 0; i < group.Count; i++)
                    {
                        // Members of other dimensions or with non-numeric captions are ignored
                        // rather than blocking the range.
                        if (group[i].ParentDimension == dimension && double.TryParse(group[i].Caption, out _d))
                        {
                            if (s == double.MaxValue)
                            {
                                s = _d;
                            }

                            // Captions must not decrease. For example, 1, 2, 5 gives the range 1
                            // to 5, while 1, 5, 2 stays a member group. Gaps are not checked, so
                            // the range can cover values that were not in the group.
                            if (_d < e || _d < s)
                            {
                                _approx = false;
                                break;
                            }

                            e = _d;
                        }
                    }

                    // If every member was skipped, s and e stay at their markers and no range is
                    // built.
                    if (_approx && s != double.MaxValue)
                    {
                        _s = FilterTools.GenerateNumericRangeSlicer(dimension, s, e);
                    }
                }
                else if (DimensionSettings.IsTimeDimension(dimension))
                {
                    bool _approx = true;

                    DateTime _prev_dt;
                    // The first member is used as the baseline without checking its dimension.
                    _prev_dt = group[0].DateTimeInfo.AsDateTime;

                    for (int i = 1; i < group.Count; i++)
                    {
                        if (group[i].ParentDimension == dimension)
                        {
                            // Equal timestamps are allowed; only a step backwards cancels the
                            // range.
                            if (group[i].DateTimeInfo.AsDateTime < _prev_dt)
                            {
                                _approx = false;
                                break;
                            }
                            _prev_dt = group[i].DateTimeInfo.AsDateTime;
                        }
                    }

                    if (_approx)
                    {
                        // The range ends are the first and last list entries, even if those belong
                        // to another dimension.
                        _s = FilterTools.GenerateRangeSlicer(group[0], group[group.Count - 1]);
                    }
                }
            }

            if (_s == null)
            {
                // Falls back to a plain member group when no range could be built.
                _s = MSTools.Create(group);
            }

            return _s;
        }
    }
}
