using System.IO;
using System.Web;

namespace System.Web
{
    public static class HtmlRenderingExtensions
    {
        /// <summary>
        /// Values are written unencoded, so a quote in property or content ends the attribute
        /// early.
        /// </summary>
        public static void RenderMetaTag(this TextWriter writer, string property, string content)
        {
            writer.Write("<meta property=\"");
            writer.Write(property);
            writer.Write("\" content=\"");
            writer.Write(content);
            writer.Write("\"/>");
        }
    }
}
