// Stand-in for the legacy MongoDB C# driver 1.x BSON library (namespace MongoDB.Bson): BSON value types,
// ObjectId, documents and arrays; only the members the suite calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using MongoDB.Bson.IO;

namespace MongoDB.Bson
{
	public enum BsonType
	{
		Double = 1, String = 2, Document = 3, Array = 4, ObjectId = 7, Boolean = 8, DateTime = 9,
		Null = 10, RegularExpression = 11, Int32 = 16, Int64 = 18
	}

	/// <summary>12-byte id: 4 bytes seconds since epoch, 3 machine, 2 process, 3 counter.</summary>
	[Serializable]
	public struct ObjectId : IComparable<ObjectId>, IEquatable<ObjectId>
	{
		private static int _counter = new Random().Next(0xffffff);
		/// <summary>
		/// The machine part here is the low 24 bits of the machine name's string hash. The driver
		/// takes the first three bytes of an MD5 hash of the name instead, so the middle bytes of
		/// generated ids differ from the driver's.
		/// </summary>
		private static readonly int _machine = (Environment.MachineName.GetHashCode() & 0xffffff);
		private static readonly short _pid = (short)System.Diagnostics.Process.GetCurrentProcess().Id;

		private readonly byte[] _bytes;

		public ObjectId(byte[] bytes)
		{
			if (bytes == null || bytes.Length != 12) throw new ArgumentException("An ObjectId has 12 bytes.");
			_bytes = (byte[])bytes.Clone();
		}

		public ObjectId(string value) : this(ParseHex(value)) { }

		public static ObjectId Empty { get { return new ObjectId(new byte[12]); } }

		public static ObjectId GenerateNewId()
		{
			int ts = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
			int inc = Interlocked.Increment(ref _counter) & 0xffffff;
			var b = new byte[12];
			b[0] = (byte)(ts >> 24); b[1] = (byte)(ts >> 16); b[2] = (byte)(ts >> 8); b[3] = (byte)ts;
			b[4] = (byte)(_machine >> 16); b[5] = (byte)(_machine >> 8); b[6] = (byte)_machine;
			b[7] = (byte)(_pid >> 8); b[8] = (byte)_pid;
			b[9] = (byte)(inc >> 16); b[10] = (byte)(inc >> 8); b[11] = (byte)inc;
			return new ObjectId(b);
		}

		public static ObjectId Parse(string s)
		{
			return new ObjectId(s);
		}

		public static bool TryParse(string s, out ObjectId id)
		{
			try { id = new ObjectId(s); return true; }
			catch (FormatException) { id = Empty; return false; }
			catch (ArgumentException) { id = Empty; return false; }
		}

		private static byte[] ParseHex(string s)
		{
			if (s == null) throw new ArgumentNullException("value");
			if (s.Length != 24) throw new FormatException("'" + s + "' is not a valid 24 digit hex string.");
			var b = new byte[12];
			// NumberStyles.HexNumber also allows leading and trailing white space, so a pair such
			// as " f" parses as 0x0F and a 24-character string with spaces can pass. The driver
			// rejects any non-hex character with a FormatException.
			for (int i = 0; i < 12; i++)
				b[i] = byte.Parse(s.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			return b;
		}

		private byte[] Bytes { get { return _bytes ?? new byte[12]; } }

		public DateTime CreationTime
		{
			get
			{
				var b = Bytes;
				int ts = (b[0] << 24) | (b[1] << 16) | (b[2] << 8) | b[3];
				return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(ts);
			}
		}

		public override string ToString()
		{
			return string.Concat(Bytes.Select(x => x.ToString("x2")));
		}

		public int CompareTo(ObjectId other)
		{
			var a = Bytes; var b = other.Bytes;
			for (int i = 0; i < 12; i++)
				if (a[i] != b[i]) return a[i].CompareTo(b[i]);
			return 0;
		}

		public bool Equals(ObjectId other) { return CompareTo(other) == 0; }

		public override bool Equals(object obj) { return obj is ObjectId && Equals((ObjectId)obj); }

		public override int GetHashCode() { return ToString().GetHashCode(); }

		public static bool operator ==(ObjectId a, ObjectId b) { return a.Equals(b); }

		public static bool operator !=(ObjectId a, ObjectId b) { return !a.Equals(b); }
	}

	[Serializable]
	public abstract class BsonValue : IComparable<BsonValue>, IEquatable<BsonValue>
	{
		public abstract BsonType BsonType { get; }

