/*
 * Drives the licensing step of the setup UI. The user picks a registration mode: sign in, new
 * account, serial number or offline key. Each activate path gets or decodes a license, stores it
 * in the shared LicenseManagement.Instance, rebuilds the summary and moves to the Summary state.
 * LicenseRegistrationState is the hub: the Is* flags, the CanExecute checks and the error mapping
 * all read it, and every state change clears the entered credentials. Long operations run through
 * ThreadTools.Run, with IsBusy set before the call and cleared in both the completion and failure
 * callbacks. Failures become a title/body alert.
 */
#region using
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media.Animation;
using Prism.Setup.UX.Helper;
using Prism.Setup.UX.ViewModel.Mvvm;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System.Net;
using Prism.LanviDor.Handlers;
using Prism.Licensing;
using Prism.Setup.UX.Enviorments;
using Prism.Setup.UX.Validators;
using Prism.Setup.UX.Resources.Localized;
using Prism.Licensing.Exceptions;
using Prism.Licensing.Tool;
using System.Threading.Tasks;
using Prism.LanviDor.Lib;
using System.IO;
using Prism.Setup.UX.Model;
#endregion

using ThreadTools = Prism.Runtime.Base.Tools.ThreadTools;
namespace Prism.Setup.UX.ViewModel
{
    /// <summary>
    /// Bound view model for the license page; every change to a public value goes through
    /// UpdateOnChangeAndRaise, so bindings see it, including derived flags named alongside.
    /// </summary>
    public class LicenseViewModel : PropertyNotifyBase
    {
        #region Const

        /// <summary>
        /// Activity identifier sent with the account-creation activity trigger after a successful
        /// new-user registration.
        /// </summary>
        private const string CreateUserActivityID = "1837";

        #endregion

        #region Members

        private bool _isBusy = false;
        /// <summary>
        /// Starts at None so IsLoaded stays false until InitSync or InitAsync picks SignIn or
        /// Summary.
        /// </summary>
        private RegistrationState _licenseRegistrationState = RegistrationState.None;
        /// <summary>
        /// The installation state assigned to InstallationViewModel.State when
        /// ContinueInstallationCommand runs.
        /// </summary>
        private InstallationState _nextStep;
        private string _email;
        private string _password;
        private string _retypePassword;
        private string _licenseKey;
        private string _serialNumber;
        private bool _isTrial;
        private bool _isErrorAlert;
        private bool _isSuccsessAlert;
        private bool _isNoConnectivityDetected;
        private string _errorMessageBody;
        private string _errorMessageTitle;
        private InstallationViewModel _ivm;
        private SummaryViewModel _summary;

        private RelayCommand _signInCommand;
        private RelayCommand _signOutCommand;
        private RelayCommand _createUserCommand;
        private RelayCommand _forgetPasswordCommand;
        private RelayCommand _changeStateCommand;
        private RelayCommand _continueInstallationCommand;
        private RelayCommand _signInWithSerialNumberCommand;
        private RelayCommand _activateCommand;
        private RelayCommand _closePopUp;
        private RelayCommand _backCommand;

        #endregion

        #region Constructors

        public LicenseViewModel()
        {
        }

        /// <summary>
        /// With isAsync the license check runs in the background, and the state stays None
        /// (IsLoaded false) until the completion callback sets it; otherwise the state is set
        /// before the constructor returns.
        /// </summary>
        public LicenseViewModel(InstallationViewModel ivm, InstallationState nextStep, bool isAsync)
        {
            InstallationViewModel = ivm;
            _nextStep = nextStep; 

            if (isAsync)
            {
                InitAsync();
            }
            else
            {
                InitSync();
            }
        }

        #endregion

        #region Public Properties

        public InstallationState NextStep
        {
            get { return _nextStep; }
            set
            {
                UpdateOnChangeAndRaise(ref _nextStep, value, "NextStep");
            }

        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set { UpdateOnChangeAndRaise(ref _isBusy, value, "IsBusy"); }
        }

        public String Email
        {
            get { return _email; }
            set
            {
                UpdateOnChangeAndRaise(ref _email, value, new string[] { "Email", "IsInvalidUserName" });
            }
        }

        public SummaryViewModel Summary
        {
            get
            {
                // Created lazily, so it reflects whatever license exists at first access;
                // ReloadSummary swaps in a fresh instance after a new license is stored.
                if (_summary == null) { _summary = new SummaryViewModel(); }
                return _summary;
            }
        }

