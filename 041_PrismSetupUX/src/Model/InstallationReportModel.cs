/*
 * Builds setup telemetry events and sends them as JSON. SendTrack, or SendTrackAsync on a pool
 * task, takes the common attributes from CommonTrackingAtr and appends any pairs the caller passes
 * in, such as those from CommonStpEndTrackingAtr. It serialises the result with ConvertToJson and
 * pushes it to PrismSetupEnvironment.ServerUrl. Each attribute value is stored already in JSON
 * form: strings carry their own double quotes, and the end-of-setup flags stay as bare true/false,
 * because ConvertToJson writes values exactly as given. Failures while gathering or sending are
 * logged to the bootstrapper engine at Verbose level and are not rethrown.
 */
namespace Prism.Setup.UX.Model
{
    #region

    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using System.Threading.Tasks;

    using Prism.Setup.UX.Branding;
    using Prism.Setup.UX.Enviorments;
    using Prism.Setup.UX.ViewModel;

    #endregion

    /// <summary>
    /// Has only static members, plus string constants that callers pass to SendTrack as the
    /// tracking type, step kind, action and category.
    /// </summary>
    public class InstallationReportModel
    {
        /// <summary>
        /// Sent as the "prod" attribute of every event.
        /// </summary>
        public const string AppName = "setup";
        public const string TrackingTypeError = "err";
        public const string TrackingTypeInfo = "info";
        public const string TrackingTypeWarning = "warn";
        public const string InstallationStepType = "Inst";
        public const string UninstallationStepType = "Uninst";
        public const string RepairStepType = "Repair";
        public const string UpgradeStepType = "Upgrade";

        /// <summary>
        /// Some actions share their text with a category constant: "stp_lnch", "stp_loginfail" and
        /// "stp_cancel" each appear twice. So the same string can be sent as the action and as the
        /// category.
        /// </summary>
        public const string ActionSetupStarted = "stp_lnch";
        public const string ActionSetupLoginClicked = "stp_login";
        public const string ActionSetupLoginFailed = "stp_loginfail";
        public const string ActionSetupLoginSerialClicked = "stp_serial";
        public const string ActionSetupLoginLicenseKeyClicked = "stp_licensekey";
        public const string ActionSetupCancel = "stp_cancel";
        public const string ActionSetupFailed = "stp_fail";
        public const string ActionSetupSuccess = "stp_success";
        public const string ActionSetupUninstall = "stp_uninstall";

        public const string CategorySetupEnds = "stp_end";

        public const string CategorySetup_warning = "stp_warning";

        public const string CategoryStpLnch = "stp_lnch";
        public const string CategoryStpLoginfail = "stp_loginfail";
        public const string CategorystpCancel = "stp_cancel";

