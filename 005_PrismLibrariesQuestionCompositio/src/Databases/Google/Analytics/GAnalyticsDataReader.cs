/*
 * Exposes Google Analytics data-feed pages as a forward-only IDataReader whose columns come from
 * an XmlFieldCollection. The constructor pre-loads feeds through the LoadDataFeed callback into a
 * locked queue and makes the first one current. Read walks the current feed's entries and, once
 * they run out, dequeues the next feed, loading more when the queue is empty. A load starts from
 * the newest feed's NextChunk, or moves to the next profile index when that feed has none, and
 * fetches one page synchronously and later pages in parallel tasks. Each entry's dimensions and
 * metrics are matched to fields by their "response_value" property and written into one shared row
 * array.
 */
using Prism.Libraries.QuestionComposition.Data;
using System;
using System.Data;
using System.Collections;

using System.Collections.Specialized;
using Google.GData.Analytics;
using Google.GData.Client;
using Dimension = Google.GData.Analytics.Dimension;

using Prism.Runtime.Base.Tools;

using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;

namespace Prism.Libraries.QuestionComposition.Databases.Google.Analytics
{
    /// <summary>
    /// Row values are kept as strings or nullable dates. Only GetValue, GetValues and the indexers
    /// read them; the typed getters throw NotSupportedException.
    /// </summary>
    public class GAnalyticsDataReader : IDataReader
    {
        private const string NODE_ENTRY = "entry";
        private const string NODE_TOTALRESULTS = "openSearch:totalResults";
        private const string NODE_DIMENSIONS = "dxp:dimension";
        private const string NODE_METRICS = "dxp:metric";

        /// <summary>
        /// Number of LoadNewFeedToBuffer calls the constructor makes; each call can enqueue several
        /// feeds.
        /// </summary>
        private const int INITITAL_DATA_FEED_BUFFER = 2;
        /// <summary>
        /// Guards Enqueue and Dequeue on the buffer, since a task continuation enqueues loaded
        /// pages on a worker thread while Read dequeues on the caller's thread.
        /// </summary>
        readonly ReaderWriterLockSlim LockQ = new ReaderWriterLockSlim();

        /// <summary>
        /// Loaded feeds waiting to become CurrentDataFeed, consumed in first-in first-out order.
        /// </summary>
        Queue<GAnalyticsDatabase.ProfileDataFeed> dataFeedsQueueBuffer;

        /// <summary>
        /// Feed whose entries Read is returning; it stays null when the constructor loaded nothing,
        /// and then Read returns false.
        /// </summary>
        public GAnalyticsDatabase.ProfileDataFeed CurrentDataFeed
        { get; private set; }
        
        /// <summary>
        /// Position of the next entry to read in CurrentDataFeed; reset to 0 whenever Read switches
        /// feeds.
        /// </summary>
        public int FeedEnteryIndex { get; private set; }

        /// <summary>
        /// Profile position passed to LoadDataFeed; it is incremented when the newest feed has no
        /// NextChunk, so loading moves from one profile to the next.
        /// </summary>
        public int ProfileIdIndex { get; private set; }

        /// <summary>
        /// Output columns; their count sizes the row array and FieldCount.
        /// </summary>
        XmlFieldCollection xfields;
        /// <summary>
        /// Maps a feed dimension or metric name to the xfields field name, filled lazily as names
        /// are first seen.
        /// </summary>
        System.Collections.Generic.Dictionary<string, string> mapper = new System.Collections.Generic.Dictionary<string, string>();
        /// <summary>
        /// Maps field names to column positions, ignoring case; it holds only "Site" and names
        /// already met in a read entry.
        /// </summary>
        System.Collections.Generic.Dictionary<string, int> ordinals = new System.Collections.Generic.Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The current row, overwritten in place by each Read; null marks the reader as closed.
        /// </summary>
        object[] values;

        private GAnalyticsConnection _GAnalyticsConnection;

        /// <summary>
        /// Distance between the start indexes of consecutive pages requested from LoadDataFeed.
        /// </summary>
        int PageSize;
        /// <summary>
        /// Queue length at which LoadNewFeedToBuffer stops starting new loads.
        /// </summary>
        int BufferSize;

