#region


#endregion

namespace Prism.Libraries.QuestionComposition.UalClient
{
    /// <summary>
    /// Represents and error occured during execution of a command.
    /// </summary>
    public class UalCommandError
    {
        #region Fields
        /// <summary>
        /// The associated message.
        /// </summary>
        private string message;
        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new <see cref="UalCommandError"/> instance with a specified error message.
        /// </summary>
        /// <param name="message">The error message.</param>
        internal UalCommandError(string message)
        {
            // A null message is stored as empty, so Message never returns null.
            this.message = (message != null) ? message : string.Empty;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The error message.
        /// </summary>
        public string Message
        {
            get
            {
                return message;
            }
        }
        #endregion
    }
}
