using LanveRel.IntelliAppServices.Query;

namespace Prism.Service.Widgets.Data
{
    /// <summary>
    /// implementors of this interface should create their own individual tables via nutils
    /// </summary>
    public interface IDataTableBuilder
    {
        DataTableResult GetDataTable(IIntelliQuery query);
    }
}
