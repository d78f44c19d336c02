/*
 * Fixed English exception messages, each exposed as a static read-only property that returns a
 * constant string. Most are complete sentences; UnresolvedMemberRef_withName and
 * FaultException_AbacusBuildAlreadyRunningFault_branded are format templates with one {0} slot.
 */
namespace LanveRel.InformationSourceManager.Resources.Localized
{
    /// <summary>
    /// Localized exception messages (ExceptionTools, UnknownException, UnresolvedMemberRef, 004 publish).
    /// </summary>
    public class ExceptionMessage
    {
        public static string UnknownException_message { get { return "An unknown error occurred."; } }
        public static string UnresolvedMemberRef { get { return "A member reference could not be resolved."; } }
        /// <summary>
        /// {0} takes the unresolved reference's name through string.Format; shown without
        /// formatting, the text keeps the literal braces.
        /// </summary>
        public static string UnresolvedMemberRef_withName { get { return "The member reference '{0}' could not be resolved."; } }

        /// <summary>
        /// Each HTTP status text quotes its code in parentheses (401, 402, 403, 404, 408);
        /// WebCode_Default names no code.
        /// </summary>
        public static string WebCode_Unauthorized_401 { get { return "The server refused the request: you are not authorized (401)."; } }
        public static string WebCode_PaymentRequired_402 { get { return "The server refused the request: payment is required (402)."; } }
        public static string WebCode_Forbidden_403 { get { return "The server refused the request: access is forbidden (403)."; } }
        public static string WebCode_NotFound_404 { get { return "The requested address was not found on the server (404)."; } }
        public static string WebCode_RequestTimeout_408 { get { return "The server timed out waiting for the request (408)."; } }
        public static string WebCode_Default { get { return "The server returned an error."; } }

        /// <summary>
        /// The names echo System.Net.WebExceptionStatus values; none of these texts takes a format
        /// argument.
        /// </summary>
        public static string Web_NameResolutionFailure { get { return "The server name could not be resolved."; } }
        public static string Web_ConnectFailure { get { return "Could not connect to the server."; } }
        public static string Web_ConnectionClosed { get { return "The connection to the server was closed unexpectedly."; } }
        public static string Web_ErrorOccured { get { return "An error occurred while communicating with the server."; } }
        public static string Web_TrustFailure { get { return "The server certificate could not be trusted."; } }
        public static string Web_SecureChanelFailure { get { return "A secure channel to the server could not be established."; } }
        public static string Web_ServerProtocolViolation { get { return "The server response violated the protocol."; } }
        public static string Web_Pending { get { return "The request to the server is still pending."; } }
        public static string Web_Timeout { get { return "The request to the server timed out."; } }
        public static string Web_ProxyNameResolutionFailure { get { return "The proxy server name could not be resolved."; } }

        /// <summary>
        /// These names echo exception types; only the branded fault text below needs an argument.
        /// </summary>
        public static string EndpointNotFoundException { get { return "The server could not be reached."; } }
        public static string TimeoutException { get { return "The operation timed out."; } }
        /// <summary>
        /// {0} needs exactly one format argument; string.Format throws a FormatException if none is
        /// passed.
        /// </summary>
        public static string FaultException_AbacusBuildAlreadyRunningFault_branded { get { return "A build is already running on the {0} server."; } }
        public static string ActionNotSupportedException { get { return "The server does not support this operation."; } }
        public static string CommunicationException { get { return "A communication error occurred with the server."; } }
    }
}
