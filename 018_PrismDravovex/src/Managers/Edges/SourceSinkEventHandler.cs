namespace Prism.Dravovex.Managers.Edges
{
    /// <summary>
    /// Executes when edge source and sink are assigned.
    /// </summary>
    public delegate void SourceSinkEventHandler(object sender, SourceSinkEventArgs args);
}
