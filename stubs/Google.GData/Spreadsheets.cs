// Stand-in for Google GData (Google.GData.Spreadsheets): the spreadsheets service, its queries, feeds and entries.
using System.Collections.ObjectModel;
using Google.GData.Client;

namespace Google.GData.Spreadsheets
{
    public class SpreadsheetEntry : AtomEntry
    {
    }

    public class WorksheetEntry : AtomEntry
    {
    }

    /// <summary>One row of a worksheet's list feed: a value per column header.</summary>
    public class ListEntry : AtomEntry
    {
        private readonly CustomElementCollection _elements = new CustomElementCollection();

        public CustomElementCollection Elements
        {
            get { return _elements; }
        }

        /// <summary>One cell of the row: LocalName is the column header, Value the cell text.</summary>
        public class Custom
        {
            public string LocalName { get; set; }

            public string Value { get; set; }
        }

        public class CustomElementCollection : Collection<Custom>
        {
        }
    }

    public class SpreadsheetFeed : AtomFeed
    {
    }

    public class WorksheetFeed : AtomFeed
    {
    }

    public class ListFeed : AtomFeed
    {
    }

    /// <summary>The signed-in user's spreadsheets.</summary>
    public class SpreadsheetQuery : FeedQuery
    {
        public SpreadsheetQuery() : base("https://spreadsheets.google.com/feeds/spreadsheets/private/full")
        {
        }
    }

    public class WorksheetQuery : FeedQuery
    {
        public WorksheetQuery(string baseUri) : base(baseUri)
        {
        }
    }

    public class ListQuery : FeedQuery
    {
        public ListQuery(string baseUri) : base(baseUri)
        {
        }
    }

    public class SpreadsheetsService : Service
    {
        public SpreadsheetsService(string applicationName) : base(applicationName)
        {
        }

        public SpreadsheetFeed Query(SpreadsheetQuery query)
        {
            Authenticate();
            return new SpreadsheetFeed();
        }

        public WorksheetFeed Query(WorksheetQuery query)
        {
            Authenticate();
            return new WorksheetFeed();
        }

        public ListFeed Query(ListQuery query)
        {
            Authenticate();
            return new ListFeed();
        }
    }
}