        /// <summary>
        /// False while LoadNewFeedToBuffer runs; volatile because Read spins on it waiting for a
        /// load to finish.
        /// </summary>
        private volatile bool taskCompleted = true;
    
        /// <summary>
        /// Called with a page start index, a profile position and the connection; a null result
        /// means nothing was loaded.
        /// </summary>
        public delegate GAnalyticsDatabase.ProfileDataFeed LoadDataFeedFunc(int profileChunk, int profileIDIndex, GAnalyticsConnection gAnalyticsConnection);

        public event LoadDataFeedFunc LoadDataFeed;

        public event Predicate<int> IsLoadDataFeedNeeded;

        /// <summary>
        /// Static, so the UnobservedTaskException handler is attached once per process rather than
        /// once per reader.
        /// </summary>
        private static bool _setUnobservedTaskException = false;

        /// <summary>
        /// Throws ArgumentNullException for null xfields and ArgumentException when it is empty.
        /// Pages are fetched before the constructor returns, so callback failures surface here.
        /// </summary>
        public GAnalyticsDataReader(XmlFieldCollection xfields,
            LoadDataFeedFunc loadNewDataFeed, Predicate<int> isLoadDataFeedNeeded,
            GAnalyticsConnection gAnalyticsConnection, int bufferSize, int pageSize)
        {
            if (xfields == null)
            {
                throw new ArgumentNullException("xfields");
            }

            if (xfields.Count == 0)
            {
                throw new ArgumentException("xfields.Count = 0");
            }

            dataFeedsQueueBuffer = new Queue<GAnalyticsDatabase.ProfileDataFeed>();
            BufferSize = bufferSize;
            PageSize = pageSize;
            CurrentDataFeed = null;
            FeedEnteryIndex = 0;
            ProfileIdIndex = 0;
            _GAnalyticsConnection = gAnalyticsConnection;
            this.xfields = xfields;

            // Sized to xfields so that ordinals taken from xfields.IndexOfKey index directly into
            // it.
            values = new object[xfields.Count];

            this.LoadDataFeed += loadNewDataFeed;
            this.IsLoadDataFeedNeeded += isLoadDataFeedNeeded;

            // Must follow the field assignments and the LoadDataFeed subscription, because
            // LoadNewFeedToBuffer invokes the event and reads BufferSize, PageSize and the
            // connection.
            InitialDataFeedsBuffer(INITITAL_DATA_FEED_BUFFER);
             AddConstantColumns();
        }

        /// <summary>
        /// Runs numberOfDataFeed loads, then promotes the oldest queued feed to current if none is
        /// set. Example: the first call finds no current feed and an empty queue, so it loads start
        /// index 0 of profile 0; the second call sees that queued feed and continues from it. If
        /// every load returns null, CurrentDataFeed stays null.
        /// </summary>
        private void InitialDataFeedsBuffer(int numberOfDataFeed)
        {
            for (int i = 0; i < numberOfDataFeed; i++)
            {
                LoadNewFeedToBuffer();
            }

            if (CurrentDataFeed == null)
            {
                if (dataFeedsQueueBuffer.Count != 0)
                {
                    CurrentDataFeed = ThreadSafeDequeue();
                }
            }
         
        }

        /// <summary>
        /// Queue.Dequeue throws InvalidOperationException on an empty queue, so callers check Count
        /// first.
        /// </summary>
        private GAnalyticsDatabase.ProfileDataFeed ThreadSafeDequeue()
        {
            LockQ.EnterWriteLock();
            try
            {
                return dataFeedsQueueBuffer.Dequeue();
            }
            finally
            {
                LockQ.ExitWriteLock();
            }
        }

        private void ThreadSafeEnqueue(GAnalyticsDatabase.ProfileDataFeed enqueueItem)
        {
            LockQ.EnterWriteLock();
            try
            {
                dataFeedsQueueBuffer.Enqueue(enqueueItem);
            }
            finally
            {
                LockQ.ExitWriteLock();
            }
        }

