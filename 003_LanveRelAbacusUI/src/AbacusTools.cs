using Localized = LanveRel.Abacus.UI.Resources.Localized;
namespace LanveRel.Abacus.UI
{
    using LanveRel.InformationSourceManager.Abacus;
    using LanveRel.InformationSourceManager.Abacus.Model;
    using Prism.Runtime.Base.Online;
    using LanveRel.Abacus.UI.Resources;
    using Prism.Runtime;
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Prism.Runtime.Common;
    using Prism.Dravovex.Windows;
    using Prism.Dravovex.Windows.Messaging;
    using LanveRel.Abacus.UI.Resources.Converters;
    using LanveRel.Abacus.UI.Browser.Data;
    using LanveRel.Abacus.UI.Wizard.Views.Connectivity;
    using Prism.Runtime.Base;
    using Prism.Runtime.Base.Exceptions;
    using System.Threading;
    using System.ServiceModel;
    using Prism.Runtime.Common.Resources.Licensing;
    using RenneTia.Shared;
    using Prism.Runtime.Base.Branding;
    using Prism.Runtime.Base.Oxygen;
    using Prism.Runtime.Common.Resources.Branding;

    /// <summary>
    /// Tools of Abacus application (ModalVisu and RenneTiaManager applications).
    /// Represents a tooling machine. 
    /// Purpose: Overcoming the problem of spreaded functionality, from Utils static classes up to duplicated functionality accross windows.
    /// Abacus comprises dialogs, windows and uses amonogst them heavily, thefore there is a need for a balance point to share functionality accross them.
    /// </summary>
    /// <since>6.9</since>
	public class AbacusTools
	{
		/// <summary>
		/// Maps each message type to a WinForms icon. Any value not listed shows nothing and
		/// returns DialogResult.None, so callers must treat None as "no answer given".
		/// </summary>
		public static DialogResult ShowMessage(MessageBoxType messageType, string title, string description, MessageBoxButtons buttons = MessageBoxButtons.OK, IWin32Window owner = null)
        {
            // The implementation is based upon WinForms MessageBox control. It must be a native control, because in WPF there is no implementation which supports owner. Additionally,
            // the owner must be given manually as a parameter (and not as the current window)because some dialogs (mainly those made in WinForms) does not manage active windows,
            // therefore could result in incorrect owner.

            switch (messageType)
            {
                case MessageBoxType.Confirmation:
                    return MessageBox.Show(owner, description, title, buttons, MessageBoxIcon.Question);
                case MessageBoxType.Error:
                    return MessageBox.Show(owner, description, title, buttons, MessageBoxIcon.Error);
                case MessageBoxType.Information:
                    return MessageBox.Show(owner, description, title, buttons, MessageBoxIcon.Information);
                // Notification uses the error icon, the same as Error, so the two differ only in
                // how callers name them.
                case MessageBoxType.Notification:
                    return MessageBox.Show(owner, description, title, buttons, MessageBoxIcon.Error);
                case MessageBoxType.Question:
                    return MessageBox.Show(owner, description, title, buttons, MessageBoxIcon.Question);
                default:
                    return DialogResult.None;
            }
        }

