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
