/*
 * Builds an AdWords report request from a field collection, downloads the report as gzipped CSV,
 * and exposes its rows either as cached in-memory lines or through a reader over a decompressed
 * temp file. The constructor checks and stores the inputs, maps the report type string and caps
 * the end date at the current time. FetchDataSync and FetchDataASync pick Run, which keeps the
 * compressed bytes, or RunSaveFile, which writes and opens a temp file. Both read
 * ReportDefinition, whose selector first asks the service for the valid fields, fills fieldsTypes,
 * and only then maps the requested fields against it. close releases the reader and deletes the
 * temp file.
 */
using Google.Api.Ads.AdWords.Lib;
using Google.Api.Ads.AdWords.Util.Reports;
using Google.Api.Ads.AdWords.v201302;
using Google.Api.Ads.Common.Lib;
using Google.Api.Ads.Common.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.IO;
using System.IO.Compression;
using Google.Api.Ads.AdWords.Util;
using Google.Api.Ads.Common.Util.Reports;

namespace Prism.Libraries.QuestionComposition.Databases.Google.Adwords
{
    class AdwordsAsyncReport : IDisposable
    {
        /// <summary>
        /// Compressed report bytes set by Run; ReportContents decompresses them and DataFetched
        /// tests them for null.
        /// </summary>
        public byte[] reportContents;
        #region Private fields

        /// <summary>
        /// Created unsignalled by the constructor and closed in Dispose; IsFinished polls it
        /// without blocking.
        /// </summary>
        private EventWaitHandle evFinished;
        private const int MAX_RESULTS = 10000;
        private AdWordsUser adWordsUser = null;
        private XmlFieldCollection xfields;
        /// <summary>
        /// Maps each field name the service reports to its field type. ReportSelector replaces it
        /// on every read, so IsFieldTypeOf and IsXfieldExsistOnGoogle see an empty map until a
        /// report definition has been built.
        /// </summary>
        private Dictionary<string, string> fieldsTypes = new Dictionary<string, string>();
        /// <summary>
        /// Requested field ids the service did not list, each with its index in the
        /// ClientEmail-filtered collection; SelectedFieldsNames rebuilds it on every read.
        /// </summary>
        private Dictionary<string, int> missedFields = new Dictionary<string, int>();
        /// <summary>
        /// Path of the decompressed temp file in file-stream mode, deleted by close.
        /// </summary>
        private string reportPath;
        private bool crossClient;
        private bool isError;
        private Exception error;
        private int startIndex;
        private int? totalResults;
        private string[] results = null;
        /// <summary>
        /// RunSaveFile skips all its work while this is true; it is set before the download and
        /// cleared once the reader is ready.
        /// </summary>
        private volatile bool taskRunning = false;
        #endregion

        #region public properties
        public XmlFieldCollection Xfields
        {
            get { return xfields; }
            set { xfields = value; }
        }
        public AdwordsConnectionProperties ConnectionProps
        {
            get;
            set;
        }

        public StreamReader StreamReportReader
        {
            get; private set;
        }

        public string TableName
        {
            get; set;
        }
        public ReportDefinitionReportType TableNameReportType
        {
            get;
            set;
        }
        public string AggregationType
        {
            get; set;
        }

        public DateTime StartTime
        {
            get; set;
        }

        public DateTime EndTime
        {
            get; set;
        }
        public ReportStorageType ReportStorageType
        {
            get; private set;
        }

        public string[] ReportContents
        {
            get
            {

                // Parsed once and cached in results, so later changes to reportContents are not
                // seen. For the lines "title", "header", "r1" and "r2", the result is ["r1","r2"].
                // A trailing '\n' leaves an empty last element.
                if (results == null)
                {
                    List<string> resultList = new List<string>(DeflateGZipData(reportContents).Split('\n'));
                    // Remove first line as its the headers line
                    resultList.RemoveAt(0);

                    // Drops a second leading line, matching the two ReadLine calls in RunSaveFile.
                    // With fewer than two lines, RemoveAt throws ArgumentOutOfRangeException.
                    resultList.RemoveAt(0);

                    results = resultList.ToArray();
                }

                return results;
            }

        }
        public string ClientCustomerId
        {
            get
            {
                // The first ClientEmails entry has the form "id:email". For "X:Y" this returns
                // "X".
                return ConnectionProps.ClientEmails[0].Split(':')[0];
            }
        }

