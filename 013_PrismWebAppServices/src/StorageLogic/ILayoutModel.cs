namespace Prism.Web.AppServices.StorageLogic
{
    /// <summary>
    /// Holds one layout object per widget id, with its shape left to the client.
    /// </summary>
    public interface ILayoutModel
    {
        /// <summary>
        /// Gets the type of the layout. It's almost optional hint used by the client to know how to use this object.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        string type { get; }

        object GetWidgetLayout(string widgetid);
        void SetWidgetLayout(string widgetid, object layout);
    }
}
