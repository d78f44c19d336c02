/*
 * Provides symmetric encryption, decryption and hashing helpers. A lazily built Triple DES
 * provider, keyed from a hex string, encrypts byte packets of ciphertext, IV and plain length, and
 * decrypts XML files. An HMACSHA1 keyed from a second hex string hashes data. RC2 encrypts and
 * decrypts strings through a Base64 packet of IV, ciphertext length and ciphertext. Rijndael
 * decrypts Base64 input whose first block is the IV. The Triple DES and RC2 paths draw their IVs
 * from one shared random generator, and Encrypt and Decrypt must be used as a pair because Decrypt
 * reads the exact layout Encrypt writes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace Prism.Runtime.Base.Oxygen
{
    /// <summary>
    /// Encripter: Performs XML and other object encryption/descryption ...
    /// </summary>
    public class Encripter
    {

        #region Oxygen Prism
        /// <summary>
        /// IV length in bytes for the Triple DES paths, and the size of the IV slot in EncryptData
        /// packets.
        /// </summary>
        private const int EncryptionByteKeySize = 8; // bytes
        private const int EncryptionBitKeySize = EncryptionByteKeySize * 8;
        private const int KeySize = 128;
        /// <summary>
        /// Passed through KeyFromString, which fits its UTF-8 bytes to a 16-byte AES key.
        /// </summary>
        private const string Key = "PLACEHOLDER_KEY_";
        /// <summary>
        /// Backing field for TripleDes, filled on first access.
        /// </summary>
        private static TripleDESCryptoServiceProvider _tripleDes;
        /// <summary>
        /// Shared random source behind every IV made by GetRandomByteKey.
        /// </summary>
        private static RNGCryptoServiceProvider _rng = new RNGCryptoServiceProvider();
        /// <summary>
        /// Hex text that the TripleDes getter repeats until it covers the provider's key length and
        /// then parses two digits per byte.
        /// </summary>
        private static string DECRIPTION_KEY = "0123456789ABCDEFFEDCBA98765432100011223344556677";
        /// <summary>
        /// Parsed by HexToByte into the HMACSHA1 key on every ComputeHash call.
        /// </summary>
        private static string VALIDATION_KEY = "00112233445566778899AABBCCDDEEFF00112233445566778899AABBCCDDEEFF00112233445566778899AABBCCDDEEFF00112233445566778899AABBCCDDEEFF";
        /// <summary>
        /// Used only by GetDecryptedXDoc, so the files it reads must have been encrypted with this
        /// same IV and key.
        /// </summary>
        private static byte[] IV = new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 };
        /// <summary>
        /// Static initializers run in textual order, so these call the TripleDes getter only after
        /// _rng and DECRIPTION_KEY above are set; moving them higher would make the getter read
        /// null fields.
        /// </summary>
        private static readonly ICryptoTransform Encryptor = TripleDes.CreateEncryptor();
        private static readonly ICryptoTransform Decryptor = TripleDes.CreateDecryptor();

        private static TripleDESCryptoServiceProvider TripleDes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (_tripleDes == null)
                {
                    _tripleDes = new TripleDESCryptoServiceProvider();
                    // The provider's default key length sets how many hex digits are needed: a
                    // 24-byte key needs 48 digits.
                    var keyByteSize = _tripleDes.Key.Length;
                    var desKey = DECRIPTION_KEY;

                    // Doubles the hex text until it holds at least keyByteSize bytes of digits;
                    // Substring then keeps exactly keyByteSize * 2 digits.
                    while (desKey.Length / 2 < keyByteSize)
                        desKey += desKey;

                    _tripleDes.Key = HexToByte(desKey.Substring(0, keyByteSize * 2));
                    // EncryptData and GetDecryptedXDoc pass their own IV to
                    // CreateEncryptor/CreateDecryptor, so this random IV is not used on those
                    // paths.
                    _tripleDes.IV = GetRandomByteKey(EncryptionByteKeySize);
                }

                return _tripleDes;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static byte[] ComputeHash(byte[] data)
        {
            byte[] retVal = null;

            // A new HMAC is built per call, so calls share no hash state; the result is a 20-byte
            // digest.
            using (var hashAlgorrithm = new HMACSHA1())
            {
                hashAlgorrithm.Key = HexToByte(VALIDATION_KEY);
                retVal = hashAlgorrithm.ComputeHash(data);
            }

            return retVal;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string ComputeHash(string data)
        {
            // The string is hashed as UTF-16LE bytes, and Base64 of the 20-byte digest gives 28
            // characters.
            return Convert.ToBase64String(ComputeHash(Encoding.Unicode.GetBytes(data)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static byte[] HexToByte(string hexString)
        {
            // Integer division drops an odd trailing digit: "0A1" gives one byte, 0x0A. A non-hex
            // pair throws FormatException.
            var retVal = new byte[hexString.Length / 2];

            for (var i = 0; i < retVal.Length; i++)
                retVal[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);

            return retVal;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] EncryptData(byte[] data)
        {
            byte[] results;

            using (var ms = new MemoryStream())
            {
                // A fresh random 8-byte IV for each call, carried inside the packet.
                var iv = GetRandomByteKey(EncryptionByteKeySize);

                using (var cs = new CryptoStream(ms, TripleDes.CreateEncryptor(TripleDes.Key, iv), CryptoStreamMode.Write))
                {
                    cs.Write(data, 0, data.Length);
                    // Padding is added here, so ms.Length rounds up to the 8-byte block: 10 input
                    // bytes give 16 bytes of ciphertext and a 16 + 8 + 4 = 28-byte packet.
                    cs.FlushFinalBlock(); //writes the final state and clears the buffer

                    var csLength = ms.Length;
                    // The plain length is stored in the machine's byte order as the last 4 bytes
                    // of the packet, after the ciphertext and IV.
                    var rawDataLength = BitConverter.GetBytes(data.Length);
                    var encryptedDataPacket = new byte[csLength + EncryptionByteKeySize + 4];
                    Array.Copy(ms.ToArray(), encryptedDataPacket, csLength);
                    Array.Copy(iv, 0, encryptedDataPacket, csLength, EncryptionByteKeySize);
                    Array.Copy(rawDataLength, 0, encryptedDataPacket, csLength + EncryptionByteKeySize, 4);

                    results = encryptedDataPacket;
                }
            }

            return results;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string EncryptData(string data)
        {
            // Encodes the text as UTF-16LE before encryption, then Base64-encodes the whole
            // packet.
            return Convert.ToBase64String(EncryptData(Encoding.Unicode.GetBytes(data)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] GetRandomByteKey(int byteLength)
        {
            var key = new byte[byteLength];
            // Fills the array with cryptographically random bytes.
            _rng.GetBytes(key);
            return key;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XDocument GetDecryptedXDoc(string xmlFilePath)
        {
            XDocument xdoc = null;

            try
            {
                using (var fs = File.Open(xmlFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    // Decrypts while reading, using the TripleDes key and the fixed IV.
                    using (var cs = new CryptoStream(fs, TripleDes.CreateDecryptor(TripleDes.Key, IV), CryptoStreamMode.Read))
                    {
                        xdoc = XDocument.Load(cs, LoadOptions.PreserveWhitespace);
                    }
                }
            }
            catch (Exception)
            {
                // On any failure, such as bad padding or text that is not XML, the file is
                // reloaded as plain XML. This call throws if the file is also not valid plain XML
                // or cannot be opened.
                xdoc = XDocument.Load(xmlFilePath, LoadOptions.PreserveWhitespace);
            }

            return xdoc;
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SymmetricAlgorithm GenerateEncryptionAlgorithm(byte[] iv, string key)
        {
            var algorithm = RC2.Create();
            // RC2 with a 64-bit key expects 8 key bytes. GetKey supplies 8 characters, which are 8
            // UTF-8 bytes only when they are ASCII.
            algorithm.KeySize = 64;
            algorithm.Key = Encoding.UTF8.GetBytes(GetKey(key));
            // The IV must match RC2's 8-byte block.
            algorithm.IV = iv;
            return algorithm;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static string GetKey(string key)
        {
            // Shorter keys are extended by cycling their own characters: "abc" becomes "abcabcab".
            // An empty key throws DivideByZeroException at the modulo, and a null key throws when
            // Length is read.
            if (key.Length < 8)
            {
                var buf = new StringBuilder(key);
                var idx = 0;

                while (buf.Length < 8)
                {
                    buf.Append(buf[idx++ % buf.Length]);
                }

                key = buf.ToString();
            }
            else if (key.Length > 8)
            {
                // Longer keys keep only their first 8 characters.
                key = key.Substring(0, 8);
            }

            return key;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Encrypt(string data, string key)
        {
            var unencryptedSource = Encoding.Unicode.GetBytes(data);
            var iv = GetRandomByteKey(8);
            string encryptedResults = null;

            using (var algorithm = GenerateEncryptionAlgorithm(iv, key))
            {
                using (var encryptor = algorithm.CreateEncryptor())
                {
                    using (var ms = new MemoryStream())
                    {
                        using (var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                        {
                            // Write encrypted message...
                            cs.Write(unencryptedSource, 0, unencryptedSource.Length);
                            cs.FlushFinalBlock();
                            var encryptedMessageBytes = ms.ToArray();
                            // Stores the ciphertext length, not the plain length, which Decrypt
                            // uses to size its read.
                            var machineKeyLengthBytes = BitConverter.GetBytes(encryptedMessageBytes.Length);
                            // Decrypt expects this layout: IV in bytes 0–7, the length in bytes
                            // 8–11, and the ciphertext from byte 12.
                            encryptedResults = Convert.ToBase64String(iv.AppendWith(machineKeyLengthBytes, encryptedMessageBytes).ToArray());
                        }
                    }
                }
            }

            return encryptedResults;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Decrypt(string data, string key)
        {
            var inputBuffer = Convert.FromBase64String(data);
            var iv = inputBuffer.Take(8).ToArray();
            var machineKeyLength = BitConverter.ToInt32(inputBuffer.Skip(8).Take(4).ToArray(), 0);
            // Sized to the ciphertext length, which is at least the plain length because of
            // padding.
            var encryptedBytes = new byte[machineKeyLength];

            using (var ms = new MemoryStream(inputBuffer, 12, machineKeyLength))
            {
                using (var algorithm = GenerateEncryptionAlgorithm(iv, key))
                {
                    using (var encryptor = algorithm.CreateDecryptor())
                    {
                        using (var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Read))
                        {
                            // Reads decrypted bytes into the buffer. Because the plain text is
                            // shorter than the ciphertext, the tail of the buffer stays zero.
                            cs.Read(encryptedBytes, 0, machineKeyLength);
                        }
                    }
                }
            }

            var mess = Encoding.Unicode.GetString(encryptedBytes);
            // Each pair of zero bytes decodes as one '\0'. For example, "hello" is 10 bytes and is
            // encrypted to 16, so 6 zero bytes remain and 3 '\0' characters are trimmed. Leading
            // '\0' characters are trimmed too.
            return mess.Trim(new [] { '\0' });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DecryptFirewalledFromWeb(string plainStr)
        {
            string returnString;

            // 128-bit AES key with zero padding, so the decrypted output can end in zero bytes.
            using (var aesRijndaelManaged = new RijndaelManaged() { KeySize = 128, Key = KeyFromString(Key, 128), Padding = PaddingMode.Zeros })
            {
                using (var encryptedMemoryStream = new MemoryStream(System.Convert.FromBase64String(plainStr)))
                {
                    // The first block-size bytes of the decoded input (16 bytes) are the IV, and
                    // the rest of the input is ciphertext.
                    var initVectorBytes = new byte[aesRijndaelManaged.IV.Length];
                    encryptedMemoryStream.Read(initVectorBytes, 0, initVectorBytes.Length);
                    aesRijndaelManaged.IV = initVectorBytes;

                    using (var aesDecrypt = new CryptoStream(encryptedMemoryStream, aesRijndaelManaged.CreateDecryptor(), CryptoStreamMode.Read))
                    {
                        using (var output = new StreamReader(aesDecrypt, Encoding.UTF8))
                        {
                            returnString = output.ReadToEnd();
                            // Removes the trailing '\0' characters that come from the zero
                            // padding.
                            return returnString.TrimEnd(new [] { '\0' });
                        }
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] KeyFromString(string key, int keyBits)
        {
            byte[] keyBytes = Encoding.UTF8.GetBytes(key);
            byte[] validatedKey = new byte[keyBits / 8];
            // Copies as many bytes as both arrays allow: a 5-byte key fills 5 bytes and leaves 11
            // zeros, and bytes beyond 16 are dropped.
            for (int i = 0, j = 0; i < validatedKey.Length && j < keyBytes.Length; i++, j++)
            {
                validatedKey[i] = keyBytes[j];
            }

            return validatedKey;
        }
    }
}