        /// <summary>
        /// Returns without loading if another load is running or the queue already holds BufferSize
        /// feeds; otherwise it sets taskCompleted to false for the duration of the load.
        /// </summary>
        private void LoadNewFeedToBuffer()
        {
            if (taskCompleted)
            {
                if ((dataFeedsQueueBuffer.Count) < BufferSize)
                {
                    taskCompleted = false;
                    try
                    {

                    // First load of all: page start 0 for the current profile. A null result
                    // leaves the queue empty.
                    if ((CurrentDataFeed == null) && (dataFeedsQueueBuffer.Count == 0))
                    {
                        var tempDataFeed = LoadDataFeed(0, ProfileIdIndex, _GAnalyticsConnection);

                        if (tempDataFeed != null)
                        {
                            ThreadSafeEnqueue(tempDataFeed);
                        }
                    }
                    else
                    {
                        // Continues from the newest known feed: the last queued one, or the
                        // current feed when the queue is empty.
                        GAnalyticsDatabase.ProfileDataFeed lastFeed = CurrentDataFeed;

                        if (dataFeedsQueueBuffer.Count != 0)
                        {
                            lastFeed = dataFeedsQueueBuffer.Last();
                        }

                        int nextChank = 0;
                        int totalResults = 0;

                        // NextChunk is a query string whose start-index value gives the next page.
                        // When it is empty the profile is finished, so the profile position
                        // advances and loading restarts at 0.
                        if (!string.IsNullOrEmpty(lastFeed.DataFeed.NextChunk))
                        {
                            nextChank = GetChunkFromQueryStr(lastFeed.DataFeed.NextChunk);
                        }
                        else
                        {
                            this.ProfileIdIndex++;
                        }

                        Queue<Task> tasks = new Queue<Task>();

                        if (!_setUnobservedTaskException)
                        {
                            // Marks unobserved task exceptions as observed, so a fault in a load
                            // task that nobody reads is treated as handled by the runtime.
                            TaskScheduler.UnobservedTaskException += (sender, e) => { e.SetObserved(); };
                            _setUnobservedTaskException = true;
                        }

                        // Starting from the queue length keeps queued feeds plus new tasks bounded
                        // by BufferSize. The loop runs while the count is at most BufferSize, so
                        // it starts up to BufferSize minus the queue length plus one tasks.
                        int tasksCount = dataFeedsQueueBuffer.Count;

                        // The next page is fetched synchronously; its TotalResults decides how
                        // many more pages to request in parallel.
                        var tempDataFeed = LoadDataFeed(nextChank, ProfileIdIndex, _GAnalyticsConnection);

                        if ((tempDataFeed != null) && (tempDataFeed.DataFeed != null))
                        {
                            ThreadSafeEnqueue(tempDataFeed);
                            totalResults = tempDataFeed.DataFeed.TotalResults;
                            nextChank = nextChank + PageSize;

                            // Example: nextChank 1 with PageSize 1000 becomes 1001 after the
                            // synchronous fetch. With TotalResults 2500, an empty queue and
                            // BufferSize 3, tasks start for 1001 and 2001, and 3001 ends the loop.
                            for (; (((nextChank) <= totalResults) &&
                                   (tasksCount <= BufferSize)); tasksCount++)
                            {
                                if (nextChank > totalResults)
                                {
                                    nextChank = totalResults;
                                }

                                // Copied to a local so each task captures its own start index
                                // instead of the changing loop variable.
                                int chunk = nextChank;
                                tasks.Enqueue(Task.Factory.StartNew(() => LoadDataFeed(chunk, ProfileIdIndex, _GAnalyticsConnection)));
                                // Spaces the page requests 500 ms apart.
                                Thread.Sleep(500);
                                nextChank = nextChank + PageSize;

                            }
                            if (tasks.Count > 0)
                            {
                                // Once all tasks finish, their non-null feeds are enqueued in the
                                // order the tasks were started, which is ascending start index.
                                // This continuation runs as its own task.
                                Task.Factory.ContinueWhenAll(tasks.ToArray(), completedTasks =>
                                {
                                    foreach (var t in completedTasks)
                                    {
                                        // The cast holds because each task was started from a
                                        // lambda returning ProfileDataFeed; every task has
                                        // completed by the time the continuation runs.
                                        var loadedFeed = ((Task<GAnalyticsDatabase.ProfileDataFeed>)t).Result;
                                        if ((loadedFeed != null) && (loadedFeed.DataFeed != null))
                                        {
                                            ThreadSafeEnqueue(loadedFeed);
                                        }
                                    }
                                });

                                try
                                {
                                    // Blocks until every page load has finished. The first inner
                                    // exception is rethrown so callers see the loader's own
                                    // exception type rather than AggregateException.
                                    Task.WaitAll(tasks.ToArray());
                                }
                                catch (AggregateException e)
                                {
                                    throw e.InnerExceptions[0];
                                }
                            }
                        }
                    }
                    }
                    finally
                    {
                        // Reset even when a load throws, so Read's wait loop on taskCompleted can
                        // end.
                        taskCompleted = true;
                    }
                }
            }
        }