        /// <summary>
        /// Gets a known error message, by exception type.
        /// </summary>
        /// <param name="ex">Given exception, if it's of unfamilar type the same message will be returned.</param>
        /// <param name="server">Given server address to display the exception of.</param>
        /// <returns>Friendly message of known exceptions.</returns>
        public static string GetKnownErrorMessage(Exception ex, AvailableServer server)
        {
            // Unknown exception types fall through every branch below and come back with their own
            // message unchanged.
            string errmsg = ex.Message;

            if (ex is EndpointNotFoundException)
            {
                // server is only used on this branch, so a null server is tolerated for other
                // exception types but throws here.
                errmsg = BrandStringFormatter.Convert(Localized.Browser.Connectivity_EndpointNotFound_Body, Brand.Brand_rennetia, server.Name);
            }
            else if (ex is TimeoutException)
            {
                // Do nothing.
            }
            else if ((ex is ArgumentException) && ex.Message.StartsWith("Input string was not in a correct format.Couldn't store <"))
            {
                // The parsed message looks like "...Couldn't store <abc> in Price Column. Expected
                // type is Int32." and yields "abc", "Price" and "Int32". The end index is
                // inclusive, hence the -1 and the +1 in the length.
                int beginIndex = ex.Message.IndexOf('<') + 1;
                int endIndex = ex.Message.IndexOf('>') - 1;

                // If '<' or '>' is missing, IndexOf returns -1 and the indexes collapse. The begin
                // >= end test then falls back to "Unknown" instead of calling Substring with a bad
                // range. A one-character value also fails this test and shows as "Unknown".
                string invalidValue = beginIndex >= endIndex ? "Unknown" : ex.Message.Substring(beginIndex, endIndex - beginIndex + 1);

                // If "> in " is absent, IndexOf gives -1 and begin becomes 4. Any " Column." later
                // in the text would then produce a wrong slice, not "Unknown".
                beginIndex = ex.Message.IndexOf("> in ") + ("> in ").Length;
                endIndex = ex.Message.IndexOf(" Column.") - 1;

                string columnName = beginIndex >= endIndex ? "Unknown" : ex.Message.Substring(beginIndex, endIndex - beginIndex + 1);

                beginIndex = ex.Message.IndexOf("Expected type is ") + ("Expected type is ").Length;

                // Length - 2 drops exactly one trailing character, the closing period, so a
                // message without that period loses its last letter.
                endIndex = ex.Message.Length - 2;

                string expectedValueType = beginIndex >= endIndex ? "Unknown" : ex.Message.Substring(beginIndex, endIndex - beginIndex + 1);
                errmsg = string.Format(Localized.Browser.ErrorMessaage_Argument_BodyWithExMssg, invalidValue, columnName, expectedValueType); 
            }
            
            return errmsg;
        }

        /// <summary>
        /// Check if the table is safe to remove, by finding its existance in the server.
        /// </summary>
        /// <param name="table">Table to check for existance.</param>
        /// <returns>Returns indication whether the table can be removed or the cloud (table's parent).</returns>
        /// <remarks>Sometimes a table can be removed when we are not positive to its existane, thus should be checked.</remarks>
        public static ErrorWrapper CheckTableIsProcessed(Table table)
        {
            // This instance is only returned on the connection-failure path; the other paths
            // return fresh predefined wrappers.
            ErrorWrapper error = new ErrorWrapper();
            // An empty server address means the cloud was never processed, so no connection is
            // attempted.
            if (string.IsNullOrEmpty(table.Cloud.ConnectivityProperties.Server))
            {
                return ErrorWrapper.DefaultErrorWrappers.GetDefaultError(ErrorWrapper.DefaultErrorWrappers.DefaultErrors.UnprocessedCloud);
            }

            global::Abacus.CloudManager cloudManager = null;
            try
            {
                // Any failure here or in TableExists, including bad credentials, is reported as
                // ConnectionToServerFailed.
                cloudManager = Service.CreateCloudManager(table.Cloud.ConnectivityProperties.Server, table.Cloud.ConnectivityProperties.UserName, table.Cloud.ConnectivityProperties.Password);
                if (cloudManager.cloudManager.TableExists(table.Cloud.ID, table.PhysicalName))
                {
                    return ErrorWrapper.DefaultErrorWrappers.GetDefaultError(ErrorWrapper.DefaultErrorWrappers.DefaultErrors.None);
                }
                else
                {
                    return ErrorWrapper.DefaultErrorWrappers.GetDefaultError(ErrorWrapper.DefaultErrorWrappers.DefaultErrors.UnprocessedTable);
                }
            }
            catch (Exception ex)
            {
                // Errors is assigned, not combined, and the dictionary key is set once, so the
                // wrapper carries exactly one error and CountErrors is 1.
                error.Errors = ErrorWrapper.ErrorType.ConnectionToServerFailed;
                error.ErrorsDetailed.Add(ErrorWrapper.ErrorType.ConnectionToServerFailed, ex);
                return error;
            }
            finally
            {
                // Runs on every return path, so the connection is closed even when TableExists
                // throws. It is null only if CreateCloudManager itself failed.
                if (cloudManager != null)
                {
                    cloudManager.Close();
                    cloudManager.Dispose();
                    cloudManager = null;
                }
            }
        }

