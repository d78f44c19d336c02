using System;

using Prism.Runtime.Base.Exceptions;

using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
using Prism.Libraries.QuestionComposition.Data.Time;

using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Data.Sets
{
    /// <summary>
    /// A set whose slicer selects all members with descendants only
    /// </summary>
    public class AllMemberSet : Set
    {
        /// <summary>
        /// Constructs an instance
        /// </summary>
        /// <param name="dimension">The dimension to record over</param>
        /// <param name="caption">The caption of the set</param>
        public AllMemberSet(IDimension dimension, string caption)
            : this(dimension) 
        {
            Caption = caption;
        }

        /// <summary>
        /// Constructs an instance
        /// </summary>
        /// <param name="dimension">The dimension to record over</param>
        public AllMemberSet(IDimension dimension)
        {
            PrismNullArgumentException.VerifyNotNull(dimension, "dimension");
            // Fewer than two levels means there is no level above the members, so no descendants
            // slicer can stand for "all".
            if (dimension.Levels.Count < 2)
                throw new NotImplementedException("Cannot create AllMemberSet for a dimension without AllLevel");
            Update(DescendantsSlicer.Create(dimension.LastLevel));
            // The set and its slicer get the same caption, taken from the dimension, so both show
            // the same name until one is changed.
            Caption = Slicer.Caption = dimension.Caption;
        }
    }
}
