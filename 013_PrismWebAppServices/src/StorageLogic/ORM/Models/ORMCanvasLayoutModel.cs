/*
 * Stores canvas layouts in the dashboard's dynamic model under layout.widgets.<widgetid>. Setting
 * a layout builds the layout object with a widgets member on first use, and reading one walks that
 * same chain of properties.
 */
using System;
using System.Dynamic;

namespace Prism.Web.AppServices.StorageLogic.ORM.Models
{
    public class ORMCanvasLayoutModel : ILayoutModel
    {
        private ORMDashboardModel _dashboard;

        internal ORMCanvasLayoutModel(ORMDashboardModel dashboard)
        {
            _dashboard = dashboard;
        }

        #region ILayoutModel implementation

        public String type { get { return "canvas"; } }
        public void SetWidgetLayout(String widgetid, Object layout)
        {
            Object layoutmodel = _dashboard.DynamicModel.Get("layout");
            // With no layout yet, a new one is built and attached to the dashboard before the
            // widget entry is written into it.
            if (layoutmodel == null)
            {
                layoutmodel = newd.Activate().l();
                dobject.Set(layoutmodel, "widgets", newd.Activate().w());
                _dashboard.DynamicModel.Set("layout", layoutmodel);
            }
            dobject.Set(dobject.Get(layoutmodel, "widgets"), widgetid, layout);
        }

        public Object GetWidgetLayout(String widgetid)
        {
            Object descriptor;
            // The boolean result is ignored, and whatever TryGetPropertyChain leaves in descriptor
            // is returned.
            _dashboard.DynamicModel.TryGetPropertyChain(out descriptor, new String[] { "layout", "widgets", widgetid });
            return descriptor;
        }
        #endregion
    }
}
