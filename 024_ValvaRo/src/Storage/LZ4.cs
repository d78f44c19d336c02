using K4os.Compression.LZ4;

namespace ValvaRo.Storage
{
    /// <summary>
    /// LZ4 block compression of stored values (StorageBase's compressed strings and dynamic objects).
    /// The output carries its own length header, so Decompress needs only the stored bytes.
    /// </summary>
    internal static class LZ4
    {
        public static byte[] Compress(byte[] data)
        {
            return LZ4Pickler.Pickle(data);
        }

        public static byte[] Decompress(byte[] data)
        {
            return LZ4Pickler.Unpickle(data);
        }
    }
}
