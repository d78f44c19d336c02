using LanveRel.InformationSourceManager.Resources.Localized;
using System;
using System.Collections.Generic;
using System.Net;
using System.ServiceModel;
using RenneTia.Shared;
using LanveRel.InformationSourceManager.exceptions;
using Prism.Runtime.Common.Resources.Branding;
using Prism.Runtime.Common.Resources.Licensing;

/// <summary>
/// All exeption related tools.
/// </summary>
namespace LanveRel.InformationSourceManager.Abacus
{
    /// <summary>
    /// General tools for exceptions.
    /// </summary>
    public static class ExceptionTools
    {
        /// <summary>
        /// Checks whether exception is a known web exception.
        /// </summary>
        /// <param name="code">Http status code.</param>
        /// <returns>True if known, false otherwise.</returns>
        public static bool IsKnownWebException(System.Net.HttpStatusCode code)
        {
            // Only a 408 counts as known. Every other status code makes the protocol error
            // unknown, even codes that GetWebMessage has a message for.
            switch (code)
            {
                //The scenarios that declared as 'known' are known as issue we can handle, others throwing whatever possible.
                case HttpStatusCode.RequestTimeout:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Checks if the exception is a license exception
        /// </summary>
        /// <param name="ex">Exception</param>
        /// <returns>true if license exception</returns>
        public static bool IsKnownLicenseException(LicensingFault ex)
        {
            // Any non-null fault counts as a licence exception. Its state is not inspected.
            return (ex != null);
        }
        
        /// <summary>
        /// Checks whether exception is a known web exception.
        /// </summary>
        /// <param name="ex">Exception object.</param>
        /// <returns>True if known, false otherwise.</returns>
        public static bool IsKnownWebException(WebException ex)
        {
            if (ex == null)
            {
                return false;
            }

            switch (ex.Status)
            {
                case WebExceptionStatus.ProtocolError:
                    // A protocol error without an HTTP response cannot be classified by status
                    // code, so it is treated as unknown.
                    if (ex.Response == null || !(ex.Response is HttpWebResponse))
                    {
                        return false;
                    }

                    return IsKnownWebException(((HttpWebResponse)ex.Response).StatusCode);

                case WebExceptionStatus.NameResolutionFailure:
                case WebExceptionStatus.ConnectFailure:
                case WebExceptionStatus.ReceiveFailure:
                case WebExceptionStatus.SendFailure:
                case WebExceptionStatus.PipelineFailure:
                case WebExceptionStatus.RequestCanceled:
                case WebExceptionStatus.ConnectionClosed:
                case WebExceptionStatus.TrustFailure:
                case WebExceptionStatus.SecureChannelFailure:
                case WebExceptionStatus.KeepAliveFailure:
                case WebExceptionStatus.Pending:
                case WebExceptionStatus.Timeout:
                case WebExceptionStatus.ProxyNameResolutionFailure:
                    return true;

                // The default label shares the false branch, so statuses added to the enum later
                // are unknown.
                default:
                case WebExceptionStatus.ServerProtocolViolation:
                case WebExceptionStatus.UnknownError:
                case WebExceptionStatus.MessageLengthLimitExceeded:
                case WebExceptionStatus.CacheEntryNotFound:
                case WebExceptionStatus.RequestProhibitedByCachePolicy:
                case WebExceptionStatus.RequestProhibitedByProxy:
                    return false;
            }
        }

        /// <summary>
        /// Checks if web error has new message template - known or unknown.
        /// </summary>
        /// <param name="ex">Web exception.</param>
        /// <returns>True if un-known.</returns>
        public static bool IsUnknownWebException(WebException ex)
        {
            return !IsKnownWebException(ex);
        }

        /// <summary>
        /// Checks if the exception is known.
        /// </summary>
        /// <remarks>
        /// Any new exception type should be added to the mapper collection to get a known exception mechanism.
        /// Web exception are considered known/unknown by their status and not by type.
        /// </remarks>
        /// <param name="ex">Exception object.</param>
        /// <returns>True if known, false otherwise.</returns>
        public static bool IsKnownException(this Exception ex)
        {
            // Web exceptions are judged by status, not by type, so the type lookup in the mapper
            // never applies to them.
            if (ex is WebException)
            {
                return IsKnownWebException(ex as WebException);
            }

            // The mapper lookup is by exact type. Subclasses of a mapped type, including derived
            // CommunicationException types, are not matched. A null exception throws here.
            return (ex is KnownException) || _exceptionMapper.ContainsKey(ex.GetType());
        }

        /// <summary>
        /// Checks if the exception is unknown.
        /// </summary>
        /// <param name="ex">Exception object.</param>
        /// <returns>True if unknown.</returns>
        public static bool IsUnknownException(this Exception ex)
        {
            // Explicit Unknown and Known wrappers take precedence over the mapper lookup.
            if (ex is UnknownException)
            {
                return true;
            }

            if (ex is KnownException)
            {
                return false;
            }

            if (ex is WebException)
            {
                return IsUnknownWebException(ex as WebException);
            }

            return !_exceptionMapper.ContainsKey(ex.GetType());
        }

        /// <summary>
        /// Gets a formatted message for known http status codes.
        /// </summary>
        /// <param name="code">Http status code.</param>
        /// <returns>A standard formatted message.</returns>
        public static string GetWebMessage(HttpStatusCode code)
        {
            switch (code)
            {
                case HttpStatusCode.Unauthorized:
                    return ExceptionMessage.WebCode_Unauthorized_401;

                case HttpStatusCode.PaymentRequired:
                    return ExceptionMessage.WebCode_PaymentRequired_402;

                case HttpStatusCode.Forbidden:
                    return ExceptionMessage.WebCode_Forbidden_403;

                case HttpStatusCode.NotFound:
                    return ExceptionMessage.WebCode_NotFound_404;

                case HttpStatusCode.RequestTimeout:
                    return ExceptionMessage.WebCode_RequestTimeout_408;
                default:
                    return ExceptionMessage.WebCode_Default;
            }
        }

        /// <summary>
        /// Gets a formatted message for known web exceptions.
        /// </summary>
        /// <param name="ex">Exception object to get message for.</param>
        /// <returns>Standard formatted message.</returns>
        public static string GetWebMessage(WebException ex)
        {
            if (ex == null)
            {
                return string.Empty;
            }

            switch (ex.Status)
            {
                case WebExceptionStatus.NameResolutionFailure:
                    return ExceptionMessage.Web_NameResolutionFailure;

                case WebExceptionStatus.ConnectFailure:
                    return ExceptionMessage.Web_ConnectFailure;

                case WebExceptionStatus.ReceiveFailure:
                case WebExceptionStatus.SendFailure:
                case WebExceptionStatus.PipelineFailure:
                case WebExceptionStatus.RequestCanceled:
                case WebExceptionStatus.ConnectionClosed:
                case WebExceptionStatus.KeepAliveFailure:
                    return ExceptionMessage.Web_ConnectionClosed;

                case WebExceptionStatus.ProtocolError:
                    if (ex.Response == null || !(ex.Response is HttpWebResponse))
                    {
                        return ExceptionMessage.Web_ErrorOccured;
                    }

                    return GetWebMessage(((HttpWebResponse)ex.Response).StatusCode);

                case WebExceptionStatus.TrustFailure:
                    return ExceptionMessage.Web_TrustFailure;

                case WebExceptionStatus.SecureChannelFailure:
                    return ExceptionMessage.Web_SecureChanelFailure;

                case WebExceptionStatus.ServerProtocolViolation:
                    return ExceptionMessage.Web_ServerProtocolViolation;

                case WebExceptionStatus.Pending:
                    return ExceptionMessage.Web_Pending;

                case WebExceptionStatus.Timeout:
                    return ExceptionMessage.Web_Timeout;

                case WebExceptionStatus.ProxyNameResolutionFailure:
                    return ExceptionMessage.Web_ProxyNameResolutionFailure;

                case WebExceptionStatus.UnknownError:
                case WebExceptionStatus.MessageLengthLimitExceeded:
                case WebExceptionStatus.CacheEntryNotFound:
                case WebExceptionStatus.RequestProhibitedByCachePolicy:
                case WebExceptionStatus.RequestProhibitedByProxy:
                default:
                    return ExceptionMessage.Web_ErrorOccured;
            }
        }

        /// <summary>
        /// Gets a formatted mesage for a known exception.
        /// </summary>
        /// <param name="ex">Exception object to get message for.</param>
        /// <returns>Standard formatted message.</returns>
        public static string GetMessage(this Exception ex)
        {
            // Web exceptions always get a web message, even when IsUnknownException would call
            // them unknown.
            if (ex is WebException)
            {
                return GetWebMessage(ex as WebException);
            }

            // This check must come before the mapper indexer, which would throw on types it does
            // not contain.
            if (IsUnknownException(ex))
            {
                return ExceptionMessage.UnknownException_message;
            }

            if (ex is KnownException)
            {
                return ex.Message;
            }

            // This is reached only for exact types in the mapper, because the unknown check above
            // has already filtered out everything else.
            return _exceptionMapper[ex.GetType()].Invoke(ex);
        }

        /// <summary>
        /// Mapper between exception type and localized message.
        /// </summary>
        /// <remarks>This collection updated should be updated when new exceptions are being implemented.</remarks>
        private static Dictionary<Type, Func<Exception, string>> _exceptionMapper = new Dictionary<Type, Func<Exception, string>>
            {
                { typeof(EndpointNotFoundException),            (m) => ExceptionMessage.EndpointNotFoundException },
                { typeof(TimeoutException),                     (m) => ExceptionMessage.TimeoutException },
                { typeof(FaultException<AbacusBuildAlreadyRunningFault>),
                                                                (m) => string.Format(ExceptionMessage.FaultException_AbacusBuildAlreadyRunningFault_branded, Brand.Brand_rennetia) },
                { typeof(ActionNotSupportedException),          (m) => ExceptionMessage.ActionNotSupportedException },
                { typeof(CommunicationException),               (m) => ExceptionMessage.CommunicationException },
                { typeof(FaultException<AbacusCatalogManagementFault>),
                                                                (m) => string.Format(Licensing.FaultException_AbacusCatalogManagementFault_branded, Brand.Brand_prism) },
                { typeof(FaultException<LicensingFault>),   
                    (ex) => {
                                // If the cast fails, the code falls through to the generic licence
                                // message below.
                                var faultEx = ex as FaultException<LicensingFault>;
                                if (faultEx != null)
                                {
                                    // NotValid and Expired share the same message. States not
                                    // listed here fall through to that message as well.
                                    switch (faultEx.Detail.LicenseState)
                                    {
                                        case Prism.Runtime.Base.Oxygen.OxygenLicensing.State.NotValid:
                                            return string.Format(Licensing.FaultLicenseException_AbacusCatalogManagementFault_branded,
                                                Brand.Brand_prism);
                                        case Prism.Runtime.Base.Oxygen.OxygenLicensing.State.Expired:
                                            return string.Format(Licensing.FaultLicenseException_AbacusCatalogManagementFault_branded,
                                                Brand.Brand_prism);
                                        case Prism.Runtime.Base.Oxygen.OxygenLicensing.State.ClockViolation:
                                            return string.Format(Licensing.FaultLicenseException_ClockViolationAbacusCatalogManagementFault_branded1,
                                                Brand.Brand_prism);
                                        case Prism.Runtime.Base.Oxygen.OxygenLicensing.State.OxygenDown:
                                            return string.Format(Licensing.FaultLicenseException_OxygenDown_branded,
                                                Brand.Brand_prism);

                                    }
                                }
                                return string.Format(Licensing.FaultLicenseException_AbacusCatalogManagementFault_branded,
                                                                Brand.Brand_prism);

                            }                       
                             
                            }
            };
    }
}
