/*
 * Carries the Content-Type header value for a widget query response, set through the constructor
 * or the property.
 */
namespace Prism.Web.Server
{
    public class WidgetQueryResultRendererResult
    {
        public WidgetQueryResultRendererResult()
        {
        }

        public WidgetQueryResultRendererResult(string contenttype)
        {
            ContentType = contenttype;
        }

        /// <summary>
        /// Response's ContentType HTTP header
        /// </summary>
        public string ContentType { get; set; }
    }
}