        /// <summary>
        /// Checks whether the exception is a contract mismatch, and the reason for that is the server doesn't support the given action.
        /// </summary>
        /// <param name="exception">Given exception.</param>
        /// <returns>True if the exception refers to a suspected contract mismatch. (1) NotImplementedException mostly related to Abacus Server 3.1. (2) ActionNotSupportedException 
        /// is thrown by WCF Framework when trying to call an unsupported method in 3.0. (3) The last check, is to match the content of a FaultException which received from Abacus Server.</returns>
        public static bool IsUnsupportedServerContract(Exception exception)
        {
            // Only the exact fault text is matched, so a server sending a reworded or localized
            // message is not treated as unsupported.
            return (exception is NotImplementedException ||
                    exception is ActionNotSupportedException ||
                    (exception is FaultException && exception.Message.Equals("The method or operation is not implemented.")));
        }

        /// <summary>
        /// Invokes the action on the environment's thread.
        /// </summary>
        /// <param name="env">Given operating environment.</param>
        /// <param name="action">Given action to invoke.</param>
        public static void CheckAccessAndInvoke(AbacusEnvironment env, Action action)
        {
            // Runs inline on the environment's thread to avoid a Send back to the same thread.
            // Otherwise Send blocks the caller until the action has run there.
            if (env.CheckThreadAccess())
            {
                action();
            }
            else
            {
                // Send is synchronous, so dialog results written into args are ready when this
                // returns.
                env.SynchronizationContext.Send((object o) => action(), null);
            }
        }

        /// <summary>
        /// Warps a given action with an exception handler, and notifies the user.
        /// </summary>
        /// <param name="action">Given piece of action to execute with exception handling.</param>
        /// <param name="allowEditConnection">Given permission to allow user to edit connection.</param>
        /// <param name="server">Given reference to server information (it may change the properties of the server in case the user changes the connectivity credentials).</param>
        /// <param name="env">Given operating environment.</param>
        /// <param name="calleeID">Supplys an ID of the method or a class, upon ErrorReporting requests. This param should be usefuly, because exceptions can be located
        /// on several method (not necessarily as an except clauses).</param>
        /// <returns>True means action has been execute without anny expcetion.</returns>
        public static bool ExecuteWithErrorHandling(Action action, bool allowEditConnection, AvailableServer server, AbacusEnvironment env, string calleeID, List<IBusy> busyAcceptors = null)
        {
            return ExecuteWithErrorHandling(action, allowEditConnection, server, env, calleeID, true, busyAcceptors);
        }

