/*
 * Exception types for dashboard errors. DashboardLoadException narrows them to loading failures,
 * so callers can catch either the general kind or the load-specific kind. Both types only pass a
 * message and an optional inner exception to the base.
 */
using System;

namespace Prism.Service
{
    public class DashboardException : Exception
    {
        public DashboardException(string message) : base(message)
        {
        }

        public DashboardException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    public class DashboardLoadException : DashboardException
    {
        public DashboardLoadException(string message) : base(message)
        {
        }

        public DashboardLoadException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
