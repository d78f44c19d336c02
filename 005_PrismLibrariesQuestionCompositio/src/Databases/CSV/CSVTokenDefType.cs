namespace Prism.Libraries.QuestionComposition.Databases.CSV {
    /// <summary>
    /// Kinds of token definitions used when splitting CSV text.
    /// </summary>
    public enum CSVTokenDefType {
        Delimiter,
        String,
        Separator,
        Comment
    }
}
