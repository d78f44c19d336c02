using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace ValvaRo.Couch.Exceptions
{
    /// <summary>
    ///  runs the exception when the server is not found
    ///  </summary>
    [Serializable]
    public class ServerNotFoundException : Exception
    {
        /// <summary>
        ///  default constructor for the exception
        ///  </summary>
        public ServerNotFoundException()
        {
        }

        /// <summary>
        ///  the constructor for the exception
        ///  </summary>
        public ServerNotFoundException(string msg)
            : base(msg)
        {
        }

        /// <summary>
        ///  the constructor for the exception
        ///  </summary>
        public ServerNotFoundException(string msg, Exception innerException)
            : base(msg, innerException)
        {
        }

#pragma warning disable 1591
        /// <summary>
        /// Required by ISerializable so the exception can be rebuilt when deserialized.
        /// </summary>
        protected ServerNotFoundException(SerializationInfo info, StreamingContext context)
#pragma warning restore 1591
            : base(info, context)
        {
        }
    }
}