		/// <summary>The .NET value (string, int, ObjectId, DateTime...); null for documents, arrays and null.</summary>
		public virtual object RawValue { get { return null; } }

		public string AsString { get { return ((BsonString)this).Value; } }
		public ObjectId AsObjectId { get { return ((BsonObjectId)this).Value; } }
		public BsonDocument AsBsonDocument { get { return (BsonDocument)this; } }
		public BsonArray AsBsonArray { get { return (BsonArray)this; } }
		public int AsInt32 { get { return ((BsonInt32)this).Value; } }
		public long AsInt64 { get { return ((BsonInt64)this).Value; } }
		public double AsDouble { get { return ((BsonDouble)this).Value; } }
		public bool AsBoolean { get { return ((BsonBoolean)this).Value; } }
		public DateTime AsDateTime { get { return ((BsonDateTime)this).Value; } }

		public bool IsBsonNull { get { return BsonType == BsonType.Null; } }
		public bool IsBsonDocument { get { return BsonType == BsonType.Document; } }
		public bool IsBsonArray { get { return BsonType == BsonType.Array; } }
		public bool IsString { get { return BsonType == BsonType.String; } }
		public bool IsObjectId { get { return BsonType == BsonType.ObjectId; } }

		/// <summary>Maps a .NET value onto its BSON type; BsonValues pass through.</summary>
		public static BsonValue Create(object value)
		{
			if (value == null) return BsonNull.Value;
			var bv = value as BsonValue;
			if (bv != null) return bv;
			if (value is string) return new BsonString((string)value);
			if (value is int || value is short || value is byte || value is sbyte || value is ushort) return new BsonInt32(Convert.ToInt32(value));
			if (value is long || value is uint) return new BsonInt64(Convert.ToInt64(value));
			if (value is ulong) return new BsonInt64((long)(ulong)value);
			if (value is double || value is float || value is decimal) return new BsonDouble(Convert.ToDouble(value));
			if (value is bool) return (bool)value ? BsonBoolean.True : BsonBoolean.False;
			if (value is DateTime) return new BsonDateTime((DateTime)value);
			if (value is ObjectId) return new BsonObjectId((ObjectId)value);
			// A Guid becomes its string form here. The driver maps a Guid to binary data of a UUID
			// subtype, so both its BSON type and its JSON differ.
			if (value is Guid) return new BsonString(((Guid)value).ToString());
			if (value is Enum) return new BsonInt32(Convert.ToInt32(value));
			if (value is char) return new BsonString(value.ToString());
			var dict = value as IDictionary;
			if (dict != null)
			{
				var doc = new BsonDocument();
				foreach (DictionaryEntry e in dict) doc[Convert.ToString(e.Key, CultureInfo.InvariantCulture)] = Create(e.Value);
				return doc;
			}
			var gdict = value as IEnumerable<KeyValuePair<string, object>>;
			if (gdict != null)
			{
				var doc = new BsonDocument();
				foreach (var e in gdict) doc[e.Key] = Create(e.Value);
				return doc;
			}
			var list = value as IEnumerable;
			if (list != null)
			{
				var arr = new BsonArray();
				foreach (var o in list) arr.Add(Create(o));
				return arr;
			}
			throw new ArgumentException(".NET type " + value.GetType().FullName + " cannot be mapped to a BsonValue.");
		}

		public static implicit operator BsonValue(string value) { return value == null ? null : new BsonString(value); }
		public static implicit operator BsonValue(int value) { return new BsonInt32(value); }
		public static implicit operator BsonValue(long value) { return new BsonInt64(value); }
		public static implicit operator BsonValue(double value) { return new BsonDouble(value); }
		public static implicit operator BsonValue(bool value) { return value ? BsonBoolean.True : BsonBoolean.False; }
		public static implicit operator BsonValue(DateTime value) { return new BsonDateTime(value); }
		public static implicit operator BsonValue(ObjectId value) { return new BsonObjectId(value); }

		public virtual int CompareTo(BsonValue other)
		{
			if (other == null) return 1;
			int to = TypeOrder(this).CompareTo(TypeOrder(other));
			if (to != 0) return to;
			if (IsNumber(this)) return ToDouble(this).CompareTo(ToDouble(other));
			var a = RawValue as IComparable;
			if (a != null && other.RawValue != null && a.GetType() == other.RawValue.GetType()) return a.CompareTo(other.RawValue);
			return string.CompareOrdinal(ToString(), other.ToString());
		}

