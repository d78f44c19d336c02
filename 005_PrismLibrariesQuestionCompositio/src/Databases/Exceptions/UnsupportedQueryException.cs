namespace Prism.Libraries.QuestionComposition.Databases.Exceptions
{
    using System;

    /// <summary>
    /// Raised when a database provider has no runner registered for a kind of query.
    /// </summary>
    public class UnsupportedQueryException : DatabaseException
    {
        public UnsupportedQueryException(string providerName, string queryType)
            : base(string.Format("The {0} provider does not support queries of type {1}.", providerName, queryType), null)
        {
        }
    }
}
