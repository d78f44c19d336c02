/*
 * Keeps a set of named values in a PropertyBag and turns them to and from one Base64 string. Save
 * writes each non-null value as an XML attribute holding its type name and culture-formatted text,
 * then encrypts that XML with RC2. Load decrypts, parses the XML and converts each attribute back
 * to a typed value. The instance that loads needs the same key as the one that saved, because
 * SetKey derives the cipher key from it; the per-call IV travels inside the string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Tools;

namespace Prism.Runtime.Base
{
	/// <summary>
	/// Indicates that an encryption method with UNICODE encoding is used to secure communication between the client and the license server
	/// </summary>
	public class EncryptedDictionary
	{
		#region constants

		/// <summary>
		/// Key length in characters. For ASCII keys this is 8 bytes, matching the 64-bit RC2 key
		/// size below. It also fixes the IV length written at the front of each encrypted blob.
		/// </summary>
		private const int EncryptionByteKeySize = 8;
		private static readonly int EncryptionBitKeySize = 64;
		/// <summary>
		/// Joins the type name and the value text inside one attribute, as in System.Int32;//42.
		/// </summary>
		private static readonly string XmlAttributeValueSeparator = ";//";
		private static readonly string[] XmlAttributeValueSeparatorArr = new[] { XmlAttributeValueSeparator };

		#endregion constants

		#region fields

		private string _key;
		private PropertyBag _values;

		#endregion fields

		#region constructors

		/// <summary>
		/// A light weight license object container that facilitates license content encryption (in mime format) and the decryption of the content that arrives from a license server
		/// </summary>
		/// <param name="values">the initial values to be set</param>
		public EncryptedDictionary(string key, params Tuple<string, object>[] values)
		{
			_values = new PropertyBag();
			SetKey(key);
			if (values != null)
			{
				foreach (var item in values)
				{ this[item.Item1] = item.Item2; }
			}
		}

		#endregion constructors

		#region counters

		public int Count { get { return _values.Count; } }

		public bool IsEmpty { get { return _values.IsEmpty; } }

		#endregion counters

		#region methods

		private void SetKey(string key)
		{
			PrismNullArgumentException.VerifyNotNullOrEmpty(key, "key");
			// Short keys are repeated cyclically up to 8 characters, so abc becomes abcabcab.
			// Longer keys keep only their first 8 characters.
			if (key.Length < EncryptionByteKeySize)
			{
				var keyBuilder = new StringBuilder(key);
				var index = 0;
				while (keyBuilder.Length < EncryptionByteKeySize)
				{ keyBuilder.Append(keyBuilder[index++ % keyBuilder.Length]); }
				key = keyBuilder.ToString();
			}
			else if (key.Length > EncryptionByteKeySize)
			{ key = key.Substring(0, EncryptionByteKeySize); }
			_key = key;
		}

		private bool TryConvertValueToString(string property, object value, out string propertyValue)
		{
			propertyValue = null;
			// Null values and empty names yield false, so Save never writes them.
			if (value == null || string.IsNullOrEmpty(property))
			{ return false; }
			propertyValue = value.GetType().ToString() + XmlAttributeValueSeparator + Convert.ToString(value, Culture.PrismDefaultCulture);
			return true;
		}

		private bool TryParseXmlAttributeValue(string attCompoundValue, out Type type, out object value)
		{
			value = null;
			type = null;
			// With RemoveEmptyEntries and the two-part check, an empty value text or a value
			// containing the separator yields false, and Load drops that attribute.
			var comb = attCompoundValue.Split(XmlAttributeValueSeparatorArr, StringSplitOptions.RemoveEmptyEntries);
			if (comb.Length != 2)
			{ return false; }

			// An unresolvable type name makes Load skip the attribute instead of failing.
			type = Type.GetType(comb[0]);
			if (type == null)
			{ return false; }
			value = Convert.ChangeType(comb[1], type, Culture.PrismDefaultCulture);
			return true;
		}

		private SymmetricAlgorithm GenerateEncryptionAlgorithm(byte[] iv)
		{
			var encryptionAlg = RC2.Create();
			encryptionAlg.KeySize = EncryptionBitKeySize;
			encryptionAlg.Key = Encoding.UTF8.GetBytes(_key);
			encryptionAlg.IV = iv;
			return encryptionAlg;
		}

		private string Encrypt(string data)
		{
			var encByteContent = Encoding.Unicode.GetBytes(data);
			// This 8-byte value is used as the IV, not as the key, and is stored in the clear at
			// the start of the output.
			var encByteKey = Encripter.GetRandomByteKey(EncryptionByteKeySize);
			string result = null;
			using (var encryptionAlg = GenerateEncryptionAlgorithm(encByteKey))
			{
				using (var encryptor = encryptionAlg.CreateEncryptor())
				{
					using (var ms = new MemoryStream())
					{
						using (var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
						{
							cs.Write(encByteContent, 0, encByteContent.Length);
							// Flushing the final block writes the padding before the buffer is
							// read; without it the last block would be missing from the output.
							cs.FlushFinalBlock();

							var encContent = ms.ToArray();
							var encContentLenByte = BitConverter.GetBytes(encContent.Length);

							// Output layout is IV (8 bytes), ciphertext length (4 bytes,
							// BitConverter byte order), then ciphertext; Decrypt reads these back
							// in the same order.
							result = Convert.ToBase64String(encByteKey.AppendWith(encContentLenByte, encContent).ToArray());
						}
					}
				}
			}

			return result;
		}

		private string Decrypt(string data)
		{
			// decompose the string content in the <encKey, encLen, Data> decryption context
			var encContentDecomposed = Convert.FromBase64String(data);
			var encByteKey = encContentDecomposed.Take(EncryptionByteKeySize).ToArray();
			var encContentLen = BitConverter.ToInt32(encContentDecomposed.Skip(EncryptionByteKeySize).Take(4).ToArray(), 0);
			var content = new byte[encContentLen];

			// Offset 12 skips the 8 IV bytes and the 4 length bytes.
			using (var ms = new MemoryStream(encContentDecomposed, 12, encContentLen))
			{
				using (var encryptionAlg = GenerateEncryptionAlgorithm(encByteKey))
				{
					using (var encryptor = encryptionAlg.CreateDecryptor())
					{
						using (var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Read))
						{ cs.Read(content, 0, encContentLen); }
					}
				}
			}

			// The buffer is sized to the ciphertext length, which is longer than the plaintext
			// once padding is removed. The unused bytes stay zero and are trimmed here.
			return Encoding.Unicode.GetString(content).Trim(new[] { '\0' });
		}

		#endregion methods

		#region value indexer

		public object this[string key]
		{ get { return _values.GetValue(key); } set { Add(key, value); } }

		public void Add(string key, object value)
		{
			_values.SetValue(key, value);
		}

		public bool Remove(string key)
		{
			return _values.RemoveProperty(key);
		}

		public T Get<T>(string propertyName, T defaultValue)
		{
			T value;
			if (!TryGet(propertyName, out value))
			{ return defaultValue; }
			return value;
		}

		public T Get<T>(string propertyName)
		{
			return Get<T>(propertyName, default(T));
		}

		public bool TryGet<T>(string propertyName, out T result)
		{
			return _values.TryGetValue(propertyName, out result);
		}

		#endregion value indexer

		#region load/save

		/// <summary>
		/// Loads license content from a serialized version
		/// </summary>
		/// <param name="content">the string xml license content</param>
		/// <returns>the liecnse property bag</returns>
		public EncryptedDictionary Load(string content)
		{
			// The bag is cleared first, so an empty input or a failed load leaves the dictionary
			// empty.
			_values = new PropertyBag();	// state reset
			if (string.IsNullOrEmpty(content))
			{ return this; }
			XElement elem = null;
			try
			{
				// Any failure in Base64 decoding, decryption or XML parsing is reported as the
				// same LicenseException, without the inner error.
				elem = XElement.Parse(Decrypt(content));
			}
			catch
			{ throw new LicenseException("Invalid license content"); }
			if (elem == null)
			{ throw new LicenseException(string.Format("Invalid content: {0}", content)); }

			Type type;
			object value;
			foreach (var att in elem.Attributes())
			{
				if (TryParseXmlAttributeValue(att.Value, out type, out value))
				{ _values.SetValue(att.Name.LocalName.ToLower(), value); }
			}

			return this;
		}

		/// <summary>
		/// Save the license object to a string content
		/// </summary>
		/// <returns>save the object content</returns>
		public string Save()
		{
			var elem = new XElement("d");
			string propertyValue;
			foreach (var property in _values.AllProperties())
			{
				if (TryConvertValueToString(property, _values.GetValue(property), out propertyValue))
				{ elem.SetAtt(property, propertyValue); }
			}

			string result = null;
			try
			{ result = Encrypt(elem.ToString(SaveOptions.None)); }
			catch { throw new LicenseException("Invalid license content"); }
			return result;
		}

		#endregion load/save
	}
}
