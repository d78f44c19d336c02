using System.Text;

namespace ValvaRo
{
    /// <summary>
    /// UTF-8 conversions between strings and bytes.
    /// </summary>
    internal static class Strings
    {
        #region methods
        /// <summary>
        /// Extenssion to decode byts array as string
        /// </summary>
        /// <param name="data">Byte array</param>
        internal static string DecodeString(this byte[] data)
        {
            // A null array throws ArgumentNullException. Invalid byte sequences come out as
            // replacement characters, not as an error.
            return Encoding.UTF8.GetString(data);
        }

        /// <summary>
        /// Extension to encode string as bytes array
        /// </summary>
        /// <param name="data">String</param>
        internal static byte[] EncodeBytes(this string data)
        {
            return Encoding.UTF8.GetBytes(data);
        }
        #endregion
    }
}
