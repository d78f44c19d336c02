/*
 * Wraps each exception it is given in a new DatabaseException, so connection, query execution and
 * fetch failures all reach callers as the same type.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Databases.Google.Analytics
{
    class GAnalyticsExceptionProvider : IExceptionProvider
    {
        public GAnalyticsExceptionProvider()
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
