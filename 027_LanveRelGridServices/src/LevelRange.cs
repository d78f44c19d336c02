/*
 * Wraps an ILevel as a matrix range that belongs to a DimensionRange. A FieldRange can be attached
 * to it after construction.
 */
namespace LanveRel.GridServices
{
    #region using
    using System;
    #region Prism
    using Prism.Libraries.QuestionComposition;
    using Prism.Libraries.QuestionComposition.Data;

    #endregion
    #endregion


    public class LevelRange : MatrixRangeBase
    {
        protected FieldRange fieldRange = null;
        protected ILevel level = null;
        protected DimensionRange dimensionRange;
        protected MemberRange firstMemberRange = null;
        protected MemberRange lastMemberRange = null;

        /// <summary>
        /// Sets only the level. The base gets no value or key, and DimensionRange stays null for
        /// ranges built this way.
        /// </summary>
        internal LevelRange(ILevel level) : base()
        {
            this.level = level;
        }

        /// <summary>
        /// Passes the level's Caption and UniqueName to the base as value and key, in the same
        /// order the other public constructor uses.
        /// </summary>
        public LevelRange(ILevel level, DimensionRange dimensionRange, Report report) :
            base(level.Caption, level.UniqueName)
        {
            this.level = level;
            this.dimensionRange = dimensionRange;

        }

        /// <summary>
        /// Lets the caller choose value and key instead of deriving them from the level.
        /// </summary>
        public LevelRange(String value, String key, ILevel level, DimensionRange dimensionRange, Report report) : base(value, key)
        {
            this.level = level;
            this.dimensionRange = dimensionRange;
        }

        public DimensionRange DimensionRange
        {
            get { return dimensionRange; }
        }

        /// <summary>
        /// Null until a caller assigns it, since no constructor sets it.
        /// </summary>
        public FieldRange FieldRange
        {
            get { return fieldRange; }
            set { fieldRange = value; }
        }

    }
}
