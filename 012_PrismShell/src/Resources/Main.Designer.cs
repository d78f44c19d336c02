namespace Prism.Shell.Resources {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Main {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Main() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Prism.Shell.Resources.Main", typeof(Main).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Banner line: {0} product brand, {1} shell brand, {2} version.
        /// </summary>
        internal static string WelcomeMessage_brand {
            get {
                return ResourceManager.GetString("WelcomeMessage_brand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   First line printed when the shell itself fails.
        /// </summary>
        internal static string ErrorMessage {
            get {
                return ResourceManager.GetString("ErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Failure details: {0} message, {1} exception type, {2} class, {3} method.
        /// </summary>
        internal static string ExceptionDetails {
            get {
                return ResourceManager.GetString("ExceptionDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   A top-level command name that is not loaded: {0} the name.
        /// </summary>
        internal static string UnknownCommand {
            get {
                return ResourceManager.GetString("UnknownCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   No execution method covers the given names: {0} command, {1} the tokens.
        /// </summary>
        internal static string MethodNotFound {
            get {
                return ResourceManager.GetString("MethodNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Placeholder in command help and descriptions, swapped for the brand caption.
        /// </summary>
        internal static string caption_rennetia {
            get {
                return ResourceManager.GetString("caption_rennetia", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Execution failure: {0} command, {1} message, {2} exception type, {3} class, {4} method.
        /// </summary>
        internal static string ExecutionErrorMessage {
            get {
                return ResourceManager.GetString("ExecutionErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   A validator returned null: {0} its type name.
        /// </summary>
        internal static string InternalValidatorError {
            get {
                return ResourceManager.GetString("InternalValidatorError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   A value failed validation: {0} parameter, {1} the validator message.
        /// </summary>
        internal static string ValidationErrorMessage {
            get {
                return ResourceManager.GetString("ValidationErrorMessage", resourceCulture);
            }
        }
    }
}
