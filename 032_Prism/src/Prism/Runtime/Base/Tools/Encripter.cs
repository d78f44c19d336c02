/*
 * Encrypts and decrypts byte arrays, strings, streams and XML files with one lazily built
 * TripleDES provider, and computes HMAC-SHA1 hashes with a second hex key. The static constructor
 * sets both keys before building the shared Encryptor and Decryptor from TripleDes, because the
 * first TripleDes access reads the key. Two formats exist: EncryptData and DecryptData append a
 * random IV and the plaintext length after the ciphertext, while the stream and XML methods use
 * the fixed IV field and append nothing. String overloads go through UTF-16 (Encoding.Unicode) and
 * Base64.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace Prism.Runtime.Base.Tools
{
    /// <summary>
    /// All members are static; instances carry no state of their own.
    /// </summary>
    public class Encripter
    {
        private static TripleDESCryptoServiceProvider _tripleDes;
        private static TripleDESCryptoServiceProvider TripleDes
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Built once, on first access. The hex key string is doubled until it holds enough
                // digits, then cut to exactly twice the key length in bytes. For a 24-byte key, 48
                // hex digits are needed: a 48-digit string is used as is, and a 32-digit one would
                // be doubled to 64 and cut to 48.
                if (_tripleDes == null)
                {
                    var tripleDes = new TripleDESCryptoServiceProvider();
                    // The required length is read from the key the provider generates by default,
                    // measured in bytes.
                    int keyLen = tripleDes.Key.Length;
                    string keyStr = DECRIPTION_KEY;
                    while (keyStr.Length / 2 < keyLen)
                    {
                        keyStr += keyStr;
                    }
                    tripleDes.Key = HexToByte(keyStr.Substring(0, keyLen * 2));
                    // The fixed IV becomes the provider's own IV, which the parameterless
                    // CreateEncryptor and CreateDecryptor calls in the static constructor pick up.
                    tripleDes.IV = IV;
                    _tripleDes = tripleDes;
                }
                return _tripleDes;
            }
        }

        private static RNGCryptoServiceProvider _rng;
        private static string DECRIPTION_KEY;
        private static string VALIDATION_KEY;

        //**************************
        //  COMPUTE THE VALIDATION HMAC
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static byte[] ComputeHash(byte[] data)
        {
            byte[] hashValue = null;

            // Each call creates and disposes its own HMACSHA1, keyed with the hex-decoded
            // VALIDATION_KEY.
            using (HMACSHA1 hmac = new HMACSHA1())
            {
                // CONVERT VALIDATION KEY TO BYTES
                hmac.Key = HexToByte(VALIDATION_KEY);

                // CALCUALTE THE HAS OF THE INPUT BUFFERS
                hashValue = hmac.ComputeHash(data);
            }

            // RETURN THE BUFFER
            return hashValue;
        }
        //**************************
        //  COMPUTE THE VALIDATION HMAC
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static string ComputeHash(string data)
        {
            // CONVERT TO BASE64 AND RETURN THE DATA
            return Convert.ToBase64String(ComputeHash(Encoding.Unicode.GetBytes(data)));
        }

        //**************************
        //  CONVERTS A STRING TO BYTE[]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static Byte[] HexToByte(string hexString)
        {
            // ALLOCATE THE RETURN BUFFER
            Byte[] returnBytes = new Byte[hexString.Length / 2];

            // LOOP THROUGH AND CONVERT TO INTS
            for (int i = 0; i < returnBytes.Length; i++)
                returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);

            // RETURN THE CONVERTED BYTES
            return returnBytes;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Stream GetEncryptStream(Stream underlyingStream)
        {
            // Writes go through the shared Encryptor with the fixed IV. The output is complete
            // only once the final block is flushed, which happens on FlushFinalBlock or dispose;
            // disposing the CryptoStream also closes underlyingStream.
            return new CryptoStream(underlyingStream, Encryptor, CryptoStreamMode.Write);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Stream GetDecryptStream(Stream underlyingStream)
        {
            // Read-mode counterpart of the encrypt stream. It expects data encrypted with the
            // shared key and fixed IV, with no appended IV or length trailer.
            return new CryptoStream(underlyingStream, Decryptor, CryptoStreamMode.Read);
        }

        private static readonly ICryptoTransform Encryptor;
        private static readonly ICryptoTransform Decryptor;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static byte[] DecryptData(byte[] data)
        {
            // Reads back the layout EncryptData writes: ciphertext, then an 8-byte IV starting at
            // Length-12, then a 4-byte plaintext length in the last 4 bytes. For 16 plaintext
            // bytes, PKCS7 padding gives 24 ciphertext bytes, so the total is 36, the IV starts at
            // 24 and the length at 32.
            byte[] ivArray = new byte[8];
            Array.Copy(data, data.Length - 12, ivArray, 0, 8);
            // BitConverter uses the machine's byte order, which matches how EncryptData wrote the
            // value.
            int decodedLength = BitConverter.ToInt32(data, data.Length - 4);

            byte[] decodedData = new byte[decodedLength];
            // The memory stream covers only the ciphertext, so the IV and length trailer are never
            // fed to the decryptor.
            using (var stream = new MemoryStream(data, 0, data.Length - 12))
            using (var cryptoStream = new CryptoStream(stream, TripleDes.CreateDecryptor(TripleDes.Key, ivArray),
                CryptoStreamMode.Read))
            {
                // The stored plaintext length, not the ciphertext length, sizes the output buffer
                // and the read, so padding bytes don't end up in the result.
                cryptoStream.Read(decodedData, 0, decodedLength);
                return decodedData;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string DecryptData(string data)
        {
            // Expects Base64 of the EncryptData byte layout and decodes the plaintext as UTF-16.
            return Encoding.Unicode.GetString(DecryptData(Convert.FromBase64String(data)));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static byte[] EncryptData(byte[] data)
        {
            using (var stream = new MemoryStream())
            {
                // A fresh random 8-byte IV (one TripleDES block) per call makes equal inputs
                // encrypt differently. It is stored in the result so DecryptData can recover it.
                byte[] ivArray = GetRandomByteKey(8);
                int length;
                using (var cryptoStream = new CryptoStream(stream,
                    TripleDes.CreateEncryptor(TripleDes.Key, ivArray), CryptoStreamMode.Write))
                {
                    cryptoStream.Write(data, 0, data.Length);
                    // Flushing first writes the padded last block, so stream.Length is the full
                    // ciphertext length before it is copied; reading the length earlier would miss
                    // that block.
                    cryptoStream.FlushFinalBlock();
                    length = (int)stream.Length;

                    // The trailer records the original data length, which DecryptData needs to
                    // size its output.
                    var lengthVector = BitConverter.GetBytes(data.Length);
                    byte[] result = new byte[length + 8 + 4];
                    Array.Copy(stream.ToArray(), result, length);
                    Array.Copy(ivArray, 0, result, length, 8);
                    Array.Copy(lengthVector, 0, result, length + 8, 4);
                    return result;
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string EncryptData(string data)
        {
            return Convert.ToBase64String(EncryptData(Encoding.Unicode.GetBytes(data)));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static byte[] GetRandomByteKey(int byteLength)
        {
            byte[] result = new byte[byteLength];
            // Draws from the single RNG created in the static constructor.
            _rng.GetBytes(result);
            return result;
        }

        /// <summary>
        /// Eight bytes, one TripleDES block: the IV used by the provider, the shared transforms and
        /// both XML methods.
        /// </summary>
        private static byte[] IV = { 41, 58, 30, 4, 44, 7, 29, 65 };

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static XDocument GetDecryptedXDoc(string xmlFilePath)
        {
            XDocument xdoc = null;
            try
            {
                // First tries to read the file as XML encrypted with the fixed IV.
                using (var fs = File.Open(xmlFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    using (var cs = new CryptoStream(fs, TripleDes.CreateDecryptor(TripleDes.Key, IV), CryptoStreamMode.Read))
                    {
                        xdoc = XDocument.Load(cs, LoadOptions.PreserveWhitespace);
                    }
                }
            }
            catch (Exception)
            {
                // Any failure, such as plain XML that won't decrypt, falls back to loading the
                // file unencrypted, so files written either way load. If this load also fails, its
                // exception propagates.
                xdoc = XDocument.Load(xmlFilePath, LoadOptions.PreserveWhitespace);
            }
            return xdoc;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SaveEncryptedXDoc(XDocument xdoc, string filePath)
        {
            // FileMode.Create creates or truncates the file. Using the fixed IV lets
            // GetDecryptedXDoc read the file back.
            using (var fs = File.Open(filePath, FileMode.Create))
            {
                using (var cs = new CryptoStream(fs, TripleDes.CreateEncryptor(TripleDes.Key, IV), CryptoStreamMode.Write))
                {
                    // The nested using disposes cs first, which flushes the final block into fs
                    // before the file closes.
                    xdoc.Save(cs);
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SaveEncryptedXDoc(Stream xmlInputStream, string filePath)
        {
            using (var fs = File.Open(filePath, FileMode.Create))
            {
                using (var cs = new CryptoStream(fs, TripleDes.CreateEncryptor(TripleDes.Key, IV), CryptoStreamMode.Write))
                {
                    // The encrypted file is complete only when cs is disposed at the end of this
                    // block.
                    AppTools.Copy(xmlInputStream, cs);
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static Encripter()
        {
            // The RNG and both keys must be set before the Encryptor and Decryptor lines below,
            // whose first TripleDes access reads DECRIPTION_KEY. IV has already been set by its
            // field initializer, which runs before this body.
            _rng = new RNGCryptoServiceProvider();
            DECRIPTION_KEY = "000102030405060708090A0B0C0D0E0F1011121314151617";
            VALIDATION_KEY = "000102030405060708090A0B0C0D0E0F101112131415161718191A1B1C1D1E1F202122232425262728292A2B2C2D2E2F303132333435363738393A3B3C3D3E3F";
            Encryptor = TripleDes.CreateEncryptor();
            Decryptor = TripleDes.CreateDecryptor();
        }
    }
}
