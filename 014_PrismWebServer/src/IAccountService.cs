using System;
using System.IO;
using System.Web;
using System.Web.Hosting;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ComponentModel;
using System.Dynamic;

using ValvaRo;
using ValvaRo.DAL;
using Prism.Web.AppServices;
using Prism.Service;
using Prism.Runtime.Base.Sessions;
using Prism.Runtime.Base.Users;
using Prism.Runtime.Base.Resources;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Base.Users.Filters;
using Prism.Runtime.Base;
using Prism.Runtime.Common.StateKeys;
using Prism.Runtime.Base.Objects;
using Prism.PAS;
using Prism.PAS.Models;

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
