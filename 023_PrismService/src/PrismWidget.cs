/*
 * Declares the chart selection modes and the contract for a server-hosted widget. A widget exposes
 * its data, styling, titles and type as settable properties and reports its dashboard and XML. Its
 * DID is read-only and changes only through UpdateDID.
 */
using LanveRel.IntelliAppServices.Data;

namespace Prism.Service
{
    //chart options
    public enum ChartSelectionOrientation { None, Data, Zoom, Formatting }

    /// <summary>
    /// A widget hosted by the server.
    /// </summary>
    public interface IServiceWidget
    {
        void UpdateDID(string did);
        PrismDashboard GetDashboard();
        string GetXml();

        WidgetData Data { get; set; }
        string Style { get; set; }
        string Options { get; set; }
        bool ShowTitle { get; set; }
        string TitleStyle { get; set; }
        string Name { get; set; }
        string Title { get; set; }
        string Tooltip { get; set; }
        string Type { get; set; }
        string DID { get; }
    }
}
