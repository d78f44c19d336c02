/*
 * Builds, from a query's row and column layout, one DimensionalSubTotalsInfo for each dimension
 * whose first slicer carries below-level calculations, and hands out the integer keys those infos
 * use to group tuples. Each constructor registers every query dimension in a per-dimension
 * member-key table, classifies the other dimensions relative to the subtotalled one, and then
 * links infos through DifferantDimensionalSubTotalsInfo. The key methods share the member-key
 * table and the composite-key table, so a member or a combination keeps the same key for the
 * lifetime of one instance, whichever info or method asks. All infos built by one instance share a
 * single empty-member dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Databases;

namespace Prism.Libraries.QuestionComposition.UalClient
{
    internal class SubTotalsInfo
    {
        private List<DimensionalSubTotalsInfo> dimensionSubTotalsInfo;
        /// <summary>
        /// Per dimension, maps a member UniqueName to a 1-based key in order of first sight; the
        /// constructors create one inner table per dimension and the key methods add to it.
        /// </summary>
        private Dictionary<IDimension, Dictionary<string, int>> dimensionsMembersKeys;
        /// <summary>
        /// Passed to every DimensionalSubTotalsInfo this instance creates, so they share one
        /// EmptyMember per dimension.
        /// </summary>
        private Dictionary<IDimension, EmptyMember> dimensionEmptyMembers;
        /// <summary>
        /// Maps a comma-joined list of member keys to a 1-based combined key; shared by every info
        /// and by both combination methods.
        /// </summary>
        private Dictionary<string, int> tupleKeys = new Dictionary<string, int>();

        /// <summary>
        /// Leaves DimensionsMembersKeys empty, so the key methods only work after one of the other
        /// constructors has registered the dimensions.
        /// </summary>
        internal SubTotalsInfo()
        {
            DimensionSubTotalsInfo = new List<DimensionalSubTotalsInfo>();
            DimensionsMembersKeys = new Dictionary<IDimension, Dictionary<string, int>>();
            dimensionEmptyMembers = new Dictionary<IDimension, EmptyMember>();
        }

        /// <summary>
        /// Tuple indices here follow the reader's dimension order, and only dimensions and indices
        /// are recorded, no levels.
        /// </summary>
        internal SubTotalsInfo(IDataRowReader dataRowReader)
            : this()
        {
            Query query = dataRowReader.Query;
            for (int i = 0; i < dataRowReader.Dimensions.Count; i++)
            {
                IDimension dimension = dataRowReader.Dimensions[i];
                DimensionsMembersKeys.Add(dimension, new Dictionary<string, int>());
                // Only the first section for the dimension and its first slicer are examined; a
                // dimension without CalculationsBelow there gets no info.
                QuerySection querySection = query.GetCollectionForDimension(dimension)[0];
                ISlicer slicer = querySection.Slicers[0];
                if (slicer.CalculationsBelow.Count > 0)
                {
                    var dimensionalSubTotalsInfo = new DimensionalSubTotalsInfo(dimensionEmptyMembers);
                    dimensionalSubTotalsInfo.Dimension = dimension;
                    dimensionalSubTotalsInfo.DimensionIndex = i;
                    for (int k = 0; k < slicer.CalculationsBelow.Count; k++)
                    {
                        dimensionalSubTotalsInfo.DimensionSubTotalsHandler.AddCalcualtion(slicer.CalculationsBelow[k]);
                    }

                    // Subtotals on rows: row dimensions before the subtotalled section are
                    // effecting, those after it are not effecting, and every column dimension is a
                    // bucket. E.g. with rows A, B, C, subtotals on B and column D, A is effecting,
                    // C is not effecting and D is a bucket.
                    if (dataRowReader.Query.Rows.Contains(querySection))
                    {
                        int index = dataRowReader.Query.Rows.IndexOf(querySection);
                        for (int j = 0; j < dataRowReader.Query.Rows.Count; j++)
                        {
                            IDimension currentDimension = dataRowReader.Query.Rows[j].Dimension;
                            int dimIndex = dataRowReader.Dimensions.IndexOf(currentDimension);
                            // The subtotalled section itself, where j equals index, falls into
                            // neither group.
                            if (j < index)
                            {
                                dimensionalSubTotalsInfo.EffectingDimensions.Add(currentDimension);
                                dimensionalSubTotalsInfo.EffectingDimensionsIndex.Add(dimIndex);
                            }
                            else if (j > index)
                            {
                                dimensionalSubTotalsInfo.NotEffectingDimensions.Add(currentDimension);
                                dimensionalSubTotalsInfo.NotEffectingDimensionsIndex.Add(dimIndex);
                            }
                        }

                        for (int j = 0; j < dataRowReader.Query.Columns.Count; j++)
                        {
                            IDimension currentDimension = dataRowReader.Query.Columns[j].Dimension;
                            int dimIndex = dataRowReader.Dimensions.IndexOf(currentDimension);
                            dimensionalSubTotalsInfo.BucketDimensions.Add(currentDimension);
                            dimensionalSubTotalsInfo.BucketDimensionsIndex.Add(dimIndex);
                        }

                        DimensionSubTotalsInfo.Add(dimensionalSubTotalsInfo);
                    }
                    else
                    {
                        // Subtotals not on rows: every row dimension is effecting, column
                        // dimensions before the subtotalled one are effecting, those after it are
                        // not effecting, and there are no buckets. E.g. with row A, columns B, C,
                        // D and subtotals on C, A and B are effecting and D is not effecting.
                        for (int j = 0; j < dataRowReader.Query.Rows.Count; j++)
                        {
                            IDimension currentDimension = dataRowReader.Query.Rows[j].Dimension;
                            int dimIndex = dataRowReader.Dimensions.IndexOf(currentDimension);
                            dimensionalSubTotalsInfo.EffectingDimensions.Add(currentDimension);
                            dimensionalSubTotalsInfo.EffectingDimensionsIndex.Add(dimIndex);
                        }

                        // If the section is not among the columns either, IndexOf gives -1 and
                        // every column dimension lands in the not-effecting group.
                        int index = dataRowReader.Query.Columns.IndexOf(querySection);
                        for (int j = 0; j < dataRowReader.Query.Columns.Count; j++)
                        {
                            IDimension currentDimension = dataRowReader.Query.Columns[j].Dimension;
                            int dimIndex = dataRowReader.Dimensions.IndexOf(currentDimension);
                            if (j < index)
                            {
                                dimensionalSubTotalsInfo.EffectingDimensions.Add(currentDimension);
                                dimensionalSubTotalsInfo.EffectingDimensionsIndex.Add(dimIndex);
                            }
                            else if (j > index)
                            {
                                dimensionalSubTotalsInfo.NotEffectingDimensions.Add(currentDimension);
                                dimensionalSubTotalsInfo.NotEffectingDimensionsIndex.Add(dimIndex);
                            }
                        }

                        DimensionSubTotalsInfo.Add(dimensionalSubTotalsInfo);
                    }

                    // With nothing effecting or not effecting, the subtotalled dimension is alone
                    // on its axis; bucket dimensions do not count here.
                    if (dimensionalSubTotalsInfo.EffectingDimensions.Count == 0 && dimensionalSubTotalsInfo.NotEffectingDimensions.Count == 0)
                    {
                        dimensionalSubTotalsInfo.SingleDimensionAxis = true;
                    }
                }
            }

            // Links infos across axes: when info i lists info j's dimension as a bucket, i is
            // added to j's DifferantDimensionalSubTotalsInfo. E.g. a row subtotal with bucket D
            // and a column subtotal on D leave the row info in the column info's list.
            for (int i = 0; i < DimensionSubTotalsInfo.Count; i++)
            {
                DimensionalSubTotalsInfo currentDimensionalInfo = DimensionSubTotalsInfo[i];
                for (int j = 0; j < DimensionSubTotalsInfo.Count; j++)
                {
                    if (currentDimensionalInfo.BucketDimensions.Contains(DimensionSubTotalsInfo[j].Dimension))
                    {
                        DimensionSubTotalsInfo[j].DifferantDimensionalSubTotalsInfo.Add(currentDimensionalInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Same classification as the reader constructor, but tuple indices come from
        /// query.Dimensions and every dimension also records a level.
        /// </summary>
        internal SubTotalsInfo(IDbReader tableReader, Query query)
            : this()
        {
            for (int i = 0; i < query.Dimensions.Count; i++)
            {
                IDimension dimension = query.Dimensions[i];
                DimensionsMembersKeys.Add(dimension, new Dictionary<string, int>());
                QuerySection querySection = query.GetCollectionForDimension(dimension)[0];
                ISlicer slicer = querySection.Slicers[0];
                if (slicer.CalculationsBelow.Count > 0)
                {
                    var dimensionalSubTotalsInfo = new DimensionalSubTotalsInfo(dimensionEmptyMembers);
                    dimensionalSubTotalsInfo.Dimension = dimension;
                    // The subtotalled dimension uses the first level of its slicer after
                    // SortByOrdinal, while every other dimension records the last level after the
                    // same sort.
                    dimensionalSubTotalsInfo.Level = slicer.GetLevels().SortByOrdinal()[0];
                    dimensionalSubTotalsInfo.DimensionIndex = i;
                    for (int k = 0; k < slicer.CalculationsBelow.Count; k++)
                    {
                        dimensionalSubTotalsInfo.DimensionSubTotalsHandler.AddCalcualtion(slicer.CalculationsBelow[k]);
                    }

                    if (query.Rows.Contains(querySection))
                    {
                        int index = query.Rows.IndexOf(querySection);
                        for (int j = 0; j < query.Rows.Count; j++)
                        {
                            IDimension currentDimension = query.Rows[j].Dimension;
                            // This level is what UseTupleInSubTotal later compares the row
                            // member's level against.
                            LevelReadOnlyCollection levels = query.Rows[j].Slicers[0].GetLevels().SortByOrdinal();
                            ILevel level = levels[levels.Count - 1];
                            int dimIndex = query.Dimensions.IndexOf(currentDimension);
                            if (j < index)
                            {
                                dimensionalSubTotalsInfo.EffectingDimensions.Add(currentDimension);
                                dimensionalSubTotalsInfo.EffectingDimensionsLevels.Add(level);
                                dimensionalSubTotalsInfo.EffectingDimensionsIndex.Add(dimIndex);
                            }
                            else if (j > index)
                            {
                                dimensionalSubTotalsInfo.NotEffectingDimensions.Add(currentDimension);
                                dimensionalSubTotalsInfo.NotEffectingDimensionsLevels.Add(level);
                                dimensionalSubTotalsInfo.NotEffectingDimensionsIndex.Add(dimIndex);
                            }
                        }

                        for (int j = 0; j < query.Columns.Count; j++)
                        {
                            IDimension currentDimension = query.Columns[j].Dimension;
                            LevelReadOnlyCollection levels = query.Columns[j].Slicers[0].GetLevels().SortByOrdinal();
                            ILevel level = levels[levels.Count - 1];
                            int dimIndex = query.Dimensions.IndexOf(currentDimension);
                            dimensionalSubTotalsInfo.BucketDimensions.Add(currentDimension);
                            dimensionalSubTotalsInfo.BucketDimensionsLevels.Add(level);
                            dimensionalSubTotalsInfo.BucketDimensionsIndex.Add(dimIndex);
                        }

                        DimensionSubTotalsInfo.Add(dimensionalSubTotalsInfo);
                    }
                    else
                    {
                        for (int j = 0; j < query.Rows.Count; j++)
                        {
                            IDimension currentDimension = query.Rows[j].Dimension;
                            LevelReadOnlyCollection levels = query.Rows[j].Slicers[0].GetLevels().SortByOrdinal();
                            ILevel level = levels[levels.Count - 1];
                            int dimIndex = query.Dimensions.IndexOf(currentDimension);
                            dimensionalSubTotalsInfo.EffectingDimensions.Add(currentDimension);
                            dimensionalSubTotalsInfo.EffectingDimensionsLevels.Add(level);
                            dimensionalSubTotalsInfo.EffectingDimensionsIndex.Add(dimIndex);
                        }

                        // As in the reader constructor, a section missing from the columns gives
                        // -1 here and puts every column dimension in the not-effecting group.
                        int index = query.Columns.IndexOf(querySection);
                        for (int j = 0; j < query.Columns.Count; j++)
                        {
                            IDimension currentDimension = query.Columns[j].Dimension;
                            LevelReadOnlyCollection levels = query.Columns[j].Slicers[0].GetLevels().SortByOrdinal();
                            ILevel level = levels[levels.Count - 1];
                            int dimIndex = query.Dimensions.IndexOf(currentDimension);
                            if (j < index)
                            {
                                dimensionalSubTotalsInfo.EffectingDimensions.Add(currentDimension);
                                dimensionalSubTotalsInfo.EffectingDimensionsLevels.Add(level);
                                dimensionalSubTotalsInfo.EffectingDimensionsIndex.Add(dimIndex);
                            }
                            else if (j > index)
                            {
                                dimensionalSubTotalsInfo.NotEffectingDimensions.Add(currentDimension);
                                dimensionalSubTotalsInfo.NotEffectingDimensionsLevels.Add(level);
                                dimensionalSubTotalsInfo.NotEffectingDimensionsIndex.Add(dimIndex);
                            }
                        }

                        DimensionSubTotalsInfo.Add(dimensionalSubTotalsInfo);
                    }

                    if (dimensionalSubTotalsInfo.EffectingDimensions.Count == 0 && dimensionalSubTotalsInfo.NotEffectingDimensions.Count == 0)
                    {
                        dimensionalSubTotalsInfo.SingleDimensionAxis = true;
                    }
                }
            }

            // Same cross-axis linking as in the reader constructor, run after all infos exist so
            // each pair can be checked.
            for (int i = 0; i < DimensionSubTotalsInfo.Count; i++)
            {
                DimensionalSubTotalsInfo currentDimensionalInfo = DimensionSubTotalsInfo[i];
                for (int j = 0; j < DimensionSubTotalsInfo.Count; j++)
                {
                    if (currentDimensionalInfo.BucketDimensions.Contains(DimensionSubTotalsInfo[j].Dimension))
                    {
                        DimensionSubTotalsInfo[j].DifferantDimensionalSubTotalsInfo.Add(currentDimensionalInfo);
                    }
                }
            }
        }

        internal List<DimensionalSubTotalsInfo> DimensionSubTotalsInfo
        {
            get
            {
                return dimensionSubTotalsInfo;
            }
            set
            {
                dimensionSubTotalsInfo = value;
            }
        }

        private Dictionary<IDimension, Dictionary<string, int>> DimensionsMembersKeys
        {
            get
            {
                return dimensionsMembersKeys;
            }
            set
            {
                dimensionsMembersKeys = value;
            }
        }

        /// <summary>
        /// Returns the subtotalled dimension's member from the tuple with its 1-based key, assigned
        /// by UniqueName in order of first sight; e.g. members seen as X, Y, X get keys 1, 2, 1.
        /// The table is the one the bucket and effecting methods use, so a member gets the same key
        /// from all three.
        /// </summary>
        internal KeyValuePair<int, IMember> GetCurrentDimensionTupleAndKey(IMember[] tuple, DimensionalSubTotalsInfo dimensionSubTotalsInfo)
        {
            int key = 0;
            IMember member = tuple[dimensionSubTotalsInfo.DimensionIndex];
            int currentMemberKey = -1;
            // Throws KeyNotFoundException if the dimension was not registered by a constructor.
            if (!DimensionsMembersKeys[dimensionSubTotalsInfo.Dimension].TryGetValue(member.UniqueName, out currentMemberKey))
            {
                // Count + 1 keeps keys 1-based and dense, since entries are only ever added.
                int newMemberKey = DimensionsMembersKeys[dimensionSubTotalsInfo.Dimension].Count + 1;
                DimensionsMembersKeys[dimensionSubTotalsInfo.Dimension].Add(member.UniqueName, newMemberKey);
                currentMemberKey = newMemberKey;
            }

            key = currentMemberKey;

            KeyValuePair<int, IMember> ret = new KeyValuePair<int, IMember>(key, member);
            return ret;
        }

        /// <summary>
        /// A single key passes through unchanged and an empty list gives 0, so one-dimension
        /// combinations need no table entry. Longer lists are joined with commas and numbered from
        /// tupleKeys.Count + 1 on first sight. E.g. with an empty table, [2,1] gets 1, [1,1] gets 2
        /// and [2,1] again gets 1.
        /// </summary>
        private int GetTupleKey(List<int> memberKeys)
        {
            if (memberKeys.Count <= 1)
            {
                return memberKeys.Count == 0 ? 0 : memberKeys[0];
            }

            // The separator keeps lists such as [1,12] and [11,2] apart, since their strings
            // "1,12" and "11,2" differ.
            string composite = string.Join(",", memberKeys.Select(k => k.ToString()).ToArray());
            int key;
            if (!tupleKeys.TryGetValue(composite, out key))
            {
                key = tupleKeys.Count + 1;
                tupleKeys.Add(composite, key);
            }

            return key;
        }

        /// <summary>
        /// Combines the bucket members into one int key. With one bucket dimension the key is
        /// that member's key; otherwise each distinct combination of member keys gets its own
        /// number, assigned in order of first appearance.
        /// </summary>
        internal KeyValuePair<int, List<IMember>> GetDifferantAxisTupleAndKey(IMember[] tuple, DimensionalSubTotalsInfo dimensionSubTotalsInfo)
        {
            int key = 0;
            List<IMember> members = new List<IMember>();
            List<int> memberKeys = new List<int>();
            // Walks BucketDimensions in order, so the members line up with BucketDimensionsIndex,
            // the order in which GetSubTotalTuple reads a BucketTupelsAndKeys entry.
            for (int i = 0; i < dimensionSubTotalsInfo.BucketDimensionsIndex.Count; i++)
            {
                IDimension dimension = dimensionSubTotalsInfo.BucketDimensions[i];
                int bucketMemberDimensionIndex = dimensionSubTotalsInfo.BucketDimensionsIndex[i];
                IMember member = tuple[bucketMemberDimensionIndex];
                members.Add(member);
                int currentMemberKey = -1;
                // Numbering is per dimension, so the same UniqueName in two dimensions can get
                // different keys.
                if (!DimensionsMembersKeys[dimension].TryGetValue(member.UniqueName, out currentMemberKey))
                {
                    int newMemberKey = DimensionsMembersKeys[dimension].Count + 1;
                    DimensionsMembersKeys[dimension].Add(member.UniqueName, newMemberKey);
                    currentMemberKey = newMemberKey;
                }

                memberKeys.Add(currentMemberKey);
            }

            // E.g. two bucket members with keys 3 and 1 form "3,1", which gets the next free
            // combined number unless it has been seen before.
            key = GetTupleKey(memberKeys);

            KeyValuePair<int, List<IMember>> ret = new KeyValuePair<int, List<IMember>>(key, members);
            return ret;
        }

        /// <summary>
        /// Same combined key as the bucket key, built over the effecting dimensions in
        /// their recorded order. With no effecting
        /// dimensions the key is 0 and the member list is empty.
        /// </summary>
        internal KeyValuePair<int, List<IMember>> GetSameAxisEffectingTupleAndKey(IMember[] tuple, DimensionalSubTotalsInfo dimensionSubTotalsInfo)
        {
            int key = 0;
            List<IMember> members = new List<IMember>();
            List<int> memberKeys = new List<int>();
            // Members follow EffectingDimensionsIndex order, the pairing GetSubTotalTuple uses
            // when it reads EffectingTupleAndKey.Value by position.
            for (int i = 0; i < dimensionSubTotalsInfo.EffectingDimensionsIndex.Count; i++)
            {
                IDimension dimension = dimensionSubTotalsInfo.EffectingDimensions[i];
                int bucketMemberDimensionIndex = dimensionSubTotalsInfo.EffectingDimensionsIndex[i];
                IMember member = tuple[bucketMemberDimensionIndex];
                members.Add(member);
                int currentMemberKey = -1;
                if (!DimensionsMembersKeys[dimension].TryGetValue(member.UniqueName, out currentMemberKey))
                {
                    int newMemberKey = DimensionsMembersKeys[dimension].Count + 1;
                    DimensionsMembersKeys[dimension].Add(member.UniqueName, newMemberKey);
                    currentMemberKey = newMemberKey;
                }

                memberKeys.Add(currentMemberKey);
            }

            // A single effecting dimension yields that member's own key, so a member with key 4
            // gives combined key 4.
            key = GetTupleKey(memberKeys);

            KeyValuePair<int, List<IMember>> ret = new KeyValuePair<int, List<IMember>>(key, members);
            return ret;
        }
    }
}
