namespace Prism.Dravovex.Managers.Selection
{
    /// <summary>
    /// Is raised when object selection is changing.
    /// </summary>
    public delegate void SelectionHandler(object sender, SelectionArgs e);
}