        public String LicenseKey
        {
            get { return _licenseKey; }
            set
            {
                UpdateOnChangeAndRaise(ref _licenseKey, value, new string[] { "LicenseKey" });
            }
        }

        public string SerialNumber
        {
            get { return _serialNumber; }
            set { UpdateOnChangeAndRaise(ref _serialNumber, value, "SerialNumber"); }
        }

        public bool IsNoConnectivityDetected
        {
            get { return _isNoConnectivityDetected; }
            set { UpdateOnChangeAndRaise(ref _isNoConnectivityDetected, value, "IsNoConnectivityDetected"); }
        }

        public bool IsSuccsessAlert
        {
            get
            {
                return _isSuccsessAlert;
            }
            set
            {
                // IsAlertPrompt is computed from both alert flags, so each setter raises it as
                // well.
                UpdateOnChangeAndRaise(ref _isSuccsessAlert, value, new string[] { "IsSuccsessAlert", "IsAlertPrompt" });
            }
        }

        public bool IsErrorAlert
        {
            get
            {
                return _isErrorAlert;
            }
            set
            {
                UpdateOnChangeAndRaise(ref _isErrorAlert, value, new string[] { "IsErrorAlert", "IsAlertPrompt" });
            }
        }
        /// <summary>
        /// True while either the error or the success alert is showing.
        /// </summary>
        public bool IsAlertPrompt
        {
            get
            {
                return IsErrorAlert || IsSuccsessAlert;
            }
        }

        public bool IsTrial
        {
            get { return _isTrial; }
            set { UpdateOnChangeAndRaise(ref _isTrial, value, new string[] { "IsTrial" }); }
        }

        public String RetypePassword
        {
            get { return _retypePassword; }
            set { UpdateOnChangeAndRaise(ref _retypePassword, value, new string[] { "RetypePassword", "IsEmptyRetypePassword" }); }
        }

        public String Password
        {
            get { return _password; }
            set { UpdateOnChangeAndRaise(ref _password, value, new string[] { "Password", "IsEmptyPassword" }); }
        }

        public Boolean IsEmptyPassword
        {
            get { return String.IsNullOrEmpty(_password); }
        }

        public Boolean IsEmptyRetypePassword
        {
            get { return String.IsNullOrEmpty(RetypePassword); }
        }

        public String MachineID
        {
            // Sent with every license request, so the server-issued license is tied to this
            // machine.
            get { return LicenseManagement.Instance.MachineID; }
        }

        public RegistrationState LicenseRegistrationState
        {
            get { return _licenseRegistrationState; }
            set
            {
                // The Is* flags and IsLoaded are all computed from this state, so their names are
                // raised here too, or bindings on them would go stale.
                UpdateOnChangeAndRaise(ref _licenseRegistrationState, value, new string[] { "LicenseRegistrationState", "IsInNewUserState", "IsSignIn", "IsSerial", "IsFirewalled", "IsLoaded" });
            }

        }

        public bool IsInNewUserState { get { return LicenseRegistrationState == RegistrationState.NewUser; } }

        public bool IsSignIn { get { return LicenseRegistrationState == RegistrationState.SignIn; } }

        public bool IsSerial { get { return LicenseRegistrationState == RegistrationState.SerialNumber; } }

        public bool IsFirewalled { get { return LicenseRegistrationState == RegistrationState.FireWalled; } }

        public string ErrorMessageBody
        {
            get { return _errorMessageBody; }
            set { UpdateOnChangeAndRaise(ref _errorMessageBody, value, "ErrorMessageBody"); }
        }
        public string ErrorMessageTitle
        {
            get { return _errorMessageTitle; }
            set { UpdateOnChangeAndRaise(ref _errorMessageTitle, value, "ErrorMessageTitle"); }
        }

        /// <summary>
        /// Mirrors the installation's reactivate-only mode; BackCommand is disabled while it is
        /// true.
        /// </summary>
        public bool IsLicenseMode
        {
            get
            {
                return InstallationViewModel.IsReactivateOnly;
            }

        }

        public bool HasLicense
        {
            get
            {
                bool rv = LicenseManagement.Instance.HasLicense;
                string s = LicenseManagement.Instance.MachineID;
                return rv;
            }
        }

