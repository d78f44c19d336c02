/*
 * Lists live connection kinds for a new document; None is value zero, the enum's default.
 */
namespace Prism.Applications.Desktop.Common.AppWindow.Welcome
{
    public enum NewDocumentsLiveConnections
    {
        None,
        Sql2000,
        Sql2005,
        MySQL,
        Oracle,
        OLAP2000,
        OLAP2005
    }
}
