// Stand-in for the legacy MongoDB C# driver 1.x BSON library (namespace MongoDB.Bson.IO): JSON text reader and
// writer for BSON values, with the shell forms ObjectId("..."), ISODate("...") and {"$oid"}, {"$date"}.
using System;
using System.Globalization;
using System.Text;

namespace MongoDB.Bson.IO
{
	public class JsonWriter
	{
		private readonly StringBuilder _sb = new StringBuilder();

		public void WriteValue(BsonValue v)
		{
			if (v == null || v.IsBsonNull) { _sb.Append("null"); return; }
			switch (v.BsonType)
			{
				case BsonType.Document:
					_sb.Append("{ ");
					bool first = true;
					foreach (var e in (BsonDocument)v)
					{
						if (!first) _sb.Append(", ");
						first = false;
						WriteString(e.Name);
						_sb.Append(" : ");
						WriteValue(e.Value);
					}
					_sb.Append(first ? "}" : " }");
					break;
				case BsonType.Array:
					_sb.Append("[");
					bool f = true;
					foreach (var item in (BsonArray)v)
					{
						if (!f) _sb.Append(", ");
						f = false;
						WriteValue(item);
					}
					_sb.Append("]");
					break;
				case BsonType.String: WriteString(((BsonString)v).Value); break;
				case BsonType.Int32: _sb.Append(((BsonInt32)v).Value.ToString(CultureInfo.InvariantCulture)); break;
				case BsonType.Int64: _sb.Append("NumberLong(").Append(((BsonInt64)v).Value.ToString(CultureInfo.InvariantCulture)).Append(")"); break;
				case BsonType.Double:
					double d = ((BsonDouble)v).Value;
					string s = d.ToString("R", CultureInfo.InvariantCulture);
					if (s.IndexOfAny(new[] { '.', 'E', 'N', 'I' }) < 0) s += ".0";
					_sb.Append(s);
					break;
				case BsonType.Boolean: _sb.Append(((BsonBoolean)v).Value ? "true" : "false"); break;
				case BsonType.ObjectId: _sb.Append("ObjectId(\"").Append(v.ToString()).Append("\")"); break;
				case BsonType.DateTime:
					_sb.Append("ISODate(\"").Append(((BsonDateTime)v).Value.ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture)).Append("\")");
					break;
				case BsonType.RegularExpression: _sb.Append(v.ToString()); break;
				// Other BSON types, such as binary data or timestamps, throw NotSupportedException
				// in this stub, whereas the driver's JsonWriter writes them out as JSON.
				default: throw new NotSupportedException(v.BsonType.ToString());
			}
		}

