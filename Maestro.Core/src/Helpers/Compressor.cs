using System;
using System.IO.Compression;
using System.Web;

namespace Maestro.Core.Helpers
{
    /// <summary>
    /// Compresses a response for clients that accept it.
    /// </summary>
    public static class Compressor
    {
        /// <summary>
        /// gzip when the request's Accept-Encoding allows it, else deflate, else nothing; sets the
        /// Content-Encoding header to match.
        /// </summary>
        public static void Compress(HttpContext context)
        {
            string accepted = context.Request.Headers["Accept-Encoding"] ?? string.Empty;
            HttpResponse response = context.Response;
            if (accepted.IndexOf("gzip", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                response.Filter = new GZipStream(response.Filter, CompressionMode.Compress);
                response.AppendHeader("Content-Encoding", "gzip");
            }
            else if (accepted.IndexOf("deflate", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                response.Filter = new DeflateStream(response.Filter, CompressionMode.Compress);
                response.AppendHeader("Content-Encoding", "deflate");
            }
        }
    }
}
