/*
 * Names the output formats that a widget response can take.
 */
namespace Prism.Web.Server.Widget
{
    public enum ResponseTypes
    {
        html,
        csv,
        json,
        detailedjson,
        excel,
        native
    }
}