        public bool HasNoLicense
        {
            get
            {
                return !LicenseManagement.Instance.HasLicense;
            }
        }

        public bool IsLoaded
        {
            get
            {
                return LicenseRegistrationState != RegistrationState.None;
            }
        }

        public InstallationViewModel InstallationViewModel
        {
            get { return _ivm; }
            private set { _ivm = value; }
        }

        #endregion

        #region SyncInit
        /// <summary>
        /// Chooses the first page at once: Summary if a license is already present, otherwise
        /// SignIn.
        /// </summary>
        private void InitSync()
        {
            if (HasLicense)
            {
                LicenseRegistrationState = RegistrationState.Summary;
            }
            else
            {
                LicenseRegistrationState = RegistrationState.SignIn;
            }
        }

        #endregion

        #region /Init
        /// <summary>
        /// isPreLicensed is captured by both delegates: the work delegate writes it and the
        /// completion delegate reads it. If the license check throws, the page falls back to SignIn
        /// instead of staying in None.
        /// </summary>
        private void InitAsync()
        {
            var isPreLicensed = false;
            ThreadTools.Run("LicenseViewModel.Init",
                () =>
                {
                    isPreLicensed = HasLicense;
                },
                () =>
                {
                    if (isPreLicensed)
                    {
                        LicenseRegistrationState = RegistrationState.Summary;
                    }
                    else
                    {
                        LicenseRegistrationState = RegistrationState.SignIn;
                    }
                },
                (ex) =>
                {
                    LicenseRegistrationState = RegistrationState.SignIn;
                });
        }
        #endregion

        private void SetBusy()
        {
            IsBusy = true;
        }

        private void ResetBusy()
        {
            IsBusy = false;
        }

        /// <summary>
        /// A new SummaryViewModel loads itself from the license in its constructor, so this must
        /// run after the license is set and saved.
        /// </summary>
        private void ReloadSummary()
        {
            UpdateOnChangeAndRaise(ref _summary, new SummaryViewModel(), "Summary");
        }

        private void SetErrorMessage(bool isNoConnectivity, string errorTitle, string errorDesc)
        {
            SetErrorMessage(isNoConnectivity, errorTitle, errorDesc, true);
        }

        /// <summary>
        /// IsErrorAlert is set last, so the title, body and connectivity flag are already in place
        /// when the alert becomes visible.
        /// </summary>
        private void SetErrorMessage(bool isNoConnectivity, string errorTitle, string errorDesc, bool isLogging)
        {
            if (isLogging)
            {
                // Log the error anyway
                WixUx.Model.Engine.Log(LogLevel.Verbose, errorTitle + " - " + errorDesc);
            }
            IsNoConnectivityDetected = isNoConnectivity;
            ErrorMessageTitle = errorTitle;
            ErrorMessageBody = errorDesc;
            IsErrorAlert = true;
        }

