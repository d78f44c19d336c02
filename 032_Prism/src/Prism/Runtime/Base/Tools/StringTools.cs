#region Using Directives

using System.Globalization;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Linq;
using System.Collections.Generic;

#endregion

namespace Prism.Runtime.Base.Tools
{
	public static class StringTools
	{
		#region Static Constructor

		[MethodImpl(MethodImplOptions.NoInlining)]
		static StringTools()
		{
			_md5 = System.Security.Cryptography.MD5.Create();	
		}
		#endregion
		#region Public Methods

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static unsafe int GetHashCode(string s)
		{
			if (string.IsNullOrEmpty(s))
				return 0;
			fixed (char* str = s)
			{
				char* chPtr = str;
				int num = 0x15051505;
				// The loop reads two chars per int, four chars per pass; an odd-length string's
				// last int also reads the pair ending in the terminating null char that fixed
				// strings carry.
				int num2 = num;
				int* numPtr = (int*)chPtr;
				for (int i = s.Length; i > 0; i -= 4)
				{
					num = (((num << 5) + num) + (num >> 0x1b)) ^ numPtr[0];
					if (i <= 2)
					{
						break;
					}
					num2 = (((num2 << 5) + num2) + (num2 >> 0x1b)) ^ numPtr[1];
					numPtr += 2;
				}
				// The result depends on the platform's int layout and shift of negative values, so
				// it is only stable within one process type; do not persist it across machines of
				// differing endianness.
				return (num + (num2 * 0x5d588b65));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string DecodeHex(string s)
		{
			if (string.IsNullOrEmpty(s))
				return string.Empty;

			// An odd-length input leaves the final char unread, since byte.Parse would fail on a
			// one-char slice only if reached; here Substring(i, 2) throws instead.
			byte[] bytes = new byte[s.Length / 2];
			for (int i = 0; i < s.Length; i += 2)
			{
				bytes[i >> 1] = byte.Parse(s.Substring(i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			}
			return System.Text.Encoding.UTF8.GetString(bytes);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string Remove(this string s, char[] chars)
		{
			var sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				if (!chars.Contains(s[i]))
					sb.Append(s[i]);

			}
			return sb.ToString();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string EncodeHex(string s)
		{
			if (string.IsNullOrEmpty(s))
				return string.Empty;

			byte[] bytes = UTF8Encoding.UTF8.GetBytes(s);
			StringBuilder sb = new StringBuilder(bytes.Length * 2);
			for (int i = 0; i < bytes.Length; i++)
			{
				sb.Append(bytes[i].ToString("X2"));
			}
			return sb.ToString();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string Hash(string s)
		{
			if (string.IsNullOrEmpty(s)) return string.Empty;
			byte[] bytes;
			lock (_md5) bytes = _md5.ComputeHash(System.Text.UnicodeEncoding.Unicode.GetBytes(s));
			StringBuilder sb = new StringBuilder(bytes.Length * 2);
			for (int i = 0; i < bytes.Length; i++)
			{
				sb.Append(bytes[i].ToString("X2"));
			}
			return sb.ToString();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string Hash_old(this string s)
		{
			if (string.IsNullOrEmpty(s)) return string.Empty;

			byte[] bytes;
			lock (_md5) bytes = _md5.ComputeHash(System.Text.UnicodeEncoding.Unicode.GetBytes(s));
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < bytes.Length; i++)
			{
				if ((bytes[i] & 0x01) != 0)
				{
					sb.Append((char)('A' + bytes[i] % 25));
				}
				else if ((bytes[i] & 0x02) != 0)
				{
					sb.Append((char)('0' + bytes[i] % 9));
				}
				else
				{
					sb.Append((char)('a' + bytes[i] % 25));

				}
			}
			return sb.ToString();
		}

		public readonly static System.Version MinVersionHexPhysicalNames = new System.Version(1, 2);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ToPhysicalString(this System.Guid g)
		{
			return GetPhysicalName(g.ToString());
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetUniqueUsingFormat(string name, IEnumerable<string> existing)
		{
			if (string.IsNullOrEmpty(name) || existing == null || name.IndexOf("{0}") < 0)
				return name;

			int counter = 1;
			// The plain name is tried first, with "{0}" filled with an empty string, so "Col{0}"
			// becomes "Col".
			string result = System.String.Format(name, System.String.Empty);
			// Matching is case-insensitive, so "Item" and "item" count as taken; the loop ends
			// only when the candidate is absent.
			while (existing.FirstOrDefault((s) => s.Equals(result, System.StringComparison.OrdinalIgnoreCase)) != null)
			{
				result = System.String.Format(name, counter.ToString());
				counter++;
			}
			return result;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetUnique(this string name, IEnumerable<string> existing)
		{
			if (string.IsNullOrEmpty(name) || existing == null ) 
				return name;

			int counter = 1;
			string result = name;
			while (existing.FirstOrDefault((s) => s.Equals(result, System.StringComparison.OrdinalIgnoreCase)) != null)
			{
				// Counters start at 1, so a taken "Name" becomes "Name1", then "Name2".
				result = System.String.Intern(name + counter.ToString());
				counter++;
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsEqual(this string[] array1, string[] array2)
		{
			// An empty array counts the same as null, so null and new string[0] compare equal.
			if (array1 != null && array1.Length == 0)
				array1 = null;

			if (array2 != null && array2.Length == 0)
				array2 = null;

			if (array1 == null && array2 == null)
				return true;

			if (array1 == null && array2 != null)
				return false;

			if (array2 == null && array1 != null)
				return false;

			if (array1.Length != array2.Length)
				return false;

			for (int i = 0; i < array1.Length; i++)
				if (!string.Equals(array1[i], array2[i], System.StringComparison.OrdinalIgnoreCase))
					return false;

			return true;
		}

		/// <summary>
		/// Compare two string with the same behaviour in regard of null value 
		/// => Return true if both are null
		/// => Return false is one is null and the other not
		/// => Return false is one is empty and the other not
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsEqualCaseSensitive(this string a, string b)
		{
			return IsEqual(a, b, true);
		}

		/// <summary>
		/// Compare two string with the same behaviour in regard of null value 
		/// => Return true if both are null
		/// => Return false is one is null and the other not
		/// => TReturn false is one is empty and the other not
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsEqualCaseInsensitive(this string a, string b)
		{
			return IsEqual(a, b, false);
		}

		/// <summary>
		/// Compare two string with the same behaviour in regard of null value 
		/// => Return true if both are null
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsEqual(this string a, string b, bool caseSensitive = false)
		{
			// Null and empty strings are treated as equal to each other.
			if (string.IsNullOrEmpty(a) && string.IsNullOrEmpty(b))
				return true;

			if (string.IsNullOrEmpty(a) || string.IsNullOrEmpty(b))
				return false;

			System.StringComparison opt = System.StringComparison.OrdinalIgnoreCase;

			if (caseSensitive)
				opt = System.StringComparison.Ordinal;

			return a.Equals(b, opt);
		}

		/// <summary>
		/// Returns the physical name of an entity
		/// Remove all characters that are invalid in SQL Server
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetPhysical(System.Version cloudVersion, string name)
		{
			// Older versions keep the length-preserving mapping so existing physical names stay
			// unchanged; from 1.2 on, the hex-style mapping is used.
			if (cloudVersion < MinVersionHexPhysicalNames)
				return ToCharactersOnlyKeepLength(name);
			else
				return GetPhysicalName(name);
		}

		/// <summary>
		/// Remove Diacritic
		/// All invalid characters in sqlserver and all diacritics are replaced by an alphanumerical value (based on the base64 value)
		/// The physical name are now unique
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetPhysicalName(this string s)
		{
			if (string.IsNullOrEmpty(s))
				return s;

			System.Text.StringBuilder physical = new System.Text.StringBuilder();
			// The fixed "a" prefix keeps names valid when the input starts with a digit or symbol;
			// "1x" gives "a1x".
			physical.Append("a"); // A Physical name must start with a character (prefix)

			for (int i = 0; i < s.Length; ++i)
			{
				if ((s[i] >= _aValue) && (s[i] <= _zValue) || ((s[i] >= _AValue) && (s[i] <= _ZValue)) || ((s[i] >= _zeroValue) && (s[i] <= _nineValue)))
				{
					physical.Append(s[i]);
				}
				else // Diacritical, unprintable, blank, etc..
				{
					// Each invalid char becomes four Base64 chars of its two UTF-16 bytes, low
					// byte first; '+' and '/' map to 'a', so distinct chars may share a code,
					// while the '=' padding always turns into 'a'.
					string hex = System.Convert.ToBase64String(new byte[] { (byte)s[i], (byte)(s[i] >> 8) });
					for (int j = 0; j < hex.Length; ++j)
					{
						if ((hex[j] >= _aValue) && (hex[j] <= _zValue) || ((hex[j] >= _AValue) && (hex[j] <= _ZValue)) || ((hex[j] >= _zeroValue) && (hex[j] <= _nineValue)))
						{
							physical.Append(hex[j]);
						}
						else
						{
							physical.Append('a');
						}
					}
				}
			}
			return physical.ToString();
		}

		/// <summary>
		/// Transform a name into a alpha-numerical english only string, without changing the length of the string
		/// <remarks>
		/// With an arbitrary rule, we replace special, accented or etc character into a alpha-numerical character from a-z or A-Z
		/// Theorically, the result can be the same values from source if the source contains only alpha-numerical character
		/// </remarks>
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ToCharactersOnlyKeepLength(this string s)
		{
			if (string.IsNullOrEmpty(s))
				return string.Empty;

			return ToCharactersOnlyKeepLength(s, int.MaxValue);
		}

		/// <summary>
		/// Transform a name into a alpha-numerical english only string, without changing the length of the string, starting with the begining of the string
		/// <remarks>
		/// With an arbitrary rule, we replace special, accented or etc character into a alpha-numerical character from a-z or A-Z
		/// Theorically, the result can be the same values from source if the source contains only alpha-numerical character
		/// </remarks>
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ToCharactersOnlyKeepLength(this string s, int maxLength)
		{
			if (string.IsNullOrEmpty(s))
				return s;

			// Only spaces are trimmed, and the array is sized after trimming, so when maxLength is
			// shorter than the input, the unfilled tail stays as '\0' chars in the result.
			s = s.Trim(' ');
			char[] chars = new char[s.Length];

			for (int i = 0; i < s.Length; ++i)
			{
				if (i == maxLength)
					break;

				chars[i] = GetCharacter(s[i]);
			}
			return new string(chars);
		}

		#endregion

		#region Private Methods

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static char GetCharacter(char c)
		{
			int i = (int)c;

			// A-Z or a-z
			if ((i >= _aValue) && (i <= _zValue) || ((i >= _AValue) && (i <= _ZValue)))
			{
				return c;
			}

			// Control characters
			else if (i < 32)
			{
				// Control codes 0..31 map to 'A'..'U'; code 31 gives 'A' + 20 = 'U'.
				return (char)(_AValue + (int)((float)i / 1.5f));
			}

			// ! # $ % & ' ( ) * + , - . /
			else if ((i >= 32) && (i <= 47))
			{
				return (char)(_aValue + (i - 32));
			}

			// 0
			else if (i >= _zeroValue && i <= 48)
			{
				return (char)(_AValue + int.Parse("" + c));
			}

			// 1 ... 9 : ; < = > ? @
			else if ((i > 48) && (i < _AValue))
			{
				return (char)(_aValue + (i - 48));
			}

			// [ \ ] ^ _ `
			else if (i > _ZValue && i <= _aValue)
			{
				// '[' (91) gives 'b', and '`' (96) gives 'g'; 'a' itself is caught by the first
				// test.
				return (char)(_aValue + (i - _ZValue));
			}


			// Codes above 'z' are shifted down by 32 repeatedly until they land in one of the
			// ranges above; 'é' (233) steps through 201, 169, 137, 105 and returns 'i'.
			return GetCharacter((char)(i - 32));
		}

		#endregion

		#region Private fields
		private readonly static int _zValue = System.Text.Encoding.UTF8.GetBytes("z")[0];
		private readonly static int _ZValue = System.Text.Encoding.UTF8.GetBytes("Z")[0];
		private readonly static int _aValue = System.Text.Encoding.UTF8.GetBytes("a")[0];
		private readonly static int _AValue = System.Text.Encoding.UTF8.GetBytes("A")[0];
		private readonly static int _zeroValue = System.Text.Encoding.UTF8.GetBytes("0")[0];
		private readonly static int _nineValue = System.Text.Encoding.UTF8.GetBytes("9")[0];

		private static System.Security.Cryptography.MD5 _md5;
		#endregion
	}
}
