namespace Prism.Runtime.AES {
    /// <summary>
    /// AESConstants
    /// </summary>
    public class AESConstants {
        /// <summary>
        /// Default view title key
        /// </summary>
        public const string VIEW_DEFAULT_TITLE           = "title";

        /// <summary>
        /// Prism.Runtime.AES
        /// </summary>
        public const string TYPE_AESPACKAGE = "Prism.Runtime.AES";
        /// <summary>
        /// Prism.Runtime.AES.Views.IView
        /// </summary>
        public const string TYPE_IVIEW = TYPE_AESPACKAGE + ".Views.IView";
        /// <summary>
        /// Prism.Runtime.AES.Documents.IDocument
        /// </summary>
        public const string TYPE_IDOCUMENT = TYPE_AESPACKAGE + ".Documents.IDocument";
        /// <summary>
        /// Prism.Runtime.AES.Commands.ICommand
        /// </summary>
        public const string TYPE_ICOMMAND = TYPE_AESPACKAGE + ".Commands.ICommand";
    }
}
