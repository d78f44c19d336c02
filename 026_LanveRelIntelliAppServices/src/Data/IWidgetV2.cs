using LanveRel.IntelliAppServices.Parameters;
using LanveRel.IntelliAppServices.Query;
using Prism.Runtime.AES.IntelliApp;

namespace LanveRel.IntelliAppServices.Data
{
    /// <summary>
    /// This interface extends the series of interfaces that all widgets have to implement and
    /// also declares the required tools to be taken into account to behave as a widget and shows
    /// the capability to affect and to be affected by a scoping mechanism.
    /// </summary>
    public interface IWidgetV2 : ISelectionWidget
    {
        /// <summary>
        /// Gets the related <see cref="IntelliAppManagerDocument"/>.
        /// </summary>
        IntelliAppManagerDocument IntelliApp
        {
            // The manager document that this widget belongs to.
            get;
        }

        /// <summary>
        /// Gets <see cref="WidgetData"/> associated to this widget.
        /// </summary>
        WidgetData Data
        {
            get;
        }
  
    }
}