        /// <summary>
        /// Without a response the failure is treated as no connectivity, except that a cancelled
        /// create-user request shows the server-error text. With a response, the status code is
        /// tracked and mapped to a message by code and current state. Anything thrown while
        /// mapping, such as a response that is not an HttpWebResponse, falls to the catch and gets
        /// the default server-error message.
        /// </summary>
        private void HandleWebError(WebException webEx, bool isCreateCall)
        {
            WixUx.Model.Engine.Log(LogLevel.Verbose, webEx.Message);
            try
            {
                if (webEx.Response == null)
                {
                    if(isCreateCall && webEx.Status == WebExceptionStatus.RequestCanceled)
                    {
                        SetErrorMessage(false, string.Empty, Prism.Setup.UX.Resources.Localized.License.txt_licenseInternalServerErrorDesc);
                    }
                    else
                    {
                        SetErrorMessage(true, Prism.Setup.UX.Resources.Localized.License.txt_licenseNoConnection, null);
                    }

                    return;
                }
                HttpStatusCode code = ((HttpWebResponse)webEx.Response).StatusCode;
                int errorCode = (int)code;
                // The code is sent wrapped in literal quotes, for example 401 becomes "401" with
                // the quote characters included.
                List<KeyValuePair<string, string>> trackProperties = new List<KeyValuePair<string, string>>() { new KeyValuePair<string, string>("loginerror", string.Format("\"{0}\"", errorCode.ToString(CultureInfo.InvariantCulture))) };
                InstallationReportModel.SendTrackAsync("warn", "stp_loginfail","stp_loginfail", trackProperties);
                switch (errorCode)
                {
                    // The same status means different things per call: an existing user for
                    // account creation, an exceeded license limit for sign-in.
                    case 400:
                        // this means this is a create user call, 400 means user already exists
                        if (isCreateCall)
                        {
                            SetErrorMessage(false, string.Empty, Prism.Setup.UX.Resources.Localized.License.txt_userexists);
                        }
                        else
                        {
                            SetErrorMessage(false, Prism.Setup.UX.Resources.Localized.License.txt_licenseLimitExceeded, Prism.Setup.UX.Resources.Localized.License.txt_licenseLimitExceededDesc);
                        }
                        break;
                    // 401 is read as a bad serial when in SerialNumber state, otherwise as bad
                    // credentials.
                    case 401:
                        if (IsSerial)
                        {
                            SetErrorMessage(false, Prism.Setup.UX.Resources.Localized.License.txt_licenseInvalidSerial, Prism.Setup.UX.Resources.Localized.License.txt_invalidserial);
                        }
                        else
                        {
                            SetErrorMessage(false, Prism.Setup.UX.Resources.Localized.License.txt_licenseInvalidSignIn, Prism.Setup.UX.Resources.Localized.License.txt_licenseInvalidSignInDesc);
                        }
                        break;
                    // 404 is reported as an invalid serial in SerialNumber state; in any other
                    // state it gets the generic server-error text.
                    case 404:
                        if (IsSerial)
                        {
                            SetErrorMessage(false, string.Empty, Prism.Setup.UX.Resources.Localized.License.txt_invalidserial);
                        }
                        else
                        {
                            SetErrorMessage(false, Prism.Setup.UX.Resources.Localized.License.txt_licenseInternalServerError, Prism.Setup.UX.Resources.Localized.License.txt_licenseInternalServerErrorDesc);
                        }
                        break;
                    default:
                        SetErrorMessage(false, Prism.Setup.UX.Resources.Localized.License.txt_licenseInternalServerError, Prism.Setup.UX.Resources.Localized.License.txt_licenseInternalServerErrorDesc);
                        break;
                }
            }
            catch {
                // Default message
                SetErrorMessage(false, Prism.Setup.UX.Resources.Localized.License.txt_licenseInternalServerError, Prism.Setup.UX.Resources.Localized.License.txt_licenseInternalServerErrorDesc);
            }
        }

        private void HandleError(Exception ex)
        {
            HandleError(ex, false);
        }

        /// <summary>
        /// Only WebException gets status-specific handling; every other exception type shows the
        /// generic server-error alert.
        /// </summary>
        private void HandleError(Exception ex, bool isCreateCall)
        {
            WebException webEx = ex as WebException;
            if (webEx != null)
            {
                HandleWebError(webEx, isCreateCall);
            }
            else
            {
                // Default message
                SetErrorMessage(false, Prism.Setup.UX.Resources.Localized.License.txt_licenseInternalServerError, Prism.Setup.UX.Resources.Localized.License.txt_licenseInternalServerErrorDesc);
            }
        }

        /// <summary>
        /// Passes isLogging false and logs on its own, with a "SignOutFailure" prefix and the
        /// exception message; a null exception still shows the alert but logs nothing.
        /// </summary>
        private void HandleSignoutError(Exception ex)
        {
            SetErrorMessage(false, string.Empty, Prism.Setup.UX.Resources.Localized.License.txt_signoutfailure, false);
            if (ex != null)
            {
                WixUx.Model.Engine.Log(LogLevel.Verbose, "SignOutFailure - " + ex.Message);
            }
        }

