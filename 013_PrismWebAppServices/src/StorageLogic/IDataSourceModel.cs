/*
 * Data source record holding a title, identifiers and its XML definition as text.
 */
namespace Prism.Web.AppServices.StorageLogic
{
    public interface IDataSourceModel : IModel
    {
        string title { get; set; }
        string dsdid { get; set; }
        string id { get; set; }
        string xml { get; set; }
    }
}
