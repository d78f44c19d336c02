namespace Prism.Dravovex
{
    /// <summary>
    /// Is raised to check whether dragging is allowed
    /// </summary>
    public delegate void AllowDragHandler(object sender, AllowDragArgs args);

}
