namespace LanveRel.Abacus.UI.Diagram.ViewModels
{
    /// <summary>
    /// View model of an element that can be selected on the schema diagram (table, merged column,
    /// edge); DiagramSelection keeps these.
    /// </summary>
    public interface IDiagramElementViewModel
    {
    }

    /// <summary>
    /// View model that the diagram search can flag as a result, mark as the last item of its
    /// result group, and give the search focus to.
    /// </summary>
    public interface ISearchableViewModel
    {
        bool IsSearchResult { get; set; }
        bool IsSearchGroupLastItem { get; set; }
        bool IsInSearchFocus { get; set; }
    }
}