		private static bool IsNumber(BsonValue v)
		{
			return v.BsonType == BsonType.Int32 || v.BsonType == BsonType.Int64 || v.BsonType == BsonType.Double;
		}

		private static double ToDouble(BsonValue v) { return Convert.ToDouble(v.RawValue, CultureInfo.InvariantCulture); }

		private static int TypeOrder(BsonValue v)
		{
			if (IsNumber(v)) return 1;
			// Numbers get 1 and every other type its BsonType value plus 10, e.g. String 12,
			// Document 13, ObjectId 17, DateTime 19, Null 20. So null sorts after numbers,
			// strings, documents and dates, whereas MongoDB's order puts Null before numbers. The
			// other types shown keep MongoDB's relative order.
			return (int)v.BsonType + 10;
		}

		public virtual bool Equals(BsonValue other)
		{
			if (ReferenceEquals(other, null)) return false;
			if (IsNumber(this) && IsNumber(other)) return ToDouble(this) == ToDouble(other);
			return BsonType == other.BsonType && Equals(RawValue, other.RawValue);
		}

		public override bool Equals(object obj) { return Equals(obj as BsonValue); }

		public override int GetHashCode() { return RawValue == null ? (int)BsonType : RawValue.GetHashCode(); }

		public static bool operator ==(BsonValue a, BsonValue b)
		{
			if (ReferenceEquals(a, null)) return ReferenceEquals(b, null);
			return a.Equals(b);
		}

		public static bool operator !=(BsonValue a, BsonValue b) { return !(a == b); }

		public override string ToString()
		{
			return RawValue == null ? "BsonNull" : Convert.ToString(RawValue, CultureInfo.InvariantCulture);
		}
	}

	[Serializable]
	public sealed class BsonNull : BsonValue
	{
		public static readonly BsonNull Value = new BsonNull();
		private BsonNull() { }
		public override BsonType BsonType { get { return BsonType.Null; } }
		public override bool Equals(BsonValue other) { return other is BsonNull; }
		public override int GetHashCode() { return 0; }
	}

	[Serializable]
	public sealed class BsonString : BsonValue
	{
		public static readonly BsonString Empty = new BsonString(string.Empty);
		public BsonString(string value) { if (value == null) throw new ArgumentNullException("value"); Value = value; }
		public string Value { get; private set; }
		public override BsonType BsonType { get { return BsonType.String; } }
		public override object RawValue { get { return Value; } }
		public override string ToString() { return Value; }
	}

	[Serializable]
	public sealed class BsonInt32 : BsonValue
	{
		public BsonInt32(int value) { Value = value; }
		public int Value { get; private set; }
		public override BsonType BsonType { get { return BsonType.Int32; } }
		public override object RawValue { get { return Value; } }
	}

	[Serializable]
	public sealed class BsonInt64 : BsonValue
	{
		public BsonInt64(long value) { Value = value; }
		public long Value { get; private set; }
		public override BsonType BsonType { get { return BsonType.Int64; } }
		public override object RawValue { get { return Value; } }
	}

	[Serializable]
	public sealed class BsonDouble : BsonValue
	{
		public BsonDouble(double value) { Value = value; }
		public double Value { get; private set; }
		public override BsonType BsonType { get { return BsonType.Double; } }
		public override object RawValue { get { return Value; } }
	}

	[Serializable]
	public sealed class BsonBoolean : BsonValue
	{
		public static readonly BsonBoolean True = new BsonBoolean(true);
		public static readonly BsonBoolean False = new BsonBoolean(false);
		public BsonBoolean(bool value) { Value = value; }
		public bool Value { get; private set; }
		public override BsonType BsonType { get { return BsonType.Boolean; } }
		public override object RawValue { get { return Value; } }
	}

	/// <summary>Stored in UTC with millisecond precision, as BSON does.</summary>
	[Serializable]
	public sealed class BsonDateTime : BsonValue
	{
		private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public BsonDateTime(DateTime value)
		{
			MillisecondsSinceEpoch = (long)Math.Floor((value.ToUniversalTime() - Epoch).TotalMilliseconds);
		}

		public BsonDateTime(long millisecondsSinceEpoch) { MillisecondsSinceEpoch = millisecondsSinceEpoch; }

		public long MillisecondsSinceEpoch { get; private set; }
		public DateTime Value { get { return Epoch.AddMilliseconds(MillisecondsSinceEpoch); } }
		public override BsonType BsonType { get { return BsonType.DateTime; } }
		public override object RawValue { get { return Value; } }
	}

