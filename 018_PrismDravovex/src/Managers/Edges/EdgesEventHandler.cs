namespace Prism.Dravovex.Managers.Edges
{
    /// <summary>
    /// Executes when edges has changed.
    /// </summary>
    public delegate void EdgesEventHandler(object sender, EdgesEventArgs args);
}
