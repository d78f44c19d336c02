namespace LanveRel.InformationSharing.Views.MetaDataView.Nodes
{
    /// <summary>
    /// Marks a tree node that the data explorer (metadata tree) shows for a data source item.
    /// </summary>
    public interface IDataExplorerNode
    {
    }
}
