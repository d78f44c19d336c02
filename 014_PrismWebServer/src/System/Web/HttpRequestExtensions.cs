/*
 * Adds HttpContext helpers that read request parameters from any source that Request.Params
 * merges.
 */
using System.IO.Compression;
using System.Web;

using Prism.Runtime.Base;

namespace System.Web
{
    public static class HttpRequestExtensions
    {
        public static bool HasQueryParamValue(this HttpContext context, string paramname, string expectedvalue,
                                              bool valueIfNotFound)
        {
            var value = context.Request.Params[paramname];
            if (string.IsNullOrEmpty(value))
            {
                // A missing or empty parameter yields the caller's fallback instead of comparing.
                return valueIfNotFound;
            }
            return value == expectedvalue;
        }

        public static bool IsOpenGraphRedirect(this HttpContext context)
        {
            // Only the exact value "1" counts; "true" or "01" do not.
            return context.Request.Params["ogr"] == "1";
        }
    }
}
