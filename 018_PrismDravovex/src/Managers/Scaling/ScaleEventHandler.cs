namespace Prism.Dravovex.Managers.Scaling
{
    /// <summary>
    /// Is raised when Widget is resizing
    /// </summary>
    public delegate void ScaleEventHandler(IScalable sender, ScaleArgs e);
}
