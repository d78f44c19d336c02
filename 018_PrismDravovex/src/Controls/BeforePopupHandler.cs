namespace Prism.Dravovex.Controls
{
    /// <summary>
    /// Is raised when FlyingPopup is ready to show. Could be cancelled.
    /// </summary>
    public delegate void BeforePopupHandler(object sender, BeforePopupArgs args);
}
