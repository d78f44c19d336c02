using System.IO;

namespace GridServices.FastSerialization
{
    /// <summary>
    /// Binary writer handed to IOwnedDataSerializable / IFastSerializationTypeSurrogate implementations.
    /// </summary>
    public class SerializationWriter : BinaryWriter
    {
        public SerializationWriter(Stream stream) : base(stream) { }
    }
}