        /// <summary>
        /// The title is always the invalid-key text and only the body varies: DecryptionException
        /// shows its own message, FormatException shows the licensing library's corrupted-data
        /// text, and a machine mismatch or any other exception shows the generic invalid-key
        /// description. Logging is off because ExecuteAsyncFirewall already logs ex.Message.
        /// </summary>
        private void HandleErrorFireWalled(Exception ex)
        {
            if (ex is MachineIdMismatchException)
            {
                SetErrorMessage(false, Prism.Setup.UX.Resources.Localized.License.txtLicenseInvalidKey, Prism.Setup.UX.Resources.Localized.License.txtLicenseInvalidKeydDesc, false);
            }
            else if (ex is DecryptionException)
            {
                SetErrorMessage(false, Prism.Setup.UX.Resources.Localized.License.txtLicenseInvalidKey, ex.Message, false);
            }
            else if (ex is FormatException)
            {
                SetErrorMessage(false, Prism.Setup.UX.Resources.Localized.License.txtLicenseInvalidKey, Prism.Licensing.Resources.ex_dec_corrupted, false);
            }
            else
            {
                SetErrorMessage(false, Prism.Setup.UX.Resources.Localized.License.txtLicenseInvalidKey, Prism.Setup.UX.Resources.Localized.License.txtLicenseInvalidKeydDesc, false);
            }
        }

        #region Commands
        #region SignIn
        public RelayCommand SignInCommand
        {
            // Enabled only in SignIn state with non-blank email and password.
            get { return _signInCommand ?? (_signInCommand = new RelayCommand(SignInCommandExecute, param => VaildateSignInUser())); }
        }

        /// <summary>
        /// Requests a license with the credentials and machine ID, loads it into the license
        /// singleton, saves it and rebuilds the summary, all off the calling thread. On success it
        /// tracks the login and moves to Summary, which also clears the typed credentials.
        /// </summary>
        public void SignInCommandExecute(object parameter)
        {
            // Change state to busy
            SetBusy();
            // Run in the background
            ThreadTools.Run("LicenseViewMode.SignIn",
                () =>
                {
                    using (Stream licenseStream = LicensingHandler.GetLicense(PrismSetupEnvironment.ServerUrl, Email, Password, MachineID))
                    {
                        LicenseManagement.Instance.SetDecripted(licenseStream);
                    }
                    LicenseManagement.Instance.Save();
                    ReloadSummary();
                },
                () =>
                {
                    ResetBusy();
                    InstallationReportModel.SendTrackAsync("info", string.Empty, "stp_login", null);
                    ChangeStateCommandExecute(RegistrationState.Summary);
                },
                (ex) =>
                {
                    ResetBusy();
                    HandleError(ex);
                });

        }
        #endregion

        #region SignOut
        public RelayCommand SignOutCommand
        {
            // Always executable; signing out only resets the stored license and returns to SignIn.
            get { return _signOutCommand ?? (_signOutCommand = new RelayCommand(SignOutCommandExecute, (p) => true)); }
        }

        public void SignOutCommandExecute(object param)
        {
            // Change state to busy
            SetBusy();
            // Run in the background
            ThreadTools.Run("LicenseViewMode.SignOut",
                () =>
                {
                    // No need to call the server to delete the license, it will be deleted locally
                    LicenseManagement.Instance.ResetLicense();
                },
                () =>
                {
                    ResetBusy();
                    // Returning to SignIn re-enables the sign-in inputs and raises all
                    // state-derived flags.
                    LicenseRegistrationState = RegistrationState.SignIn;
                },
                (ex) =>
                {
                    ResetBusy();
                    // Sign out process failed, show message
                    HandleSignoutError(ex);
                });
        }
        #endregion
        

        #region ContinueInstallation
        public RelayCommand ContinueInstallationCommand
        {
            // Closes any open alert before advancing the installation to NextStep.
            get { return _continueInstallationCommand ?? (_continueInstallationCommand = new RelayCommand(param => { ClosePopUp.Execute(null); this.InstallationViewModel.State = NextStep; })); }
        }
        #endregion

        #region Back
        public RelayCommand BackCommand
        {
            get
            {
                if (_backCommand == null)
                {
                    _backCommand = new RelayCommand(BackCommand_Execute, BackCommand_CanExecute);
                }
                return _backCommand;
            }
        }

        /// <summary>
        /// Disabled without an installation view model or in reactivate-only mode.
        /// </summary>
        private bool BackCommand_CanExecute(object param)
        {
            return InstallationViewModel != null && !IsLicenseMode;
        }

        private void BackCommand_Execute(object param)
        {
            InstallationViewModel.StepBackToPreWelcome();
        }
        
        #endregion Back

        #region Close

