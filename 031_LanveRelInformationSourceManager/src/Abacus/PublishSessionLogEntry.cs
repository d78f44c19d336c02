/*
 * Turns one XML log record from a publish session into a bindable object, or builds one from a
 * plain message. A record can come from a stream, an XElement or an XPathNavigator. The XElement
 * path goes through Deserialize, which reads child elements and attributes, passes every attribute
 * on to SetValue and then loads the start and end times. The navigator path goes through Update,
 * which walks the attributes by hand. Derived properties compute indexing progress, chunk
 * detection and success or failure flags from the loaded values. The Xml property caches the
 * source element and builds one with GetSerialized only when none was loaded.
 */
using Prism.Runtime.Base.ObjectModel;
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Windows.Threading;
using System.IO;
using LanveRel.Repository;
using Dispatcher = System.Windows.Threading.Dispatcher;

namespace LanveRel.InformationSourceManager.Abacus
{
    /// <summary>
    /// Rank, ServerID, StartTime and EndTime are not declared here; they are inherited members that
    /// the loaders and the serializer fill or read alongside the local properties.
    /// </summary>
    public class PublishSessionLogEntry : PublishSessionEntryBase
    {
        //XML constants
        private const string XML_ELEMENT_CUSTOM_NAME = "Title";
        /// <summary>
        /// Names of child elements: Deserialize and Update read them, and GetSerialized writes
        /// them.
        /// </summary>
        private const string XML_ELEMENT_TITLE = "Title";
        private const string XML_ELEMENT_SUBTITLE = "Description";
        private const string XML_ELEMENT_START_TIME = "StartTime";
        private const string XML_ELEMENT_END_TIME = "EndTime";
        private const string XML_ELEMENT_DURATION = "Duration";
        private const string XML_ELEMENT_RANK = "Level";
        private const string XML_ELEMENT_SERVER_ID = "ID";
        /// <summary>
        /// Names of attributes on the record element; each is matched exactly by the switch in
        /// Update and by Attribute lookups in Deserialize.
        /// </summary>
        private const string XML_ATTRIBUTE_TABLE_NAME = "CloudTable";
        private const string XML_ATTRIBUTE_COLUMN_NAME = "CloudColumn";
        private const string XML_ATTRIBUTE_RESULT_STATE = "State";
        private const string XML_ATTRIBUTE_TRACE_LEVEL = "TraceLevel";
        private const string XML_ATTRIBUTE_CHUNK_ID = "ChunkID";
        private const string XML_ATTRIBUTE_CHUNK_COUNT_RECORDS = "CountRecords";
        private const string XML_ATTRIBUTE_INDEXING_ITERATION = "CurrentIteration";
        private const string XML_ATTRIBUTE_INDEXING_CHUNK_SIZE = "IndexChunkSize";
        private const string XML_ATTRIBUTE_INDEXING_TOTAL_TO_INDEX = "TotalToIndex";

        #region consts
        /// <summary>
        /// GetState compares incoming State attribute text against these strings
        /// case-insensitively, so "failure" maps to Result.Fail.
        /// </summary>
        public const string STATE_SUCCESS = "Success";
        public const string STATE_FAILURE = "Failure";
        public const string STATE_WARNING = "Warning";

        /// <summary>
        /// The value -1 makes IsValidChunkProperties false even when the attribute parsed; any
        /// other number, including 0, counts as valid.
        /// </summary>
        public const long INVALID_CHUNK_ID = -1;
        public const long INVALID_CHUNK_COUNT_RECORDS = -1;
        /// <summary>
        /// IsChunkInputLog matches titles by this prefix, ignoring case.
        /// </summary>
        public const string PREFIX_PREPARING_CHUNK = "Data Chunk";
        public const string PREFIX_INSERTING_CHUNK = "Inserting Data Chunk";

        public const TraceLevels DEFAULT_TRACE = TraceLevels.Normal;
        public const TraceLevels DEFAULT_TRACE_FOR_INVALID = TraceLevels.Minimal;

        #endregion
        #region Private Members

        /// <summary>
        /// Starts at Normal, so a record loaded through the navigator path with no TraceLevel
        /// attribute keeps Normal, while the message constructor and Deserialize fall back to
        /// Minimal.
        /// </summary>
        private TraceLevels _traceLevel = TraceLevels.Normal;
        #endregion
        #region Public members

