/*
 * Encrypts and decrypts data with Triple DES using the configured decryption key and a fresh
 * random 8-byte IV for each message. The encrypted form is the ciphertext followed by the IV and
 * then the plaintext length as a 4-byte integer, so DecryptData recovers both from the tail. The
 * string overloads use UTF-16 text and Base64 transport. The static constructor validates settings
 * and loads the key before any method runs.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using LanveRel.InformationSharing;
using Prism.PAS.Configuration;

namespace Prism.Web.AppServices.Http.Security {

	public class Symmetric : SettingsBase {

		#region Private Fields
		private static TripleDESCryptoServiceProvider _tripleDes;
		#endregion

		#region Protected - Private Properties
		private static TripleDESCryptoServiceProvider TripleDes {
			get {
				if (Symmetric._tripleDes == null) {
					TripleDESCryptoServiceProvider tripleDes = new TripleDESCryptoServiceProvider();
					int keyLength = tripleDes.Key.Length;
					string key = Symmetric.dec_key;
					// The hex key is doubled until it is long enough, then cut to twice the key
					// length in bytes; e.g. a 24-byte key needs 48 hex digits, so a 16-digit key
					// grows to 64 and keeps the first 48.
					while (key.Length / 2 < keyLength) {
						key += key;
					}
					tripleDes.Key = Utils.HexToByte(key.Substring(0, keyLength * 2));
					Symmetric._tripleDes = tripleDes;
				}
				return Symmetric._tripleDes;
			}
		}
		#endregion

		#region Constructors and Destructors
		static Symmetric() {
			Symmetric._rng = new RNGCryptoServiceProvider ();
			Symmetric.dec_key = string.Empty;
			SettingsBase.Validate();

            Symmetric.dec_key = SecurityConfigHelper.Handler.DecryptionKey;
		}
		#endregion

		#region Public Methods
		public static byte[] DecryptData(byte[] data) {
			byte[] result;
			byte[] array = new byte[8];
			// Reads back the layout EncryptData writes: the IV sits in the 8 bytes before the last
			// 4, and the length in the last 4. E.g. 5 plaintext bytes pad to 8 bytes of
			// ciphertext, giving 20 bytes with the IV at 8..15 and the length at 16..19.
			Array.Copy(data, data.Length - 12, array, 0, 8);
			int num = BitConverter.ToInt32(data, data.Length - 4);
			// A stored length more than twice the input size returns null instead of allocating
			// that buffer.
			if (num > data.Length * 2) {
				result = null;
			} else {
				byte[] array2 = new byte[num];
				using (MemoryStream memoryStream = new MemoryStream(data, 0, data.Length - 12))
				{
					using (CryptoStream cryptoStream = new CryptoStream(memoryStream, Symmetric.TripleDes.CreateDecryptor(Symmetric.TripleDes.Key, array), CryptoStreamMode.Read))
					{
						cryptoStream.Read(array2, 0, num);
						result = array2;
					}
				}
			}
			return result;
		}

		public static string DecryptData(string data) {
			byte[] array = Convert.FromBase64String(data);
			return Encoding.Unicode.GetString(Symmetric.DecryptData(array));
		}

		public static byte[] EncryptData(byte[] data) {
            byte[] result;
			using (MemoryStream memoryStream = new MemoryStream())
			{
				byte[] randomByteKey = Symmetric.GetRandomByteKey(8);
				using (CryptoStream cryptoStream = new CryptoStream(memoryStream, Symmetric.TripleDes.CreateEncryptor(Symmetric.TripleDes.Key, randomByteKey), CryptoStreamMode.Write))
				{
					cryptoStream.Write(data, 0, data.Length);
					cryptoStream.FlushFinalBlock();
					long length = memoryStream.Length;
					byte[] bytes = BitConverter.GetBytes(data.Length);
					byte[] array = new byte[length + 12L];
					Array.Copy(memoryStream.ToArray(), array, length);
					Array.Copy(randomByteKey, 0L, array, length, 8L);
					Array.Copy(bytes, 0L, array, length + 8L, 4L);
					result = array;
				}
			}
			return result;
		}

		public static string EncryptData(string data) {
			return Convert.ToBase64String(Symmetric.EncryptData(Encoding.Unicode.GetBytes(data)));
		}
		#endregion

		#region Private Fields
		private static RNGCryptoServiceProvider _rng;
		private static string dec_key = string.Empty;
		#endregion

		#region Helper Methods
		public static byte[] GetRandomByteKey(int byteLength) {
			byte[] array = new byte[byteLength];
			Symmetric._rng.GetBytes(array);
			return array;
		}
		#endregion
	}
}
