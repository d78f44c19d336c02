using System.IO;

namespace GridServices.FastSerialization
{
    /// <summary>
    /// Binary reader handed to IOwnedDataSerializable / IFastSerializationTypeSurrogate implementations.
    /// </summary>
    public class SerializationReader : BinaryReader
    {
        public SerializationReader(Stream stream) : base(stream) { }
    }
}
