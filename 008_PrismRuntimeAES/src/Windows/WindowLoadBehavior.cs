namespace Prism.Runtime.AES.Windows
{
    /// <summary>
    /// None is zero, so a default value loads the window without showing it.
    /// </summary>
    public enum WindowLoadBehavior : int
    {
        None,
        Show,
        ShowModal
    }           
}