        /// <summary>
        /// Compares the numeric enum values: IsSupported(Detailed, Normal) is 3 &gt;= 2, so true;
        /// IsSupported(Minimal, Normal) is 1 &gt;= 2, so false.
        /// </summary>
        public static bool IsSupported(TraceLevels doI, TraceLevels supportThis )
        {
            return (int)doI >= (int)supportThis;
        }
        #endregion
        #region Constructors
        /// <summary>
        /// A null stream leaves every property at its default. The stream is disposed only after
        /// Populate returns.
        /// </summary>
        public PublishSessionLogEntry(Stream stream, int entriesID)
            : base(entriesID)
        {
            if (stream == null)
                return;
            Populate(stream);
            stream.Dispose();
        }
        /// <summary>
        /// Deserialize also stores the element as the cached Xml, so the Xml getter later returns
        /// this same element.
        /// </summary>
        public PublishSessionLogEntry(XElement element, int entriesID)
            : base(entriesID)
        {
            if (element == null)
                return;
            Deserialize(element);
        }
        /// <summary>
        /// Rank is stored as given, with no promotion of 0 to 1 as Update does. The trace level is
        /// forced to Minimal.
        /// </summary>
        public PublishSessionLogEntry(string message, int entriesID, int rank)
            : base(entriesID)
        {
            ColumnName = string.Empty;
            TableName = string.Empty;
            Title = message;
            Rank = rank;
            TraceLevel = TraceLevels.Minimal;
        }
        /// <summary>
        /// Population moves the navigator onto the record's attributes, so a caller that shares
        /// this navigator will find it moved afterwards.
        /// </summary>
        public PublishSessionLogEntry(XPathNavigator nav, int entriesID)
            : base(entriesID)
        {
            if (nav == null)
                return;
            Populate(nav);
        }
        #endregion

        #region Property
        private bool _isClosedGroup = false;
        public bool IsClosedGroup {
            get { return _isClosedGroup; }
            set { _isClosedGroup = value; }
        }
        private long? _indexingIteration;
        public long? IndexingIteration
        {
            get { return _indexingIteration; } 
            // Besides its own name, each indexing setter raises change notifications for
            // IsValidIndexingProperties and IndexingSoFar, because both are computed from it.
            set { UpdateOnChangeAndRaise(ref _indexingIteration, value, () => IndexingIteration, () => IsValidIndexingProperties, () => IndexingSoFar); }
        }
        private long? _indexingChunkSize;
        public long? IndexingChunkSize {
            get { return _indexingChunkSize; }
            set { UpdateOnChangeAndRaise(ref _indexingChunkSize, value, () => IndexingChunkSize, () => IsValidIndexingProperties, () => IndexingSoFar); } 
        }
        #region block Indexing Helpers
        /// <summary>
        /// Rows handled so far, capped at the total: with iteration 3, chunk size 1000 and total
        /// 2500, it gives Min(3000, 2500) = 2500. It is null unless all three inputs are positive.
        /// </summary>
        public long? IndexingSoFar
        {
            get { 
                if (!IsValidIndexingProperties)
                    return null;
                return Math.Min(IndexingIteration.Value * IndexingChunkSize.Value,IndexingTotalToReach.Value);
            }
        }
        /// <summary>
        /// Rounded up, so partial progress never shows as 0. Iteration 1, chunk 1000 and total 3000
        /// gives 33.3, shown as 34. Once the capped count equals the total, it returns 100
        /// directly.
        /// </summary>
        public int IndexingPercentage
        {
            get
            {
                if (!IsValidIndexingProperties) return 0;
                if (IndexingTotalToReach.Value == IndexingSoFar.Value) return 100;
                return (int)Math.Ceiling(100.0 * ((double)IndexingSoFar.Value / (double)IndexingTotalToReach.Value));
                
            }
        }
        private long? _indexingTotalToReach;
        public long? IndexingTotalToReach {
            get { return _indexingTotalToReach; }
            set { UpdateOnChangeAndRaise(ref _indexingTotalToReach, value, () => IndexingTotalToReach, () => IsValidIndexingProperties, () => IndexingSoFar); } 
        }
        public bool IsIndexingLog {
            get { return IsValidIndexingProperties; }
        }
        /// <summary>
        /// All three indexing values must be present and greater than zero. IsIndexingLog returns
        /// this same test.
        /// </summary>
        public bool IsValidIndexingProperties {
            get {
                return IndexingTotalToReach != null && IndexingTotalToReach > 0
                    && IndexingIteration != null && IndexingIteration > 0
                    && IndexingChunkSize != null && IndexingChunkSize > 0;
            }
        }
        #endregion