        public string ClientEmail
        {
            get
            {
                // Takes the text after the first colon; an entry with no colon throws
                // IndexOutOfRangeException.
                return ConnectionProps.ClientEmails[0].Split(':')[1];
            }
        }
        private AdWordsUser User
        {
            // Built once and reused for every later service call. The client customer id goes into
            // the parameters and is also set on the config, and the retry count is set to 3.
            get
            {
                // If the user is null, initialize it.
                if (adWordsUser == null)
                {
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add("email", ConnectionProps.Email);
                    parameters.Add("password", ConnectionProps.Password);
                    parameters.Add("useragent", "LandaRo (gzip)");
                    parameters.Add("developerToken", ConnectionProps.DeveloperToken);
                    parameters.Add("ClientCustomerId", ClientCustomerId);
                    parameters.Add("Accept-Encoding", "gzip");
                    parameters.Add("AdWordsApi.Server", "https://adwords.google.com");
                    parameters.Add("Timeout", "100000");
                    parameters.Add("EnableGzipCompression", "true");
                    parameters.Add("AuthorizationMethod", "ClientLogin");


                    adWordsUser = new AdWordsUser(parameters);
                    ((AdWordsUser)adWordsUser).Config.RetryCount = 3;
                    ((AdWordsAppConfig)((AdWordsUser)adWordsUser).Config).ClientCustomerId = ClientCustomerId;
                }

                return adWordsUser;
            }
        }


        public int? NextChank
        {
            get
            {
                return new int?();
            }
        }

        public int? TotalResults
        {
            get
            {
                // Counts the parsed rows, so reading it decompresses reportContents and needs an
                // in-memory fetch first; it does not use the totalResults value passed to the
                // constructor.
                return ReportContents.Count();
            }
        }
        private DateRange DataRangeReport
        {
            get
            {
                DateRange dateRange = new DateRange();

                // Both ends use the yyyyMMdd form that a CUSTOM_DATE range takes.
                dateRange.max = EndTime.ToString("yyyyMMdd");
                dateRange.min = StartTime.ToString("yyyyMMdd");
                return dateRange;
            }
        }
        private string[] AggregationTypes
        {
            // For "a, b" this gives ["a","b"].
            get { string[] arr = AggregationType.Split(','); for (int i = 0; i < arr.Length; i++) { arr[i] = arr[i].Trim(); };return arr; }
        }
        public bool IsFinished
        {
            get
            {
                return evFinished.WaitOne(0);
            }
        }
        public bool IsFieldTypeOf(string fieldName,string FieldType)
        {
                bool result = false;
                // The compare ignores case; names missing from fieldsTypes give false.
                if (fieldsTypes.ContainsKey(fieldName)&& fieldsTypes[fieldName].ToLower()==FieldType.ToLower())
                    result = true;
            return result;
                
        }
        private Selector ReportSelector
        {
            // Each read calls the service again for the report type's fields, so it does network
            // work.
            get
            {
                Selector selector = new Selector();
                ReportDefinitionService reportDefinitionService =
                    ((ReportDefinitionService)User.GetService(
                    AdWordsService.v201302.ReportDefinitionService));

                ReportDefinitionField[] reportFields = reportDefinitionService.getReportFields(TableNameReportType);
                fieldsTypes = new Dictionary<string, string>();
                fieldsTypes.Clear();
                foreach (ReportDefinitionField @field in reportFields)
                {
                    // When names repeat, the first type seen is kept.
                    if (!fieldsTypes.ContainsKey(@field.fieldName))
                        fieldsTypes.Add(@field.fieldName, @field.fieldType);
                }
                // This must come after fieldsTypes is filled, because SelectedFieldsNames checks
                // against it and refills missedFields, which is read just below.
                selector.fields = SelectedFieldsNames;
                selector.predicates = new Predicate[] { };
                if (missedFields.Count > 0)
                {
                    var sb = new StringBuilder();
                    foreach (string @field in missedFields.Keys)
                        sb.Append(@field + ",");

                    // For missed fields A and B the list reads "A,B"; Remove cuts the trailing
                    // comma.
                    throw new Exception("The fields no longer given by google API, you will need to rebuild the elastic cube( " + sb.ToString().Remove(sb.Length - 1) + ")");
                }
                selector.dateRange = DataRangeReport;

                return selector;
            }
        }
        private ReportDefinition ReportDefinition
        {
            // Each read builds a new definition and runs ReportSelector again, including its
            // service call and its missing-field check.
            get
            {
                ReportDefinition reportDefinition = new ReportDefinition();
                reportDefinition.reportName = CreateRandomReportName();
                reportDefinition.reportType = TableNameReportType;
                reportDefinition.downloadFormat = DownloadFormat.GZIPPED_CSV;
                reportDefinition.dateRangeType = ReportDefinitionDateRangeType.CUSTOM_DATE;
                // Rows with zero impressions are also returned.
                reportDefinition.includeZeroImpressions = true;
                // Create selector.
                reportDefinition.selector = ReportSelector;


                return reportDefinition;
            }
        }
        public string[] SelectedFieldsNames
        {
            get
            {
                string aggregationType = AggregationType.ToLower();
                XmlFieldCollection xmlFieldCollection = new XmlFieldCollection();
                // The ClientEmail entry is left out of the request.
                for (int i = 0; i < Xfields.Count; i++)
                {
                    if (Xfields[i].Name != "ClientEmail")
                    {
                        xmlFieldCollection.Add(Xfields[i]);
                    }
                }
                List<string> result = new List<string>();
                string fieldID = string.Empty;
                missedFields = new Dictionary<string, int>();
                for (int i = 0; i < xmlFieldCollection.Count; i++)
                {
                    fieldID = string.Empty;
                    // A field is requested under its id or its alt_name, whichever the service
                    // knows. A missing id goes into missedFields, and Dictionary.Add throws
                    // ArgumentException if the same missing id appears twice.
                    if (IsXfieldExsistOnGoogle(xmlFieldCollection[i], out fieldID))
                        result.Add(fieldID);
                    else
                        missedFields.Add(fieldID, i);
                }
                return result.ToArray();
            }
        }
        private bool IsXfieldExsistOnGoogle(XmlField xmlFiled, out string fieldID)
        {
            // The id is checked first, then alt_name. When neither is known, fieldID stays the id,
            // which then keys missedFields.
            fieldID = xmlFiled.Properties["id"].Value;
            if (fieldsTypes.ContainsKey(xmlFiled.Properties["id"].Value))
                return true;
            if (xmlFiled.Properties.ContainsKey("alt_name"))
                if (fieldsTypes.ContainsKey(xmlFiled.Properties["alt_name"].Value))
                {
                    fieldID = xmlFiled.Properties["alt_name"].Value;
                    return true;
                }
            return false;
        }
        public bool DataFetched
        {
            get
            {
                // True once either the in-memory bytes or the file reader exists.
                bool result = true
                    ;
                if (reportContents == null && StreamReportReader == null)
                    result = false;
                return result;
            }
        }
        #endregion