	[Serializable]
	public sealed class BsonObjectId : BsonValue
	{
		public BsonObjectId(ObjectId value) { Value = value; }
		/// <summary>Parses a 24-digit hex string; anything else throws.</summary>
		public BsonObjectId(string value) { Value = new ObjectId(value); }
		public ObjectId Value { get; private set; }
		public static BsonObjectId GenerateNewId() { return new BsonObjectId(ObjectId.GenerateNewId()); }
		public override BsonType BsonType { get { return BsonType.ObjectId; } }
		public override object RawValue { get { return Value; } }
		public override string ToString() { return Value.ToString(); }
	}

	[Serializable]
	public sealed class BsonRegularExpression : BsonValue
	{
		public BsonRegularExpression(string pattern, string options)
		{
			Pattern = pattern;
			Options = options ?? string.Empty;
		}

		public string Pattern { get; private set; }
		public string Options { get; private set; }
		public override BsonType BsonType { get { return BsonType.RegularExpression; } }
		public override object RawValue { get { return ToRegex(); } }
		public override bool Equals(BsonValue other)
		{
			var r = other as BsonRegularExpression;
			return r != null && r.Pattern == Pattern && r.Options == Options;
		}
		public override int GetHashCode() { return Pattern.GetHashCode(); }
		public override string ToString() { return "/" + Pattern + "/" + Options; }

		public System.Text.RegularExpressions.Regex ToRegex()
		{
			var o = System.Text.RegularExpressions.RegexOptions.None;
			if (Options.Contains("i")) o |= System.Text.RegularExpressions.RegexOptions.IgnoreCase;
			if (Options.Contains("m")) o |= System.Text.RegularExpressions.RegexOptions.Multiline;
			if (Options.Contains("x")) o |= System.Text.RegularExpressions.RegexOptions.IgnorePatternWhitespace;
			if (Options.Contains("s")) o |= System.Text.RegularExpressions.RegexOptions.Singleline;
			return new System.Text.RegularExpressions.Regex(Pattern, o);
		}
	}

	[Serializable]
	public class BsonElement
	{
		public BsonElement(string name, BsonValue value)
		{
			if (name == null) throw new ArgumentNullException("name");
			Name = name;
			Value = value ?? BsonNull.Value;
		}

		public string Name { get; private set; }
		public BsonValue Value { get; set; }
	}

	[Serializable]
	public class BsonArray : BsonValue, IEnumerable<BsonValue>
	{
		private readonly List<BsonValue> _values = new List<BsonValue>();

		public BsonArray() { }

		public BsonArray(IEnumerable<BsonValue> values) { AddRange(values); }

		public BsonArray(IEnumerable values)
		{
			foreach (var v in values) Add(Create(v));
		}

		public override BsonType BsonType { get { return BsonType.Array; } }

		public int Count { get { return _values.Count; } }

		public BsonValue this[int index]
		{
			get { return _values[index]; }
			set { _values[index] = value ?? BsonNull.Value; }
		}

		public BsonArray Add(BsonValue value)
		{
			_values.Add(value ?? BsonNull.Value);
			return this;
		}

		public BsonArray AddRange(IEnumerable<BsonValue> values)
		{
			foreach (var v in values) Add(v);
			return this;
		}

		public bool Contains(BsonValue value) { return _values.Contains(value); }

		public bool Remove(BsonValue value) { return _values.Remove(value); }

		public IEnumerator<BsonValue> GetEnumerator() { return _values.GetEnumerator(); }

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

		public override bool Equals(BsonValue other)
		{
			var a = other as BsonArray;
			return a != null && a.Count == Count && _values.SequenceEqual(a._values);
		}

		public override int GetHashCode() { return Count; }

		public override string ToString() { return this.ToJson(); }
	}

	[Serializable]
	public class BsonDocument : BsonValue, IEnumerable<BsonElement>
	{
		private readonly List<BsonElement> _elements = new List<BsonElement>();

		public BsonDocument() { }

		public BsonDocument(string name, BsonValue value) { Add(name, value); }

		public BsonDocument(params BsonElement[] elements) { foreach (var e in elements) Add(e); }

		public BsonDocument(IEnumerable<BsonElement> elements) { foreach (var e in elements) Add(e); }

		public override BsonType BsonType { get { return BsonType.Document; } }

		public int ElementCount { get { return _elements.Count; } }

		public IEnumerable<BsonElement> Elements { get { return _elements; } }

		public IEnumerable<string> Names { get { return _elements.Select(e => e.Name); } }

