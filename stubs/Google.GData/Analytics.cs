// Stand-in for Google GData (Google.GData.Analytics): Analytics data feed pages, their entries, dimensions and metrics.
using System.Collections.Generic;
using Google.GData.Client;

namespace Google.GData.Analytics
{
    /// <summary>One page of an Analytics data query.</summary>
    public class DataFeed : AtomFeed
    {
        /// <summary>Query string of the next page; null or empty on the last page.</summary>
        public string NextChunk { get; set; }

        /// <summary>Number of rows the whole query has.</summary>
        public int TotalResults { get; set; }
    }

    /// <summary>One row: its dimension and metric values.</summary>
    public class DataEntry : AtomEntry
    {
        private readonly List<Dimension> _dimensions = new List<Dimension>();
        private readonly List<Metric> _metrics = new List<Metric>();

        public List<Dimension> Dimensions
        {
            get { return _dimensions; }
        }

        public List<Metric> Metrics
        {
            get { return _metrics; }
        }
    }

    public class Dimension
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }

    public class Metric
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }
}

namespace Google.GData.Analytics
{
    /// <summary>
    /// The Analytics (v2) data export service. No Google service answers here: every query signs
    /// in first, and the sign-in always refuses.
    /// </summary>
    public class AnalyticsService : Service
    {
        public AnalyticsService(string applicationName) : base(applicationName)
        {
        }

        public DataFeed Query(DataQuery query)
        {
            Authenticate();
            return new DataFeed();
        }

        public AccountFeed Query(AccountQuery query)
        {
            Authenticate();
            return new AccountFeed();
        }
    }

    /// <summary>A report query: profile ids, dimensions, metrics, date range and page.</summary>
    public class DataQuery : FeedQuery
    {
        public const string DataFeedUri = "https://www.google.com/analytics/feeds/data";

        public DataQuery() : base(DataFeedUri)
        {
        }

        public string Ids { get; set; }
        public string Dimensions { get; set; }
        public string Metrics { get; set; }
        public System.DateTime GAStartDate { get; set; }
        public System.DateTime GAEndDate { get; set; }
        public int StartIndex { get; set; }
    }

    /// <summary>The profiles the signed-in account may read.</summary>
    public class AccountQuery : FeedQuery
    {
        public AccountQuery() : base("https://www.google.com/analytics/feeds/accounts/default")
        {
        }
    }

    public class AccountFeed : AtomFeed
    {
    }

    /// <summary>One profile: its id (ga:NNN) and title.</summary>
    public class AccountEntry : AtomEntry
    {
        public string ProfileId { get; set; }
    }
}
