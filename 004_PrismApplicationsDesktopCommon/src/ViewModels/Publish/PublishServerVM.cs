/*
 * View model for one publishing server: it connects to the server's management service and checks
 * the user, lists the server's folders, builds a migrated package into a temporary stream, posts
 * it over HTTP and finally opens the published dashboard in a browser. Two properties carry the
 * state: the ServerIndications flags mark work in flight (connecting, fetching, uploading,
 * editing) plus any error, and ProgressIndications records the last stage that finished.
 * TryProgress reads both and starts the next step, so a successful connect flows on into fetching
 * folders and then dashboards. Each operation opens its own connection in the shared _client field
 * and closes it in a finally block or a completion handler. Editing takes a Snapshot first so that
 * cancelling can restore the earlier state.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using System.ServiceModel;
using System.Windows.Input;
using RenneTia.Shared.WCF;
using Prism.Applications.Desktop.Common.Models.Publish;
using Prism.Applications.Desktop.Common.Resources;
using LanveRel.InformationSourceManager.Abacus;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.exceptions;
using Prism.Runtime.AES;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Common.Tools.ProgressReporting;
using Prism.Service.Management;
using Prism.Service.Migration;
using Prism.Dravovex.ViewModels;
using Environment = Prism.Runtime.AES.Host.Environment;
using ExceptionMessages = LanveRel.InformationSourceManager.Resources.Localized.ExceptionMessage;
using Newtonsoft.Json;
using Localized = Prism.Applications.Desktop.Common.Resources.Localized;

namespace Prism.Applications.Desktop.Common.ViewModels.Publish
{
    public class PublishServerVM : ViewModel<Environment, PublishServer>
    {
        #region Constants

        private const string SERVICE_ADDRESS_FORMAT = "http://{0}/services/MaestroService.svc";
        private const string SERVICE_ADDRESS_FORMAT_UPLOAD = "http://{0}/publish.ashx";
        private const string SERVICE_HTTPS_ADDRESS_FORMAT_UPLOAD = "https://{0}/publish.ashx";
        private const string SERVICE_ADDRESS_HTTP_PREFIX = "http://";
        private const string SERVICE_ADDRESS_HTTPS_PREFIX = "https://";
        /// <summary>
        /// Relative path of the SOAP service; GetPreparedClient passes it when it falls back to the
        /// IManagementService client.
        /// </summary>
        private const string SERVICEV1_ADDRESS_SUFFIX = "services/MaestroService.svc";
        private const string SERVICE_ADDRESS_SUFFIX_UPLOAD = "publish.ashx";
        private const string SERVICE_WEB_REQUEST_FORM_DATA_TEMPLATE = "Content-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}";
        /// <summary>
        /// Header for one multipart file part; GetHeader fills it with field name "file", file name
        /// "psmFile" and content type "psmx", followed by the blank line that ends the part
        /// headers.
        /// </summary>
        private const string SERVICE_WEB_REQUEST_HEADER_TEMPLATE = "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: {2}\r\n\r\n";
        private const string VIEW_DASHBOARD_URL_FORMAT = "{0}#\"{1}\"";
        private const string VIEW_DASHBOARD_URL_FORMAT_ENCODING = "{{\"dkey\":{0},\"ckey\":{1},\"ukey\":\"{2}\",\"pkey\":\"{3}\"}}";
        /// <summary>
        /// Query string of the redirection URL: f is the folder ID, d the dashboard ID, u and p the
        /// user and password values handed to GenerateRedirectionUrl.
        /// </summary>
        private const string VIEW_DASHBOARD_URL_FORMAT_ENCODING_NEW = "f={0}&d={1}&u={2}&p={3}";

        #endregion


        #region Nested Types

        /// <summary>
        /// Bit flags that are combined with | and tested with IsIn; each value is a distinct power
        /// of two, so several can be set at once, such as Uploading | Error = 72.
        /// </summary>
        public enum ServerIndications
        {
            None = 0,
            Connecting = 1,
            FetchingFolders = 2,
            FetchingDashboards = 4,
            Uploading = 8,
            Edit = 16,
            New = 32,
            Error = 64,
        }
        /// <summary>
        /// Stages finished in order (connected, then folders fetched, then uploaded); TryProgress
        /// switches on this value to choose the next action.
        /// </summary>
        public enum ProgressIndications
        {
            None,
            Connected,
            FetchedFolders,
            Uploaded,
        }
        /// <summary>
        /// The ordinal of each member equals the power of 1024 it stands for (Kilo = 1, Mega = 2
        /// and so on); GetSize depends on that to cast a logarithm straight to this enum.
        /// </summary>
        private enum ByteSizes
        {
            None,
            Kilo,
            Mega,
            Giga,
            Tera,
        }

        /// <summary>
        /// Captures the editable state of a PublishServerVM so that CancelApplySettingsCommand can
        /// restore it through Rollback.
        /// </summary>
        class Snapshot
        {
            #region Privates

            private PublishServer _serverModel;
            private ServerIndications _indications;
            private ProgressIndications _progress;
            private string _error;
            private string _uploadStep;
            private double _uploadProgress;
            #endregion


            #region Constructors

            private Snapshot(PublishServer server, ServerIndications indications, ProgressIndications progress, string error, double uploadProgress, string uploadStep)
            {
                // The server model is stored through PublishServer.FromServer, not as the live
                // Model reference that the view model keeps editing.
                ServerModel = PublishServer.FromServer(server);
                Indications = indications;
                Progress = progress;
                Error = error;
                UploadProgress = uploadProgress;
                UploadStep = uploadStep;
            }
            /// <summary>
            /// Convenience constructor that reads all six values from the view model at the moment
            /// of the call.
            /// </summary>
            public Snapshot(PublishServerVM vm)
                : this(vm.Model, vm.Indications, vm.Progress, vm.Error, vm.UploadProgress, vm.UploadStep)
            {
            }

            #endregion


            #region Properties

            public PublishServer ServerModel
            {
                get { return _serverModel; }
                private set { _serverModel = value; }
            }
            public ServerIndications Indications
            {
                get { return _indications; }
                private set { _indications = value; }
            }
            public ProgressIndications Progress
            {
                get { return _progress; }
                private set { _progress = value; }
            }
            public string Error
            {
                get { return _error; }
                private set { _error = value; }
            }
            public double UploadProgress
            {
                get { return _uploadProgress; }
                private set { _uploadProgress = value; }
            }
            public string UploadStep
            {
                get { return _uploadStep; }
                private set { _uploadStep = value; }
            }

            #endregion
        }

        #endregion


        #region Members

        #region Indication

        /// <summary>
        /// Backing field for Indications; it holds a combination of ServerIndications flags, never
        /// a single stage.
        /// </summary>
        private ServerIndications _indications;
        public double UploadProgress
        {
            get { return _uploadProgress; }
            // Progress bar value on a 0–100 scale: migration fills 0–50, the network transfer
            // 50–90, and a completed upload sets 100.
            private set { UpdateOnChangeAndRaise(ref _uploadProgress, value); }
        }
        public string UploadStep
        {
            get { return _uploadStep; }
            // Text shown to the user for the current upload step; HandleProgressReport,
            // WriteRequestStream and Upload overwrite it as the work advances.
            private set { UpdateOnChangeAndRaise(ref _uploadStep, value); }
        }
        private ProgressIndications _progress;
        public ProgressIndications Progress
        {
            get { return _progress; }
            set { UpdateOnChangeAndRaise(ref _progress, value); }
        }
        public ServerIndications Indications
        {
            get { return _indications; }
            set { UpdateOnChangeAndRaise(ref _indications, value); }
        }

        #endregion

        #region Misc

        /// <summary>
        /// Backing fields for the settable properties below; _client is the connection shared by
        /// Connect, TestClient, GetValidatedUser and the fetch and upload calls.
        /// </summary>
        private IEnumerable<string> _forbiddenNames;
        private WebClientWrap _client;
        private double _uploadProgress;
        private string _uploadStep;
        /// <summary>
        /// Declared but not read or assigned by any code in this class.
        /// </summary>
        private System.Threading.Timer _timer;
        public System.Collections.Generic.IEnumerable<string> ForbiddenNames
        {
            get { return _forbiddenNames; }
            set { UpdateOnChangeAndRaise(ref _forbiddenNames, value); }
        }
        private PublishServersVM _parentViewModel;
        public PublishServersVM ParentViewModel
        {
            get { return _parentViewModel; }
            set { UpdateOnChangeAndRaise(ref _parentViewModel, value); }
        }
        private WebFoldersVM _foldersViewModel;
        /// <summary>
        /// Created lazily with an empty folder collection and this view model as owner, so callers
        /// never see null unless a null is assigned through the setter.
        /// </summary>
        public WebFoldersVM FoldersViewModel
        {
            get
            {
                if (_foldersViewModel == null)
                {
                    _foldersViewModel = new WebFoldersVM(new Prism.Runtime.Base.ObjectModel.BindableCollection<WebFolder>(),this);
                }
                return _foldersViewModel;
            }
            set { UpdateOnChangeAndRaise(ref _foldersViewModel, value); }
        }
        private string _error;
        /// <summary>
        /// Keeps the Error flag in step with the message: a non-blank message adds the flag, and a
        /// null or blank one removes it.
        /// </summary>
        public string Error
        {
            get { return _error; }
            set
            {
                // When UpdateOnChangeAndRaise returns false the text is unchanged, yet a blank
                // value still clears the flag, so ResetErrors always leaves Error unset even if
                // the text was already null.
                if (!UpdateOnChangeAndRaise(ref _error, value))
                {
                    if (string.IsNullOrWhiteSpace(_error))
                    {
                        RemoveIndication(ServerIndications.Error);
                    }
                    return;
                }

                if (string.IsNullOrWhiteSpace(value))
                {
                    RemoveIndication(ServerIndications.Error);
                    return;
                }

                AddIndication(ServerIndications.Error);
            }
        }
        private bool _isSerializable;
        /// <summary>
        /// Set true after an async connect succeeds and false after it fails or when new settings
        /// are applied.
        /// </summary>
        public bool IsSerializable
        {
            get { return _isSerializable; }
            set { UpdateOnChangeAndRaise(ref _isSerializable, value); }
        }

        #endregion

        #region Error Handling

        /// <summary>
        /// Turns an exception into the Error text that the view shows; setting Error also raises
        /// the Error indication through the property setter.
        /// </summary>
        private void AcceptError(Exception ex)
        {
            // Credential and rights faults, including the ones Connect throws itself, show the
            // detail message and skip logging.
            if (ex is FaultException<InvalidCredentialFault>)
            {
                Error = ((FaultException<InvalidCredentialFault>)ex).Detail.Message;
                return;
            }
            else if (ex is FaultException<InvalidRightsFault>)
            {
                Error = ((FaultException<InvalidRightsFault>)ex).Detail.Message;
                return;
            }
            else if (ex.IsUnknownException())
            {
                Logger.Instance.AppendException(ex, "PublishServerVM.AcceptError");
            }
            Error = ex.GetMessage();
        }
        /// <summary>
        /// Builds a readable report from the JSON error fields of the upload response: type and
        /// message always, and the base error type and message only when unknownErrorBase is not
        /// blank. A null input gives an empty string.
        /// </summary>
        private string GetErrorFromDynamic(dynamic dynamic)
        {
            if (dynamic == null)
            {
                return string.Empty;
            }
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("Error Type: {0}", (string)dynamic.unknownErrorType);
            sb.AppendLine();
            sb.AppendFormat("Error Message: {0}", (string)dynamic.unknownError);
            sb.AppendLine();
            if (!string.IsNullOrWhiteSpace((string)dynamic.unknownErrorBase))
            {
                sb.AppendFormat("Base Error Type: {0}", (string)dynamic.unknownErrorBaseType);
                sb.AppendLine();
                sb.AppendFormat("Base Error Message: {0}", (string)dynamic.unknownErrorBase);
                sb.AppendLine();
            }
            return sb.ToString();
        }

        #endregion

        #endregion


        #region Constructors

        /// <summary>
        /// Parameterless constructor; it attaches no model and sets no parent.
        /// </summary>
        public PublishServerVM() : base()
        {

        }
        public PublishServerVM(PublishServer model, PublishServersVM parentViewModel)
            : base(null)
        {
            // Sets the parent before AttachModel so that the parent link is already in place while
            // the model is attached.
            ParentViewModel = parentViewModel;
            AttachModel(model);
        }

        #endregion


        #region Accessors

        #region API

        public static WebClientWrap GetPreparedClient(string address)
        {
            BasicHttpSecurityMode securityMode = BasicHttpSecurityMode.None;
            BindingType bindingType = BindingType.SOAP;
            if (!string.IsNullOrWhiteSpace(address) &&
                address.StartsWith(SERVICE_ADDRESS_HTTPS_PREFIX, StringComparison.OrdinalIgnoreCase))
            {
                securityMode = BasicHttpSecurityMode.Transport;
                bindingType = BindingType.SOAP_HTTPS;
            }
            var binding = new BasicHttpBinding(securityMode);
            WebClientWrap client = null;
            try
            {
                // Ping is the probe that picks the protocol, so a REST endpoint that cannot be
                // reached leads to the SOAP fallback instead of an error.
                client = new WebClientWrap(new HttpRestClient(WcfBindings.GetEndPointAddressUri<IManagementServiceV2>(bindingType, address, "studioservice").ToString()));
                client.Ping();
            }
            catch
            {
                // Disposes the half-built REST client before replacing it; the SOAP client is then
                // returned without being pinged here.
                if (client != null)
                {
                    client.Dispose();
                }
                client = new WebClientWrap(
                    RenneTiaClient<IManagementService>.CreateClient(
                        bindingType,
                        binding,
                        WcfBindings.GetEndPointAddress<IManagementService>(bindingType, address, SERVICEV1_ADDRESS_SUFFIX)
                    )
                );
            }
            return client;
        }
        private void PrepareClient(string address)
        {
            _client = GetPreparedClient(address);
        }

        /// <summary>
        /// Throws whatever Ping throws; Connect calls it before validating so that a server that
        /// cannot be reached fails before any credentials are sent.
        /// </summary>
        public static void TestClient(WebClientWrap client)
        {
            client.Ping();
        }
        private void TestClient()
        {
            TestClient(_client);
        }

        public static string GetPreparedAddress(string address)
        {
            if (string.IsNullOrWhiteSpace(address))
            {
                return address;
            }
            string finalAddress = address;
            if (finalAddress.StartsWith(SERVICE_ADDRESS_HTTP_PREFIX, StringComparison.OrdinalIgnoreCase))
            {
                finalAddress = finalAddress.Substring(SERVICE_ADDRESS_HTTP_PREFIX.Length);
            }
            finalAddress = finalAddress.TrimEnd('/');

            return string.Format(SERVICE_ADDRESS_FORMAT, finalAddress);
        }

        private string GetPreparedUploadAddress()
        {
            if (string.IsNullOrWhiteSpace(Model.Address))
            {
                return Model.Address;
            }
            string finalAddress = Model.Address;

            if (finalAddress.StartsWith(SERVICE_ADDRESS_HTTPS_PREFIX, StringComparison.OrdinalIgnoreCase))
            {
                finalAddress = finalAddress.Substring(SERVICE_ADDRESS_HTTPS_PREFIX.Length);
                finalAddress = finalAddress.TrimEnd('/');
                return string.Format(SERVICE_HTTPS_ADDRESS_FORMAT_UPLOAD, finalAddress);
            }
            if (finalAddress.StartsWith(SERVICE_ADDRESS_HTTP_PREFIX, StringComparison.OrdinalIgnoreCase))
            {
                finalAddress = finalAddress.Substring(SERVICE_ADDRESS_HTTP_PREFIX.Length);
                finalAddress = finalAddress.TrimEnd('/');
            }

            return string.Format(SERVICE_ADDRESS_FORMAT_UPLOAD, finalAddress);
        }
        private string GetPreparedAddress()
        {
            return GetPreparedAddress(Model.Address);
        }

        /// <summary>
        /// Replaces _client with a new connection, pings it, and then checks that the user exists
        /// and may upload. On success _client stays open, so every caller must call CloseConnection
        /// afterwards, which each caller in this class does in a finally block or handler.
        /// </summary>
        private void Connect(string address, string user, string password)
        {
            PrepareClient(address);
            TestClient();
            PrismUser actualUser = GetValidatedUser(user,password);
            // An invalid login and missing upload rights become separate fault types, so
            // AcceptError can show the server's detail message for each.
            if (!actualUser.IsValid)
            {
                throw new FaultException<InvalidCredentialFault>(new InvalidCredentialFault(user));
            }
            if (!actualUser.CanUpload)
            {
                throw new FaultException<InvalidRightsFault>(new InvalidRightsFault(user));
            }
        }
        /// <summary>
        /// Static version of Connect for callers outside this view model; on success it returns the
        /// open client, and the caller owns it and must close it.
        /// </summary>
        public static WebClientWrap GetPreparedConnection(string address, string user, string password)
        {
            WebClientWrap client = GetPreparedClient(address);
            TestClient(client);
            PrismUser actualUser = GetValidatedUser(client, user, password);
            if (!actualUser.IsValid)
            {
                throw new FaultException<InvalidCredentialFault>(new InvalidCredentialFault(user));
            }
            if (!actualUser.CanUpload)
            {
                throw new FaultException<InvalidRightsFault>(new InvalidRightsFault(user));
            }
            return client;
        }
        private void Connect()
        {
            Connect(Model.Address, Model.User, Model.Password);
        }
        private void CloseConnection()
        {
            CloseConnection(_client);
        }
        /// <summary>
        /// Disposes the client and swallows any exception from Dispose, so cleanup in finally
        /// blocks cannot hide an earlier error.
        /// </summary>
        public static void CloseConnection(WebClientWrap client)
        {
            try
            {
                if (client != null)
                {
                    client.Dispose();
                    client = null;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// All of address, user and password must be non-blank; the connect, apply and apply-new
        /// commands use this as their can-execute condition.
        /// </summary>
        private bool IsValidCredentials()
        {
            return Model != null && 
                !String.IsNullOrWhiteSpace(Model.Address) && 
                !String.IsNullOrWhiteSpace(Model.User) && 
                !String.IsNullOrWhiteSpace(Model.Password);
        }
        private PrismUser GetValidatedUser(string user, string password)
        {
            return GetValidatedUser(_client, user, password);
        }
        private static PrismUser GetValidatedUser(WebClientWrap client, string user, string password)
        {
            return client.Validate(user, password);
        }
        #endregion

        #region Indications

        /// <summary>
        /// True if any of the given flags is set, not only if all of them are. Example:
        /// IsIn(Connecting | Uploading) with Indications = Uploading | Error gives 8 &amp; 72 = 8,
        /// which is true.
        /// </summary>
        public bool IsIn(ServerIndications indication)
        {
            return IsIn(indication, Indications);
        }
        public static bool IsIn(ServerIndications amI, ServerIndications inHere)
        {
            return (amI & inHere) != ServerIndications.None;
        }
        /// <summary>
        /// Each change to the indications calls InvalidateRequerySuggested, so WPF asks the
        /// commands' CanExecute again and buttons enable or disable to match the new state.
        /// </summary>
        public void AddIndication(ServerIndications indication)
        {
            Indications = Indications | indication;
            CommandManager.InvalidateRequerySuggested();
        }
        /// <summary>
        /// Replaces every flag with the given value; a set Error flag is cleared here without the
        /// Error text being changed.
        /// </summary>
        public void SetIndication(ServerIndications indication)
        {
            Indications = indication;
            CommandManager.InvalidateRequerySuggested();
        }
        public void RemoveIndication(ServerIndications indication)
        {
            Indications = Indications & ~indication;
            CommandManager.InvalidateRequerySuggested();
        }
        /// <summary>
        /// Each branch assigns the incoming value, so the result is the same as Progress = progress
        /// for any input, Uploaded included.
        /// </summary>
        public void SetProgress(ProgressIndications progress)
        {
            switch (progress)
            {
                case ProgressIndications.None:
                    Progress = ProgressIndications.None;
                    break;
                case ProgressIndications.Connected:
                    Progress = ProgressIndications.Connected;
                    break;
                case ProgressIndications.FetchedFolders:
                    Progress = ProgressIndications.FetchedFolders;
                    break;
                default:
                    Progress = progress;
                    break;
            }
        }
        public void ResetIndications()
        {
            Indications = ServerIndications.None;
        }
        public void ResetProgress()
        {
            Progress = ProgressIndications.None;
        }
        public void ResetErrors()
        {
            Error = null;
        }
        /// <summary>
        /// Moves the workflow on one step. While exactly Connecting, FetchingFolders or
        /// FetchingDashboards is set it does nothing; any other value, combined flags included
        /// (Connecting | Error = 65), falls through to the Progress switch.
        /// </summary>
        public void TryProgress()
        {
            switch (Indications)
            {
                case ServerIndications.Connecting:
                case ServerIndications.FetchingFolders:
                case ServerIndications.FetchingDashboards:
                    return;
                default:
                    switch (Progress)
                    {
                        case ProgressIndications.None:
                            // No stage finished yet: start the async connect, whose completion
                            // handler calls TryProgress again and so reaches the folder fetch.
                            ConnectCommandAsync.Execute(null);
                            break;
                        case ProgressIndications.Connected:
                            FetchFoldersCommandAsync.Execute(null);
                            break;
                        case ProgressIndications.FetchedFolders:
                            // Once folders are fetched, dashboards load only for a selected
                            // existing folder that is neither fetching nor fetched, so repeated
                            // calls do not start duplicate fetches.
                            if (FoldersViewModel != null && FoldersViewModel.Mode == WebFoldersVM.Modes.Existing && FoldersViewModel.Selected != null && FoldersViewModel.Selected.FetchDashboardsProgress != WebFolderVM.FetchDashboardsProgresses.Fetching
                                && FoldersViewModel.Selected.FetchDashboardsProgress != WebFolderVM.FetchDashboardsProgresses.Fetched)
                            {
                                FoldersViewModel.Selected.FetchDashboardsCommandAsync.Execute(null);
                            }
                            break;
                    }
                    break;
            }
        }

        #endregion

        #region Upload

        /// <summary>
        /// Finds the largest unit the byte count reaches through the base-1024 logarithm, capped at
        /// Tera. Example: 2,500,000 bytes gives log ≈ 2.12, which floors to 2, which is Mega; 500
        /// bytes floors to 0, which is None.
        /// </summary>
        private ByteSizes GetSize(long bytes)
        {
            var index = (int)Math.Floor(Math.Log(bytes, 1024));
            return (ByteSizes)Math.Min(index, ((int)ByteSizes.Tera));
        }
        private double ToKiloBytes(long bytes)
        {
            return bytes / 1024d;
        }
        private double ToMegaBytes(long bytes)
        {
            return ToKiloBytes(bytes) / 1024d;
        }
        private double ToGigaBytes(long bytes)
        {
            return ToMegaBytes(bytes) / 1024d;
        }
        private double ToTeraBytes(long bytes)
        {
            return ToGigaBytes(bytes) / 1024d;
        }

        /// <summary>
        /// Callback handed to Migrate for each data source. It opens its own connection, asks the
        /// server when that data source was last updated, and uploads only when the local copy is
        /// newer. Any failure leaves the default of true, so the data source is uploaded.
        /// </summary>
        private bool ShouldUploadDatasource(DataSourceDocument dsdoc)
        {
            //
            // Assuming we should upload by default
            //
            bool shouldUpload = true;

            try
            {
                Connect();

                // Strict comparison: equal timestamps mean the server is up to date and the data
                // source is skipped.
                shouldUpload = _client.GetDatasourceLastUpdate(dsdoc.DID) < dsdoc.LastModified;
            }
            catch
            {
            }
            finally
            {
                CloseConnection();
            }

            return shouldUpload;
        }

        /// <summary>
        /// Reads the server's version string and allows data source objects only from
        /// ManagementConstants.ServiceVersion_SupportGetVersion upward. If the connection or the
        /// parse fails, serverVersion stays null and the result stays true.
        /// </summary>
        private bool ShouldUploadDatasourceObjects(out Version serverVersion)
        {
            //
            // Assuming we should upload by default
            //
            bool shouldUpload = true;
            serverVersion = null;

            try
            {
                Connect();
                serverVersion = new Version(_client.GetVersion());
                shouldUpload = serverVersion >= ManagementConstants.ServiceVersion_SupportGetVersion;
            }
            catch
            {
            }
            finally
            {
                CloseConnection();
            }
            return shouldUpload;
        }

        /// <summary>
        /// Writes the migrated package into the target stream, reporting progress through
        /// HandleProgressReport. The grandparent view model's model does the migration with this
        /// server's address and credentials.
        /// </summary>
        private Stream Migrate(Stream target)
        {
            Version serverVersion;
            bool shouldUploadDatasourceObjects = ShouldUploadDatasourceObjects(out serverVersion);

            ParentViewModel
                .ParentViewModel
                .Model
                .Migrate(target, new ProgressReportHandler((ProgressReport report) =>
                    {
                        HandleProgressReport(report);
                    }
                ), Model.Address, Model.User, Model.Password, shouldUploadDatasourceObjects, ShouldUploadDatasource, false, serverVersion);

            // The stream is rewound so that Upload reads the package from its first byte and
            // ContentLength matches what will be written.
            target.Position = 0;
            return target;
        }
        private Stream Migrate()
        {
            Version serverVersion;
            bool shouldUploadDatasourceObjects = ShouldUploadDatasourceObjects(out serverVersion);
            return ParentViewModel.ParentViewModel.Model.Migrate(new ProgressReportHandler((ProgressReport report) =>
            {
                HandleProgressReport(report);
            }
            ), Model.Address, Model.User, Model.Password, shouldUploadDatasourceObjects, ShouldUploadDatasource, false, serverVersion);
        }

        /// <summary>
        /// Maps migration progress onto the first half of the bar: a report at 100 shows 50.
        /// Reports without a node or tag are ignored, and MIGRATE and SAVE nodes name the dashboard
        /// whose title is read from the tag.
        /// </summary>
        private void HandleProgressReport(ProgressReport report)
        {
            if (report == null || report.ProgressNode == null || report.ProgressNode.Tag == null)
            {
                return;
            }
            UploadProgress = report.Progress / 2d;
            switch (report.ProgressNode.Type)
            {
                case "MIGRATE":
                    UploadStep = string.Format(Localized.Publish.Upload_dashboard_generate, (report.ProgressNode.Tag as PublishDashboard).Title);
                    break;
                case "SAVE":
                    UploadStep = string.Format(Localized.Publish.Upload_dashboard_save, (report.ProgressNode.Tag as PublishDashboard).Title);
                    break;
                default:
                    UploadStep = string.Empty;
                    break;
            }
        }

        /// <summary>
        /// Marker built from the current tick count in hex, so each call can return a different
        /// value.
        /// </summary>
        private string GetBoundry()
        {
            return "---------------------------" + DateTime.Now.Ticks.ToString("x");
        }
        /// <summary>
        /// Delimiter line in the multipart form-data format: CRLF, two dashes, the boundary, CRLF.
        /// </summary>
        private byte[] GetBoundryBytes(string boundary)
        {
            return Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n");
        }
        private string GetHeader()
        {
            return string.Format(SERVICE_WEB_REQUEST_HEADER_TEMPLATE, "file", "psmFile", "psmx");
        }
        private byte[] GetHeaderBytes(string header)
        {
            return UTF8Encoding.UTF8.GetBytes(header);
        }
        private byte[] GetHeaderBytes()
        {
            return GetHeaderBytes(GetHeader());
        }
        /// <summary>
        /// Closing delimiter in the multipart form-data format: the boundary followed by two
        /// trailing dashes.
        /// </summary>
        private byte[] GetTrailer(string boundary)
        {
            return Encoding.ASCII.GetBytes(string.Format("\r\n--{0}--\r\n", boundary));
        }
        /// <summary>
        /// Single POST with multipart content type, no keep-alive, a 30-minute timeout (1,800,000
        /// ms) so large packages can finish, and the default credentials of the current security
        /// context.
        /// </summary>
        private HttpWebRequest GetPreparedUploadWebRequest()
        {
            string address = GetPreparedUploadAddress();
            var wr = (HttpWebRequest)WebRequest.Create(address);
            wr.ContentType = string.Format("multipart/form-data; boundary={0}", GetBoundry());
            wr.Method = "POST";
            wr.KeepAlive = false;
            wr.Timeout = (int)TimeSpan.FromMinutes(30).TotalMilliseconds;
            wr.Credentials = System.Net.CredentialCache.DefaultCredentials;
            return wr;
        }
        private void SetBoundaries(Stream requestStream)
        {
            string boundary = GetBoundry();
            byte[] boundaryBytes = GetBoundryBytes(boundary);
            requestStream.Write(boundaryBytes, 0, boundaryBytes.Length);
        }
        private void SetHeader(Stream requestStream)
        {
            byte[] headerBytes = GetHeaderBytes();
            requestStream.Write(headerBytes, 0, headerBytes.Length);
        }
        private void SetTrailer(Stream requestStream)
        {
            byte[] trailer = GetTrailer(GetBoundry());
            requestStream.Write(trailer, 0, trailer.Length);
        }

        /// <summary>
        /// Copies the migrated stream in 4096-byte chunks and updates the step text and the
        /// progress bar on the first chunk, on every 50th chunk and on any short read, which is
        /// usually the last one.
        /// </summary>
        private void WriteRequestStream(Stream migrated, Stream requestStream)
        {
            int result = 0;
            int loops = 0;
            int bufferSize = 4096;
            var bytes = new byte[bufferSize];
            while ((result = migrated.Read(bytes, 0, bytes.Length)) != 0)
            {
                requestStream.Write(bytes, 0, result);
                // Byte count estimated from whole chunks. Example: on loop 50 with a full read, 50
                // × 4096 + 4096 = 208,896 bytes, which GetSize rates Kilo and shows as "204".
                long transferred = (long)loops * bufferSize + (long)result;
                if (result < bufferSize || (loops % 50 == 0))
                {
                    switch (GetSize(transferred))
                    {
                        case ByteSizes.None:
                            UploadStep = string.Format(Localized.Publish.Upload_step_transferred_bytes, transferred.ToString("N"));
                            break;
                        case ByteSizes.Kilo:
                            UploadStep = string.Format(Localized.Publish.Upload_step_transferred_kilobytes, ToKiloBytes(transferred).ToString("N0"));
                            break;
                        case ByteSizes.Mega:
                            UploadStep = string.Format(Localized.Publish.Upload_step_transferred_megabytes, ToMegaBytes(transferred).ToString("N2"));
                            break;
                        case ByteSizes.Giga:
                            UploadStep = string.Format(Localized.Publish.Upload_step_transferred_gigabytes, ToGigaBytes(transferred).ToString("N2"));
                            break;
                        case ByteSizes.Tera:
                            UploadStep = string.Format(Localized.Publish.Upload_step_transferred_terabytes, ToTeraBytes(transferred).ToString("N2"));
                            break;
                        default:
                            UploadStep = string.Format(Localized.Publish.Upload_step_transferred_bytes, transferred);
                            break;
                    }

                    // The transfer fills the band from 50 to 90: with 3 MB of a 6 MB stream
                    // written, 50 + 40 × 0.5 = 70.
                    if (migrated.Length == 0)
                    {
                        UploadProgress = 90;
                    }
                    else
                    {
                        UploadProgress = 50 + (40d * migrated.Position / migrated.Length);
                    }
                }
                loops++;
            }
        }

        /// <summary>
        /// Sends the migrated stream as the raw request body, waits for the JSON reply, and on
        /// success stores the folder ID and a title-to-ID dashboard map for Redirect.
        /// </summary>
        private void Upload(Stream migrated)
        {
            HttpWebRequest wr = GetPreparedUploadWebRequest();
            UploadStep = Localized.Publish.Upload_step_prepare_request;

            // ContentLength is fixed before the body is written; HttpWebRequest then expects
            // exactly that many bytes, so the stream must be positioned at 0.
            wr.ContentLength = migrated.Length;

            //
            // Write content
            //
            using (Stream requestStream = wr.GetRequestStream())
            {
                WriteRequestStream(migrated, requestStream);

                UploadStep = Localized.Publish.Upload_waitingToEndNotification;
            }

            using (var wresponse = wr.GetResponse())
            {
                var outcome = string.Empty;
                using (Stream resQStream = wresponse.GetResponseStream())
                {
                    using (var sr = new StreamReader(resQStream))
                    {
                        outcome = sr.ReadToEnd();
                    }
                }
                // The reply is read as a dynamic JSON object. isError selects the failure path,
                // and isUnknownError decides between an UnknownException that carries the full
                // error report and a KnownException with the server's message.
                dynamic jValue = outcome.JsonToDynamic();
                if ((bool)jValue.isError)
                {
                    string message = (string)jValue.message;
                    if ((bool)jValue.isUnknownError)
                    {
                        string unknownMessage = string.Format(Localized.Publish.Error_upload, ExceptionMessages.UnknownException_message);
                        throw new UnknownException(unknownMessage, new Exception(GetErrorFromDynamic(jValue)));
                    }
                    throw new KnownException(string.Format(Localized.Publish.Error_upload, message));
                }
                // These fields are read later by Redirect and GenerateRedirectionUrl, so
                // DirectToWebpageCommand works only after a successful Upload.
                _redirectFolderID = (string)jValue.folderID;
                var titles = (darray)jValue.dashboardsTitles;
                var ids = (darray)jValue.dashboardsIDs;
                GenerateRedirectedDashboardMap(titles, ids);

                UploadProgress = 100;
                UploadStep = Localized.Publish.Upload_completed;
            }
        }

        /// <summary>
        /// Set by PreEdit and read by CancelApplySettingsCommand; each edit replaces the previous
        /// snapshot.
        /// </summary>
        private Snapshot _snapshot;
        private void SnapCurrentState()
        {
            _snapshot = new Snapshot(this);
        }
        /// <summary>
        /// Restores the model through Model.Load and then assigns Error before Indications, so the
        /// Error setter's flag changes are overwritten by the saved flags.
        /// </summary>
        private void Rollback(Snapshot snap)
        {
            Model.Load(snap.ServerModel);
            Error = snap.Error;
            Indications = snap.Indications;
            Progress = snap.Progress;
            UploadProgress = snap.UploadProgress;
            UploadStep = snap.UploadStep;
        }

        private string _uploadResultingID;
        private string _redirectFolderID;
        private Dictionary<string,string> _redirectDashboardsMapper;
        /// <summary>
        /// Pairs titles and IDs by index. If a title appears twice, the later ID replaces the
        /// earlier one.
        /// </summary>
        private Dictionary<string, string> GetRedirectedDashboardMap(darray titles, darray ids)
        {
            var map = new Dictionary<string, string>();
            for (int i = 0; i < titles.Count; i++)
            {
                map[(string)titles[i]] = (string)ids[i];
            }
            return map;
        }
        private void GenerateRedirectedDashboardMap(darray titles, darray ids)
        {
            _redirectDashboardsMapper = GetRedirectedDashboardMap(titles, ids);
        }

        /// <summary>
        /// Returns the dashboard to open after publishing, or null when any link in the parent
        /// chain is missing; UploadCommand_CanExecute and DirectToWebpageCommand_CanExecute both
        /// need it to be non-null.
        /// </summary>
        private PublishDashboard GetRedirectedPage()
        {
            if (ParentViewModel == null || ParentViewModel.ParentViewModel == null || ParentViewModel.ParentViewModel.DashboardsViewModel == null ||
                ParentViewModel.ParentViewModel.DashboardsViewModel.Model == null)
            {
                return null;
            }
            return ParentViewModel.ParentViewModel.DashboardsViewModel.GetPublishActiveOrDefaultDashboard();
        }
        private string GenerateRedirectionUrl(string address, string containerID, string dashboardID, string user, string password)
        {
            if (!(address.ToLower().StartsWith(SERVICE_ADDRESS_HTTP_PREFIX) || address.ToLower().StartsWith(SERVICE_ADDRESS_HTTPS_PREFIX)))
            {
                address = string.Format("http://{0}",address);
            }
            if (!address.EndsWith("/"))
            {
                address = address + "/";
            }
            string json = string.Format(VIEW_DASHBOARD_URL_FORMAT_ENCODING_NEW, _redirectFolderID, dashboardID, user, password);
            address = address + "resolve/publishing/" +"?"+ json;
            return address;
        }
        /// <summary>
        /// Opens the dashboard that matches the active page's title, otherwise the first entry in
        /// the map, passing the model's encrypted user and password values into the URL.
        /// </summary>
        private void Redirect()
        {
            var selectedPage = GetRedirectedPage();
            string dashboardID = _redirectDashboardsMapper.First().Value;
            if (selectedPage != null && _redirectDashboardsMapper.ContainsKey(selectedPage.Title))
            {
                dashboardID = _redirectDashboardsMapper[selectedPage.Title];
            }
            var address = GenerateRedirectionUrl(Model.Address, 
                _redirectFolderID, 
                dashboardID,
                Model.UserEncrypted,
                Model.PasswordEncrypted);
            OnlineServices.BrowseTo(address);
        }
        #endregion

        #endregion


        #region Commands

        #region Connect

        private GenericCommand _connectCommand;
        public GenericCommand ConnectCommand
        {
            // Each command is created once on first access and then reused; the same pattern
            // repeats for every command below.
            get { return _connectCommand ?? (_connectCommand = new GenericCommand(null, ConnectCommand_Execute, ConnectCommand_CanExecute)); }
        }
        private GenericCommand _connectCommandAsync;
        public GenericCommand ConnectCommandAsync
        {
            get { return _connectCommandAsync ?? (_connectCommandAsync = new GenericCommand(null, ConnectCommand_ExecuteAsync, ConnectCommand_CanExecute)); }
        }
        /// <summary>
        /// Blocked while anything is in flight or the server is being edited; the Error flag alone
        /// does not block it, so a failed connect can be retried.
        /// </summary>
        public bool ConnectCommand_CanExecute(object parameter)
        {
            return
                Model != null &&
                IsValidCredentials() &&
                !IsIn(ServerIndications.Connecting | ServerIndications.FetchingFolders | ServerIndications.FetchingDashboards | ServerIndications.Uploading | ServerIndications.Edit);
        }

        /// <summary>
        /// Clears the earlier stage and error, and replaces all flags with Connecting, which also
        /// stops TryProgress from starting a second connect.
        /// </summary>
        private void PreConnect()
        {
            ResetProgress();
            ResetErrors();
            SetIndication(ServerIndications.Connecting);
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Synchronous connect: on success Progress becomes Connected; in every case the connection
        /// is closed, Connecting is removed and TryProgress runs.
        /// </summary>
        public object ConnectCommand_Execute(object parameter)
        {
            PreConnect();
            try
            {
                Connect();
                SetProgress(ProgressIndications.Connected);
            }
            catch (Exception ex)
            {
                AcceptError(ex);
            }
            finally
            {
                CloseConnection();
                RemoveIndication(ServerIndications.Connecting);
                CommandManager.InvalidateRequerySuggested();
                TryProgress();
            }
            return null;
        }
        /// <summary>
        /// Background connect through ThreadTools.Run, which receives the work, a completion
        /// handler and an exception handler. Only the completion path calls TryProgress, so a
        /// failed connect does not chain on into fetching folders.
        /// </summary>
        public object ConnectCommand_ExecuteAsync(object parameter)
        {
            PreConnect();

            ThreadTools.Run("Publish_ConnectAsync",
                delegate
                {
                    Connect();
                    SetProgress(ProgressIndications.Connected);
                },
                delegate
                {
                    CloseConnection();
                    RemoveIndication(ServerIndications.Connecting);
                    IsSerializable = true;
                    CommandManager.InvalidateRequerySuggested();
                    TryProgress();
                },
                delegate(Exception ex)
                {
                    AcceptError(ex);
                    IsSerializable = false;
                    RemoveIndication(ServerIndications.Connecting);
                    CommandManager.InvalidateRequerySuggested();
                }
            );
            return null;
        }
        #endregion

        #region Edit

        #region Apply

        private GenericCommand _applySettingsCommand;
        public GenericCommand ApplySettingsCommand
        {
            get { return _applySettingsCommand ?? (_applySettingsCommand = new GenericCommand(null, ApplySettingsCommand_Execute, ApplySettingsCommand_CanExecute)); }
        }
        public bool ApplySettingsCommand_CanExecute(object parameter)
        {
            return IsValidCredentials();
        }

        private void PreApplySettings()
        {
            ResetProgress();
            ResetErrors();
            IsSerializable = false;
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Applies edited settings. If another server entry has the same address and user, the
        /// password is copied onto it, this entry's model is removed from the parent list and that
        /// entry is selected or reconnected; otherwise editing ends and TryProgress resumes the
        /// workflow.
        /// </summary>
        public object ApplySettingsCommand_Execute(object parameter)
        {
            // The duplicate search skips this view model itself, because its own model always
            // matches by address and user.
            PublishServerVM existing = ParentViewModel.ViewModels.Where(vm => vm != this).FirstOrDefault(vm => vm.Model.EqualsByAddressAndUser(Model));
            if (existing != null)
            {
                existing.Model.Password = Model.Password;
                ParentViewModel.Model.Remove(Model);
                if (ParentViewModel.Selected == existing)
                {
                    existing.ConnectCommandAsync.Execute(null);
                }
                else
                {
                    ParentViewModel.Selected = existing;
                }

                CommandManager.InvalidateRequerySuggested();
                return this;
            }

            PreApplySettings();
            RemoveIndication(ServerIndications.Edit);
            CommandManager.InvalidateRequerySuggested();
            TryProgress();

            return this;
        }
        #endregion

        #region Apply new

        private GenericCommand _applyNewSettingsCommand;
        public GenericCommand ApplyNewSettingsCommand
        {
            get { return _applyNewSettingsCommand ?? (_applyNewSettingsCommand = new GenericCommand(null, ApplyNewSettingsCommand_Execute, ApplyNewSettingsCommand_CanExecute)); }
        }
        public bool ApplyNewSettingsCommand_CanExecute(object parameter)
        {
            return IsValidCredentials();
        }

        /// <summary>
        /// Handles the new-server form. If the address and user already exist, only the password is
        /// updated and that entry is selected or reconnected. Otherwise a new model copied from the
        /// form's values is added to the parent. In both cases the form gets a fresh empty model.
        /// </summary>
        public object ApplyNewSettingsCommand_Execute(object parameter)
        {
            PublishServerVM existing = ParentViewModel.ViewModels.FirstOrDefault(vm => vm.Model.EqualsByAddressAndUser(Model));
            if (existing != null)
            {
                existing.Model.Password = Model.Password;
                AttachModel(new PublishServer());
                RemoveIndication(ServerIndications.Edit);
                CommandManager.InvalidateRequerySuggested();
                if (ParentViewModel.Selected == existing)
                {
                    existing.ConnectCommandAsync.Execute(null);
                }
                else
                {
                    ParentViewModel.Selected = existing;
                }
                return this;
            }

            PublishServer newModel = new PublishServer(base.Model.Address, base.Model.User, base.Model.Password);
            ParentViewModel.Model.Add(newModel);
            AttachModel(new PublishServer());
            RemoveIndication(ServerIndications.Edit);
            // Selects the view model whose Model is the newly added instance; if the parent holds
            // no such view model, Selected becomes null.
            ParentViewModel.Selected = ParentViewModel.ViewModels.FirstOrDefault(vm => vm.Model == newModel);
            CommandManager.InvalidateRequerySuggested();
            return this;
        }
        #endregion

        #region Rollback

        private GenericCommand _cancelApplySettingsCommand;
        public GenericCommand CancelApplySettingsCommand
        {
            get { return _cancelApplySettingsCommand ?? (_cancelApplySettingsCommand = new GenericCommand(null, CancelApplySettingsCommand_Execute, CancelApplySettingsCommand_CanExecute)); }
        }
        public bool CancelApplySettingsCommand_CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Restores the state captured by EditSettingsCommand, so it is meant to run only after an
        /// edit has started.
        /// </summary>
        public object CancelApplySettingsCommand_Execute(object parameter)
        {
            Rollback(_snapshot);
            CommandManager.InvalidateRequerySuggested();
            return this;
        }

        #endregion

        #region Rollback new

        private GenericCommand _canceNewlApplySettingsCommand;
        public GenericCommand CancelApplyNewSettingsCommand
        {
            get { return _canceNewlApplySettingsCommand ?? (_canceNewlApplySettingsCommand = new GenericCommand(null, CancelApplyNewSettingsCommand_Execute, CancelApplyNewSettingsCommand_CanExecute)); }
        }
        public bool CancelApplyNewSettingsCommand_CanExecute(object parameter)
        {
            // Cancelling the new-server form needs an existing selection to return to.
            return ParentViewModel.Selected != null;
        }

        public object CancelApplyNewSettingsCommand_Execute(object parameter)
        {
            RemoveIndication(ServerIndications.Edit);
            CommandManager.InvalidateRequerySuggested();
            return this;
        }

        #endregion

        #region Remove

        private GenericCommand _removeServerCommand;
        public GenericCommand RemoveServerCommand
        {
            get { return _removeServerCommand ?? (_removeServerCommand = new GenericCommand(null, RemoveServerCommand_Execute, RemoveServerCommand_CanExecute)); }
        }
        /// <summary>
        /// Removing is refused after an upload, while the new-server form is being edited, or while
        /// this entry is busy or is itself the new entry.
        /// </summary>
        public bool RemoveServerCommand_CanExecute(object parameter)
        {
            if (Progress == ProgressIndications.Uploaded) { return false; }
            if (ParentViewModel.NewServerViewModel.IsIn(ServerIndications.Edit)) { return false; }
            return !IsIn(ServerIndications.Connecting | ServerIndications.FetchingFolders | ServerIndications.FetchingDashboards | ServerIndications.Uploading | ServerIndications.New);
        }

        private void PreRemove()
        {
            ResetIndications();
            ResetErrors();
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Keeps the selection at the same position. Example: removing index 0 of three entries
        /// selects the entry now at index 0; removing the last of three selects the new last entry,
        /// and an empty list gives null.
        /// </summary>
        public object RemoveServerCommand_Execute(object parameter)
        {
            PreRemove();
            int index = ParentViewModel.ViewModels.IndexOf(this);
            ParentViewModel.Model.Remove(Model);
            if (index < ParentViewModel.ViewModels.Count)
            {
                ParentViewModel.Selected = ParentViewModel.ViewModels[index];
            }
            else
            {
                ParentViewModel.Selected = ParentViewModel.ViewModels.LastOrDefault();
            }
            CommandManager.InvalidateRequerySuggested();
            return this;
        }
        #endregion

        #region Edit

        private GenericCommand _editSettingsCommand;
        public GenericCommand EditSettingsCommand
        {
            get { return _editSettingsCommand ?? (_editSettingsCommand = new GenericCommand(null, EditSettingsCommand_Execute, EditSettingsCommand_CanExecute)); }
        }
        /// <summary>
        /// Same conditions as removing, except that an entry already in Edit cannot start another
        /// edit.
        /// </summary>
        public bool EditSettingsCommand_CanExecute(object parameter)
        {
            if (Progress == ProgressIndications.Uploaded) { return false; }
            if (ParentViewModel.NewServerViewModel.IsIn(ServerIndications.Edit)) { return false; }
            return !IsIn(ServerIndications.Connecting | ServerIndications.FetchingFolders | ServerIndications.FetchingDashboards | ServerIndications.Uploading | ServerIndications.Edit);
        }

        /// <summary>
        /// The snapshot is taken before the resets, so Cancel brings back the error, flags and
        /// progress the entry had before editing.
        /// </summary>
        private void PreEdit()
        {
            SnapCurrentState();
            ResetErrors();
            ResetProgress();
            ResetIndications();
        }

        public object EditSettingsCommand_Execute(object parameter)
        {
            PreEdit();
            AddIndication(ServerIndications.Edit);
            CommandManager.InvalidateRequerySuggested();
            return this;
        }

        #endregion
        #endregion

        #region FetchFolders

        private GenericCommand _fetchFoldersCommand;
        public GenericCommand FetchFoldersCommand
        {
            get { return _fetchFoldersCommand ?? (_fetchFoldersCommand = new GenericCommand(null, FetchFoldersCommand_Execute, FetchFoldersCommand_CanExecute)); }
        }
        private GenericCommand _fetchFoldersCommandAsync;
        public GenericCommand FetchFoldersCommandAsync
        {
            get { return _fetchFoldersCommandAsync ?? (_fetchFoldersCommandAsync = new GenericCommand(null, FetchFoldersCommand_ExecuteAsync, FetchFoldersCommand_CanExecute)); }
        }
        /// <summary>
        /// Only a fetch already in flight blocks it, so TryProgress and direct calls can run it in
        /// any other state.
        /// </summary>
        public bool FetchFoldersCommand_CanExecute(object parameter)
        {
            return !IsIn(ServerIndications.FetchingFolders);
        }

        /// <summary>
        /// Replaces all flags with FetchingFolders and clears the folder list, so results from an
        /// earlier fetch never mix with new ones.
        /// </summary>
        private void PreFetchFolders()
        {
            ResetErrors();
            SetIndication(ServerIndications.FetchingFolders);
            FoldersViewModel.Model.Clear();
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Synchronous fetch: it connects, reads the folders with the model's credentials, and
        /// preselects one folder. The last published folder from the grandparent's history has
        /// priority, then the folder typed as the new folder path, both compared trimmed and
        /// ignoring case.
        /// </summary>
        public object FetchFoldersCommand_Execute(object parameter)
        {
            PreFetchFolders();
            try
            {
                Connect();

                var folders = _client.GetFolders(Model.User,Model.Password);

                SetProgress(ProgressIndications.FetchedFolders);

                FoldersViewModel.Model.AddRange(folders.Select(f => new WebFolder(f.Path)));

                WebFolderVM selected = null;
                if (ParentViewModel != null && ParentViewModel.ParentViewModel != null && ParentViewModel.ParentViewModel.Model.History != null)
                {
                    selected = FoldersViewModel.ViewModels.FirstOrDefault(vm => vm.Model.Path.Trim().Equals(ParentViewModel.ParentViewModel.Model.History.Folder.Trim(), StringComparison.OrdinalIgnoreCase));
                }
                if (selected == null)
                {
                    selected = FoldersViewModel.ViewModels.FirstOrDefault(vm => vm.Model.Path.Trim().Equals(FoldersViewModel.NewFolderPath.Trim(), StringComparison.OrdinalIgnoreCase));
                }
                // A match switches the folder view to Existing mode, which TryProgress then needs
                // before it fetches that folder's dashboards.
                if (selected != null)
                {
                    FoldersViewModel.Mode = WebFoldersVM.Modes.Existing;
                    FoldersViewModel.Selected = selected;
                }
            }
            catch (Exception ex)
            {
                AcceptError(ex);
            }
            finally
            {
                CloseConnection();
                RemoveIndication(ServerIndications.FetchingFolders);
                CommandManager.InvalidateRequerySuggested();
            }
            return null;
        }
        
        /// <summary>
        /// Background fetch. The worker only collects the folders; the completion handler fills the
        /// list and selects a folder, and it sets FetchedFolders even when no folders came back.
        /// </summary>
        public object FetchFoldersCommand_ExecuteAsync(object parameter)
        {
            PreFetchFolders();
            Folder[] fetchedFolders = null;
            ThreadTools.Run("Publish_FetchFoldersAsync",
                delegate
                {
                    Connect();
                    fetchedFolders = _client.GetFolders(Model.User, Model.Password);
                },
                delegate
                {
                    CloseConnection();
                    RemoveIndication(ServerIndications.FetchingFolders);
                    SetProgress(ProgressIndications.FetchedFolders);
                    if (fetchedFolders != null)
                    {
                        FoldersViewModel.Model.AddRange(fetchedFolders.Select(f => new WebFolder(f.Path)));
                        WebFolderVM selected = null;
                        if (ParentViewModel != null && ParentViewModel.ParentViewModel != null && ParentViewModel.ParentViewModel.Model.History != null)
                        {
                            selected = FoldersViewModel.ViewModels.FirstOrDefault(vm => vm.Model.Path.Trim().Equals(ParentViewModel.ParentViewModel.Model.History.Folder.Trim(), StringComparison.OrdinalIgnoreCase));
                        }
                        if (selected == null)
                        {
                            selected = FoldersViewModel.ViewModels.FirstOrDefault(vm => vm.Model.Path.Trim().Equals(FoldersViewModel.NewFolderPath.Trim(), StringComparison.OrdinalIgnoreCase));
                        }
                        if (selected != null)
                        {
                            FoldersViewModel.Mode = WebFoldersVM.Modes.Existing;
                            FoldersViewModel.Selected = selected;
                        }
                    }
                    CommandManager.InvalidateRequerySuggested();
                }, 
                delegate(Exception ex)
                {
                    AcceptError(ex);
                    CloseConnection();
                    RemoveIndication(ServerIndications.FetchingFolders);
                    CommandManager.InvalidateRequerySuggested();
                }
            );
            return null;
        }
        #endregion

        #region Upload

        #region Main

        private GenericCommand _uploadCommand;
        public GenericCommand UploadCommand
        {
            get { return _uploadCommand ?? (_uploadCommand = new GenericCommand(null, UploadCommand_Execute, UploadCommand_CanExecute)); }
        }
        private GenericCommand _uploadCommandAsync;
        public GenericCommand UploadCommandAsync
        {
            get { return _uploadCommandAsync ?? (_uploadCommandAsync = new GenericCommand(null, UploadCommand_ExecuteAsync, UploadCommand_CanExecute)); }
        }
        /// <summary>
        /// Upload needs no flags at all, including no Error or Edit, and a dashboard to publish. In
        /// New mode it needs a non-blank folder path that is not forced into error; in Existing
        /// mode the selected folder's dashboards must be fetched.
        /// </summary>
        public bool UploadCommand_CanExecute(object parameter)
        {
            if (Model == null)
            {
                return false;
            }
            if (Indications != ServerIndications.None)
            {
                return false;
            }
            if (GetRedirectedPage() == null)
            {
                return false;
            }
            if (FoldersViewModel == null)
            {
                return false;
            }
            switch (FoldersViewModel.Mode)
            {
                case WebFoldersVM.Modes.New:
                    {
                        if (string.IsNullOrWhiteSpace(FoldersViewModel.NewFolderPath))
                        {
                            return false;
                        }
                        return FoldersViewModel.Model != null && !FoldersViewModel.IsNewFolderForcelyErrored;
                    }
                case WebFoldersVM.Modes.Existing:
                    {
                        return FoldersViewModel != null && FoldersViewModel.Selected != null && FoldersViewModel.Selected.FetchDashboardsProgress == WebFolderVM.FetchDashboardsProgresses.Fetched;
                    }
                default:
                    {
                        return false;
                    }
            }
        }

        /// <summary>
        /// Replaces all flags with Uploading and resets the bar and step text, so
        /// UploadCommand_CanExecute stays false until the upload ends.
        /// </summary>
        private void PreUpload()
        {
            UploadStep = string.Empty;
            UploadProgress = 0;
            ResetErrors();
            SetIndication(ServerIndications.Uploading);
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// A true command parameter asks to open the published dashboard and then reconnect, and
        /// both happen only when the upload left no error.
        /// </summary>
        private void PostUpload(bool isViewAndBackRequested)
        {
            if (isViewAndBackRequested && !IsIn(ServerIndications.Error))
            {
                DirectToWebpageCommand.Execute(null);
                _connectCommandAsync.Execute(null);
            }
        }

        /// <summary>
        /// Synchronous upload: it migrates into a temporary file keyed by a new GUID, posts it, and
        /// records the address and user on the document. The temporary file is deleted and
        /// Uploading is removed whether or not the upload succeeds.
        /// </summary>
        public object UploadCommand_Execute(object parameter)
        {
            PreUpload();
            UploadStep = Localized.Publish.Upload_step_prepare_request;
            string fileKey = Guid.NewGuid().ToString();
            Stream migrated = null;
            try
            {
                migrated = ApplicationInstance.Instance.TemporaryFilesDocument.Begin(fileKey);
                Upload(Migrate(migrated));
                ParentViewModel.ParentViewModel.Model.SaveToPrismDocument(Model.Address, Model.User);
                Progress = ProgressIndications.Uploaded;
                CommandManager.InvalidateRequerySuggested();
            }
            catch (Exception ex)
            {
                AcceptError(ex);
            }
            finally
            {
                ApplicationInstance.Instance.TemporaryFilesDocument.RemoveTempFile(fileKey);
                RemoveIndication(ServerIndications.Uploading);
                if (parameter is bool)
                {
                    PostUpload((bool)parameter);
                }
                CommandManager.InvalidateRequerySuggested();
            }
            return true;
        }

        /// <summary>
        /// Background upload on an STA thread. The exception handler logs the error and removes the
        /// temporary file but leaves Uploading set next to Error, which is the state
        /// RetryUploadCommand and BackFromUploadErrorCommand need.
        /// </summary>
        public object UploadCommand_ExecuteAsync(object parameter)
        {
            PreUpload();
            UploadStep = Localized.Publish.Upload_step_prepare_request;
            string fileKey = Guid.NewGuid().ToString();
            ThreadTools.RunSTA("Publish_Upload",
                delegate
                {
                    Stream migrated = ApplicationInstance.Instance.TemporaryFilesDocument.Begin(fileKey);
                    Upload(Migrate(migrated));
                },
                delegate
                {
                    ParentViewModel.ParentViewModel.Model.SaveToPrismDocument(Model.Address, Model.User);
                    Progress = ProgressIndications.Uploaded;
                    RemoveIndication(ServerIndications.Uploading);
                    if (parameter is bool)
                    {
                        PostUpload((bool)parameter);
                    }
                    CommandManager.InvalidateRequerySuggested();
                    ApplicationInstance.Instance.TemporaryFilesDocument.RemoveTempFile(fileKey);
                },
                delegate(Exception ex)
                {
                    Logger.Instance.AppendException(ex, "Publish.MirgrationThread");
                    ApplicationInstance.Instance.TemporaryFilesDocument.RemoveTempFile(fileKey);
                    AcceptError(ex);
                    CommandManager.InvalidateRequerySuggested();
                });

            return null;
        }
        #endregion

        #region Redirect

        private GenericCommand _directToWebpageCommand;
        public GenericCommand DirectToWebpageCommand
        {
            get { return _directToWebpageCommand ?? (_directToWebpageCommand = new GenericCommand(null, DirectToWebpageCommand_Execute, DirectToWebpageCommand_CanExecute)); }
        }
        /// <summary>
        /// Available only after a successful upload with no error and with a dashboard to choose.
        /// </summary>
        public bool DirectToWebpageCommand_CanExecute(object parameter)
        {
            return
                Progress == ProgressIndications.Uploaded &&
                !IsIn(ServerIndications.Error) &&
                GetRedirectedPage() != null;
        }

        /// <summary>
        /// Any exception from building the URL or opening the browser is swallowed, and the command
        /// still returns true.
        /// </summary>
        public object DirectToWebpageCommand_Execute(object parameter)
        {
            try
            {
                Redirect();
            }
            catch { }
            return true;
        }
        #endregion

        #region Retry

        private GenericCommand _retryCommandAsync;
        public GenericCommand RetryCommandAsync
        {
            get { return _retryCommandAsync ?? (_retryCommandAsync = new GenericCommand(null, RetryCommand_ExecuteAsync, RetryCommand_CanExecute)); }
        }
        public bool RetryCommand_CanExecute(object param)
        {
            return true;
        }

        private void PreRetry()
        {
            ResetErrors();
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Clears the error and lets TryProgress restart from the last stage that finished.
        /// </summary>
        public object RetryCommand_ExecuteAsync(object parameter)
        {
            PreRetry();
            TryProgress();            
            return null;
        }
        #endregion

        #region Retry Upload

        private GenericCommand _retryUploadCommandAsync;
        public GenericCommand RetryUploadCommandAsync
        {
            get { return _retryUploadCommandAsync ?? (_retryUploadCommandAsync = new GenericCommand(null, RetryUploadCommand_ExecuteAsync, RetryUploadCommand_CanExecute)); }
        }
        /// <summary>
        /// True only in the state a failed async upload leaves, with both Uploading and Error set.
        /// </summary>
        public bool RetryUploadCommand_CanExecute(object param)
        {
            return IsIn(ServerIndications.Uploading) && IsIn(ServerIndications.Error);
        }

        /// <summary>
        /// Runs the async upload again with a null parameter, so PostUpload is skipped and no
        /// browser opens afterwards.
        /// </summary>
        public object RetryUploadCommand_ExecuteAsync(object parameter)
        {
            return UploadCommand_ExecuteAsync(null);
        }
        #endregion

        #region Back From Upload Error

        private GenericCommand _backFromUploadErrorCommand;
        public GenericCommand BackFromUploadErrorCommand
        {
            get { return _backFromUploadErrorCommand ?? (_backFromUploadErrorCommand = new GenericCommand(null, BackFromUploadErrorCommand_Execute, BackFromUploadErrorCommand_CanExecute)); }
        }
        public bool BackFromUploadErrorCommand_CanExecute(object param)
        {
            return IsIn(ServerIndications.Uploading) && IsIn(ServerIndications.Error);
        }

        /// <summary>
        /// Leaves the failed upload by clearing every flag and the progress stage, then reconnects
        /// so the workflow starts again from connect.
        /// </summary>
        public object BackFromUploadErrorCommand_Execute(object parameter)
        {
            ResetErrors();
            ResetIndications();
            ResetProgress();
            CommandManager.InvalidateRequerySuggested();
            ConnectCommandAsync.Execute(null);
            return null;
        }

        #endregion

        #endregion

        #endregion
    }
}