		public IEnumerable<BsonValue> Values { get { return _elements.Select(e => e.Value); } }

		/// <summary>Get gives null for a missing name (1.x behaviour); set adds or replaces.</summary>
		public BsonValue this[string name]
		{
			get
			{
				var e = GetElement(name);
				return e == null ? null : e.Value;
			}
			set { Set(name, value); }
		}

		/// <summary>The value of the element, or defaultValue when there is none.</summary>
		public BsonValue this[string name, BsonValue defaultValue]
		{
			get { return GetValue(name, defaultValue); }
		}

		public BsonValue this[int index]
		{
			get { return _elements[index].Value; }
			set { _elements[index].Value = value ?? BsonNull.Value; }
		}

		public BsonElement GetElement(string name)
		{
			return _elements.FirstOrDefault(e => e.Name == name);
		}

		public BsonDocument Add(BsonElement element)
		{
			if (Contains(element.Name)) throw new InvalidOperationException("Duplicate element name '" + element.Name + "'.");
			_elements.Add(element);
			return this;
		}

		public BsonDocument Add(string name, BsonValue value) { return Add(new BsonElement(name, value)); }

		public BsonDocument Set(string name, BsonValue value)
		{
			var e = GetElement(name);
			if (e == null) _elements.Add(new BsonElement(name, value));
			else e.Value = value ?? BsonNull.Value;
			return this;
		}

		public bool Contains(string name) { return GetElement(name) != null; }

		public void Remove(string name) { _elements.RemoveAll(e => e.Name == name); }

		public bool TryGetValue(string name, out BsonValue value)
		{
			var e = GetElement(name);
			value = e == null ? null : e.Value;
			return e != null;
		}

		public bool TryGetElement(string name, out BsonElement element)
		{
			element = GetElement(name);
			return element != null;
		}

		public BsonValue GetValue(string name, BsonValue defaultValue)
		{
			BsonValue v;
			return TryGetValue(name, out v) ? v : defaultValue;
		}

		public void Clear() { _elements.Clear(); }

		/// <summary>Parses (extended) JSON text into a document.</summary>
		public static BsonDocument Parse(string json)
		{
			var v = new JsonReader(json).ReadValue();
			var doc = v as BsonDocument;
			if (doc == null) throw new FormatException("The JSON text is not a document.");
			return doc;
		}

		public IEnumerator<BsonElement> GetEnumerator() { return _elements.GetEnumerator(); }

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

		public override bool Equals(BsonValue other)
		{
			var d = other as BsonDocument;
			if (d == null || d.ElementCount != ElementCount) return false;
			for (int i = 0; i < _elements.Count; i++)
				if (_elements[i].Name != d._elements[i].Name || !_elements[i].Value.Equals(d._elements[i].Value)) return false;
			return true;
		}

		public override int GetHashCode() { return ElementCount; }

		public override string ToString() { return this.ToJson(); }
	}

	public static class BsonExtensionMethods
	{
		/// <summary>JSON text of a BSON value (ObjectIds and dates in shell form) or of a .NET value mapped by BsonValue.Create.</summary>
		public static string ToJson(this object obj)
		{
			var w = new JsonWriter();
			// An object that is not a BsonValue, a mapped primitive, a dictionary or a sequence
			// makes BsonValue.Create throw ArgumentException here. The driver serializes such an
			// object through its class map, writing its public members as a document.
			w.WriteValue(BsonValue.Create(obj));
			return w.ToString();
		}

		/// <summary>Maps a dictionary, or the public properties of an object, onto a document.</summary>
		public static BsonDocument ToBsonDocument(this object obj)
		{
			if (obj == null) throw new ArgumentNullException("obj");
			var doc = obj as BsonDocument;
			if (doc != null) return doc;
			if (obj is IDictionary || obj is IEnumerable<KeyValuePair<string, object>>)
				return (BsonDocument)BsonValue.Create(obj);
			doc = new BsonDocument();
			// Every readable, non-indexed public property is taken, get-only ones included. Fields
			// are not taken, names stay as written, and a property holding a plain object throws
			// in BsonValue.Create. The driver's class map takes public fields, leaves out get-only
			// properties, stores a property named Id as _id and writes nested objects as
			// subdocuments.
			foreach (var p in obj.GetType().GetProperties())
				if (p.CanRead && p.GetIndexParameters().Length == 0)
					doc[p.Name] = BsonValue.Create(p.GetValue(obj, null));
			return doc;
		}
	}
}
