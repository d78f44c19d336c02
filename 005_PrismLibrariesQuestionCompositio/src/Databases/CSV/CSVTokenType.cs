namespace Prism.Libraries.QuestionComposition.Databases.CSV {
    /// <summary>
    /// The tokens available for CSV serialization and unserialization.
    /// </summary>
    public enum CSVTokenType {
        /// <summary>
        /// The only token kind currently defined.
        /// </summary>
        Text
    }
}
