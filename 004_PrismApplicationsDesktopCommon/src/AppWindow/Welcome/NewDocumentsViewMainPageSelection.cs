/*
 * Lists the main-page choices for starting a new document view; None is the zero default.
 */
namespace Prism.Applications.Desktop.Common.AppWindow.Welcome
{
    public enum NewDocumentsViewMainPageSelection
    {
        None,
        FromExistingDatasource,
        FromNewRenneTia,
        FromNewLiveConnection,
        Blank
    }
}
