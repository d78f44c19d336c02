using Prism.Libraries.QuestionComposition.Data;
namespace Prism.Libraries.QuestionComposition.Databases
{
    /// <summary>
    /// Represents a single synchronization error. An instance of this class is sent to the callback provided by the user during the synchronization, and is meant to create a unified error report for all the dabases.
    /// </summary>
    public class SyncError
    {
        #region private members

        private int row;
        private string message;
        private DataSource dataSource;

        #endregion
        #region constructors

        /// <summary>
        /// The row follows the convention in Row: zero-based for record failures, negative for
        /// errors unrelated to the data.
        /// </summary>
        public SyncError(DataSource dataSource, int row,  string message)
        {
            this.dataSource = dataSource;
            this.row = row;
            this.message = message;
        }

        #endregion
        #region public properties

        public DataSource DataSource
        {
            get { return dataSource; }
        }

        /// <summary>
        /// The row in which the error occured. The rows start from zero. For instance zero means the first record failed to synchronize, 1 means the second failed, etc.
        /// <para> For errors not releated to the semantics of the database, row will be -1 or any other negative value.</para>
        /// </summary>
        public int Row
        {
            get { return row; }
        }

        /// <summary>
        /// Human readable error explanation.
        /// </summary>
        public string Message
        {
            get { return message; }
        }

        #endregion
    }
}