        private long? _chunkId;
        public long? ChunkId { get { return _chunkId; } set { UpdateOnChangeAndRaise(ref _chunkId, value, () => ChunkId); } }
        private long? _chunkCountRecords;
        public long? ChunkCountRecords { get { return _chunkCountRecords;  } set { UpdateOnChangeAndRaise(ref _chunkCountRecords, value, () => ChunkCountRecords);  } }
        /// <summary>
        /// True when both chunk values are valid. Otherwise it falls back to the title prefix, so
        /// "Data Chunk 4" matches but "Inserting Data Chunk 4" does not, because that title does
        /// not start with the prefix.
        /// </summary>
        public bool IsChunkInputLog {
            get {
                if (IsValidChunkProperties)
                    return true;
                if (string.IsNullOrWhiteSpace(Title))
                    return false;
                return Title.StartsWith(PREFIX_PREPARING_CHUNK, StringComparison.OrdinalIgnoreCase);
            }
        }
        public bool IsValidChunkProperties {
            get {
                return ChunkId != null && ChunkId != INVALID_CHUNK_ID && ChunkCountRecords != null && ChunkCountRecords != INVALID_CHUNK_COUNT_RECORDS;
            }
        }
        private CloudModelElements _cloudModelElement;
        public CloudModelElements CloudModelElement { get { return _cloudModelElement; } set { UpdateOnChangeAndRaise(ref _cloudModelElement, value, () => CloudModelElement); } }
        private PublishSessionLogEntries _groupedPrevSiblings;
        public PublishSessionLogEntries GroupedPrevSiblings { get { return _groupedPrevSiblings;  } set { UpdateOnChangeAndRaise(ref _groupedPrevSiblings, value, () => GroupedPrevSiblings); } }
        private string _title;
        public string Title { get { return _title;  } set { UpdateOnChangeAndRaise(ref _title, value, () => Title); } }
        private string _subTitle;
        public string SubTitle { 
            get { return _subTitle;  } 
            set 
            {
                // The flattened copy is recomputed only when UpdateOnChangeAndRaise returns true
                // for the new value. "\r\n" is replaced first, so a Windows line break becomes one
                // space rather than two. Null or whitespace-only text yields an empty string.
                if (UpdateOnChangeAndRaise(ref _subTitle, value, () => SubTitle))
                {
                    if (string.IsNullOrWhiteSpace(value)) {
                        SubTitleWithoutLineBreaks = string.Empty;
                    }
                    else
                        SubTitleWithoutLineBreaks = value.Replace("\r\n"," ").Replace("\r", " ").Replace("\n", " ");
                }
            } 
        }
        private string _subtitleWithoutLineBreaks;
        /// <summary>
        /// The private setter raises no change notification; the value only changes together with
        /// SubTitle.
        /// </summary>
        public string SubTitleWithoutLineBreaks { get { return _subtitleWithoutLineBreaks; } private set { _subtitleWithoutLineBreaks = value; } }
        private string _columnName;
        public string ColumnName { get { return _columnName;  } set { UpdateOnChangeAndRaise(ref _columnName, value, () => ColumnName); } }
        private string _tableName;
        public string TableName { get { return _tableName;  } set { UpdateOnChangeAndRaise(ref _tableName, value, () => TableName); } }
        /// <summary>
        /// Warnings count as success, so IsSuccess and IsWarning can both be true.
        /// </summary>
        public bool IsSuccess { get { return ResultState == Result.Success || IsWarning; } }
        public bool IsWarning { get { return ResultState == Result.Warning; } }
        public bool IsFailure { get { return ResultState == Result.Fail; } }
        private Result _resultState;
        /// <summary>
        /// The setter raises notifications for the three flag properties, which are all derived
        /// from this state.
        /// </summary>
        public Result ResultState { get { return _resultState;  } set { UpdateOnChangeAndRaise(ref _resultState, value, () => IsSuccess, () => IsFailure, () => IsWarning); } }
        public TraceLevels TraceLevel { get { return _traceLevel; } set { UpdateOnChangeAndRaise(ref _traceLevel, value, () => TraceLevel); } }
        private XElement _xml;
        /// <summary>
        /// The getter builds XML from the current properties only when no element is cached. A
        /// cached or loaded element is returned as is, so property changes after that are not
        /// reflected in it. The setter stores the element and reloads every property from it.
        /// </summary>
        public XElement Xml
        {
            get
            {
                if (_xml == null)
                    _xml = GetSerialized();
                return _xml;
            }
            set
            {
                _xml = value;
                Deserialize(_xml);
            }
        }
        /// <summary>
        /// True only when a non-empty group exists and this entry is not its first member.
        /// </summary>
        public override bool IsSiblingsSet { get { return GroupedPrevSiblings != null && GroupedPrevSiblings.Count > 0 && GroupedPrevSiblings.First() != this; } }
        #endregion
        #region Methods
        /// <summary>
        /// Returns the head of the group, or null when IsSiblingsSet is false, which includes the
        /// case where this entry is itself the head.
        /// </summary>
        protected override PublishSessionEntryBase GetFirstInSibling()
        {
            if (!IsSiblingsSet)
                return null;
            return GroupedPrevSiblings.First();
        }
        /// <summary>
        /// Null, empty or unrecognised text all map to Result.None.
        /// </summary>
        private Result GetState(string state)
        {
            if (string.IsNullOrEmpty(state))
                return Result.None;
            if (state.Equals(STATE_SUCCESS, StringComparison.OrdinalIgnoreCase))
                return Result.Success;
            if (state.Equals(STATE_FAILURE, StringComparison.OrdinalIgnoreCase))
                return Result.Fail;
            if (state.Equals(STATE_WARNING, StringComparison.OrdinalIgnoreCase))
                return Result.Warning;
            return Result.None;
        }

