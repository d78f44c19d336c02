namespace Prism.Libraries.QuestionComposition.Data.Slicers {
    /// <summary>
    /// Indexed access over a fixed set of slicers; valid indices run from zero to Count minus one.
    /// </summary>
    public interface ISlicerEnumerator {
        /// <summary>
        ///  Returns the number of Slicers in the collection.
        /// </summary>
        int Count { get; }

        /// <summary>
        ///  Gets the slicer from the specified index.
        /// </summary>
        ISlicer this[int index] { get; }
    }
}
