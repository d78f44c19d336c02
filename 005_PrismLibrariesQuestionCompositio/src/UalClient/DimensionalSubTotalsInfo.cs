/*
 * Describes how one dimension that carries below-level calculations relates to every other
 * dimension of a result tuple, and turns accumulated subtotal values into output tuples. Each
 * other dimension sits in one of three groups: effecting, not effecting or bucket. Each group
 * holds parallel lists of the dimension, its recorded level and its position in the tuple, while
 * DimensionIndex is the position of the subtotalled dimension itself. UseTupleInSubTotal decides
 * whether an incoming reader tuple sits at the levels being subtotalled, and GetSubTotalTuple
 * emits one tuple for each calculation and each bucket key that the handler holds values for.
 * Empty members for not-effecting positions live in a dictionary passed in by the creator, so
 * every object built with the same dictionary reuses the same EmptyMember per dimension.
 */
using System;
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;

namespace Prism.Libraries.QuestionComposition.UalClient
{
    internal class DimensionalSubTotalsInfo
    {
        private IDimension dimension;
        private ILevel level;
        /// <summary>
        /// Position of Dimension within a tuple; it starts at -1 and must be set before
        /// GetSubTotalTuple or UseTupleInSubTotal index with it.
        /// </summary>
        private int dimensionIndex;
        /// <summary>
        /// The dimension, level and index lists of each group are parallel: entry k of one list
        /// describes the same dimension as entry k of the others, and every loop below relies on
        /// that pairing.
        /// </summary>
        private List<IDimension> notEffectingDimensions;
        private List<ILevel> notEffectingDimensionsLevels;
        private List<IDimension> effectingDimensions;
        private List<ILevel> effectingDimensionsLevels;
        private List<IDimension> bucketDimensions;
        private List<ILevel> bucketDimensionsLevels;
        private List<int> effectingDimensionsIndex;
        private List<int> notEffectingDimensionsIndex;
        private List<int> bucketDimensionsIndex;
        private bool singleDimensionAxis;
        /// <summary>
        /// Maps a bucket key to the bucket members in BucketDimensions order; GetSubTotalTuple
        /// visits each key and reads these members by position.
        /// </summary>
        private Dictionary<int, List<IMember>> bucketTupelsAndKeys;
        /// <summary>
        /// The effecting members copied into every emitted tuple, listed in
        /// EffectingDimensionsIndex order; the int is their combined key.
        /// </summary>
        private System.Collections.Generic.KeyValuePair<int, System.Collections.Generic.List<IMember>> effectingTupleAndKey;
        private Dictionary<int, IMember> currentDimensionTupleAndKey;
        /// <summary>
        /// Filled by the creator with the other infos whose bucket dimensions include this
        /// Dimension.
        /// </summary>
        private List<DimensionalSubTotalsInfo> differantDimensionalSubTotalsInfo;
        private DimensionalSubTotalsHandler dimensionSubTotalsHandler;
        /// <summary>
        /// One EmptyMember per dimension; entries added here are seen by every holder of the same
        /// dictionary.
        /// </summary>
        private Dictionary<IDimension, EmptyMember> dimensionEmptyMembers;

        /// <summary>
        /// Starts every list and dictionary empty and DimensionIndex at -1; the empty-member
        /// dictionary is kept by reference, not copied.
        /// </summary>
        internal DimensionalSubTotalsInfo(Dictionary<IDimension, EmptyMember> dimensionEmptyMembers)
        {
            EffectingDimensions = new List<IDimension>();
            EffectingDimensionsLevels = new List<ILevel>();
            NotEffectingDimensions = new List<IDimension>();
            NotEffectingDimensionsLevels = new List<ILevel>();
            EffectingDimensionsIndex = new List<int>();
            NotEffectingDimensionsIndex = new List<int>();
            BucketDimensions = new List<IDimension>();
            BucketDimensionsLevels = new List<ILevel>();
            BucketDimensionsIndex = new List<int>();
            DimensionSubTotalsHandler = new DimensionalSubTotalsHandler();
            BucketTupelsAndKeys = new Dictionary<int, List<IMember>>();
            EffectingTupleAndKey = new System.Collections.Generic.KeyValuePair<int, System.Collections.Generic.List<IMember>>();
            CurrentDimensionTupleAndKey = new Dictionary<int, IMember>();
            DimensionIndex = -1;
            SingleDimensionAxis = false;
            DifferantDimensionalSubTotalsInfo = new List<DimensionalSubTotalsInfo>();
            this.dimensionEmptyMembers = dimensionEmptyMembers;
        }

        internal DimensionalSubTotalsHandler DimensionSubTotalsHandler
        {
            get
            {
                return dimensionSubTotalsHandler;
            }
            set
            {
                dimensionSubTotalsHandler = value;
            }
        }

