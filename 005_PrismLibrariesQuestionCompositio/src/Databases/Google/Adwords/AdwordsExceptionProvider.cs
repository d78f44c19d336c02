/*
 * Implements IExceptionProvider by wrapping each exception in a new DatabaseException. Connection,
 * query execution and fetch failures therefore reach callers as the same type.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Databases.Google.Adwords
{
    class AdwordsExceptionProvider : IExceptionProvider
    {
        public AdwordsExceptionProvider()
        {
        }

        public Exceptions.DatabaseException Connectivity(Exception exception)
        {
            return new Exceptions.DatabaseException(exception);
        }

        public Exceptions.DatabaseException QueryExecution(Exception exception)
        {
            return new Exceptions.DatabaseException(exception);
        }

        public Exceptions.DatabaseException QueryFetching(Exception exception)
        {
            return new Exceptions.DatabaseException(exception);
        }
    }
}
