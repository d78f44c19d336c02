/*
 * Turns a layout into a string via Serialize and exposes a ReportLayout.
 */
namespace LanveRel.GridServices
{
    public interface ILayoutWriter
    {
        string Serialize();
       
        ReportLayout Layout { get; }
    }
}
