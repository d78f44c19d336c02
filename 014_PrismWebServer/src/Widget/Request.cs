using Prism.Runtime.Base.Exceptions;
using Prism.Web.AppServices;
using System;
using System.Dynamic;
using System.Net;
using System.Web;

namespace Prism.Web.Server.Widget
{
    /// <summary>
    /// Represents a deserialized widget Request translated from a widget request 
    /// </summary>
    public class Request
    {
        /// <summary>
        /// Returns deserialized request parameters
        /// </summary>
        public obj Params { get; set; }

        /// <summary>
        /// Gets a value indicating whether the request requires a file attachment
        /// </summary>
        public bool IsDownload { get; set; }

        /// <summary>
        /// Gets the content type of requested response
        /// </summary>
        public ResponseTypes ResponseType { get; set; }

        /// <summary>
        /// Gets the widget did identifying the original widget request
        /// </summary>
        public string WidgetID { get; set; }

        /// <summary>
        /// Gets the Dashboard ID of the dashboard the requested widget is related to
        /// </summary>
        public string DashboardID { get; set; }

        internal static Request Deserialize(HttpRequest request)
        {
            PrismNullArgumentException.VerifyNotNull(request, "request");

            Request reqobject = new Request();
            reqobject.Params = new obj(request.Params);

            if (string.IsNullOrWhiteSpace(reqobject.DashboardID = request.Params["did"]))
            {
                if (string.IsNullOrWhiteSpace(reqobject.DashboardID = request.Params["dashboardid"]))
                {
                    throw new WebProtocolException(HttpStatusCode.BadRequest, string.Format(CommonResources.Error_ArgumentMissing, "did"));
                }
            }

            if (string.IsNullOrWhiteSpace(reqobject.WidgetID = request.Params["wid"]))
            {
                if (string.IsNullOrWhiteSpace(reqobject.WidgetID = request.Params["widgetdid"]))
                {
                    throw new WebProtocolException(HttpStatusCode.BadRequest, string.Format(CommonResources.Error_ArgumentMissing, "wid"));
                }
            }

            string value;

            if (!string.IsNullOrEmpty(value = request.Params["dl"]) && (value == "1" || value.Equals("true", StringComparison.OrdinalIgnoreCase)))
            {
                reqobject.IsDownload = true;
            }

            if (!string.IsNullOrEmpty(value = request.Params["format"]) && Enum.TryParse<ResponseTypes>(value, true, out ResponseTypes output))
            {
                reqobject.ResponseType = output;
            }

            return reqobject;
        }
    }
}