        /// <summary>
        /// Registers the "Site" column, which no feed supplies, so its ordinal is known before any
        /// entry is read.
        /// </summary>
        private void AddConstantColumns()
        {
            if (xfields.ContainsKey("Site"))
            {
                mapper.Add("Site", "Site");
                ordinals.Add("Site", xfields.IndexOfKey("Site"));
            }
        }

        /// <summary>
        /// Reads the entry at FeedEnteryIndex and advances the index, then writes each dimension
        /// and metric into the row at the column its name maps to. An unmapped name throws
        /// InvalidOperationException from TryAddMapperName.
        /// </summary>
        private void ReadDataFeedEntry(DataFeed datafeed, string profileName)
        {
            AtomEntryCollection entryCollection = datafeed.Entries;
 
            DataEntry entry = entryCollection[FeedEnteryIndex++] as DataEntry;

            foreach (Dimension dimensionsItem in entry.Dimensions)
            {
                int ordinal = TryAddMapperName(dimensionsItem);
                values[ordinal] = getMeasureValue(dimensionsItem, ordinal);
            }

            foreach (Metric metricItem in entry.Metrics)
            {
                int ordinal = TryAddMapperName(metricItem);
                values[ordinal] = getMeasureValue(metricItem, ordinal);
            }

            // The Site column takes the profile name of the feed the entry came from.
            if (xfields.ContainsKey("Site"))
            {
                    values[ordinals["Site"]] = profileName;
            }
        }

        /// <summary>
        /// A non-empty value for a DateTime column is converted, giving null when it is not an
        /// eight-digit date. Every other value, including an empty one, is returned as its raw
        /// string.
        /// </summary>
        private object getMeasureValue(Dimension dimensionsItem, int ordinal)
        {
            object getMeasureItem;

            if ((this.xfields[ordinal].DBType == SqlDbType.DateTime) &&
                (!string.IsNullOrEmpty(dimensionsItem.Value)))
            {
                getMeasureItem = GetDateTimeValue(dimensionsItem);
            }
            else
            {
                getMeasureItem = dimensionsItem.Value;
            }

            return getMeasureItem;
        }

        /// <summary>
        /// Same conversion for metrics, so a metric can also fill a DateTime column.
        /// </summary>
        private object getMeasureValue(Metric dimensionsItem, int ordinal)
        {
            object getMeasureItem;

            if ((this.xfields[ordinal].DBType == SqlDbType.DateTime)
                && (!string.IsNullOrEmpty(dimensionsItem.Value)))
            {
                getMeasureItem = GetDateTimeValue(dimensionsItem);
            }
            else
            {
                getMeasureItem = dimensionsItem.Value;
            }

            return getMeasureItem;
        }

        /// <summary>
        /// Reads the value as four digits of year, two of month and two of day. It returns null for
        /// any other length, for a non-numeric part, or for a part out of range such as month 13,
        /// which DateTime's constructor rejects and the catch turns into null.
        /// </summary>
        private DateTime? GetDateTimeValue(Dimension dimensionsItem)
        {
            int year;
            int month;
            int day;
            DateTime? dataTimeValue;

            try
            {
                if (dimensionsItem.Value.Length != 8)
                {
                    return null;
                }

                if (!int.TryParse(dimensionsItem.Value.Substring(0, 4), out year))
                {
                    return null;
                }

                if (!int.TryParse(dimensionsItem.Value.Substring(4, 2), out month))
                {
                    return null;
                }

                if (!int.TryParse(dimensionsItem.Value.Substring(6, 2), out day))
                {
                    return null;
                }

                dataTimeValue = new DateTime(year, month, day);
            }
            catch (Exception)
            {
                return null;
            }

            return dataTimeValue;
        }

