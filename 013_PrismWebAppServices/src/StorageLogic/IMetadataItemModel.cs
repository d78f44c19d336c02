namespace Prism.Web.AppServices.StorageLogic
{
    /// <summary>
    /// Stored query item bound to a data source and a dimension.
    /// </summary>
    public interface IMetadataItemModel : ISharedObjectModel
    {
        string ual { get; set; }
        string jaql { get; set; }
        /// <summary>
        /// Data source id (ABACUS only)
        /// </summary>
        string dsdid { get; set; }
        /// <summary>
        /// Dimension id
        /// </summary>
        string dim { get; set; }
    }
}
