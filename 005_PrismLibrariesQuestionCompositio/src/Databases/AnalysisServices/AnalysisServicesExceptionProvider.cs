/*
 * Translates ADOMD.NET and XML exceptions raised while connecting, running a query or fetching its
 * results into the library's DatabaseException types. Callers go through the IExceptionProvider
 * methods. Each one tests the runtime type of the incoming exception and forwards it to the
 * matching typed overload; an unrecognised type yields null. Only an AdomdErrorResponseException
 * during connectivity becomes a MissingDatabaseException. Every other handled case wraps the
 * original exception in a plain DatabaseException.
 */
using System;
using Microsoft.AnalysisServices.AdomdClient;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;

namespace Prism.Libraries.QuestionComposition.Databases.AnalysisServices
{
    internal class AnalysisServicesExceptionProvider : IExceptionProvider
    {
        /// <summary>
        /// A single shared instance, created when the type is first used. Instance has no access
        /// modifier, so it is private, and other code obtains providers by constructing them.
        /// </summary>
        static AnalysisServicesExceptionProvider singleton = new AnalysisServicesExceptionProvider();
        static AnalysisServicesExceptionProvider Instance { get { return singleton; } }

        #region Connectivity

        public DatabaseException Connectivity(System.Xml.XmlException exception)
        {
            return new DatabaseException(exception);
        }

        public DatabaseException Connectivity(AdomdException exception)
        {
            return new DatabaseException(exception);
        }

        /// <summary>
        /// The only overload that produces a more specific type: an error response from the server
        /// while connecting is reported as a MissingDatabaseException.
        /// </summary>
        public DatabaseException Connectivity(AdomdErrorResponseException exception)
        {
            return new MissingDatabaseException(exception);
        }

        #endregion

        #region Query execution

        public DatabaseException QueryExecution(System.Xml.XmlException exception)
        {
            return new DatabaseException(exception);
        }

        public DatabaseException QueryExecution(AdomdException exception)
        {
            return new DatabaseException(exception);
        }

        public DatabaseException QueryExecution(AdomdErrorResponseException exception)
        {
            return new DatabaseException(exception);
        }

        #endregion

        #region Query fetching

        public DatabaseException QueryFetching(System.Xml.XmlException exception)
        {
            return new DatabaseException(exception);
        }

        public DatabaseException QueryFetching(AdomdException exception)
        {
            return new DatabaseException(exception);
        }

        public DatabaseException QueryFetching(AdomdErrorResponseException exception)
        {
            return new DatabaseException(exception);
        }

        #endregion

        // explicit interface implementation

        #region Connectivity

        DatabaseException IExceptionProvider.Connectivity(Exception exception)
        {
            // The error-response type is tested first. It derives from AdomdException, so testing
            // the general type first would send it to the plain DatabaseException overload.
            if (exception is AdomdErrorResponseException)
            {
                return Connectivity((AdomdErrorResponseException)exception);
            }
            if (exception is AdomdException)
            {
                return Connectivity((AdomdException)exception);
            }
            if (exception is System.Xml.XmlException)
            {
                return Connectivity((System.Xml.XmlException)exception);
            }
            // Null tells the caller that this provider has no mapping for the exception's type.
            return null;
        }

        #endregion

        #region Query execution

        DatabaseException IExceptionProvider.QueryExecution(Exception exception)
        {
            if (exception is AdomdErrorResponseException)
            {
                return QueryExecution((AdomdErrorResponseException)exception);
            }
            if (exception is AdomdException)
            {
                return QueryExecution((AdomdException)exception);
            }
            if (exception is System.Xml.XmlException)
            {
                return QueryExecution((System.Xml.XmlException)exception);
            }
            // As in Connectivity, null comes back for anything other than the three handled
            // exception types.
            return null;
        }

        #endregion

        #region Query fetching

        DatabaseException IExceptionProvider.QueryFetching(Exception exception)
        {
            if (exception is AdomdErrorResponseException)
            {
                return QueryFetching((AdomdErrorResponseException)exception);
            }
            if (exception is AdomdException)
            {
                return QueryFetching((AdomdException)exception);
            }
            if (exception is System.Xml.XmlException)
            {
                return QueryFetching((System.Xml.XmlException)exception);
            }
            // Same null result for exception types outside the three handled ones.
            return null;
        }

        #endregion
    }
}
