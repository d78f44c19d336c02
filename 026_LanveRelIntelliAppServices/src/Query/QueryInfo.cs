/*
 * Holds the run statistics of one intelli query, keyed by its ID: execution count, a running
 * average and the last duration, the last run time, the last error text and type, and flags for
 * cached or limited results. A run is recorded by calling InvokeQueryStarted and then
 * InvokeQueryEnded, which measures the duration and passes it to UpdateInfo; CreateError records a
 * failure directly. The same state is written and read both as one XML element and as a flat
 * attribute dictionary, and ToString formats it into a cached summary line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Globalization;

using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base;
using Prism.Libraries.QuestionComposition.UalClient;


namespace LanveRel.IntelliAppServices.Query
{
    /// <summary>
    /// Contains the query information of a single intelli query.
    /// </summary>
    public class QueryInfo : Iobject
    {
        /// <summary>
        /// These element and attribute names are shared by the reader constructor, Serialize and
        /// the dictionary form, so renaming one stops data already stored under the old name from
        /// being read.
        /// </summary>
        public const string _Root = "QueryInfo";
        public const string _LastExeTimeAtt = "LET";
        public const string _LastExeTimeDurationAtt = "LED";
        public const string _AvarageExeDurationAtt = "AED";
        public const string _IDAtt = "ID";
        public const string _UsedOptimizerAtt = "Opts";
        public const string _LastQueryLimitedAtt = "Lmt";
        public const string _ExeCountAtt = "ExeCnt";
        public const string _QueryErrorAtt = "QueryError";
        public const string _QueryErrorTypeAtt = "QET";

        /// <summary>
        /// Start value for the last run time before any execution, and also the fallback when a
        /// stored LET value cannot be read.
        /// </summary>
        DateTime _lastExecutionTime = CultureInfo.CurrentCulture.Calendar.MinSupportedDateTime.Date;
        TimeSpan _lastExecutionDuration = TimeSpan.Zero;
        TimeSpan _avarageExecutionDuration = TimeSpan.Zero;
        /// <summary>
        /// Set by InvokeQueryStarted and read by InvokeQueryEnded to measure how long the run took.
        /// </summary>
        DateTime _currQueryStartTime;
        int _executionCount;
        bool _isLastQueryCached;
        bool _isLastQueryLimited;
        
        string _id;
        string _queryError = String.Empty;
        /// <summary>
        /// -1 means no error type; ErrorType, the IsLastQuery checks and IsQueryError all treat a
        /// negative value as "no type stored".
        /// </summary>
        int _queryErrorType = -1;
        /// <summary>
        /// Cached ToString text; null means it must be rebuilt, and UpdateInfo sets it back to
        /// null.
        /// </summary>
        string _toString;

        // For Serialize
        public QueryInfo()
        {
        }

        internal QueryInfo(string id)
        {
            PrismNullArgumentException.VerifyNotNull(id, "id");
            _id = id;
        }
        
        /// <summary>
        /// Reads one QueryInfo element at the reader's current position. ExeCnt, AED and LED are
        /// parsed with no fallback, so a missing or malformed value throws; the other attributes
        /// are read leniently.
        /// </summary>
        internal QueryInfo(XmlTextReader reader)
        {
            PrismNullArgumentException.VerifyNotNull(reader, "reader");
            DeserializationException.VerifyNode(reader, _Root);

            _id = reader.GetAttribute(_IDAtt);
            _executionCount = int.Parse(reader.GetAttribute(_ExeCountAtt));
            _avarageExecutionDuration = TimeSpan.FromMilliseconds(double.Parse(reader.GetAttribute(_AvarageExeDurationAtt)));
            _lastExecutionDuration = TimeSpan.FromMilliseconds(double.Parse(reader.GetAttribute(_LastExeTimeDurationAtt)));

            string lets = reader.GetAttribute(_LastExeTimeAtt);
            long lang = 0; // For Backward compatibility, we will now handle string Convert and long Convert
            // Serialize writes LET as Ticks, so a whole number is taken as ticks; any other text
            // is tried as an OLE Automation date number in en-GB number format.
            if (long.TryParse(lets, out lang))
            {
                _lastExecutionTime = new DateTime(lang);
            }
            else
            {
                try
                {
                    double val = Convert.ToDouble(lets, new CultureInfo("en-GB")); 
                    _lastExecutionTime = DateTime.FromOADate(val);
                }
                catch
                {
                    // On any case we don't require the LET value so in case an exception is thrown we will fallback to 
                    // default value
                    _lastExecutionTime = CultureInfo.CurrentCulture.Calendar.MinSupportedDateTime.Date;
                }
            }
            
            _queryError = reader.GetAttribute(_QueryErrorAtt);

            // TryParse stores 0 when it fails, so -1 must be set again explicitly; otherwise a
            // missing QET would read as error type 0.
            if (!int.TryParse(reader.GetAttribute(_QueryErrorTypeAtt), out _queryErrorType))
                _queryErrorType = -1;
            
            // A missing Opts or Lmt attribute leaves its flag false; only the exact text "1" sets
            // a flag, which matches what Serialize writes.
            if (reader.MoveToAttribute(_UsedOptimizerAtt))
            {
                _isLastQueryCached = (reader.Value == "1");
            }
            if (reader.MoveToAttribute(_LastQueryLimitedAtt))
            {
                _isLastQueryLimited = (reader.Value == "1");
            }

            // MoveToAttribute leaves the reader on an attribute; Read moves it on to the node
            // after this element, so a caller can read the next sibling.
            reader.Read();
        }

        /// <summary>
        /// Checks if the query of this query information, had a execution result that was limited to reduce the size.
        /// </summary>
        public bool IsLastQueryLimited
        {
            get
            {
                return _isLastQueryLimited;
            }
            internal set
            {
                _isLastQueryLimited = value;
            }
        }

        /// <summary>
        /// Checks if the query of this query information, had a execution result that was acquired by the optimizer.
        /// </summary>
        public bool IsLastQueryCached
        {
            get
            {
                return _isLastQueryCached;
                
            }
            internal set
            {
                _isLastQueryCached = value;
            }
        }

        /// <summary>
        /// Null when no error type is stored; otherwise the stored number cast to QueryErrorType.
        /// </summary>
        public QueryErrorType? ErrorType
        {
            get
            {
                if (_queryErrorType < 0)
                    return null;
                else
                    return (QueryErrorType)_queryErrorType;
            }
        }

        /// <summary>
        /// Each of the four IsLastQuery checks compares the stored type with one QueryErrorType
        /// value and is false when no type is stored.
        /// </summary>
        public bool IsLastQueryErrorOverflow
        {
            get
            {
                if (_queryErrorType < 0)
                    return false;
                else
                    return ((QueryErrorType)_queryErrorType == QueryErrorType.ConnectionServerResultTooLarge);
            }
        }

        public bool IsLastQueryBug
        {
            get
            {
                if (_queryErrorType < 0)
                    return false;
                else
                    return ((QueryErrorType)_queryErrorType == QueryErrorType.ConnectionServerBug);
            }
        }

        public bool IsLastQueryConnectionError
        {
            get
            {
                if (_queryErrorType < 0)
                    return false;
                else
                    return ((QueryErrorType)_queryErrorType == QueryErrorType.ConnectionServerFailure);
            }
        }

        public bool IsLastQueryCanceled
        {
            get
            {
                if (_queryErrorType < 0)
                    return false;
                else
                    return ((QueryErrorType)_queryErrorType == QueryErrorType.ConnectionServerCancelled);
            }
        }


        /// <summary>
        /// Gets the execution count for this query info.
        /// </summary>
        public int ExecutionCount
        {
            get
            {
                return _executionCount;
            }
        }

        /// <summary>
        /// Gets the id of the intelli query that this query info belongs to.
        /// </summary>
        public string ID
        {
            get
            {
                return _id;
            }
        }

        /// <summary>
        /// Gets the execution time of when the query for this queryinfo, was last executed.
        /// </summary>
        public DateTime LastExecutionTime
        {
            get
            {
                return _lastExecutionTime;
            }
        }

        /// <summary>
        /// Gets the avarage execution duration of all recorded query executions for the query for this query info.
        /// </summary>
        public TimeSpan AvarageExecutionDuration
        {
            get
            {
                return _avarageExecutionDuration;
            }
        }

        /// <summary>
        /// Gets the execution duration of the last execution of the query for this query info.
        /// </summary>
        public TimeSpan LastExecutionDuration
        {
            get
            {
                return _lastExecutionDuration;
            }
        }

        /// <summary>
        /// Gets the results error information.
        /// </summary>
        public string  QueryError
        {
            get
            {
                return _queryError;
            }
        }

        /// <summary>
        /// Gets a flag indicating if there is any query error
        /// </summary>
        public bool IsQueryError
        {
            get
            {
                // True when either an error message or an error type is stored; a null message, as
                // read from XML that has no QueryError attribute, counts as none.
                return !(String.IsNullOrEmpty(_queryError)) || (_queryErrorType > -1);
            }
        }

        /// <summary>
        /// Creates a new query info instance of this query info, with the same query informations.
        /// </summary>
        public QueryInfo Clone(string id)
        {
            // Copies every recorded statistic under the new ID; the cached ToString text is not
            // copied and is rebuilt on first use.
            return new QueryInfo(id)
            {
                _avarageExecutionDuration = _avarageExecutionDuration,
                _currQueryStartTime = _currQueryStartTime,
                _executionCount = _executionCount,
                _isLastQueryCached = _isLastQueryCached,
                _isLastQueryLimited = _isLastQueryLimited,
                _lastExecutionDuration = _lastExecutionDuration,
                _lastExecutionTime = _lastExecutionTime,
                _queryError = _queryError,
                _queryErrorType = _queryErrorType,
            };
        }

        /// <summary>
        /// Must run before InvokeQueryEnded, because that method measures the duration from the
        /// time stored here.
        /// </summary>
        internal void InvokeQueryStarted()
        {
            _currQueryStartTime = DateTime.Now;
        }

        /// <summary>
        /// For a failed query this takes the error message and numeric type; otherwise it passes
        /// null and -1, which record a success. Afterwards the start time is reset to the calendar
        /// minimum.
        /// </summary>
        internal void InvokeQueryEnded(IIntelliQuery iquery)
        {
            string error = null;
            int errortype = -1;
            if (iquery.IsError)
            {
                QueryError qerror = iquery.Error;
                error = qerror.Message;
                errortype = (int)qerror.Type;
            }

            object resource = iquery.Datasource;

            UpdateInfo(DateTime.Now.Subtract(_currQueryStartTime), error, errortype);
            
            _currQueryStartTime =CultureInfo.CurrentCulture.Calendar.MinSupportedDateTime.Date;
        }
        /// <summary>
        /// Records one execution: the error fields and the last run time are overwritten, the
        /// limited flag is cleared, and the running average grows by one sample.
        /// </summary>
        internal void UpdateInfo(TimeSpan executionDuration, string queryError, int queryErrorType)
        {
            // Null becomes empty, so that IsQueryError then depends only on the error type.
            if (queryError == null)
                queryError = string.Empty;
            
            _queryErrorType = queryErrorType;
            _lastExecutionTime = DateTime.Now;
            _isLastQueryLimited = false;
            _lastExecutionDuration = executionDuration;
            _queryError = queryError;

            // Incremental mean over count+1 runs. With an average of 100 ms over 2 runs and a new
            // run of 400 ms, (100*2+400)/3 gives 200 ms and the count becomes 3. The count is
            // incremented only after this line, because the formula needs the old count.
            double daverage = ((_avarageExecutionDuration.TotalMilliseconds * _executionCount) + executionDuration.TotalMilliseconds) / (_executionCount + 1);
            _avarageExecutionDuration = TimeSpan.FromMilliseconds(daverage);
            _executionCount++;
            // Clears the cached text so that ToString reflects the new run.
            _toString = null;
        }

        #region Static methods

        /// <summary>
        /// Builds an info for a query that failed without a measured run. UpdateInfo records one
        /// execution of zero duration, with the exception message as the error text and the given
        /// type, so ExecutionCount becomes 1.
        /// </summary>
        static public QueryInfo CreateError(string id, Exception ex, QueryErrorType errorType)
        {
            QueryInfo qi = new QueryInfo();
            qi._id = id;
            qi.UpdateInfo(TimeSpan.Zero, ex.Message, (int)errorType);
            return qi;
        }
        #endregion

        #region Serialization

        /// <summary>
        /// Writes one self-contained QueryInfo element, with durations in milliseconds, LET as
        /// ticks and flags as "1" or "0"; the XML reader constructor parses this back.
        /// </summary>
        public void Serialize(XmlTextWriter writer)
        {
            PrismNullArgumentException.VerifyNotNull(writer, "writer");

            writer.WriteStartElement(_Root);
            writer.WriteAttributeString(_IDAtt, _id);
            writer.WriteAttributeString(_ExeCountAtt, _executionCount.ToString());
            writer.WriteAttributeString(_AvarageExeDurationAtt, _avarageExecutionDuration.TotalMilliseconds.ToString());
            writer.WriteAttributeString(_LastExeTimeDurationAtt, _lastExecutionDuration.TotalMilliseconds.ToString());
            writer.WriteAttributeString(_LastExeTimeAtt, _lastExecutionTime.Ticks.ToString());
            writer.WriteAttributeString(_QueryErrorAtt, _queryError);
            writer.WriteAttributeString(_QueryErrorTypeAtt, _queryErrorType.ToString());
            writer.WriteAttributeString(_UsedOptimizerAtt, _isLastQueryCached ? "1" : "0");
            writer.WriteAttributeString(_LastQueryLimitedAtt, _isLastQueryLimited ? "1" : "0");
            
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads the flat attribute form that GetAttributes produces; each key is looked up
        /// directly, so a missing key throws KeyNotFoundException.
        /// </summary>
        public void Deserialize(System.Xml.XmlTextReader reader, Dictionary<string,string> attributes, string ssid)
        {
            _id = attributes[_IDAtt];
            _queryError = attributes[_QueryErrorAtt];
            this._executionCount = IobjectTools.GetIntValue(attributes[_ExeCountAtt]);
            _avarageExecutionDuration = IobjectTools.GetTimeSpan(attributes[_AvarageExeDurationAtt]);
            _lastExecutionDuration = IobjectTools.GetTimeSpan(attributes[_LastExeTimeDurationAtt]);
            _lastExecutionTime = IobjectTools.GetDateTime(attributes[_LastExeTimeAtt]);
            _queryErrorType = IobjectTools.GetIntValue(attributes[_QueryErrorTypeAtt]);
            _isLastQueryCached = IobjectTools.GetBoolValue(attributes[_UsedOptimizerAtt]);
        }

        /// <summary>
        /// Fills the dictionary with each field converted by IobjectTools, overwriting any existing
        /// keys of the same names.
        /// </summary>
        public void GetAttributes(Dictionary<string, string> attributes)
        {
            attributes[_IDAtt] = _id;	
            attributes[_QueryErrorAtt] = _queryError;
            attributes[_ExeCountAtt] = IobjectTools.GetStringValue(_executionCount);
            attributes[_AvarageExeDurationAtt] = IobjectTools.GetStringValue(_avarageExecutionDuration);
            attributes[_LastExeTimeDurationAtt] = IobjectTools.GetStringValue(_lastExecutionDuration);
            attributes[_LastExeTimeAtt] = IobjectTools.GetStringValue(_lastExecutionTime);
            attributes[_QueryErrorTypeAtt] = IobjectTools.GetStringValue(_queryErrorType);
            attributes[_UsedOptimizerAtt] = IobjectTools.GetStringValue(_isLastQueryCached);
            attributes[_LastQueryLimitedAtt] = IobjectTools.GetStringValue(_isLastQueryLimited);
        }

        public void Serialize(System.Xml.XmlTextWriter writer, string ssid)
        {
        }
        #endregion

        #region Object Model
        /// <summary>
        /// Builds the text once and caches it; when no execution has been recorded it returns an
        /// empty string.
        /// </summary>
        public override string ToString()
        {
            if (_toString != null)
            {
                return _toString;
            }

            StringBuilder sb = new StringBuilder();
            // A successful run gives "Refreshed on <date>, <time>, Query Duration: <duration>";
            // after a failed run the error message appears in parentheses in place of the
            // duration.
            if (_executionCount != 0 && _lastExecutionTime != DateTime.MinValue)
            {
                sb.Append("Refreshed on ");
                sb.Append(_lastExecutionTime.ToShortDateString());
                sb.Append(", ");
                sb.Append(_lastExecutionTime.ToShortTimeString());

                if (IsQueryError)
                {
                    sb.Append("(Query Error: ");
                    sb.Append(_queryError);
                    sb.Append(")");
                }
                else
                {
                    sb.Append(", Query Duration: ");
                    sb.Append(CommonFunctions.GetTimeSpanString(_lastExecutionDuration));
                }
            }
            _toString = sb.ToString();
            return _toString;
        }
        #endregion
    }
}
