namespace Prism.Runtime.UAS.Providers.MetaDataInformation
{
    using System;
    using System.Data;

    #region AnswerInformation

    /// <summary>
    /// Serves as a container of the result source object of a 
    /// query performed over a particular metadata cube.
    /// </summary>
    public class AnswerInformation : IDisposable
    {
        private object oQueryResultSource;

        /// <summary>
        /// Initializes an instance of the AnswerInformation object.
        /// </summary>
        /// <param name="queryResultSource">
        /// The result source object of a query performed over a particular 
        /// metadata cube.
        /// </param>
        public AnswerInformation(object queryResultSource)
        {
            this.oQueryResultSource = queryResultSource;
        }

        /// <summary>
        /// Gets the result source object of a query performed over a particular 
        /// metadata cube.
        /// </summary>
        public object QueryResultSource
        {
            get
            {
                return this.oQueryResultSource;
            }
        }

        /// <summary>
        /// Clears the answer sets retrieved from the query.
        /// </summary>
        public void Dispose()
        {
            // Assumes the source is a DataTable; a different type makes the cast throw
            // InvalidCastException, and a null source throws NullReferenceException.
            DataTable answerSetTable = (DataTable)this.oQueryResultSource;

            answerSetTable.Dispose();
        }

    }
    #endregion

}
