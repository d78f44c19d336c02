/*
 * Maps each WebDashboard model to a plain WebDashboardVM. Unlike the folder collections, the
 * children get no parent link, so they cannot reach back to this collection.
 */
using Prism.Applications.Desktop.Common.Models.Publish;
using Prism.Applications.Desktop.Common.ViewModels;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.ObjectModel;
using Prism.Service.Migration;
using Prism.Dravovex.ViewModels;

namespace Prism.Applications.Desktop.Common.ViewModels.Publish
{
    public class WebDahsboardsVM : ViewModelCollection<Environment, WebDashboard, WebDashboardVM>
    {
        #region Ctors

        public WebDahsboardsVM()
            : base()
        {
        }

        public WebDahsboardsVM(BindableCollection<Prism.Applications.Desktop.Common.Models.Publish.WebDashboard> model)
            : base(model)
        {
        }

        #endregion // Ctors

        #region Overrides

        /// <summary>
        /// The environment argument is ignored, and only the model is passed on.
        /// </summary>
        protected override WebDashboardVM GetNewInstance(WebDashboard model, Environment env)
        {
            return new WebDashboardVM(model);
        }

        #endregion // Overrides
    }
}
