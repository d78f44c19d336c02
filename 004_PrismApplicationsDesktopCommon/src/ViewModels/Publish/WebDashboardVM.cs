/*
 * Binds a single WebDashboard model with no behaviour of its own. All state and notification come
 * from the base ViewModel.
 */
using Prism.Applications.Desktop.Common.Models.Publish;
using Prism.Applications.Desktop.Common.ViewModels;
using Prism.Service.Migration;
using Prism.Dravovex.ViewModels;

namespace Prism.Applications.Desktop.Common.ViewModels.Publish
{
    public class WebDashboardVM : ViewModel<Prism.Runtime.AES.Host.Environment, WebDashboard>
    {
        #region Ctors

        public WebDashboardVM()
            : base()
        {
        }

        public WebDashboardVM(WebDashboard model)
            : base(model)
        {
        }

        #endregion // Ctors
    }
}
