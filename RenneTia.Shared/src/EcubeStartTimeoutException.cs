using System;

namespace RenneTia.Shared
{
    /// <summary>
    /// Raised when an ElastiCube does not start within the allowed time.
    /// </summary>
    public class EcubeStartTimeoutException : TimeoutException
    {
        public EcubeStartTimeoutException() : base("The ElastiCube did not start in time.") { }

        public EcubeStartTimeoutException(string message) : base(message) { }

        public EcubeStartTimeoutException(string message, Exception innerException) : base(message, innerException) { }
    }
}