        #region Constructor
        public AdwordsAsyncReport(XmlFieldCollection xfields, AdwordsConnectionProperties connectionProps, string tableName, string reportType, string aggregationType, DateTime start, DateTime end, int startIndex = 0, int? totalREsults = null, bool crossClient = true)
        {
            if (xfields == null)
            {
                throw new ArgumentNullException("xfields");
            }

            if (connectionProps == null)
            {
                throw new ArgumentNullException("connectionProps");
            }

            if (tableName == null)
            {
                throw new ArgumentNullException("tableName");
            }
            
            if (aggregationType == null)
            {
                throw new ArgumentNullException("aggreationType");
            }

            if (xfields.Count == 0)
            {
                throw new ArgumentException("xfields.Count = 0");
            }


            Xfields = xfields;
            ConnectionProps = connectionProps;
            TableName = tableName;
            TableNameReportType = GetReportTypeByTableName(reportType);
            AggregationType = aggregationType;
            evFinished = new ManualResetEvent(false);
            reportPath = null;
            error = null;
            isError = false;
            StartTime = start;
            this.startIndex = startIndex;
            this.totalResults = totalREsults;
            this.crossClient = crossClient;
            // An end date in the future is capped at DateTime.Now; the start date is kept as
            // given.
            EndTime = (end > DateTime.Now) ? DateTime.Now : end;
        }
        #endregion
        #region Public methods
        public void close()
        {
            // The temp file is deleted only when a reader exists, which means only in file-stream
            // mode.
            if (StreamReportReader != null)
            {
                StreamReportReader.Close();
                if (System.IO.File.Exists(reportPath))
                {
                    System.IO.File.Delete(reportPath);
                }
            }
        }

        private string CreateRandomReportName()
        {
            return "Report_Name";
        }
        #endregion
        #region Private methods

