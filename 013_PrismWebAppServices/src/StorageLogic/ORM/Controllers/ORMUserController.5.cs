using System.Dynamic;
using System.Data.SqlClient;

using Prism.Common;
using Prism.Data;
using Prism.Modules.Widgets.DataModel;
using ValvaRo.ExpressionLanguage;
using ValvaRo.Schema;
using ValvaRo.Community;
using ValvaRo.Community.Query;
using ValvaRo.Community.Domain;
using ValvaRo.Domain.Analysis;

using ISM.ECP.Model;
using MongoDB.Bson;
using MongoDB.Driver;

using Maestro.CognitionService.Models.Services.IntelliQuestions.SubmitIntelliQuestions;
using Maestro.CognitionService.Models.Community.Dashboard.TableWidget;
using Maestro.CognitionService.Models.Community.Dashboard.ListWidget;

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
