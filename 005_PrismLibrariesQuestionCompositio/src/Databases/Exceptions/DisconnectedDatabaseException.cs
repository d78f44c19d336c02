namespace Prism.Libraries.QuestionComposition.Databases.Exceptions
{
    using System;

    /// <summary>
    /// Raised when a query is run on a database that is not connected to its server.
    /// </summary>
    public class DisconnectedDatabaseException : DatabaseException
    {
        public DisconnectedDatabaseException(string message)
            : base(message, null)
        {
        }

        public DisconnectedDatabaseException(string providerName, string databaseName)
            : base(string.Format("The {0} database '{1}' is not connected.", providerName, databaseName), null)
        {
        }
    }
}
