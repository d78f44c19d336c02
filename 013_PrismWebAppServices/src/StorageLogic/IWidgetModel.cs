using Prism.Service;

namespace Prism.Web.AppServices.StorageLogic
{
    /// <summary>
    /// Widget stored as a shared object; metadata, selection, options and style are free-form.
    /// </summary>
    public interface IWidgetModel : ISharedObjectModel
    {
        object metadata { get; set; }
        object selection { get; set; }
        object options { get; set; }
        object style { get; set; }

        /// <summary>
        /// Gets the widget family e.g. KPID or chart.
        /// </summary>
        string widgetType { get; set; }

        /// <summary>
        /// Updates this model from the service widget and returns it.
        /// </summary>
        IWidgetModel UpdateFrom(IServiceWidget serviceWidget);
    }
}
