using System;

namespace GridServices.FastSerialization
{
    /// <summary>
    /// Defines methods that are necessary for using the FastSerializer.
    /// A class implementing this interface is responsible for the serialization
    /// and deserialization of all objects of a specific type. 
    /// </summary>
    public interface IFastSerializationTypeSurrogate
    {
        /// <summary>
        /// true, if this surrogate object can serialize objects
        /// of the specified type.
        /// </summary>
        bool SupportsType(Type type);
        /// <summary>
        /// Deserialize receives the target type, so one surrogate can serve several types. It must
        /// read exactly what Serialize wrote.
        /// </summary>
        void Serialize(SerializationWriter writer, object value);
        object Deserialize(SerializationReader reader, Type type);
    }
}
