using Prism.Runtime.Base.Exceptions;

using Prism.Libraries.QuestionComposition.Data.Slicers;

namespace Prism.Libraries.QuestionComposition.Data.Sets
{
    /// <summary>
    /// A set with an empty slicer
    /// </summary>
    public class EmptySet : Set
    {
        /// <summary>
        /// Construct a default instance
        /// </summary>
        /// <param name="dimension">The dimension over which to record</param>
        public EmptySet(IDimension dimension) 
        {
            // The null check runs before the slicer is built, so a missing dimension fails here
            // and never reaches the EmptySlicer constructor.
            PrismNullArgumentException.VerifyNotNull(dimension, "dimension");
            Update(new EmptySlicer(dimension));
        }
    }
}
