// Stand-in for the Google AdWords API .NET client (Google.Api.Ads.AdWords.*): user, config, service names, report utilities and v201302 report types.
using System.Collections.Generic;
using Google.Api.Ads.AdWords.v201302;
using Google.Api.Ads.Common.Lib;
using Google.Api.Ads.Common.Util.Reports;

namespace Google.Api.Ads.AdWords.Lib
{
    public class AdWordsAppConfig
    {
        public int RetryCount { get; set; }

        public string ClientCustomerId { get; set; }
    }

    /// <summary>An AdWords account user, configured by header/config key-value pairs.</summary>
    public class AdWordsUser
    {
        public AdWordsUser(Dictionary<string, string> headers)
        {
            Headers = new Dictionary<string, string>(headers);
            Config = new AdWordsAppConfig();
            string customerId;
            // Only ClientCustomerId is copied into Config here; other keys stay in Headers alone,
            // whereas the real client also reads its other settings from this dictionary.
            if (Headers.TryGetValue("ClientCustomerId", out customerId))
                Config.ClientCustomerId = customerId;
        }

        public Dictionary<string, string> Headers { get; private set; }

        public AdWordsAppConfig Config { get; private set; }

        /// <summary>Creates a client of the service. Signing in to AdWords is not possible here, so this refuses.</summary>
        public AdsClient GetService(ServiceSignature signature)
        {
            throw AdsException.NotConnected();
        }
    }

    public static class AdWordsService
    {
        public static class v201302
        {
            public static readonly ServiceSignature ReportDefinitionService = new ServiceSignature("v201302", "ReportDefinitionService");
        }
    }
}

namespace Google.Api.Ads.AdWords.Util.Reports
{
    using Google.Api.Ads.AdWords.Lib;

    /// <summary>Downloads reports of the user's account.</summary>
    public class ReportUtilities
    {
        public ReportUtilities(AdWordsUser user)
        {
            User = user;
        }

        public AdWordsUser User { get; private set; }

        /// <summary>
        /// Always throws here, with no request sent; the real method downloads the report into
        /// memory.
        /// </summary>
        public ClientReport GetClientReport(ReportDefinition definition)
        {
            throw AdsException.NotConnected();
        }

        /// <summary>
        /// Always throws here and writes nothing to path; the real method saves the report there.
        /// </summary>
        public ClientReport DownloadClientReport(ReportDefinition definition, string path)
        {
            throw AdsException.NotConnected();
        }
    }
}

namespace Google.Api.Ads.AdWords.v201302
{
    public enum ReportDefinitionReportType
    {
        UNKNOWN,
        AD_PERFORMANCE_REPORT,
        KEYWORDS_PERFORMANCE_REPORT,
        CAMPAIGN_PERFORMANCE_REPORT,
        GEO_PERFORMANCE_REPORT,
        SEARCH_QUERY_PERFORMANCE_REPORT
    }

    public enum DownloadFormat
    {
        GZIPPED_CSV
    }

    public enum ReportDefinitionDateRangeType
    {
        CUSTOM_DATE
    }

    /// <summary>Dates as yyyyMMdd.</summary>
    public class DateRange
    {
        public string min { get; set; }

        public string max { get; set; }
    }

    public class Predicate
    {
    }

    public class Selector
    {
        public string[] fields { get; set; }

        public Predicate[] predicates { get; set; }

        public DateRange dateRange { get; set; }
    }

    public class ReportDefinitionField
    {
        public string fieldName { get; set; }

        public string fieldType { get; set; }
    }

    public class ReportDefinition
    {
        public string reportName { get; set; }

        public ReportDefinitionReportType reportType { get; set; }

        public DownloadFormat downloadFormat { get; set; }

        public ReportDefinitionDateRangeType dateRangeType { get; set; }

        public bool includeZeroImpressions { get; set; }

        public Selector selector { get; set; }
    }

    public class ReportDefinitionService : AdsClient
    {
        /// <summary>The fields a report type offers, from the service; refused here.</summary>
        public ReportDefinitionField[] getReportFields(ReportDefinitionReportType reportType)
        {
            throw AdsException.NotConnected();
        }
    }
}