        internal IDimension Dimension
        {
            get
            {
                return dimension;
            }
            set
            {
                dimension = value;
            }
        }

        internal ILevel Level
        {
            get
            {
                return level;
            }
            set
            {
                level = value;
            }
        }

        internal int DimensionIndex
        {
            get
            {
                return dimensionIndex;
            }
            set
            {
                dimensionIndex = value;
            }
        }

        internal List<IDimension> EffectingDimensions
        {
            get
            {
                return effectingDimensions;
            }
            set
            {
                effectingDimensions = value;
            }
        }

        public List<ILevel> EffectingDimensionsLevels
        {
            get
            {
                return effectingDimensionsLevels;
            }
            set
            {
                effectingDimensionsLevels = value;
            }
        }

        internal List<int> EffectingDimensionsIndex
        {
            get
            {
                return effectingDimensionsIndex;
            }
            set
            {
                effectingDimensionsIndex = value;
            }
        }

        internal List<int> BucketDimensionsIndex
        {
            get
            {
                return bucketDimensionsIndex;
            }
            set
            {
                bucketDimensionsIndex = value;
            }
        }

        internal List<IDimension> BucketDimensions
        {
            get
            {
                return bucketDimensions;
            }
            set
            {
                bucketDimensions = value;
            }
        }

        public List<ILevel> BucketDimensionsLevels
        {
            get
            {
                return bucketDimensionsLevels;
            }
            set
            {
                bucketDimensionsLevels = value;
            }
        }

        internal System.Collections.Generic.KeyValuePair<int, System.Collections.Generic.List<IMember>> EffectingTupleAndKey
        {
            get
            {
                return effectingTupleAndKey;
            }
            set
            {
                effectingTupleAndKey = value;
            }
        }

        internal Dictionary<int, List<IMember>> BucketTupelsAndKeys
        {
            get
            {
                return bucketTupelsAndKeys;
            }
            set
            {
                bucketTupelsAndKeys = value;
            }
        }

        internal List<int> NotEffectingDimensionsIndex
        {
            get
            {
                return notEffectingDimensionsIndex;
            }
            set
            {
                notEffectingDimensionsIndex = value;
            }
        }

        public List<ILevel> NotEffectingDimensionsLevels
        {
            get
            {
                return notEffectingDimensionsLevels;
            }
            set
            {
                notEffectingDimensionsLevels = value;
            }
        }

        internal List<IDimension> NotEffectingDimensions
        {
            get
            {
                return notEffectingDimensions;
            }
            set
            {
                notEffectingDimensions = value;
            }
        }

        internal bool SingleDimensionAxis
        {
            get
            {
                return singleDimensionAxis;
            }
            set
            {
                singleDimensionAxis = value;
            }
        }


        internal Dictionary<int, IMember> CurrentDimensionTupleAndKey
        {
            get
            {
                return currentDimensionTupleAndKey;
            }
            set
            {
                currentDimensionTupleAndKey = value;
            }
        }

        internal List<DimensionalSubTotalsInfo> DifferantDimensionalSubTotalsInfo
        {
            get
            {
                return differantDimensionalSubTotalsInfo;
            }
            set
            {
                differantDimensionalSubTotalsInfo = value;
            }
        }

