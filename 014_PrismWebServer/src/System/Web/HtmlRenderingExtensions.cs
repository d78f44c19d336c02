using System.IO;
using System.Web;

namespace System.Web
{
    public static class HtmlRenderingExtensions
    {
        /// <summary>
        /// Values are attribute-encoded before being written, so a quote in property or content
        /// stays inside the attribute.
        /// </summary>
        public static void RenderMetaTag(this TextWriter writer, string property, string content)
        {
            writer.Write("<meta property=\"");
            writer.Write(HttpUtility.HtmlAttributeEncode(property));
            writer.Write("\" content=\"");
            writer.Write(HttpUtility.HtmlAttributeEncode(content));
            writer.Write("\"/>");
        }
    }
}
