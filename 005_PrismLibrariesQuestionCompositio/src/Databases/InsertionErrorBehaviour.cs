/*
 * Lists the ways to react to row insertion errors, and declares the callback that receives the
 * erroneous rows.
 */
namespace Prism.Libraries.QuestionComposition.Databases {
    public enum InsertionErrorBehaviour {
        Skip,
        Retry,
        Cancel
    }

    public delegate void InsertTableCallback(System.Collections.Generic.List<ErroneousRowItem> erroneousItems);
}
