/*
 * Provides reversible Triple DES encryption of bytes and strings, HMAC-SHA1 hashing, random bytes
 * and Base64 decoding, with keys read from the security configuration through
 * SecurityConfigHelper.Handler. The Triple DES provider is built from DecryptionKey on first use
 * and cached in a static field, so later changes to that setting are not picked up. The HMAC key,
 * by contrast, is read from ValidationKey on every hash. EncryptData appends the 8-byte random IV
 * and a 4-byte plaintext length to the ciphertext, and DecryptData reads both back from that tail,
 * so the two methods must keep the same layout.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

using Prism.PAS.Configuration;

namespace Prism.PAS.Security {
    /// <summary>
    /// Simple helper for encrypting/decrypting and hashing wherein it uses
    /// key information retrieved from the security configuration.
    /// </summary>
    public class SecurityHelper {

        /// <summary>
        /// One shared generator supplies GetRandomByteKey, which produces the IV for each
        /// encryption.
        /// </summary>
        static RNGCryptoServiceProvider _rng = new RNGCryptoServiceProvider();

        private static SecurityHelper _instance;
        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>The instance.</value>
        public static SecurityHelper Instance {
            // Creates the single instance on first access and returns that same object on later
            // accesses.
            get {
                if (_instance == null) {
                    _instance = new SecurityHelper();
                }
                return _instance;
            }
        }

        private static TripleDESCryptoServiceProvider _tripleDes;
        private static TripleDESCryptoServiceProvider TripleDes {
            get {
                if (_tripleDes == null) {
                    TripleDESCryptoServiceProvider tripleDes = new TripleDESCryptoServiceProvider();
                    // A fresh provider has the default 192-bit key, so keyLength is 24 and the hex
                    // key must supply 48 characters.
                    int keyLength = tripleDes.Key.Length;

                    // Create a long enough key that there is enough data to create a byte[].
                    // Note: two hex characters equate to one byte. 
                    string key = SecurityConfigHelper.Handler.DecryptionKey;
                    // Doubles the hex string until it holds at least two characters per key byte.
                    // For example, a 20-character key becomes 40, then 80 characters, and the
                    // first 48 are used.
                    while (key.Length / 2 < keyLength) {
                        key += key;
                    }

                    // Takes exactly keyLength * 2 hex characters so that HexToByte yields
                    // keyLength bytes; the cached provider keeps this key for the rest of the
                    // process.
                    tripleDes.Key = HexToByte(key.Substring(0, keyLength * 2));
                    _tripleDes = tripleDes;
                }
                return _tripleDes;
            }
        }

        internal static byte[] ComputeHash(byte[] data) {
            HMACSHA1 hmacsha1 = new HMACSHA1();

            // Converts the ValidationKey hex string into the HMAC key; an odd trailing digit is
            // dropped by HexToByte.
            hmacsha1.Key = HexToByte(Prism.PAS.Configuration.SecurityConfigHelper.Handler.ValidationKey);

            return hmacsha1.ComputeHash(data);
        }

        internal static string ComputeHash(string data) {
            // Hashes the UTF-16 bytes of the string and returns Base64; the 20-byte HMAC-SHA1
            // result becomes 28 Base64 characters.
            return Convert.ToBase64String(ComputeHash(Encoding.Unicode.GetBytes(data)));
        }

        /// <summary>
        /// Converts each pair of hex digits into one byte, so "0aFF" gives { 0x0A, 0xFF }. A
        /// trailing odd digit is ignored, and a pair that is not hex makes Convert.ToByte throw
        /// FormatException.
        /// </summary>
        internal static byte[] HexToByte(string hexString) {
            byte[] returnBytes = new byte[hexString.Length / 2];
            for (int i = 0; i < returnBytes.Length; i++)
                returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);

            return returnBytes;
        }

        /// <summary>
        /// Expects the layout ciphertext, then the 8-byte IV, then the 4-byte plaintext length in
        /// BitConverter's byte order. For example, 16 bytes of ciphertext give a 28-byte input,
        /// with the IV at offsets 16 to 23 and the length at offsets 24 to 27.
        /// </summary>
        public byte[] DecryptData(byte[] data) {
            byte[] initVector = new byte[8];
            Array.Copy(data, data.Length - 12, initVector, 0, 8);
            int length = BitConverter.ToInt32(data, data.Length - 4);
            byte[] plainTextData = new byte[length];

            // Only the first Length - 12 bytes are fed to the decryptor. The stored length sizes
            // the result, so padding is not returned.
            using (MemoryStream ms = new MemoryStream(data, 0, data.Length - 12)) {
                using (CryptoStream cs = new CryptoStream(ms, TripleDes.CreateDecryptor(TripleDes.Key, initVector), CryptoStreamMode.Read)) {
                    cs.Read(plainTextData, 0, length);
                }
            }
            return plainTextData;
        }
        public string DecryptData(string data) {
            // Expects Base64 of the byte layout above and decodes the plaintext as UTF-16, which
            // matches EncryptData(string).
            return Encoding.Unicode.GetString(DecryptData(Convert.FromBase64String(data)));
        }

        public byte[] EncryptData(byte[] data) {
            byte[] encryptedText;

            using (MemoryStream ms = new MemoryStream()) {
                // Uses a fresh random IV on every call, so encrypting the same text twice gives
                // different output.
                byte[] initVector = GetRandomByteKey(8);

                using (CryptoStream cs = new CryptoStream(ms, TripleDes.CreateEncryptor(TripleDes.Key, initVector), CryptoStreamMode.Write)) {
                    cs.Write(data, 0, data.Length);
                    // FlushFinalBlock writes the padded last block, so ms.Length is the full
                    // ciphertext length before the tail is appended. For example, 10 input bytes
                    // become 16 bytes of ciphertext and 28 bytes in all.
                    cs.FlushFinalBlock();

                    long len = ms.Length;
                    // Stores the original plaintext length rather than the padded one, so
                    // DecryptData returns exactly the bytes that went in.
                    byte[] lenBytes = BitConverter.GetBytes(data.Length);
                    byte[] encryptedData = new byte[len + 12];
                    Array.Copy(ms.ToArray(), encryptedData, len);
                    Array.Copy(initVector, 0, encryptedData, len, 8);
                    Array.Copy(lenBytes, 0, encryptedData, len + 8, 4);
                    encryptedText = encryptedData;
                }
            }
            return encryptedText;
        }
        public string EncryptData(string data) {
            // Encrypts the UTF-16 bytes of the string and returns Base64; UserManager stores
            // passwords in this form.
            return Convert.ToBase64String(EncryptData(Encoding.Unicode.GetBytes(data)));
        }

        public static byte[] GetRandomByteKey(int byteLength) {
            var keyByteCount = new byte[byteLength];
            _rng.GetBytes(keyByteCount);

            return keyByteCount;
        }

        /// <summary>
        /// Decode from base64 to a plain string
        /// </summary>
        /// <param name="encoded"></param>
        /// <returns></returns>
        public string DecodeBase64(string encoded) {
            // Decodes the bytes as UTF-8, unlike the UTF-16 used by the string overloads of
            // EncryptData and DecryptData.
            byte[] bt = Convert.FromBase64String(encoded);
            return Encoding.UTF8.GetString(bt);
        }
    }
}