        /// <summary>
        /// Emits one (tuple, value) pair for each calculated member in the handler and each key in
        /// BucketTupelsAndKeys that the handler reports values for, with the calculations in the
        /// outer loop.
        /// </summary>
        internal List<KeyValuePair<IMember[], object>> GetSubTotalTuple()
        {
            // One slot per categorized dimension plus one for the subtotalled dimension; e.g. 2
            // effecting, 1 not effecting and 1 bucket dimension give length 5, and every recorded
            // index, DimensionIndex included, must be below it.
            int length = EffectingDimensions.Count + NotEffectingDimensions.Count + BucketDimensions.Count + 1;
            List<KeyValuePair<IMember[], object>> ret = new List<KeyValuePair<IMember[], object>>();
            for (int i = 0; i < DimensionSubTotalsHandler.Count; i++)
            {
                CalculatedMember currentCalculatedMember = DimensionSubTotalsHandler[i];
                List<int> ids = new List<int>(BucketTupelsAndKeys.Keys);
                for (int j = 0; j < ids.Count; j++)
                {
                    // A bucket key the handler holds no subtotal values for produces no tuple.
                    if (DimensionSubTotalsHandler.ContainsSubTotalValesForTuple(ids[j]))
                    {
                        IMember[] tuple = new IMember[length];
                        for (int k = 0; k < EffectingDimensionsIndex.Count; k++)
                        {
                            int index = EffectingDimensionsIndex[k];

                            // The k-th effecting member fills the k-th effecting index, so
                            // EffectingTupleAndKey must list its members in
                            // EffectingDimensionsIndex order.
                            IMember member = EffectingTupleAndKey.Value[k];
                            tuple[index] = member;
                        }

                        for (int k = 0; k < NotEffectingDimensionsIndex.Count; k++)
                        {
                            IDimension dimension = NotEffectingDimensions[k];
                            ILevel level = NotEffectingDimensionsLevels[k];
                            int index = NotEffectingDimensionsIndex[k];

                            EmptyMember emptyMember = null;
                            // Not-effecting positions get a placeholder; the first request for a
                            // dimension creates it from that dimension's level and stores it, and
                            // later requests, from this or any info sharing the dictionary, reuse
                            // that instance.
                            if (!dimensionEmptyMembers.TryGetValue(dimension, out emptyMember))
                            {
                                emptyMember = new EmptyMember(level);
                                dimensionEmptyMembers.Add(dimension, emptyMember);
                            }
                            tuple[index] = emptyMember;
                        }

                        object value = DimensionSubTotalsHandler.CalculationValue(currentCalculatedMember, ids[j]);
                        // The key comes from BucketTupelsAndKeys itself, so this lookup finds it;
                        // its members are placed in BucketDimensionsIndex order.
                        List<IMember> bucketMembers = BucketTupelsAndKeys[ids[j]];
                        for (int k = 0; k < BucketDimensionsIndex.Count; k++)
                        {
                            int index = BucketDimensionsIndex[k];
                            IMember member = bucketMembers[k];
                            tuple[index] = member;
                        }

                        // The subtotalled dimension's slot holds the calculated member itself
                        // rather than a data member.
                        tuple[DimensionIndex] = currentCalculatedMember;
                       
                        // A new array is built for each pair, so no two returned pairs share a
                        // tuple.
                        KeyValuePair<IMember[], object> pair = new KeyValuePair<IMember[], object>(tuple, value);
                        ret.Add(pair);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns true only when each effecting, not-effecting and bucket member sits on a level
        /// with the same ordinal as the last level recorded for its dimension, and the subtotalled
        /// member sits on Level's ordinal. Every check runs even after a mismatch, and any one
        /// mismatch gives false.
        /// </summary>
        internal bool UseTupleInSubTotal(IMember[] readerForegroundMembers)
        {
            bool useTuple = true;
            for (int i = 0; i < EffectingDimensionsIndex.Count; i++)
            {
                int index = EffectingDimensionsIndex[i];
                IDimension dimension = EffectingDimensions[i];
                // Takes the last level recorded for this dimension. The list must hold at least
                // one level of it, since an empty result makes the index -1 and the lookup throws.
                // E.g. if ordinal 3 was recorded, a member on ordinal 3 passes and one on ordinal
                // 1 fails.
                List<ILevel> levels = GetSameDimensionLevels(EffectingDimensionsLevels, dimension);
                ILevel lastLevel = levels[levels.Count - 1];
                if (readerForegroundMembers[index].ParentLevel.Ordinal != lastLevel.Ordinal)
                {
                    useTuple = false;
                }
            }

            for (int i = 0; i < NotEffectingDimensionsIndex.Count; i++)
            {
                int index = NotEffectingDimensionsIndex[i];
                IDimension dimension = NotEffectingDimensions[i];
                List<ILevel> levels = GetSameDimensionLevels(NotEffectingDimensionsLevels, dimension);
                ILevel lastLevel = levels[levels.Count - 1];
                if (readerForegroundMembers[index].ParentLevel.Ordinal != lastLevel.Ordinal)
                {
                    useTuple = false;
                }
            }

            for (int i = 0; i < BucketDimensionsIndex.Count; i++)
            {
                int index = BucketDimensionsIndex[i];
                IDimension dimension = BucketDimensions[i];
                List<ILevel> levels = GetSameDimensionLevels(BucketDimensionsLevels, dimension);
                ILevel lastLevel = levels[levels.Count - 1];
                if (readerForegroundMembers[index].ParentLevel.Ordinal != lastLevel.Ordinal)
                {
                    useTuple = false;
                }
            }

            // The subtotalled dimension is compared with Level rather than with a recorded list,
            // so Level must be set before this call.
            if (Level.Ordinal != readerForegroundMembers[DimensionIndex].ParentLevel.Ordinal)
            {
                useTuple = false;
            }

            return useTuple;
        }

        /// <summary>
        /// Keeps the levels whose ParentDimension equals the given dimension, in their original
        /// order; the result is empty when none match.
        /// </summary>
        private List<ILevel> GetSameDimensionLevels(List<ILevel> levels, IDimension dimension)
        {
            List<ILevel> sameDimensionLevels = new List<ILevel>();
            for (int i = 0; i < levels.Count; i++)
            {
                if (levels[i].ParentDimension.Equals(dimension))
                {
                    sameDimensionLevels.Add(levels[i]);
                }
            }
            return sameDimensionLevels;
        }
    }
}
