namespace Prism.Libraries.QuestionComposition.UalClient.Cache
{

    /// <summary>
    /// Has no members and holds no state.
    /// </summary>
    internal class TempTemp
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TempTemp"/> class.
        /// </summary>
        public TempTemp()
        {
        }
    }
}