        public RelayCommand ClosePopUp
        {
            get
            {
                // Closing always clears the error alert. If the parameter's text is "firewall"
                // (any case), it also switches to FireWalled, which clears the inputs, so the user
                // can enter a license key instead.
                return _closePopUp ?? (_closePopUp = new RelayCommand((p) =>
                {
                    IsErrorAlert = false;
                    if (p != null && "firewall".Equals(p.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        ChangeStateCommandExecute(RegistrationState.FireWalled);
                    }
                }));
            }
        }


       #endregion

        #region Validations
        /// <summary>
        /// Passwords are compared with string.Equals, which is ordinal and case-sensitive: "Abc1"
        /// and "abc1" fail. The email must also pass EmailValidator, unlike sign-in.
        /// </summary>
        private bool VailateCreateUser()
        {
            return (LicenseRegistrationState == RegistrationState.NewUser) && EmailValidator.IsMailValid(Email) 
                && !string.IsNullOrWhiteSpace(Password) && !string.IsNullOrWhiteSpace(RetypePassword) 
                && RetypePassword.Equals(Password);
        }

        /// <summary>
        /// Checks only that the fields are not blank; the email format is not validated for
        /// sign-in.
        /// </summary>
        private bool VaildateSignInUser()
        {
            return (LicenseRegistrationState == RegistrationState.SignIn) && !string.IsNullOrWhiteSpace(Email) 
                 && !string.IsNullOrWhiteSpace(Password);
        }

        /// <summary>
        /// Offline key path: needs FireWalled state and a non-blank key.
        /// </summary>
        private bool VaildateSignInWithFirewalled()
        {
            return (LicenseRegistrationState == RegistrationState.FireWalled && !string.IsNullOrWhiteSpace(LicenseKey));
        }

        private Boolean VaildateSignInWithSerial()
        {
            return (LicenseRegistrationState == RegistrationState.SerialNumber && !string.IsNullOrWhiteSpace(SerialNumber));
        }
        #endregion

        #region CreateUser
        /// <summary>
        /// Enabled only when VailateCreateUser passes.
        /// </summary>
        public RelayCommand CreateUserCommand
        {
            get { return _createUserCommand ?? (_createUserCommand = new RelayCommand(CreateUserCommandExecute, param => VailateCreateUser())); }
        }

        /// <summary>
        /// Creates the account, then fetches and stores a license for it. isCreated records which
        /// stage failed and decides how an error is read.
        /// </summary>
        public void CreateUserCommandExecute(object parameter)
        {
            // Change state to busy
            SetBusy();

            // Run in the background
            bool isCreated = false;
            ThreadTools.Run("LicenseViewModel.CreateUser",
                () =>
                {
                    // Create user operation
                    LicensingHandler.CreateUser(PrismSetupEnvironment.ServerUrl, Email, Password);
                    isCreated = true;

                    using (Stream licenseStream = LicensingHandler.GetLicense(PrismSetupEnvironment.ServerUrl, Email, Password, MachineID))
                    {
                        // Any existing license is reset before the new one is loaded, so nothing
                        // from a previous license remains in the singleton.
                        LicenseManagement.Instance.ResetLicense();
                        LicenseManagement.Instance.SetDecripted(licenseStream);
                    }
                    LicenseManagement.Instance.Save();
                    ReloadSummary();
                },
                () =>
                {
                    // The activity trigger runs on its own task, so the busy state and the move to
                    // Summary do not wait for it.
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        MarketoSyncer.TriggerActivity(Email, CreateUserActivityID, true);
                    });
                    ResetBusy();
                    ChangeStateCommandExecute(RegistrationState.Summary);
                },
                (ex) => {
                    ResetBusy();
                    // Example: a 400 from CreateUser leaves isCreated false, so isCreateCall is
                    // true and "user exists" is shown. A 400 from the later GetLicense has
                    // isCreated true and shows the license-limit message.
                    HandleError(ex, !isCreated);
                });

        }
        #endregion

        #region ForgetPassword
        public RelayCommand ForgetPasswordCommand
        {
            get { return _forgetPasswordCommand ?? (_forgetPasswordCommand = new RelayCommand(ForgetPasswordCommandExecute)); }
        }