        /// <summary>
        /// Gives the same result as the Dimension overload, but a non-numeric part raises
        /// FormatException from int.Parse and reaches the catch instead of failing TryParse.
        /// </summary>
        private DateTime? GetDateTimeValue(Metric dimensionsItem)
        {
            int year;
            int month;
            int day;
            DateTime? dataTimeValue;

            try
            {
                if (dimensionsItem.Value.Length != 8)
                {
                    return null;
                }

                year = int.Parse(dimensionsItem.Value.Substring(0, 4));
                month = int.Parse(dimensionsItem.Value.Substring(4, 2));
                day = int.Parse(dimensionsItem.Value.Substring(6, 2));

                dataTimeValue = new DateTime(year, month, day);
            }
            catch (Exception)
            {
                return null;
            }

            return dataTimeValue;
        }

        /// <summary>
        /// On first sight of a name, finds the field whose "response_value" property equals it and
        /// caches both the name mapping and the field's ordinal; later calls are dictionary
        /// lookups. Throws InvalidOperationException when no field matches. ordinals.Add throws
        /// ArgumentException if a second name maps to a field already registered, including "Site".
        /// </summary>
        private int TryAddMapperName(Dimension metricItem)
        {
            string mapperResult;

            if (!mapper.TryGetValue(metricItem.Name, out mapperResult))
            {
                var fld = xfields.GetByProperty("response_value", metricItem.Name);

                if (fld == null)
                {
                    throw new InvalidOperationException("Could not map '"
                        + metricItem.Name + "'.");
                }

                mapperResult = fld.Name;
                mapper.Add(metricItem.Name, mapperResult);

                ordinals.Add(mapperResult, xfields.IndexOfKey(mapperResult));
            }

            return ordinals[mapperResult];
        }

        /// <summary>
        /// Metric counterpart sharing the same caches, so a dimension and a metric with the same
        /// name map to one column.
        /// </summary>
        private int TryAddMapperName(Metric metricItem)
        {
            string mapperResult;

            if (!mapper.TryGetValue(metricItem.Name, out mapperResult))
            {
                var fld = xfields.GetByProperty("response_value", metricItem.Name);

                if (fld == null)
                {
                    throw new InvalidOperationException("Could not map '"
                        + metricItem.Name + "'.");
                }

                mapperResult = fld.Name;
                mapper.Add(metricItem.Name, mapperResult);

                ordinals.Add(mapperResult, xfields.IndexOfKey(mapperResult));
            }

            return ordinals[mapperResult];
        }
        #region IDataReader Members

        /// <summary>
        /// Dropping the row array is what marks the reader closed; the feed queue is left as it is.
        /// </summary>
        public void Close()
        {
            if (values != null)
            {
                values = null;
            }
        }

        int IDataReader.Depth
        {
            get { throw new NotSupportedException(); }
        }

        DataTable IDataReader.GetSchemaTable()
        {
            throw new NotSupportedException();
        }

        public bool IsClosed
        {
            get { return (values == null); }
        }

        bool IDataReader.NextResult()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns false when no feed was ever loaded. When the current feed is exhausted, it
        /// resets the entry position, starts a load if the queue is empty and waits for any running
        /// load. It returns false only when the queue is still empty and no load is running;
        /// otherwise it makes the next feed current and calls itself, so a feed with no entries is
        /// passed over the same way.
        /// </summary>
        public bool Read()
        {
            if (values == null)
            {
                throw new InvalidOperationException("Reader is closed.");
            }

            if (CurrentDataFeed == null)
            {
                return false;
            }

            if (FeedEnteryIndex >= CurrentDataFeed.DataFeed.Entries.Count)
            {
                FeedEnteryIndex = 0;

                if (dataFeedsQueueBuffer.Count < 1)
                {
                    LoadNewFeedToBuffer();
                    // The parallel pages are enqueued by a continuation that runs on its own, so
                    // the queue is checked again only after a 500 ms pause.
                    System.Threading.Thread.Sleep(500);
                }

                if (dataFeedsQueueBuffer.Count == 0)
                {
                    // Spins without sleeping until taskCompleted is true, that is, until no
                    // LoadNewFeedToBuffer call is in progress.
                    do
                    {
                    }
                    while (!taskCompleted);
                }
                if (dataFeedsQueueBuffer.Count == 0 && taskCompleted)
                {
                    return false;
                }

                CurrentDataFeed = ThreadSafeDequeue();

                // The recursive call reads from the new feed starting at entry 0.
                return Read();
            }

            ReadDataFeedEntry(CurrentDataFeed.DataFeed, CurrentDataFeed.ProfileName);
        
            return true;
        }

