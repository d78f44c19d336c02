namespace GridServices.FastSerialization
{
    /// <summary>
    /// Defines methods to serialize and deserialize the data owned by an instance.
    /// </summary>
    public interface IOwnedDataSerializable
    {
        /// <summary>
        /// Saves the data owned by this instance using the given
        /// SerializationWriter. This is an alternative to the ordinary serialization
        /// on basis of reflection.
        /// </summary>
        void SerializeOwnedData(SerializationWriter writer, object context);
        /// <summary>
        /// Must read the owned data in the same order SerializeOwnedData wrote it, given the same
        /// kind of context object.
        /// </summary>
        void DeserializeOwnedData(SerializationReader reader, object context);
    }
}