        /// <summary>
        /// Runs the action in a loop until it succeeds or the user declines to retry. It returns
        /// true only on success. isShowWaintingIndications controls the environment's waiting
        /// handler, while busyAcceptors are always toggled.
        /// </summary>
        public static bool ExecuteWithErrorHandling(Action action, bool allowEditConnection, AvailableServer server, AbacusEnvironment env, string calleeID, bool isShowWaintingIndications, List<IBusy> busyAcceptors = null)
        {
            bool exit = false;
            // The same button instances are placed in every dialog, so the ResultButton checks
            // below compare by reference.
            ButtonWrapper okButton = ButtonsWrapper.DefaultButtons.ButtonOK;
            ButtonWrapper retryButton = ButtonsWrapper.DefaultButtons.ButtonRetryWithTooltip;
            ButtonWrapper editConnectionButton = ButtonsWrapper.DefaultButtons.ButtonEditConnectionWithTooltip;
            // This writes to the shared default instance, so the flag also carries over to any
            // other user of ButtonEditConnectionWithTooltip.
            editConnectionButton.IsVisible = allowEditConnection;
            ButtonWrapper cancelButton = ButtonsWrapper.DefaultButtons.ButtonCancelWithTooltip;
            
            do
            {
                try
                {
                    // Set again on each pass, because every catch and the finally release the
                    // indications before a retry.
                    SetAllIndications(env, isShowWaintingIndications, busyAcceptors);
                    action();
                }
                catch (EndpointNotFoundException ex)
                {
                    ReleaseAllIndications(env, isShowWaintingIndications, busyAcceptors);
                    // Without an application window there is nowhere to show a dialog, so this
                    // catch and the timeout and argument catches rethrow to the caller. The fault
                    // catches return false instead.
                    if (env.ApplicationWindow == null)
                    {
                        throw;
                    }
                        
                    string errmsg = GetKnownErrorMessage(ex, server);
                    MessageCustomBoxArgs args = new MessageCustomBoxArgs(Localized.Browser.Connectivity_EndpointNotFound_Title, errmsg, new ButtonsWrapper(new List<ButtonWrapper>() { retryButton, editConnectionButton, cancelButton }));

                    CheckAccessAndInvoke(env, delegate()
                    {
                        env.ApplicationWindow.ShowChildDialog(new MessageCustomBox(args));
                    });

                    // A dialog closed without a button leaves ResultButton null, which counts as
                    // cancel.
                    if (args.ResultButton == null || args.ResultButton == cancelButton)
                    {
                        return false;
                    }

                    // A continue inside try/catch still runs the finally and then jumps to the
                    // while test, and exit is still false, so the loop runs the action again.
                    if (args.ResultButton == retryButton)
                    {
                        // Retry!
                        continue;
                    }

                    if (args.ResultButton == editConnectionButton)
                    {
                        // Config!
                        Action baseConnectionAction = null;
                        ConnectionArgs connectionArgs = new ConnectionArgs(server, errmsg, env);

                        CheckAccessAndInvoke(env, delegate()
                        {
                            // The connectivity dialog is modal, so connectionArgs.Result is set by
                            // the time the switch reads it.
                            env.ApplicationWindow.ShowChildDialog(new ConnectivityWindow(connectionArgs));
                        });

                        switch (connectionArgs.Result)
                        {
                            case ConnectionArgs.ConnectivityResult.Success:
                                // baseConnectionAction is always null here, so the ?? just assigns
                                // and runs the update delegate on the environment's thread before
                                // retrying with the new credentials.
                                CheckAccessAndInvoke(env, baseConnectionAction ?? (baseConnectionAction = delegate()
                                    {
                                        server.UpdateProperties(connectionArgs.ServerDescriptiveName, connectionArgs.Server, connectionArgs.User, connectionArgs.Password);
                                    }));
                                continue;
                            case ConnectionArgs.ConnectivityResult.Fail:
                            case ConnectionArgs.ConnectivityResult.Unchecked:
                            // A failed or unchecked connection test ends the whole operation and
                            // does not return to the error dialog.
                            default:
                                return false;
                        }
                    }
                }
                catch (TimeoutException te)
                {
                    ReleaseAllIndications(env, isShowWaintingIndications, busyAcceptors);
                    if (env.ApplicationWindow == null)
                    {
                        throw;
                    }

                    string errmsg = GetKnownErrorMessage(te, server);
                    MessageCustomBoxArgs args = new MessageCustomBoxArgs(Localized.Browser.Connectivity_Timeout_Title, errmsg, new ButtonsWrapper(new List<ButtonWrapper>() { retryButton, cancelButton }));

                    CheckAccessAndInvoke(env, delegate()
                    {
                        env.ApplicationWindow.ShowChildDialog(new MessageCustomBox(args));
                    });

                    if (args.ResultButton == null || args.ResultButton == cancelButton)
                    {
                        return false;
                    }

                    // Any other button falls out of the catch into exit = true and reports success
                    // even though the action failed; only retry and cancel are offered, so this
                    // path is not expected.
                    if (args.ResultButton == retryButton)
                    {
                        // Retry!
                        continue;
                    }
                }
                catch (ArgumentException ae)
                {
                    ReleaseAllIndications(env, isShowWaintingIndications, busyAcceptors);
                    if (env.ApplicationWindow == null)
                    {
                        throw;
                    }

                    // Only the data-conversion message gets a dedicated dialog with OK only, so
                    // the loop ends. Other argument errors are reported and handled like unknown
                    // errors.
                    if (ae.Message.StartsWith("Input string was not in a correct format.Couldn't store <"))
                    {
                        MessageCustomBoxArgs args = new MessageCustomBoxArgs(Localized.Browser.ErrorMessage_Argument_Title, GetKnownErrorMessage(ae, server), new ButtonsWrapper(new List<ButtonWrapper>() { okButton }));
                        CheckAccessAndInvoke(env, delegate()
                        {
                            env.ApplicationWindow.ShowChildDialog(new MessageCustomBox(args));
                        });

                        return false;
                    }
                    else
                    {
                        // Let Error Reporting handle this issue.
                        ErrorReporting.ReportException(new PrismExceptionWrap(ae, true, calleeID));

                        // Unknown exception.
                        MessageCustomBoxArgs args = new MessageCustomBoxArgs(Localized.Browser.Connectivity_UnknownError_Title, GetKnownErrorMessage(ae, server), new ButtonsWrapper(new List<ButtonWrapper>() { retryButton, cancelButton }));

                        CheckAccessAndInvoke(env, delegate()
                        {
                            env.ApplicationWindow.ShowChildDialog(new MessageCustomBox(args));
                        });

                        if (args.ResultButton == retryButton)
                        {
                            // Retry!
                            continue;
                        }

                        // else Error!
                        return false;
                    }
                }
                catch (FaultException<RenneTia.Shared.AbacusBuildAlreadyRunningFault>)
                {
                    // The args are built before the window check, but when no window exists the
                    // method returns false without showing them.
                    ReleaseAllIndications(env, isShowWaintingIndications, busyAcceptors);

                    // Notify the user.
                    MessageCustomBoxArgs args = new MessageCustomBoxArgs(Localized.ErrorMessages.BuildAlreadyRunningInAnotherPlace_Title, BrandStringFormatter.Convert(Localized.ErrorMessages.BuildAlreadyRunningInAnotherPlace_Message, Brand.Brand_rennetia), new ButtonsWrapper(new List<ButtonWrapper>() { retryButton, cancelButton }));
                    
                    if (env.ApplicationWindow == null)
                    {
                        return false;
                    }
                    
                    CheckAccessAndInvoke(env, delegate()
                    {
                        env.ApplicationWindow.ShowChildDialog(new MessageCustomBox(args));
                    });

                    if (args.ResultButton == retryButton)
                    {
                        // Retry!
                        continue;
                    }

                    // else Error!
                    return false;
                }
                catch (FaultException<RenneTia.Shared.AbacusCatalogManagementFault> ex)
                {
                    ReleaseAllIndications(env, isShowWaintingIndications, busyAcceptors);

                    // Notify the user.
                    MessageCustomBoxArgs args = new MessageCustomBoxArgs(BrandStringFormatter.Convert(Localized.ErrorMessages.CatalogError_title, Brand.Brand_rennetia), ex.Detail.Message, new ButtonsWrapper(new List<ButtonWrapper>() { retryButton, cancelButton }));
                    if (env.ApplicationWindow == null)
                    {
                        return false;
                    }

                    CheckAccessAndInvoke(env, delegate()
                    {
                        env.ApplicationWindow.ShowChildDialog(new MessageCustomBox(args));
                    });

                    if (args.ResultButton == retryButton)
                    {
                        // Retry!
                        continue;
                    }

                    // else Error!
                    return false;
                }
                catch (FaultException<RenneTia.Shared.LicensingFault> lex)
                {
                    string message = lex.Detail.Message;
                    // Some license states replace the fault text with a branded message; other
                    // states keep the server's own message.
                    switch (lex.Detail.LicenseState)
                    {
                        case OxygenLicensing.State.Hamachi:
                            message = BrandStringFormatter.Convert(Licensing.FaultLicenseException_AbacusCatalogManagementFault_branded, Brand.Brand_prism);
                            break;
                        case OxygenLicensing.State.Initialization:
                            message = BrandStringFormatter.Convert(Licensing.FaultLicenseException_AbacusCatalogManagementFault_branded, Brand.Brand_prism);
                            break;
                        case OxygenLicensing.State.NegativeClockChangeLimitation:
                            message = BrandStringFormatter.Convert(Licensing.FaultLicenseException_ClockViolationAbacusCatalogManagementFault_branded1, Brand.Brand_prism);
                            break;
                        case OxygenLicensing.State.OxygenNotFound:
                            message = BrandStringFormatter.Convert(Licensing.FaultLicenseException_OxygenDown_branded, Brand.Brand_prism);
                            break;
                        default:
                            break;
                    }
                    // Notify the user.
                    ReleaseAllIndications(env, isShowWaintingIndications, busyAcceptors);
                    MessageCustomBoxArgs args = new MessageCustomBoxArgs(BrandStringFormatter.Convert(Localized.ErrorMessages.CatalogError_title, Brand.Brand_rennetia), message, new ButtonsWrapper(new List<ButtonWrapper>() { retryButton, cancelButton }));
                    if (env.ApplicationWindow == null)
                    {
                        return false;
                    }

                    CheckAccessAndInvoke(env, delegate()
                    {
                        env.ApplicationWindow.ShowChildDialog(new MessageCustomBox(args));
                    });

                    if (args.ResultButton == retryButton)
                    {
                        // Retry!
                        continue;
                    }

                    // else Error!
                    return false;
                }
                catch (Exception ex)
                {
                    // Notify Error
                    ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, calleeID));
                    // The exception is reported before the window check, so it is logged even when
                    // no dialog can be shown.
                    ReleaseAllIndications(env, isShowWaintingIndications, busyAcceptors);
                    MessageCustomBoxArgs args = new MessageCustomBoxArgs(Localized.Browser.Connectivity_UnknownError_Title, GetKnownErrorMessage(ex, server), new ButtonsWrapper(new List<ButtonWrapper>() { retryButton, cancelButton }));

                    if (env.ApplicationWindow == null)
                    {
                        return false;
                    }

                    CheckAccessAndInvoke(env, delegate()
                    {
                        env.ApplicationWindow.ShowChildDialog(new MessageCustomBox(args));
                    });

                    if (args.ResultButton == retryButton)
                    {
                        // Retry!
                        continue;
                    }

                    // else Error!
                    return false;
                }
                finally
                {
                    // Runs after every attempt, including successful ones and retries, so
                    // indications never stay set between passes. Inside catches this is a second
                    // release.
                    ReleaseAllIndications(env, isShowWaintingIndications, busyAcceptors);
                }
                // Reached only when the action completed, or when a catch ended without return or
                // continue.
                exit = true;
            }
            while (!exit);

