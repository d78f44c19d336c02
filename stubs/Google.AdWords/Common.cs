// Stand-in for the Google Ads .NET common library (Google.Api.Ads.Common.*): service client base, errors, report results and gzip helper.
using System;
using System.IO;
using System.IO.Compression;

namespace Google.Api.Ads.Common.Lib
{
    /// <summary>Names one service of one API version.</summary>
    public class ServiceSignature
    {
        public ServiceSignature(string version, string serviceName)
        {
            Version = version;
            ServiceName = serviceName;
        }

        public string Version { get; private set; }

        public string ServiceName { get; private set; }
    }

    /// <summary>Base of the generated service clients.</summary>
    public abstract class AdsClient
    {
    }

    public class AdsException : Exception
    {
        public AdsException(string message) : base(message)
        {
        }

        /// <summary>The service cannot be reached from this build: nothing is ever signed in.</summary>
        internal static AdsException NotConnected()
        {
            return new AdsException("Not signed in: the Google AdWords service cannot be reached from this build.");
        }
    }
}

namespace Google.Api.Ads.Common.Util
{
    public static class MediaUtilities
    {
        /// <summary>Unzips gzip-compressed data.</summary>
        public static byte[] DeflateGZipData(byte[] data)
        {
            using (GZipStream zip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
            using (MemoryStream result = new MemoryStream())
            {
                zip.CopyTo(result);
                return result.ToArray();
            }
        }
    }
}

namespace Google.Api.Ads.Common.Util.Reports
{
    /// <summary>A downloaded report held in memory (gzipped when so requested).</summary>
    public class ClientReport
    {
        public byte[] Contents { get; set; }
    }

    /// <summary>A report download that the service answered with errors.</summary>
    public class ReportsException : Exception
    {
        public ReportsException(string message, string[] errors) : base(message)
        {
            Errors = errors;
        }

        public string[] Errors { get; private set; }
    }
}
