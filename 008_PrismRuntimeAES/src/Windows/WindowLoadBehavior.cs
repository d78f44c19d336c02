namespace Prism.Runtime.AES.Windows
{
    /// <summary>
    /// None is zero, so a default value loads the window without showing it.
    /// </summary>
    public enum WindowLoadBehavior : int
    {
        None,
        Show,
        ShowModal,
        // Other names callers use; a window loaded but not shown has None. UnhideOnly is the
        // RenneTia manager's main window, which shows without blocking.
        UnhideOnly = Show,
        NoPlugins = None,
        LoadAndShow = Show,
        LoadAndShowModal = ShowModal,
        Open = ShowModal,
        LoadFromType = None,
        Lazy = None,
        DeferredLoaded = None

    }           
}
