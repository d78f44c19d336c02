/*
 * Declares the WCF REST contract for widgets, covering reading a widget, reading or writing one
 * property by path, updating many properties, running a command and searching. Request bodies
 * arrive as raw streams and results leave as streams, so each implementation parses and serialises
 * its own data.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Prism.Web.Server
{
    [ServiceContract]
    public interface IWidgetService
    {
        /// <summary>
        /// The trailing wildcard takes every remaining path segment, so GET /w1/a/b gives widgetid
        /// "w1" and propertyChain "a/b".
        /// </summary>
        [WebGet(UriTemplate = "/{widgetid}/{*propertyChain}", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        [Description("gets a widgets property value")]
        [OperationContract]
        Stream GetPropertyValue(string widgetid, string propertyChain);

        /// <summary>
        /// This shares its path with the getter and is told apart only by PUT. Because the body
        /// style is bare, the Stream is the request body as sent.
        /// </summary>
        [WebInvoke(Method = "PUT", UriTemplate = "/{widgetid}/{*propertyChain}", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        [Description("gets a widgets property value")]
        [OperationContract]
        void SetPropertyValue(Stream value, string widgetid, string propertyChain);

        [WebInvoke(Method = "POST", UriTemplate = "/{widgetid}", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        [Description("updates multiple widget property values")]
        void UpdatePropertyValues(Stream values, string widgetid);

        /// <summary>
        /// The literal exe segment keeps POSTed commands apart from the bulk update on /{widgetid}.
        /// </summary>
        [OperationContract]
        [Description("updates multiple widget property values")]
        [WebInvoke(Method = "POST", UriTemplate = "/{widgetid}/exe/{*command}", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        Stream Execute(Stream args, string widgetid, string command);
        
        [WebGet(UriTemplate = "/{widgetid}", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        [Description("get the widget matching the given id")]
        [OperationContract]
        Stream GetWidget(string widgetid);

        /// <summary>
        /// The search arguments come from the query string, and offset and count are converted to
        /// int before the call.
        /// </summary>
        [WebGet(UriTemplate = "?t={term}&o={offset}&c={count}", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        [Description("get the widgets matching the given arguments")]
        [OperationContract]
        Stream GetWidgets(string term, int offset, int count);
    }
}