        private TraceLevels GetTraceLevel(string value)
        {
            return GetTraceLevel(value, TraceLevels.Minimal);
        }
        /// <summary>
        /// The fallback applies only to empty or non-numeric text. A number that parses but is out
        /// of range, such as "9", goes through the int overload and becomes Minimal whatever
        /// defaultOnInvalid is.
        /// </summary>
        private TraceLevels GetTraceLevel(string value, TraceLevels defaultOnInvalid)
        {
            if (string.IsNullOrEmpty(value))
                return defaultOnInvalid;
            int res = -1;
            if (!int.TryParse(value, out res))
                return defaultOnInvalid;

            return GetTraceLevel(res);
        }
        private TraceLevels GetTraceLevel(int value)
        {
            return GetTraceLevel(value, TraceLevels.Minimal);
        }
        /// <summary>
        /// Enum.IsDefined rejects values outside 1 to 5, so 0 or 6 returns the fallback, and 3
        /// returns Detailed.
        /// </summary>
        private TraceLevels GetTraceLevel(int value, TraceLevels defaultOnInvalid)
        {
            if (!Enum.IsDefined(typeof(TraceLevels), value))
                return defaultOnInvalid;

            return (TraceLevels)value;
        }
        /// <summary>
        /// Both StartTime and EndTime child elements must exist; SelectSingleNode returns null for
        /// a missing one, and reading its Value then throws. Unparsable text leaves the current
        /// time unchanged.
        /// </summary>
        private void LoadTimeSettings(XPathNavigator nav)
        {
            DateTime start = DateTime.MinValue;
            DateTime end = DateTime.MinValue;

            if (DateTime.TryParse(nav.SelectSingleNode("./" + XML_ELEMENT_START_TIME)
                                    .Value, out start))                                    
                StartTime = start;
            if (DateTime.TryParse(nav.SelectSingleNode("./" + XML_ELEMENT_END_TIME)
                                    .Value, out end))
                EndTime = end;
        }
        /// <summary>
        /// Missing elements leave the times unchanged. Text that is not a date is tried as a tick
        /// count. new DateTime(ticks) has an unspecified kind, which ToLocalTime treats as UTC, so
        /// the ticks are read as UTC and shifted to local time.
        /// </summary>
        private void LoadTimeSettings(XElement log)
        {
            if (log == null) return;
            DateTime start = DateTime.MinValue;
            DateTime end = DateTime.MinValue;
            if (log.Element(XML_ELEMENT_START_TIME) != null)
            {
                if (DateTime.TryParse(log.Element(XML_ELEMENT_START_TIME).Value, out start))
                    StartTime = start;
                else {
                    long ticks;
                    if (long.TryParse(log.Element(XML_ELEMENT_START_TIME).Value, out ticks))
                        StartTime = new DateTime(ticks).ToLocalTime();

                }
            }
            if (log.Element(XML_ELEMENT_END_TIME) != null)
            {
                if (DateTime.TryParse(log.Element(XML_ELEMENT_END_TIME).Value, out end))
                {
                    EndTime = end;
                }
                else {
                    long ticks = 0;
                    if (long.TryParse(log.Element(XML_ELEMENT_END_TIME).Value, out ticks))
                        EndTime = new DateTime(ticks).ToLocalTime();
                }
            }
        }
        /// <summary>
        /// Thresholds use the base-10 logarithm. For example, 999 gives "999", 25400 (log about
        /// 4.4) gives "25K", and 3200000 gives "3M". Division truncates, so 1999 gives "1K". Zero
        /// gives negative infinity and returns "0". A negative count gives NaN, which fails both
        /// comparisons, so -5 ends up as "0M".
        /// </summary>
        public static string GetFriendlyRowCount(long rows)
        {
            double rowsAsLog = Math.Log10(rows);
            if (rowsAsLog < 3)
                return rows.ToString();//less the 1,000: 999
            else if(rowsAsLog < 6  )
            {
                long k = rows / 1000;//1,000 -  1,000,000: 2K - 800K
                return k.ToString() + "K";
            }
            else
            {
                long m = rows / 1000000;//1,000,000 and up: 1M - X,xxxM
                // N0 adds the current culture's group separators, so 1234000000 becomes "1,234M"
                // in an English culture.
                return m.ToString("N0") + "M";
            }
        }
        /// <summary>
        /// Title, Description, Level and ID must all be present, and Level and ID must be integers;
        /// otherwise a null reference or int.Parse throws. Table and column are cleared first, so a
        /// record without those attributes never keeps old names.
        /// </summary>
        private void Update(XPathNavigator nav)
        {
            ColumnName = string.Empty;
            TableName = string.Empty;
            Title = nav.SelectSingleNode("./" + XML_ELEMENT_TITLE).Value;
            SubTitle = nav.SelectSingleNode("./" + XML_ELEMENT_SUBTITLE).Value;
            Rank = int.Parse(nav.SelectSingleNode("./" + XML_ELEMENT_RANK).Value);
            ServerID = int.Parse(nav.SelectSingleNode("./" + XML_ELEMENT_SERVER_ID).Value);
            LoadTimeSettings(nav);
            // A level of 0 is promoted to 1, so the top rank is 1 on this path.
            if (Rank == 0)
                Rank = 1;
            if (nav.HasAttributes)
            {
                nav.MoveToFirstAttribute();
                // XPathNavigator leaves its position unchanged when MoveToNextAttribute fails, so
                // after the loop the navigator stays on the last attribute. Attribute names not in
                // the switch are skipped.
                do
                {
                    switch (nav.Name)
                    {
                        case XML_ATTRIBUTE_TABLE_NAME:
                            TableName = nav.Value;
                            break;
                        case XML_ATTRIBUTE_COLUMN_NAME:
                            ColumnName = nav.Value;
                            break;
                        case XML_ATTRIBUTE_RESULT_STATE:
                            ResultState = GetState(nav.Value);
                            break;
                        case XML_ATTRIBUTE_TRACE_LEVEL:
                            TraceLevel = GetTraceLevel(nav.Value);
                            break;
                        case XML_ATTRIBUTE_CHUNK_ID:
                            long chunkIdNew= -1L;
                            // Unparsable chunk and indexing values set the property to null here.
                            // Deserialize instead leaves the previous value in place.
                            if (!long.TryParse(nav.Value, out chunkIdNew))
                                ChunkId = null;
                            else
                                ChunkId = chunkIdNew; 
                            break;
                        case XML_ATTRIBUTE_CHUNK_COUNT_RECORDS:
                            long recordCount = -1L;
                            if (!long.TryParse(nav.Value, out recordCount))
                                ChunkCountRecords = null;
                            else
                                ChunkCountRecords = recordCount;
                            break;
                        case XML_ATTRIBUTE_INDEXING_CHUNK_SIZE:
                            long chunkSize = -1L;
                            if (!long.TryParse(nav.Value, out chunkSize))
                                IndexingChunkSize = null;
                            else
                                IndexingChunkSize = chunkSize;
                            break;
                        case XML_ATTRIBUTE_INDEXING_ITERATION:
                            long iteration = -1L;
                            if (!long.TryParse(nav.Value, out iteration))
                                IndexingIteration = null;
                            else
                                IndexingIteration = iteration;
                            break;
                        case XML_ATTRIBUTE_INDEXING_TOTAL_TO_INDEX:
                            long totalToIndex = -1L;
                            if (!long.TryParse(nav.Value, out totalToIndex))
                                IndexingTotalToReach = null;
                            else
                                IndexingTotalToReach = totalToIndex;
                            break;
                    }
                }
                while (nav.MoveToNextAttribute());
            }
        }

