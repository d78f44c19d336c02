/*
 * Produces keyed HMAC-SHA1 digests using the configured validation key decoded from hex, and
 * returns the digest of text input as Base64 of its UTF-16 bytes. The static constructor checks
 * that security settings exist before it reads the key.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using LanveRel.InformationSharing;
using Prism.PAS.Configuration;

namespace Prism.Web.AppServices.Http.Security {

	public class Hash : SettingsBase {

		#region Private fields
		private static string vKey = string.Empty;
		#endregion

		#region Constructors and Destructor
		static Hash() {
			SettingsBase.Validate();
			vKey = SecurityConfigHelper.Handler.ValidationKey;
		}
		#endregion

		#region Internal Methods
		internal static byte[] ComputeHash(byte[] data) {
			HMACSHA1 hMACSHA1 = new HMACSHA1 {
				Key = Utils.HexToByte(vKey)
			};
			return hMACSHA1.ComputeHash(data);
		}

		internal static string ComputeHash(string data) {
			return Convert.ToBase64String(ComputeHash(Encoding.Unicode.GetBytes(data)));
		}
		#endregion

	}
	public class Utils {
		/// <summary>
		/// Reads two hex digits per byte, e.g. "0aff" gives {0x0A, 0xFF}; an odd trailing digit is
		/// dropped.
		/// </summary>
		internal static byte[] HexToByte(string hexString) {
			byte[] byteArray = new byte[hexString.Length / 2];
			for (int i = 0; i < byteArray.Length; i++) {
				byteArray[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
			}
			return byteArray;
		}
	}
}