        #region common
        /// <summary>
        /// Returns the shared attributes in a fixed order, each value wrapped in double quotes so
        /// it becomes a JSON string. For example, action "stp_cancel" becomes ("action",
        /// "\"stp_cancel\""). A piece that is null or blank is left out rather than sent empty. If
        /// anything throws, the pairs gathered so far are kept and an error pair is added, so the
        /// caller always gets a list back.
        /// </summary>
        public static List<KeyValuePair<string, string>> CommonTrackingAtr(string type, string category, string action)
        {
            List<KeyValuePair<string, string>> atributesValue = new List<KeyValuePair<string, string>>();

            try
            {
                // uid is added only when the license holds a non-blank email. mid, prod and utime
                // are always attempted.
                if (!string.IsNullOrWhiteSpace(Prism.Licensing.LicenseManagement.Instance.Email))
                {
                    atributesValue.Add(new KeyValuePair<string, string>("uid",
                                                                                   string.Format(
                                                                                       "\"{0}\"",
                                                                                       Prism.Licensing.LicenseManagement.
                                                                                             Instance.Email)));
                }
                atributesValue.Add(new KeyValuePair<string, string>("mid",
                                                                           string.Format("\"{0}\"",
                                                                                         Prism.Licensing.
                                                                                             LicenseManagement.Instance.
                                                                                             MachineID)));


                atributesValue.Add(new KeyValuePair<string, string>("prod",
                                                                           string.Format("\"{0}\"",
                                                                                         AppName)));

                // The "u" format gives a sortable date-time that ends in Z.
                atributesValue.Add(new KeyValuePair<string, string>("utime",
                                                                           string.Format("\"{0}\"",
                                                                                         DateTime.Now.ToString("u"))));

                //"os": "Win32NT 6.2.9200.0",
                var os = Environment.OSVersion;
                if (os != null)
                {
                    atributesValue.Add(new KeyValuePair<string, string>("os",
                                                                               string.Format("\"{0}\"",
                                                                                             os.VersionString)));
                }

                // "ver": "5.0.0-beta3.5.0.0-beta3.3262.76",
                if (WixUx.Model.Version != null)
                {
                    atributesValue.Add(new KeyValuePair<string, string>("ver",
                                                                               string.Format("\"{0}\"",
                                                                                             WixUx.Model.Version)));
                }
                
                // "instid": "d95b658c-cd5a-44e0-9f38-a91ab04884de",
                if (WixUx.Model.InstallationGuid != null)
                {
                    atributesValue.Add(new KeyValuePair<string, string>("instid",
                                                                               string.Format("\"{0}\"",
                                                                                             WixUx.Model.
                                                                                                 InstallationGuid)));
                }

                // "x64": "1",
                var x64 = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE");
                // The raw PROCESSOR_ARCHITECTURE value, such as AMD64, is sent as it is, and only
                // when the variable is set.
                if (x64 != null)
                {
                    atributesValue.Add(new KeyValuePair<string, string>("x64", string.Format("\"{0}\"", x64)));
                }

                // action
                if(!string.IsNullOrEmpty(action))
                {
                   // Action, category and type are each skipped when null or empty, so an event
                   // may carry any subset of them.
                   atributesValue.Add(new KeyValuePair<string, string>("action",
                                                                               string.Format("\"{0}\"", action)));
                }

                //cat
                if (!string.IsNullOrEmpty(category))
                {
                    atributesValue.Add(new KeyValuePair<string, string>("cat",
                                                                               string.Format("\"{0}\"", category)));
                }

                //type
                if (!string.IsNullOrEmpty(type))
                {
                    atributesValue.Add(new KeyValuePair<string, string>("type",
                                                                               string.Format("\"{0}\"", type)));
                }
            }
            catch (Exception tracFailEx)
            {
                // Type is the last pair the try block adds, so no "type" pair exists yet when this
                // runs. The error text is quoted but not escaped.
                atributesValue.Add(new KeyValuePair<string, string>("type", "\"trackerror\""));
                atributesValue.Add(new KeyValuePair<string, string>("error", string.Format("\"{0}\"", tracFailEx.Message)));
                WixUx.Model.Engine.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Verbose,tracFailEx.Message);
            }
            return atributesValue;
        }

        /// <summary>
        /// Counts milliseconds from 1970-01-01 using raw ticks. For example, 1970-01-02 00:00 gives
        /// 86400000, which is returned as "Date(86400000)".
        /// </summary>
        private static string ConvertDateTime(DateTime currentTime)
        {
            DateTime epochStartTime = new DateTime(1970, 1, 1);
            TimeSpan timeSpan = new TimeSpan(currentTime.Ticks - epochStartTime.Ticks);

            return string.Format("Date({0})", timeSpan.TotalMilliseconds);
        }

        #endregion common