        private void Update(XElement logML)
        {
            Deserialize(logML);
        }
        #region Population

        private void Populate(XPathNavigator nav)
        {
            Update(nav);
        }
        private void Populate(Stream stream)
        {
            using (XmlTextReader reader = stream.CreateXmlReader())
            {
                XElement xml = XElement.Load(reader);
                Deserialize(xml);
            }

        }
        /// <summary>
        /// _xml is assigned first so the Xml getter returns the source element rather than a
        /// rebuilt one. Missing elements default to empty title and description, rank 1 and server
        /// ID -1. A Level or ID that is present but not an integer makes int.Parse throw.
        /// </summary>
        private void Deserialize(XElement log)
        {
            _xml = log;
            Title = log.Element(XML_ELEMENT_TITLE) != null ? log.Element(XML_ELEMENT_TITLE).Value : string.Empty;
            SubTitle = log.Element(XML_ELEMENT_SUBTITLE) != null ? log.Element(XML_ELEMENT_SUBTITLE).Value : string.Empty;
            Rank = log.Element(XML_ELEMENT_RANK) != null ? int.Parse(log.Element(XML_ELEMENT_RANK).Value) : 1;
            ServerID = log.Element(XML_ELEMENT_SERVER_ID) != null ? int.Parse(log.Element(XML_ELEMENT_SERVER_ID).Value) : -1;
            TableName = log.Attribute(XML_ATTRIBUTE_TABLE_NAME) != null ? log.Attribute(XML_ATTRIBUTE_TABLE_NAME).Value : string.Empty;
            ColumnName = log.Attribute(XML_ATTRIBUTE_COLUMN_NAME) != null ? log.Attribute(XML_ATTRIBUTE_COLUMN_NAME).Value : string.Empty;
            ResultState = log.Attribute(XML_ATTRIBUTE_RESULT_STATE) != null ? GetState(log.Attribute(XML_ATTRIBUTE_RESULT_STATE).Value) : Result.None;
            TraceLevel = log.Attribute(XML_ATTRIBUTE_TRACE_LEVEL) != null ? GetTraceLevel(log.Attribute(XML_ATTRIBUTE_TRACE_LEVEL).Value) : TraceLevels.Minimal;
            // Chunk and indexing values are assigned only when the attribute exists and parses, so
            // on a new instance they stay null and on a reload they keep their previous values.
            long chunkId = -1;
            if (log.Attribute(XML_ATTRIBUTE_CHUNK_ID) != null && long.TryParse(log.Attribute(XML_ATTRIBUTE_CHUNK_ID).Value, out chunkId))
                ChunkId = chunkId;
            long recordCount = -1;
            if (log.Attribute(XML_ATTRIBUTE_CHUNK_COUNT_RECORDS) != null && long.TryParse(log.Attribute(XML_ATTRIBUTE_CHUNK_COUNT_RECORDS).Value, out recordCount))
                ChunkCountRecords = recordCount;
            long indexingChunkSize = -1;
            if (log.Attribute(XML_ATTRIBUTE_INDEXING_CHUNK_SIZE) != null && long.TryParse(log.Attribute(XML_ATTRIBUTE_INDEXING_CHUNK_SIZE).Value, out indexingChunkSize))
                IndexingChunkSize = indexingChunkSize;
            long indexingIteration = -1;
            if (log.Attribute(XML_ATTRIBUTE_INDEXING_ITERATION) != null && long.TryParse(log.Attribute(XML_ATTRIBUTE_INDEXING_ITERATION).Value, out indexingIteration))
                IndexingIteration = indexingIteration;
            long indexingToReach = -1;
            if (log.Attribute(XML_ATTRIBUTE_INDEXING_TOTAL_TO_INDEX) != null && long.TryParse(log.Attribute(XML_ATTRIBUTE_INDEXING_TOTAL_TO_INDEX).Value, out indexingToReach))
                IndexingTotalToReach = indexingToReach;
            

            // Every attribute, including the ones already read above, is also passed by local name
            // to SetValue.
            foreach (XAttribute att in log.Attributes())
                SetValue(att.Name.LocalName, att.Value);

            // Times are read last and only change when their elements parse.
            LoadTimeSettings(log);
        }
        #endregion
        #region XML Serialize
        /// <summary>
        /// Child elements are written in the order ID, Title, Description, StartTime, EndTime,
        /// Level, each only when its IsValidValue overload accepts it. The root element uses the
        /// same name as the title child. Attributes come from AllProperties, skipping any whose
        /// GetValue is null, and are written as ToString text.
        /// </summary>
        XElement GetSerialized()
        {
            XElement ret = new XElement(XML_ELEMENT_CUSTOM_NAME);
            if (IsValidValue(ServerID))
            {
                ret.Add(new XElement(XML_ELEMENT_SERVER_ID, ServerID));
            }
            if (IsValidValue(Title))
            {
                ret.Add(new XElement(XML_ELEMENT_TITLE, Title));
            }
            if (IsValidValue(SubTitle))
            {
                ret.Add(new XElement(XML_ELEMENT_SUBTITLE, SubTitle));
            }
            if (IsValidValue(StartTime))
            {
                ret.Add(new XElement(XML_ELEMENT_START_TIME, StartTime));
            }
            if (IsValidValue(EndTime))
            {
                ret.Add(new XElement(XML_ELEMENT_END_TIME, EndTime));
            }
            if (IsValidValue(Rank))
            {
                ret.Add(new XElement(XML_ELEMENT_RANK, Rank));
            }
            var atts = AllProperties().Select(pname => new {pname, pvalue = GetValue(pname) }).Where(a => a.pvalue != null).Select(a=> new { name = a.pname, value = a.pvalue});
            foreach (var att in atts)
            {
                ret.SetAtt(att.name, att.value.ToString());
            }
            return ret;
        }
        /// <summary>
        /// None is treated as absent, so a record with no State attribute round-trips without one.
        /// </summary>
        protected bool IsValidValue(Result value) { return value != Result.None; }
        #endregion Serialize
        #endregion Methods

