namespace Prism.Dravovex
{
    /// <summary>
    /// Is raised when the zoom factor has changed
    /// </summary>
    public delegate void ZoomFactorHandler(object sender, ZoomFactorArgs args);

}
