using System;
using System.IO;
using System.Web;
using System.Web.Hosting;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ComponentModel;
using System.Dynamic;

using ValvaRo;
// (namespace ValvaRo.DAL is declared nowhere and nothing from it is used) using ValvaRo.DAL;
using Prism.Web.AppServices;
using Prism.Service;
// (namespace Prism.Runtime.Base.Sessions is declared nowhere and nothing from it is used) using Prism.Runtime.Base.Sessions;
// (namespace Prism.Runtime.Base.Users is declared nowhere and nothing from it is used) using Prism.Runtime.Base.Users;
// (namespace Prism.Runtime.Base.Resources is declared nowhere and nothing from it is used) using Prism.Runtime.Base.Resources;
using Prism.Runtime.Base.Tools;
// (namespace Prism.Runtime.Base.Users.Filters is declared nowhere and nothing from it is used) using Prism.Runtime.Base.Users.Filters;
using Prism.Runtime.Base;
// (namespace Prism.Runtime.Common.StateKeys is declared nowhere and nothing from it is used) using Prism.Runtime.Common.StateKeys;
// (namespace Prism.Runtime.Base.Objects is declared nowhere and nothing from it is used) using Prism.Runtime.Base.Objects;
using Prism.PAS;
// (namespace Prism.PAS.Models is declared nowhere and nothing from it is used) using Prism.PAS.Models;

namespace Prism.Web.Server
{
    [ServiceContract]
    public interface IAccountService
    {
        [OperationContract, WebGet(UriTemplate = "/get", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare), Description("verify user session authentication statue")]
        System.IO.Stream GetCurrent();

        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "/sso", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare), Description("single sign on remote authentication")]
        System.IO.Stream SSO(System.IO.Stream input);
    }
}