        /// <summary>
        /// Passes 0 for both the ID and the rank, and the message constructor keeps that 0 rank as
        /// is.
        /// </summary>
        public static PublishSessionLogEntry CreateErrorEntry(BindableObject owner, string message)
        {
            return CreateErrorEntry(owner, message, 0, 0);
        }
        /// <summary>
        /// The entry is marked as failed and tied to the owner's thread through SetOwningThread
        /// before it is returned.
        /// </summary>
        public static PublishSessionLogEntry CreateErrorEntry(BindableObject owner, string message, int entriesID, int rank)
        {
            var entry = new PublishSessionLogEntry(message, entriesID, rank);
            entry.ResultState = Result.Fail;
            entry.SetOwningThread(owner);
            return entry;
        }
        /// <summary>
        /// None is the default value, and it is also the result of any missing or unknown State
        /// text.
        /// </summary>
        public enum Result
        {
            None,
            Success,
            Warning,
            Fail
        }
        /// <summary>
        /// Numbered from 1, so the ordering comparison in IsSupported works on these values and 0
        /// is rejected by Enum.IsDefined.
        /// </summary>
        public enum TraceLevels
        {
            Minimal = 1,
            Normal = 2,
            Detailed = 3,
            Diagnostic = 4,
            Full = 5
        }
        public enum CloudModelElements
        {
            General,
            PhysicalTable,
            PhysicalColumn,
            CustomTable,
            CustomColumn,
            MergedDimension,
            // Other names callers use.
            None = General,
            Table = PhysicalTable,
            Column = PhysicalColumn,
            MergedColumn = MergedDimension,
            Relationship = CustomTable,
            Dimension = CustomColumn
        }
        /// <summary>
        /// Ranks of entries in the publish log tree: 1 the session, 2 a step, 3 and deeper the
        /// log lines the server writes ("LOG APPLICATION").
        /// </summary>
        public static class ElementRankTypes
        {
            public const int Log = 3;
        }
    }
}