        public void ForgetPasswordCommandExecute(object parameter)
        {
            try
            {
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }
        #endregion

        #region LicenseState Changed
        public RelayCommand ChangeStateCommand
        {
            get { return _changeStateCommand ?? (_changeStateCommand = new RelayCommand(ChangeStateCommandExecute)); }
        }

        /// <summary>
        /// Any parameter that is not a RegistrationState, such as null, selects SignIn. Every
        /// entered credential is cleared before the state changes, so nothing typed in one mode
        /// carries into another.
        /// </summary>
        public void ChangeStateCommandExecute(object parameter)
        {
            RegistrationState state = parameter is RegistrationState ? (RegistrationState)parameter : RegistrationState.SignIn;
            string u = LicenseKey = SerialNumber = RetypePassword = Password = Email = null;
            LicenseRegistrationState = state;
        }
        #endregion

        #region SignInWithSerialNumber

        public RelayCommand SignInWithSerialNumberCommand
        {
            get { return _signInWithSerialNumberCommand ?? (_signInWithSerialNumberCommand = new RelayCommand(SignInWithSerialNumberCommandExecute, param => VaildateSignInWithSerial())); }
        }

        /// <summary>
        /// Same flow as credential sign-in, but the license is requested with the serial number and
        /// machine ID.
        /// </summary>
        public void SignInWithSerialNumberCommandExecute(object parameter)
        {
            // Change state to busy
            SetBusy();
            // Run in the background
            ThreadTools.Run("LicenseViewModel.SerialSignIn",
                () =>
                {
                    using(Stream licenseStream = LicensingHandler.GetLicenseWithSerial(PrismSetupEnvironment.ServerUrl, SerialNumber, MachineID))
                    {
                        LicenseManagement.Instance.SetDecripted(licenseStream);
                    }
                    LicenseManagement.Instance.Save();
                    ReloadSummary();
                },
                () =>
                {
                    ResetBusy();
                    InstallationReportModel.SendTrackAsync("info", string.Empty, "stp_serial", null);
                    ChangeStateCommandExecute(RegistrationState.Summary);
                },
                (ex) =>
                {
                    ResetBusy();
                    HandleError(ex);
                });
        }

        #endregion

        #region Activate
        public RelayCommand ActivateCommand
        {
            get
            {
                // Each validator requires its own state, so at most one can pass at a time, and
                // the button follows whichever mode is active.
                return _activateCommand ?? (_activateCommand = new RelayCommand(ActivateCommandExecute,
                    param => VailateCreateUser() || VaildateSignInUser() || VaildateSignInWithFirewalled() || VaildateSignInWithSerial()));
            }
        }

        #region Execute FireWall
        /// <summary>
        /// Decodes the pasted LicenseKey with Encripter and passes the result to TrySetDecripted
        /// with true. It then saves and rebuilds the summary. Failures are logged and mapped by
        /// exception type through HandleErrorFireWalled.
        /// </summary>
        private void ExecuteAsyncFirewall()
        {
            // Change state to busy
            SetBusy();
            // Run in the background
            ThreadTools.Run("LicenseViewModel.ExecuteAsyncFirewall",
                () =>
                {
                    String deobfuscatedPayload = Prism.Runtime.Base.Oxygen.Encripter.DecryptFirewalledFromWeb(LicenseKey);

                    LicenseManagement.Instance.TrySetDecripted(deobfuscatedPayload, true);

                    LicenseManagement.Instance.Save();
                    ReloadSummary();
                },
                () =>
                {
                    ResetBusy();
                    ChangeStateCommandExecute(RegistrationState.Summary);
                },
                (ex) =>
                {
                    ResetBusy();
                    WixUx.Model.Engine.Log(LogLevel.Verbose, ex.Message);
                    HandleErrorFireWalled(ex);
                });
        }
        #endregion

        /// <summary>
        /// Dispatches by the current state. SerialNumber, FireWalled, NewUser and SignIn each start
        /// their own flow; Summary and None do nothing.
        /// </summary>
        public void ActivateCommandExecute(object parameter)
        {
            if (LicenseRegistrationState == RegistrationState.SerialNumber)
            {
                SignInWithSerialNumberCommandExecute(null);
            }
            else
            {
                if (LicenseRegistrationState == RegistrationState.FireWalled)
                    ExecuteAsyncFirewall();

                if (LicenseRegistrationState == RegistrationState.NewUser)
                {
                    CreateUserCommand.Execute(null);

                }
                else if (LicenseRegistrationState == RegistrationState.SignIn)
                {
                    SignInCommand.Execute(null);
                }
            }
        }
        #endregion
        #endregion

    }
}
