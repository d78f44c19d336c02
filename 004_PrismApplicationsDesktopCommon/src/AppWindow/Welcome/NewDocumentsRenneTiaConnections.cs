/*
 * Lists RenneTia data source kinds for a new document; None is value zero, the default.
 */
namespace Prism.Applications.Desktop.Common.AppWindow.Welcome
{
    public enum NewDocumentsRenneTiaConnections
    {
        None,
        Sql,
        MySQL,
        Oracle,
        ODBC,
        Excel,
        CSV,
        Access
    }
}
