using System.Dynamic;
using System.Data.SqlClient;

// (namespace Prism.Common is declared nowhere and nothing from it is used) using Prism.Common;
// (namespace Prism.Data is declared nowhere and nothing from it is used) using Prism.Data;
// (namespace Prism.Modules.Widgets.DataModel is declared nowhere and nothing from it is used) using Prism.Modules.Widgets.DataModel;
// (namespace ValvaRo.ExpressionLanguage is declared nowhere and nothing from it is used) using ValvaRo.ExpressionLanguage;
// (namespace ValvaRo.Schema is declared nowhere and nothing from it is used) using ValvaRo.Schema;
// (namespace ValvaRo.Community is declared nowhere and nothing from it is used) using ValvaRo.Community;
// (namespace ValvaRo.Community.Query is declared nowhere and nothing from it is used) using ValvaRo.Community.Query;
// (namespace ValvaRo.Community.Domain is declared nowhere and nothing from it is used) using ValvaRo.Community.Domain;
// (namespace ValvaRo.Domain.Analysis is declared nowhere and nothing from it is used) using ValvaRo.Domain.Analysis;

// (namespace ISM.ECP.Model is declared nowhere and nothing from it is used) using ISM.ECP.Model;
using MongoDB.Bson;
using MongoDB.Driver;

// (namespace Maestro.CognitionService.Models.Services.IntelliQuestions.SubmitIntelliQuestions is declared nowhere and nothing from it is used) using Maestro.CognitionService.Models.Services.IntelliQuestions.SubmitIntelliQuestions;
// (namespace Maestro.CognitionService.Models.Community.Dashboard.TableWidget is declared nowhere and nothing from it is used) using Maestro.CognitionService.Models.Community.Dashboard.TableWidget;
// (namespace Maestro.CognitionService.Models.Community.Dashboard.ListWidget is declared nowhere and nothing from it is used) using Maestro.CognitionService.Models.Community.Dashboard.ListWidget;

using Newtonsoft.Json;


namespace Prism.Web.AppServices.StorageLogic.ORM.Controllers
{
    /// <summary>
    /// User controller
    /// </summary>
    public partial class ORMUserController : IUserController
    {
    }
}
