namespace Prism.Dravovex.Managers.Edges
{
    /// <summary>
    /// Executes when an edge is fired.
    /// </summary>
    public delegate void EdgeEventHandler(object sender, EdgeEventArgs args);
}
