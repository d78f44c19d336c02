namespace Prism.Dravovex.Controls
{
    /// <summary>
    /// Is raised before FlyingPopup is shown.
    /// </summary>
    public delegate void FlyingPopupBeforeShowHandler(object sender, FlyingPopupBeforeShowEventArgs e);
}
