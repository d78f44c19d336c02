using System;

namespace Prism.Runtime.Common.Serialization
{
    /// <summary>Thrown by the writers when the target stream or writer is null.</summary>
    public class SerializeStreamNullException : ApplicationException
    {
        public SerializeStreamNullException() { }

        public SerializeStreamNullException(string message) : base(message) { }
    }
}
