using System;

namespace Maestro.Core.Exceptions
{
    /// <summary>A stored object could not be read or written as expected.</summary>
    public class DataException : Exception
    {
        public DataException(string message) : base(message) { }
    }

    /// <summary>A setting or resource could not be read for lack of rights.</summary>
    public class SecurityException : Exception
    {
        public SecurityException(string message) : base(message) { }
    }

    /// <summary>A service call failed (e.g. building a copy of a user's dashboard).</summary>
    public class ServiceException : Exception
    {
        public ServiceException(string message) : base(message) { }
    }
}
