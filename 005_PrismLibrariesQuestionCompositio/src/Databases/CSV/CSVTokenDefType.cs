namespace Prism.Libraries.QuestionComposition.Databases.CSV {
    /// <summary>
    /// Kinds of token definitions used when splitting CSV text.
    /// </summary>
    public enum CSVTokenDefType {
        Delimiter,
        String,
        Separator,
        // a nested section between start and end delimiters, as the log readers define "(" ")"
        Comment = Delimiter
    }
}
