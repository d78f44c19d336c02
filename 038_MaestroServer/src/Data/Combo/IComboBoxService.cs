/*
 * Declares two WCF contracts for paging combo items: one takes the full context object, the other
 * exposes the operation as a JSON GET.
 */
namespace Maestro.Server.Data.Combo
{
    using System.ServiceModel;
    using System.ServiceModel.Web;
    using Telerik.Web.UI;

    [ ServiceContract() ]
    public interface IComboBoxService
    {
        [ OperationContract() ]
        RadComboBoxData FetchComboItems(CustomComboBoxContext context);
    }

    [ServiceContract()]
    public interface IComboBoxServiceV2
    {
        /// <summary>
        /// Each {name} in the UriTemplate binds to the parameter of that name; offset must parse as
        /// an int, and the reply is bare JSON.
        /// </summary>
        [ OperationContract()]
        [WebGet(ResponseFormat = WebMessageFormat.Json, 
            UriTemplate = "/get?dashboardID={dashboardID}" +
                          "&token={token}" + 
                          "&offset={offset}" + 
                          "&widgetDID={widgetDID}" +
                          "&q={q}", 
            BodyStyle = WebMessageBodyStyle.Bare)]
        RadComboBoxData FetchComboItems(string dashboardID, string token, string widgetDID, int offset, string q);
    }
}
