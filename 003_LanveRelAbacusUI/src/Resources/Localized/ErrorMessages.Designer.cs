namespace LanveRel.Abacus.UI.Resources.Localized {
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Resources;
    
    
    /// <summary>
    /// Strongly-typed resource class for looking up localized error messages.
    /// </summary>
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [DebuggerNonUserCode]
    public class ErrorMessages {
        
        private static ResourceManager resourceMan;
        
        private static CultureInfo resourceCulture;
        
        internal ErrorMessages() {
        }
        
        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static ResourceManager ResourceManager {
            get {
                if (ReferenceEquals(resourceMan, null)) {
                    resourceMan = new ResourceManager("LanveRel.Abacus.UI.Resources.Localized.ErrorMessages", typeof(ErrorMessages).Assembly);
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        /// Overrides the current thread's UI culture for all resource lookups using this class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }
        
        public static string AttachFailed {
            get { return ResourceManager.GetString("AttachFailed", resourceCulture); }
        }
        
        public static string BuildAlreadyRunningInAnotherPlace_Message {
            get { return ResourceManager.GetString("BuildAlreadyRunningInAnotherPlace_Message", resourceCulture); }
        }
        
        public static string BuildAlreadyRunningInAnotherPlace_Title {
            get { return ResourceManager.GetString("BuildAlreadyRunningInAnotherPlace_Title", resourceCulture); }
        }
        
        public static string CatalogError_title {
            get { return ResourceManager.GetString("CatalogError_title", resourceCulture); }
        }
        
        public static string DetachFailed {
            get { return ResourceManager.GetString("DetachFailed", resourceCulture); }
        }
        
        public static string Dialog_InvalidXML_Title {
            get { return ResourceManager.GetString("Dialog_InvalidXML_Title", resourceCulture); }
        }
        
        public static string ErrorFromServer {
            get { return ResourceManager.GetString("ErrorFromServer", resourceCulture); }
        }
        
        public static string ExportFailed {
            get { return ResourceManager.GetString("ExportFailed", resourceCulture); }
        }
        
        public static string HQNotInitialized {
            get { return ResourceManager.GetString("HQNotInitialized", resourceCulture); }
        }
        
        public static string ImportFailed {
            get { return ResourceManager.GetString("ImportFailed", resourceCulture); }
        }
        
        public static string IncompatibleResultingTypes_Expected {
            get { return ResourceManager.GetString("IncompatibleResultingTypes_Expected", resourceCulture); }
        }
        
        public static string IncompatibleResultingTypes_ExpectedAndReturned {
            get { return ResourceManager.GetString("IncompatibleResultingTypes_ExpectedAndReturned", resourceCulture); }
        }
        
        public static string IncompatibleResultingTypes_NoParams {
            get { return ResourceManager.GetString("IncompatibleResultingTypes_NoParams", resourceCulture); }
        }
        
        public static string InvalidXml {
            get { return ResourceManager.GetString("InvalidXml", resourceCulture); }
        }
        
        public static string InvalidXmlWithError {
            get { return ResourceManager.GetString("InvalidXmlWithError", resourceCulture); }
        }
        
        public static string Invisible {
            get { return ResourceManager.GetString("Invisible", resourceCulture); }
        }
        
        public static string MonitorActionFailed {
            get { return ResourceManager.GetString("MonitorActionFailed", resourceCulture); }
        }
        
        public static string MonitorActionFailed_withError {
            get { return ResourceManager.GetString("MonitorActionFailed_withError", resourceCulture); }
        }
        
        public static string ServerSubscriberIsFaulted {
            get { return ResourceManager.GetString("ServerSubscriberIsFaulted", resourceCulture); }
        }
        
        public static string ServerSubscriberIsFaulted_withError {
            get { return ResourceManager.GetString("ServerSubscriberIsFaulted_withError", resourceCulture); }
        }
        
        public static string SubscriberIsFaulted {
            get { return ResourceManager.GetString("SubscriberIsFaulted", resourceCulture); }
        }
        
        public static string SubscriberIsFaulted_withError {
            get { return ResourceManager.GetString("SubscriberIsFaulted_withError", resourceCulture); }
        }
        
        public static string Table {
            get { return ResourceManager.GetString("Table", resourceCulture); }
        }
        
        public static string TableDisplayMismatch_FieldCount {
            get { return ResourceManager.GetString("TableDisplayMismatch_FieldCount", resourceCulture); }
        }
        
        public static string TableDisplayMismatch_FieldNames {
            get { return ResourceManager.GetString("TableDisplayMismatch_FieldNames", resourceCulture); }
        }
        
        public static string TableDisplayMismatch_FieldOrignin {
            get { return ResourceManager.GetString("TableDisplayMismatch_FieldOrignin", resourceCulture); }
        }
        
        public static string TableDisplayMismatch_FieldTypes {
            get { return ResourceManager.GetString("TableDisplayMismatch_FieldTypes", resourceCulture); }
        }
        
        public static string TableDisplayMismatch_FieldVisibility {
            get { return ResourceManager.GetString("TableDisplayMismatch_FieldVisibility", resourceCulture); }
        }
        
        public static string TableDisplayMismatch_Prefix {
            get { return ResourceManager.GetString("TableDisplayMismatch_Prefix", resourceCulture); }
        }
        
        public static string TableDisplayMismatch_Suffix {
            get { return ResourceManager.GetString("TableDisplayMismatch_Suffix", resourceCulture); }
        }
        
        public static string TableHasNoExpressionDefined {
            get { return ResourceManager.GetString("TableHasNoExpressionDefined", resourceCulture); }
        }
        
        public static string TableHasNoServer {
            get { return ResourceManager.GetString("TableHasNoServer", resourceCulture); }
        }
        
        public static string TableNotOnServer {
            get { return ResourceManager.GetString("TableNotOnServer", resourceCulture); }
        }
        
        public static string TooManyFieldsInResult_Expected {
            get { return ResourceManager.GetString("TooManyFieldsInResult_Expected", resourceCulture); }
        }
        
        public static string TooManyFieldsInResult_ExpectedAndResulted {
            get { return ResourceManager.GetString("TooManyFieldsInResult_ExpectedAndResulted", resourceCulture); }
        }
        
        public static string TooManyFieldsInResult_NoParams {
            get { return ResourceManager.GetString("TooManyFieldsInResult_NoParams", resourceCulture); }
        }
        
        public static string Version_InvalidOrEmptyDataReceived {
            get { return ResourceManager.GetString("Version_InvalidOrEmptyDataReceived", resourceCulture); }
        }
        
        public static string Version_NoServerDefined {
            get { return ResourceManager.GetString("Version_NoServerDefined", resourceCulture); }
        }
        
        public static string Visible {
            get { return ResourceManager.GetString("Visible", resourceCulture); }
        }
    }
}