        /// <summary>
        /// Parses the string with HttpUtility.ParseQueryString and returns its start-index value. A
        /// missing key makes int.Parse throw ArgumentNullException, and a non-numeric value makes
        /// it throw FormatException.
        /// </summary>
        private int GetChunkFromQueryStr(string nextChankStr)
        {
            int chankNum = 0;

            System.Collections.Specialized.NameValueCollection qscoll =
                System.Web.HttpUtility.ParseQueryString(nextChankStr);

            chankNum = int.Parse(qscoll["start-index"]);

            return chankNum;
        }

        int IDataReader.RecordsAffected
        {
            get { throw new NotSupportedException(); }
        }

        void IDisposable.Dispose()
        {
            Close();
        }

        #endregion

        #region IDataRecord Members

        /// <summary>
        /// Counts all configured fields, whether or not any entry has supplied them yet.
        /// </summary>
        public int FieldCount
        {
            get { return xfields.Count; }
        }

        bool IDataRecord.GetBoolean(int i)
        {
            throw new NotSupportedException();
        }

        byte IDataRecord.GetByte(int i)
        {
            throw new NotSupportedException();
        }

        long IDataRecord.GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            throw new NotSupportedException();
        }

        char IDataRecord.GetChar(int i)
        {
            throw new NotSupportedException();
        }

        long IDataRecord.GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
        {
            throw new NotSupportedException();
        }

        IDataReader IDataRecord.GetData(int i)
        {
            throw new NotSupportedException();
        }

        string IDataRecord.GetDataTypeName(int i)
        {
            throw new NotSupportedException();
        }

        DateTime IDataRecord.GetDateTime(int i)
        {
            throw new NotSupportedException();
        }

        decimal IDataRecord.GetDecimal(int i)
        {
            throw new NotSupportedException();
        }

        double IDataRecord.GetDouble(int i)
        {
            throw new NotSupportedException();
        }

        Type IDataRecord.GetFieldType(int i)
        {
            throw new NotSupportedException();
        }

        float IDataRecord.GetFloat(int i)
        {
            throw new NotSupportedException();
        }

        Guid IDataRecord.GetGuid(int i)
        {
            throw new NotSupportedException();
        }

        short IDataRecord.GetInt16(int i)
        {
            throw new NotSupportedException();
        }

        int IDataRecord.GetInt32(int i)
        {
            throw new NotSupportedException();
        }

        long IDataRecord.GetInt64(int i)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Names come from xfields by position, independent of the name mapping.
        /// </summary>
        string IDataRecord.GetName(int i)
        {
            return this.xfields[i].Name;
        }

        /// <summary>
        /// Only "Site" and names already met in a read entry are registered, so any other name
        /// throws KeyNotFoundException. The lowercasing changes nothing, because the dictionary
        /// already ignores case.
        /// </summary>
        public int GetOrdinal(string name)
        {
            return this.ordinals[name.ToLower()];
        }

        string IDataRecord.GetString(int i)
        {
            throw new NotSupportedException();
        }

        public object GetValue(int i)
        {
            return this.values[i];
        }

        /// <summary>
        /// Copies as many items as the caller's array holds, so an array longer than FieldCount
        /// makes Array.Copy throw ArgumentException.
        /// </summary>
        public int GetValues(object[] values)
        {
            Array.Copy(this.values, values, values.Length);
            return values.Length;
        }

        bool IDataRecord.IsDBNull(int i)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Same lookup as GetOrdinal, with the same KeyNotFoundException for names not yet
        /// registered.
        /// </summary>
        public object this[string name]
        {
            get { return this.values[this.ordinals[name.ToLower()]]; }
        }

        public object this[int i]
        {
            get { return this.values[i]; }
        }

        #endregion
    }
}