        /// <summary>
        /// Downloads the whole report into memory and keeps it compressed until ReportContents is
        /// read.
        /// </summary>
        private void Run()
        {
            try
            {
                // download the clientreport with gzipping.  this will be the fastest way to download.
                var reportsDownloader = new ReportUtilities(User);
                var clientReport = reportsDownloader.GetClientReport(ReportDefinition);
                
                reportContents = clientReport.Contents;
            }
            catch (ReportsException exception)
            {
                // HandleException always throws. When the exception carries errors, the first
                // one's text is what gets rethrown, so the next line runs only when Errors is
                // empty.
                if (exception.Errors.Length > 0)
                    HandleException(new Exception(exception.Errors[0].ToString()));
                HandleException(exception);
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }

        }
        public static void HandleException(Exception ex)
        {
            // Takes the text between "!!!" and the first "|"; for example, "!!!BAD_FIELD|||x"
            // becomes "An error received from Google Adwords API:BAD_FIELD". Any other message is
            // passed through whole.
            Match m = Regex.Match(ex.Message, @"\!\!\!([^\|]*)\|\|\|(.*)",RegexOptions.IgnoreCase);
            if (m.Success)
                throw new Exception(String.Format("{0}:{1}", "An error received from Google Adwords API", m.Groups[1].Value));
            throw new Exception(String.Format("{0}:{1}", "An error received from Google Adwords API", ex.Message));
        }
        private void RunSaveFile()
        {
            try
            {
                if (!taskRunning)
                {
                    taskRunning = true;

                    // GetTempFileName creates both empty files; DecompressFile overwrites the
                    // second with File.Create.
                    string file = System.IO.Path.GetTempFileName();
                    string decompressFile = System.IO.Path.GetTempFileName();
                    ReportUtilities reportUtilities = new ReportUtilities(this.User);
                    reportUtilities.DownloadClientReport(this.ReportDefinition, file);
                    DecompressFile(file, decompressFile);
                    File.Delete(file);
                    reportPath = decompressFile;
                    // Two lines are read past, so the next ReadLine returns the first row, in line
                    // with ReportContents.
                    StreamReportReader = new StreamReader(reportPath);
                    StreamReportReader.ReadLine();
                    StreamReportReader.ReadLine();

                    taskRunning = false;
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        private void DecompressFile(string CompressFile, string DeCompressFile)
        {
            // The using blocks close all three streams before File.Delete runs in RunSaveFile.
            using (FileStream fileToDecompressAsStream = new FileStream(CompressFile, FileMode.Open))
            {
                using (FileStream decompressedFileStream = File.Create(DeCompressFile))
                {

                    using (GZipStream gzipStream = new GZipStream(fileToDecompressAsStream,
                            CompressionMode.Decompress))
                    {
                        gzipStream.CopyTo(decompressedFileStream);
                    }
                }

            }
        }

        public string DeflateGZipData(byte[] reportContents)
        {
            // The library gunzips the bytes and the result is decoded as UTF-8.
            string response = Encoding.UTF8.GetString(MediaUtilities.DeflateGZipData(reportContents));

            return response;
        }
        #endregion
        #region Async methods
        /// <summary>
        /// Starts a background thread and returns immediately. Exceptions on that thread are caught
        /// and kept in error, and completion is never signalled, so callers have to poll DataFetched. Any
        /// other storage type does nothing.
        /// </summary>
        public void FetchDataASync(ReportStorageType FetchingType)
        {
            this.ReportStorageType = FetchingType;
            if (FetchingType == ReportStorageType.FileStream)
            {
                // Catching inside the thread keeps an exception from going unhandled on a
                // background thread, which would end the process.
                new Thread(() => { try { RunSaveFile(); } catch (Exception ex) { error = ex; isError = true; } }).Start();
            }
            if (FetchingType == ReportStorageType.InMemory)
            {
                new Thread(() => { try { Run(); } catch (Exception ex) { error = ex; isError = true; } }).Start();
            }
        }

        /// <summary>
        /// Does the same work on the caller's thread, and exceptions reach the caller.
        /// </summary>
        public void FetchDataSync(ReportStorageType FetchingType)
        {
            this.ReportStorageType = FetchingType;
            if (FetchingType == ReportStorageType.FileStream)
            {
                RunSaveFile();
            }
            if (FetchingType == ReportStorageType.InMemory)
            {
                Run();
            }
        }
        #endregion
        #region IDisposable methods
        public void Dispose()
        {
            // Only the event is released here; the reader and temp file need close().
            evFinished.Close();
        }
        #endregion
        private ReportDefinitionReportType GetReportTypeByTableName(string reportType)
        {
            // The checks are case-sensitive and run in order, so a later match wins:
            // "CampaignQuery" maps to SEARCH_QUERY_PERFORMANCE_REPORT. No match leaves UNKNOWN.
            ReportDefinitionReportType currentTable = ReportDefinitionReportType.UNKNOWN;

            if (reportType.Contains("Creative"))
                currentTable = ReportDefinitionReportType.AD_PERFORMANCE_REPORT;
            if (reportType.Contains("Keyword"))
                currentTable = ReportDefinitionReportType.KEYWORDS_PERFORMANCE_REPORT;
            if (reportType.Contains("Campaign"))
                currentTable = ReportDefinitionReportType.CAMPAIGN_PERFORMANCE_REPORT;
            if (reportType.Contains("Geographic"))
                currentTable = ReportDefinitionReportType.GEO_PERFORMANCE_REPORT;
            if (reportType.Contains("Query"))
                currentTable = ReportDefinitionReportType.SEARCH_QUERY_PERFORMANCE_REPORT;
            return currentTable;
        }
    }
}
