namespace Prism.Dravovex
{
    /// <summary>
    /// Target consumer of given information.
    /// </summary>
    public enum ContentType
    {
        /// <summary>
        /// Undefined
        /// </summary>
        None,
        /// <summary>
        /// An user.
        /// </summary>
        Interactive,
        /// <summary>
        /// A machine that will consume this data.
        /// </summary>
        Informative
    }
}
