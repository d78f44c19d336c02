using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Dynamic;
using System.Xml.Linq;

// (namespace Prism.Common is declared nowhere and nothing from it is used) using Prism.Common;
// (namespace Prism.Data is declared nowhere and nothing from it is used) using Prism.Data;
// (namespace Prism.Modules.Widgets.DataModel is declared nowhere and nothing from it is used) using Prism.Modules.Widgets.DataModel;
using ValvaRo;
// (namespace ValvaRo.ExpressionLanguage is declared nowhere and nothing from it is used) using ValvaRo.ExpressionLanguage;
// (namespace ValvaRo.Schema is declared nowhere and nothing from it is used) using ValvaRo.Schema;
// (namespace ValvaRo.Community is declared nowhere and nothing from it is used) using ValvaRo.Community;
// (namespace ValvaRo.Community.Query is declared nowhere and nothing from it is used) using ValvaRo.Community.Query;
// (namespace ValvaRo.Community.Domain is declared nowhere and nothing from it is used) using ValvaRo.Community.Domain;
// (namespace ValvaRo.Domain.Analysis is declared nowhere and nothing from it is used) using ValvaRo.Domain.Analysis;

// (namespace ISM.ECP.Model is declared nowhere and nothing from it is used) using ISM.ECP.Model;
using MongoDB.Bson;
using MongoDB.Driver;

// (namespace Prism.ConnectionStrings is declared nowhere and nothing from it is used) using Prism.ConnectionStrings;
// (namespace Prism.Enums is declared nowhere and nothing from it is used) using Prism.Enums;
// (namespace Prism.Utils is declared nowhere and nothing from it is used) using Prism.Utils;
// (namespace Prism.Web.AppServices.StorageLogic.ORM.Helpers is declared nowhere and nothing from it is used) using Prism.Web.AppServices.StorageLogic.ORM.Helpers;
// (namespace Prism.Utilities is declared nowhere and nothing from it is used) using Prism.Utilities;
// (namespace Prism.Question is declared nowhere and nothing from it is used) using Prism.Question;
using Prism.Web.AppServices.StorageLogic.ORM.Models;
// (alias of Prism.Modules.Widgets.WidgetType, declared nowhere and not used here) using WidgetType = Prism.Modules.Widgets.WidgetType;

namespace Prism.Web.AppServices.StorageLogic.ORM.Controllers
{
    public class ORMWidgetController : IWidgetController
    {       
        internal static ORMWidgetModel Convert(psm_widget_instance ormwidget)
        {
            dynamic w = ((dynamic)newd.Activate()).widget();
            // Invariant culture keeps the id text the same on every server locale, so a stored id
            // always turns into the same string.
            w.id = ormwidget.id.ToString(Culture.Invariant);
            w.did = ormwidget.key;

            // The url is set only when content is non-empty; otherwise it stays as the new widget
            // left it.
            if (!string.IsNullOrEmpty(ormwidget.content))
            {
                w.url = ormwidget.content;
            }

            return new ORMWidgetModel(w);
        }
        
        /// <summary>
        /// Builds a model from a widget's XML definition: did and title come from attributes, type
        /// from the dashboard helper, width and height from the Size child.
        /// </summary>
        internal static ORMWidgetModel Convert(XElement widget)
        {
            dynamic w = ((dynamic)newd.Activate()).widget();
            w.did = widget.GetAttString("did");
            w.title = widget.GetAttString("title");
            w.type = ORMDashboardHelper.GetWidgetType(widget);
            
            // The Size element is read without a null check, so a definition that lacks it fails
            // here.
            var size = widget.Element("Size");
            w.width = size.GetAttInt("Width");
            w.height = size.GetAttInt("Height");

            return new ORMWidgetModel(w);
        }
        
        public IEnumerable<IWidgetModel> GetUserWidgets(string userid, IDashboardModel dashboard)
        {
            return null;
        }

        public IEnumerable<IWidgetModel> GetWidgets(string userid, IDashboardModel dashboard)
        {
            return null;
        }

        public IWidgetModel GetWidget(string id)
        {
            return null;
        }
    }
}