        /// <summary>
        /// Reads the user's clicks and feature selection from the view model. The values are
        /// lowercase bare booleans, so they come out as JSON true/false rather than strings:
        /// IsAdvanceClicked true gives "True", then "true". If ivm or its feature tree is null, the
        /// exception is caught and the error pairs are returned.
        /// </summary>
        public static List<KeyValuePair<string, string>> CommonStpEndTrackingAtr(InstallationViewModel ivm)
        {
            List<KeyValuePair<string, string>> atributesValue = new List<KeyValuePair<string, string>>();

            try
            {
                //"advanced": "false",,
                atributesValue.Add(new KeyValuePair<string, string>("advanced",
                                                                           ivm.IsAdvanceClicked.
                                                                         ToString(
                                                                               CultureInfo.InvariantCulture).ToLower()));
                //"eula": "false",
                atributesValue.Add(new KeyValuePair<string, string>("eula",
                                                                           ivm.IsEluaClicked.
                                                                              ToString(
                                                                                  CultureInfo.InvariantCulture).
                                                                              ToLower()));
                //"support": "false",
                atributesValue.Add(new KeyValuePair<string, string>("support",
                                                                           ivm.IsSupportClicked.
                                                                              ToString(
                                                                                  CultureInfo.InvariantCulture).
                                                                              ToLower()));
                //"prismweb": "false",
                //check for iis installed
                bool prismWeb = ivm.FeatureTreeInstallation.IsFeatureSelected("IIsFeature") ||
                                ivm.FeatureTreeInstallation.IsFeatureSelected("IIsExpressFeature");
                // prismweb is true when either the IIS or the IIS Express feature is selected.
                atributesValue.Add(new KeyValuePair<string, string>("prismweb",
                                                                           prismWeb.
                                                                               ToString(
                                                                                   CultureInfo.InvariantCulture).
                                                                               ToLower()));

                //"ecs": "true",
                //if core is exist then ecs=true
                bool ecs = ivm.FeatureTreeInstallation.IsFeatureSelected("PrismServerServiceFeature");

                // ecs and bigdata each reflect the selection of a single server feature.
                atributesValue.Add(new KeyValuePair<string, string>("ecs",
                                                                           ecs.
                                                                               ToString(
                                                                                   CultureInfo.InvariantCulture).
                                                                               ToLower()));
                //"bigdata": "true",
                bool bigdata = ivm.FeatureTreeInstallation.IsFeatureSelected("PrismServerBDFeature");
                atributesValue.Add(new KeyValuePair<string, string>("bigdata",
                                                                           bigdata.
                                                                               ToString(
                                                                                   CultureInfo.InvariantCulture).
                                                                               ToLower()));
            }
            catch (Exception tracFailEx)
            {
                // Pairs added before the failure stay in the list, ahead of the error pairs.
                atributesValue.Add(new KeyValuePair<string, string>("type", "\"trackerror\""));
                atributesValue.Add(new KeyValuePair<string, string>("error", string.Format("\"{0}\"", tracFailEx.Message)));
                WixUx.Model.Engine.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Verbose, tracFailEx.Message);
            }
            return atributesValue;
        }

        #region  private
        /// <summary>
        /// Fire-and-forget: the task is not awaited or stored, so the caller returns at once.
        /// SendTrack catches its own exceptions. The passed list is read later on the worker
        /// thread, so the caller should not change it after the call.
        /// </summary>
        public static void SendTrackAsync(string type, string catagory, string action, List<KeyValuePair<string, string>> atributesValue=null)
        {
            Task.Factory.StartNew(() => SendTrack(type, catagory, action, atributesValue));
        }

        public static void SendTrack(string type, string catagory, string action,List<KeyValuePair<string, string>> atributesValue = null)
        {
            try
            {
                //Send tracking if it`s nor re-branded product.
                if (!BrandTools.IsRebranded && !WixUx.LicenseModeCommandLine)
                {
                    // The common attributes come first and the caller's pairs follow, in that
                    // order in the JSON.
                    var commonValue = CommonTrackingAtr(type, catagory, action);
                    if (atributesValue != null) commonValue.AddRange(atributesValue);
                    string json = ConvertToJson(commonValue);
                    // Runs only when the product is not rebranded and setup is not in command-line
                    // license mode. Otherwise the call does nothing.
                    Prism.LanviDor.Handlers.TrackingHandler.PushTracking(PrismSetupEnvironment.ServerUrl, json);
                }
            }
            catch  (Exception tracFailEx)
            {
                WixUx.Model.Engine.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Verbose,
                                       tracFailEx.Message);
            }

        }

        /// <summary>
        /// Wraps all pairs in one object inside an array and writes keys quoted and values
        /// verbatim. For example, [("prod", "\"setup\""), ("eula", "false")] becomes
        /// [{"prod":"setup","eula":false}].
        /// </summary>
        private static string ConvertToJson(IEnumerable<KeyValuePair<string, string>> pairList)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("[{");

            foreach (KeyValuePair<string, string> pair in pairList)
            {
                sb.AppendFormat("\"{0}\":{1},", pair.Key, pair.Value);
            }
            // Drops the comma after the last pair.
            sb.Remove(sb.Length - 1, 1);
            sb.Append("}]");

            return sb.ToString();
        } 
        #endregion
    }
}