            return exit; // Success!
        }

        #region Setters.

        private static void SetAllIndications(AbacusEnvironment env, bool isShowWaintingIndications, List<IBusy> busyAcceptors)
        {
            if (isShowWaintingIndications)
            {
                SetWaiting(env);
            }
            SetBusy(busyAcceptors);
        }
        
        private static void ReleaseAllIndications(AbacusEnvironment env, bool isHideWaintingIndications, List<IBusy> busyAcceptors)
        {
            if (isHideWaintingIndications)
            {
                ReleaseWaiting(env);
            }
            ReleaseBusy(busyAcceptors);
        }

        private static void Set(IBusy acceptor, bool value)
        {
            if (acceptor == null)
            {
                return;
            }
            acceptor.IsBusy = value;
        }

        private static void SetBusy(IBusy acceptor)
        {
            Set(acceptor, true);
        }

        private static void ReleaseBusy(IBusy acceptor)
        {
            Set(acceptor, false);
        }
        
        private static void SetBusy(List<IBusy> acceptors)
        {
            if (acceptors == null)
            {
                return;
            }
            acceptors.ForEach(a => SetBusy(a)); 
        }

        private static void ReleaseBusy(List<IBusy> acceptors)
        {
            if (acceptors == null)
            {
                return;
            }
            acceptors.ForEach(a => ReleaseBusy(a));
        }

        private static void SetWaiting(AbacusEnvironment env)
        {
            if (env != null)
            {
                // The meaning of the three flags is defined by WaitingHandler.
                env.WaitingHandler.SetWaiting(true, true, true);
            }
        }

        private static void ReleaseWaiting(AbacusEnvironment env)
        {
            // Releasing is skipped while the environment is closing or closed, because its waiting
            // handler may already be torn down.
            if (env != null && !env.Closed && !env.Closing)
            {
                env.WaitingHandler.ReleaseWaiting();
            }
        }
        #endregion

        /// <summary>
        /// Error wrap, providing additional information upon the message failures.
        /// </summary>
        public class ErrorWrapper
        {
            /// <summary>
            /// Initialize an instance fo a class.
            /// </summary>
            public ErrorWrapper()
            {
                Errors = ErrorType.None;
                ErrorsDetailed = new Dictionary<ErrorType, Exception>();
            }

            /// <summary>
            /// Types of errors. Instance of type ErrorWrapper can contain more then 1 error (use | operator to combine them).
            /// </summary>
            [Flags]
            public enum ErrorType
            {
                /// <summary>
                /// Nothing has failed.
                /// </summary>
                None = 0,
                /// <summary>
                /// The failed Cloud either unreachable or doesn't exist. More details under ErrorDetailed.
                /// </summary>
                CloudDoesNotExist = 1,
                /// <summary>
                /// The failed table either unreachable or doesn't exist. More details under ErrorDetailed.
                /// </summary>
                TableDoesNotExist = 2,
                /// <summary>
                /// Connection to the server failed. More details under ErrorDetailed.
                /// </summary>
                ConnectionToServerFailed = 4,
                /// <summary>
                /// Occurs when a WCF exception has thrown. More details under ErrorDetailed.
                /// </summary>
                EndpointNotFound = 8,
                /// <summary>
                /// Occurs when a WCF exception has thrown. More details under ErrorDetailed.
                /// </summary>
                Timeout = 16,
                /// <summary>
                /// Occurs when a WCF exception has thrown. More details under ErrorDetailed.
                /// </summary>
                Wcf = 32,
                /// <summary>
                /// Unkown exception was thrown. More details under ErrorDetailed.
                /// </summary>
                Unknown = 64
                
            }

            /// <summary>
            /// Sets an predefined/agreed error messages.
            /// </summary>
            public static class DefaultErrorWrappers
            {
                /// <summary>
                /// Agreed default errors.
                /// </summary>
                public enum DefaultErrors
                { 
                    /// <summary>
                    /// There is no error.
                    /// </summary>
                    None,
                    /// <summary>
                    /// The cloud argument is unprocessed.
                    /// </summary>
                    UnprocessedCloud,
                    /// <summary>
                    /// The table argument is unprocessed.
                    /// </summary>
                    UnprocessedTable
                }
                /// <summary>
                /// Reterieves a predefined error of the enumeration.
                /// </summary>
                /// <param name="error">Given enumeration of the defined messages hub.</param>
                /// <returns>Initialized ErrorWrapper type (aka predefined error), which describes the error.</returns>
                public static ErrorWrapper GetDefaultError(DefaultErrors error)
                {
                    switch (error)
                    {
                        case DefaultErrors.UnprocessedCloud:
                            return new UnprocessedCloudErrorWrapper();
                        case DefaultErrors.UnprocessedTable:
                            return new UnprocessedTableErrorWrapper();
                        case DefaultErrors.None:
                        default:
                            return new OutOfErrorWrapper();
                    }
                }
                /// <summary>
                /// Exhibt a cloud which has been defined as unprocessed.
                /// </summary>
                public class UnprocessedCloudErrorWrapper : ErrorWrapper
                {
                    /// <summary>
                    /// Initialize an instnace.
                    /// </summary>
                    public UnprocessedCloudErrorWrapper()
                    {
                        // The base constructor has just set None, so |= leaves only
                        // CloudDoesNotExist. ErrorsDetailed stays empty, so CountErrors returns 0
                        // even though HasErrors is true.
                        Errors |= ErrorType.CloudDoesNotExist;
                    }
                }
                /// <summary>
                /// Exhibt a table which has been defined as unprocessed.
                /// </summary>
                public class UnprocessedTableErrorWrapper : ErrorWrapper
                {
                    /// <summary>
                    /// Initialize an instance.
                    /// </summary>
                    public UnprocessedTableErrorWrapper()
                    {
                        Errors |= ErrorType.TableDoesNotExist;
                    }
                }
                /// <summary>
                /// Cleans all agreed defaults in case they weren't applied.
                /// </summary>
                public class OutOfErrorWrapper : ErrorWrapper
                {
                    /// <summary>
                    /// Initlaize an instance.
                    /// </summary>
                    public OutOfErrorWrapper()
                    {
                        Errors = ErrorType.None;
                    }
                }
            }
            /// <summary>
            /// Gets whether the wrap contains errors.
            /// </summary>
            public bool HasErrors
            {
                get
                { 
                    // Any set flag counts as an error, whether or not it has a detailed entry.
                    return !(Errors == ErrorType.None); 
                }
            }
            /// <summary>
            /// Gets how many errors wrap comprises.
            /// </summary>
            public int CountErrors
            {
                get 
                {
                    if (!HasErrors)
                    {
                        return 0;
                    }
                    // Counts detailed entries, not set flags, so flags without an exception are
                    // not counted.
                    return ErrorsDetailed.Count;
                }
            }
            /// <summary>
            /// Gets whether the wrap contains given error.
            /// </summary>
            /// <param name="error">Type of error to look for.</param>
            /// <returns>True if the wrap contains the error.</returns>
            public bool ContainsError(ErrorType error)
            {
                // For None this always returns true, since x & 0 == 0. Combined flags must all be
                // present.
                return ((Errors & error) == error);
            }
            /// <summary>
            /// Gets the type of exception which that description indicated. 
            /// </summary>
            /// <param name="type">Describing error type.</param>
            /// <returns>Exception casually causing the error. Null if error not related to a code issue, or contained within the wrap description.</returns>
            public Exception this[ErrorType type]
            {
                get
                {
                    // Lookup is by exact key, so combined flags only match an entry stored under
                    // that same combination.
                    if (!ErrorsDetailed.ContainsKey(type))
                    {
                        return null;
                    }
                    return ErrorsDetailed[type];
                }
            }

            /// <summary>
            /// Gets/sets all the errors which are indicated by this ErrorWrap.
            /// </summary>
            public ErrorType Errors
            {
                get;
                set;
            }

            /// <summary>
            /// Gets/sets a dictionary, which stores detailed extended explanation of the attributes.
            /// </summary>
            public Dictionary<ErrorType, Exception> ErrorsDetailed
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Arguments to send to the Doalog instance.
        /// </summary>
        public class ExceptionNotificationDetails : Dictionary<Exception, ExceptionMessage>
        {
            /// <summary>
            /// Initialize an instance.
            /// </summary>
            public ExceptionNotificationDetails()
            {

            }
        }

        /// <summary>
        /// Argument object for messages.
        /// </summary>
        public class ExceptionMessage
        {
            /// <summary>
            /// Gets/sets the title of a dialog.
            /// </summary>
            public string Title
            {
                get;
                set;
            }

            /// <summary>
            /// Gets/sets the description to display to the user.
            /// </summary>
            public string Description
            {
                get;
                set;
            }
        }
    }
}