		private void WriteString(string s)
		{
			_sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': _sb.Append("\\\""); break;
					case '\\': _sb.Append("\\\\"); break;
					case '\n': _sb.Append("\\n"); break;
					case '\r': _sb.Append("\\r"); break;
					case '\t': _sb.Append("\\t"); break;
					case '\b': _sb.Append("\\b"); break;
					case '\f': _sb.Append("\\f"); break;
					default:
						if (c < 0x20) _sb.Append("\\u").Append(((int)c).ToString("x4"));
						else _sb.Append(c);
						break;
				}
			}
			_sb.Append('"');
		}

		public override string ToString() { return _sb.ToString(); }
	}

	public class JsonReader
	{
		private readonly string _s;
		private int _p;

		public JsonReader(string json)
		{
			if (json == null) throw new ArgumentNullException("json");
			_s = json;
		}

		public BsonValue ReadValue()
		{
			Skip();
			if (_p >= _s.Length) throw Error("Unexpected end of JSON.");
			char c = _s[_p];
			if (c == '{') return ReadDocumentOrWrapper();
			if (c == '[') return ReadArray();
			if (c == '"' || c == '\'') return new BsonString(ReadString());
			if (c == '-' || char.IsDigit(c)) return ReadNumber();
			if (c == '/') return ReadRegex();
			string word = ReadWord();
			switch (word)
			{
				case "true": return BsonBoolean.True;
				case "false": return BsonBoolean.False;
				case "null": return BsonNull.Value;
				case "ObjectId": return new BsonObjectId(ReadCallString());
				case "ISODate": return new BsonDateTime(ParseDate(ReadCallString()));
				case "NumberLong":
					{
						Expect('(');
						Skip();
						string n = _s[_p] == '"' ? ReadString() : ((BsonValue)ReadNumber()).ToString();
						Expect(')');
						return new BsonInt64(long.Parse(n, CultureInfo.InvariantCulture));
					}
			}
			throw Error("Unexpected token '" + word + "'.");
		}

		private BsonValue ReadDocumentOrWrapper()
		{
			var doc = new BsonDocument();
			Expect('{');
			Skip();
			if (Peek() == '}') { _p++; return doc; }
			while (true)
			{
				Skip();
				string name = Peek() == '"' || Peek() == '\'' ? ReadString() : ReadWord();
				Expect(':');
				doc.Set(name, ReadValue());
				Skip();
				if (Peek() == ',') { _p++; continue; }
				Expect('}');
				break;
			}
			if (doc.ElementCount == 1 && doc.Contains("$oid") && doc["$oid"].IsString) return new BsonObjectId(doc["$oid"].AsString);
			if (doc.ElementCount == 1 && doc.Contains("$date"))
			{
				var d = doc["$date"];
				if (d.IsString) return new BsonDateTime(ParseDate(d.AsString));
				return new BsonDateTime(Convert.ToInt64(d.RawValue, CultureInfo.InvariantCulture));
			}
			if (doc.ElementCount == 1 && doc.Contains("$numberLong")) return new BsonInt64(long.Parse(doc["$numberLong"].ToString(), CultureInfo.InvariantCulture));
			return doc;
		}

		private BsonArray ReadArray()
		{
			var arr = new BsonArray();
			Expect('[');
			Skip();
			if (Peek() == ']') { _p++; return arr; }
			while (true)
			{
				arr.Add(ReadValue());
				Skip();
				if (Peek() == ',') { _p++; continue; }
				Expect(']');
				return arr;
			}
		}

		private BsonValue ReadNumber()
		{
			int start = _p;
			if (_s[_p] == '-') _p++;
			bool isDouble = false;
			while (_p < _s.Length && (char.IsDigit(_s[_p]) || "+-.eE".IndexOf(_s[_p]) >= 0))
			{
				if (".eE".IndexOf(_s[_p]) >= 0) isDouble = true;
				_p++;
			}
			string t = _s.Substring(start, _p - start);
			if (!isDouble)
			{
				long l = long.Parse(t, CultureInfo.InvariantCulture);
				if (l >= int.MinValue && l <= int.MaxValue) return new BsonInt32((int)l);
				return new BsonInt64(l);
			}
			return new BsonDouble(double.Parse(t, CultureInfo.InvariantCulture));
		}

		private BsonValue ReadRegex()
		{
			_p++;
			var sb = new StringBuilder();
			while (_p < _s.Length && _s[_p] != '/')
			{
				if (_s[_p] == '\\' && _p + 1 < _s.Length) sb.Append(_s[_p++]);
				sb.Append(_s[_p++]);
			}
			Expect('/');
			int start = _p;
			while (_p < _s.Length && char.IsLetter(_s[_p])) _p++;
			return new BsonRegularExpression(sb.ToString(), _s.Substring(start, _p - start));
		}

		private string ReadCallString()
		{
			Expect('(');
			Skip();
			string v = ReadString();
			Expect(')');
			return v;
		}

		private static DateTime ParseDate(string s)
		{
			return DateTime.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
		}

		private string ReadString()
		{
			char q = _s[_p++];
			var sb = new StringBuilder();
			while (true)
			{
				if (_p >= _s.Length) throw Error("Unterminated string.");
				char c = _s[_p++];
				if (c == q) break;
				if (c == '\\')
				{
					char e = _s[_p++];
					switch (e)
					{
						case 'n': sb.Append('\n'); break;
						case 'r': sb.Append('\r'); break;
						case 't': sb.Append('\t'); break;
						case 'b': sb.Append('\b'); break;
						case 'f': sb.Append('\f'); break;
						case 'u': sb.Append((char)int.Parse(_s.Substring(_p, 4), NumberStyles.HexNumber)); _p += 4; break;
						default: sb.Append(e); break;
					}
				}
				else sb.Append(c);
			}
			return sb.ToString();
		}

		private string ReadWord()
		{
			int start = _p;
			while (_p < _s.Length && (char.IsLetterOrDigit(_s[_p]) || _s[_p] == '_' || _s[_p] == '$')) _p++;
			if (_p == start) throw Error("Unexpected character '" + _s[_p] + "'.");
			return _s.Substring(start, _p - start);
		}

		private char Peek() { return _p < _s.Length ? _s[_p] : '\0'; }

		private void Skip()
		{
			while (_p < _s.Length && char.IsWhiteSpace(_s[_p])) _p++;
		}

		private void Expect(char c)
		{
			Skip();
			if (Peek() != c) throw Error("Expected '" + c + "' at position " + _p + ".");
			_p++;
		}

		private FormatException Error(string message) { return new FormatException(message); }
	}
}

namespace MongoDB.Bson.Serialization
{
	/// <summary>Reads a document from JSON text (the serializer namespace of the 1.x driver).</summary>
	public static class BsonSerializer
	{
		/// <summary>
		/// This stub parses the text straight into a BsonDocument, whereas the driver's
		/// BsonSerializer.Deserialize takes the target type, either as a generic argument or as a
		/// Type parameter.
		/// </summary>
		public static BsonDocument Deserialize(string json)
		{
			return BsonDocument.Parse(json);
		}
	}
}

namespace MongoDB.Bson.DefaultSerializer
{
	/// <summary>Namespace of the 1.0 driver's default serializer; the suite imports it and calls no member of it.</summary>
	public static class BsonDefaultSerializer
	{
	}
}
