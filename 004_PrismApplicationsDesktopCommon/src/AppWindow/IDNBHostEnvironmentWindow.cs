/*
 * Extends the environment window contract so a window exposes its DotNetBar manager and context
 * menu bar.
 */
using DevComponents.DotNetBar;
using Prism.Runtime.AES.Windows;


namespace Prism.Applications.Desktop.Common.AppWindow
{
    public interface IDNBHostEnvironmentWindow : IEnvironmentWindow
    {
        DotNetBarManager DNBManager { get; }
        ContextMenuBar DNBContextMenus { get; }
    }
}
