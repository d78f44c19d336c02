/*
 * Layers typed key-value access over a byte-level store. Derived classes implement the abstract
 * byte[] Get, Set, Remove, Clear and Contains, and every other method here converts its arguments
 * to bytes and calls those. Numbers are written with BitConverter in the platform's byte order,
 * DateTime values as the 8-byte Int64 from ToBinary, and strings through Strings.EncodeBytes,
 * optionally LZ4-compressed. String-key overloads encode the key and forward to the byte[]-key
 * overloads, and batch overloads project each pair or result lazily with LINQ. Get<T> and Set<T>
 * pick one of these typed paths from T at run time, so a value must be read with the same type and
 * compression it was written with.
 */
using System;
using System.Linq;
using System.Dynamic;
using System.Collections.Generic;
using System.IO.Compression;
using Newtonsoft.Json;

namespace ValvaRo.Storage
{
    /// <summary>
    /// Derived classes own the storage itself. The ttl-taking Set and the ttl-less Set are separate
    /// members, and which one a helper reaches differs from helper to helper, as noted below.
    /// </summary>
    public abstract class StorageBase : INativeStorage
    {
        public abstract void Set(byte[] key, byte[] data, int ttl);
        public abstract byte[] Get(byte[] key);
        public abstract IEnumerable<byte[]> Get(IEnumerable<byte[]> key);
        public abstract void Set(byte[] key, byte[] data);
        public abstract void Set(IEnumerable<KeyValuePair<byte[], byte[]>> objects);
        public abstract bool Remove(byte[] key);
        public abstract int Remove(IEnumerable<byte[]> keys);
        public abstract void Clear();
        public abstract bool Contains(byte[] key);

        /// <summary>
        /// Turns a missing entry into an exception before BitConverter sees it. Every numeric and
        /// DateTime getter goes through here, so reading an absent key throws
        /// NullReferenceException with this message instead of returning zero, unlike GetString,
        /// which returns null.
        /// </summary>
        byte[] ValidateResponseNotNull(byte[] result)
        {
            if (result == null)
                throw new NullReferenceException("Server result must not be null.");

            return result;
        }

        public short GetInt16(byte[] key)
        {
            // BitConverter reads only the first two bytes from offset 0. A shorter array throws
            // ArgumentException, and a longer one is read without error. For example, an int 65537
            // stored by SetInt32 is the bytes 01 00 01 00 on a little-endian machine, and reading
            // it here yields 1.
            return BitConverter.ToInt16(ValidateResponseNotNull(Get(key)), 0);
        }

        public short GetInt16(string key)
        {
            // Strings.EncodeBytes is the key encoding every string-key overload here uses, so a
            // string key and its encoded byte[] key address the same entry.
            return GetInt16(Strings.EncodeBytes(key));
        }

        public IEnumerable<short> GetInt16(IEnumerable<byte[]> keys)
        {
            // Get(keys) runs when this method is called, but the conversion runs only as the
            // result is enumerated. A null entry for a missing key therefore throws at that point,
            // not here.
            return Get(keys).Select((v) => BitConverter.ToInt16(ValidateResponseNotNull(v), 0));
        }

        public IEnumerable<short> GetInt16(IEnumerable<string> keys)
        {
            // Key encoding is also deferred, and when it happens depends on how the derived
            // Get(IEnumerable) enumerates its argument.
            return GetInt16(keys.Select((key) => Strings.EncodeBytes(key)));
        }

        public void SetInt16(byte[] key, short data)
        {
            // Passes -1 to the ttl overload rather than calling the ttl-less Set. The two-argument
            // helpers for long, ulong, float, double and DateTime call the ttl-less Set instead,
            // so a derived class sees different calls for them.
            SetInt16(key, data, -1);
        }

        public void SetInt16(byte[] key, short data, int ttl)
        {
            Set(key, BitConverter.GetBytes(data), ttl);
        }

        public void SetInt16(IEnumerable<KeyValuePair<byte[], short>> objects)
        {
            // The projection is lazy: BitConverter runs as the derived Set enumerates the
            // sequence, and each element becomes a new 2-byte array.
            Set(objects.Select((kvp) => new KeyValuePair<byte[], byte[]>(kvp.Key, BitConverter.GetBytes(kvp.Value))));
        }

        public void SetInt16(string key, short data)
        {
            SetInt16(Strings.EncodeBytes(key), data);
        }

        public void SetInt16(string key, short data, int ttlsec)
        {
            SetInt16(Strings.EncodeBytes(key), data, ttlsec);
        }

        public void SetInt16(IEnumerable<KeyValuePair<string, short>> objects)
        {
            Set(objects.Select((kvp) => new KeyValuePair<byte[], byte[]>(Strings.EncodeBytes(kvp.Key), BitConverter.GetBytes(kvp.Value))));
        }

        public int GetInt32(byte[] key)
        {
            // Needs at least four bytes, so a value written by SetInt16 has only two and throws
            // ArgumentException here.
            return BitConverter.ToInt32(ValidateResponseNotNull(Get(key)), 0);
        }

        public int GetInt32(string key)
        {
            return GetInt32(Strings.EncodeBytes(key));
        }

        public IEnumerable<int> GetInt32(IEnumerable<byte[]> keys)
        {
            return Get(keys).Select((v) => BitConverter.ToInt32(ValidateResponseNotNull(v), 0));
        }

        public IEnumerable<int> GetInt32(IEnumerable<string> keys)
        {
            return GetInt32(keys.Select((key) => Strings.EncodeBytes(key)));
        }

        public void SetInt32(byte[] key, int data)
        {
            // Same -1 convention as SetInt16, reaching the ttl-taking Set.
            SetInt32(key, data, -1);
        }

        public void SetInt32(byte[] key, int data, int ttlsec)
        {
            Set(key, BitConverter.GetBytes(data), ttlsec);
        }

        public void SetInt32(IEnumerable<KeyValuePair<byte[], int>> objects)
        {
            Set(objects.Select((kvp) => new KeyValuePair<byte[], byte[]>(kvp.Key, BitConverter.GetBytes(kvp.Value))));
        }

        public void SetInt32(string key, int data)
        {
            SetInt32(Strings.EncodeBytes(key), data);
        }

        public void SetInt32(string key, int data, int ttlsec)
        {
            SetInt32(Strings.EncodeBytes(key), data, ttlsec);
        }

        public void SetInt32(IEnumerable<KeyValuePair<string, int>> objects)
        {
            Set(objects.Select((kvp) => new KeyValuePair<byte[], byte[]>(Strings.EncodeBytes(kvp.Key), BitConverter.GetBytes(kvp.Value))));
        }

        public long GetInt64(byte[] key)
        {
            // Reads eight bytes, so only values written as 8 bytes (Int64, UInt64, double or
            // DateTime) are long enough. The bits are reinterpreted without checking which type
            // wrote them.
            return BitConverter.ToInt64(ValidateResponseNotNull(Get(key)), 0);
        }

        public long GetInt64(string key)
        {
            return GetInt64(Strings.EncodeBytes(key));
        }

        public IEnumerable<long> GetInt64(IEnumerable<byte[]> keys)
        {
            return Get(keys).Select((v) => BitConverter.ToInt64(ValidateResponseNotNull(v), 0));
        }

        public IEnumerable<long> GetInt64(IEnumerable<string> keys)
        {
            return GetInt64(keys.Select((key) => Strings.EncodeBytes(key)));
        }

        public void SetInt64(byte[] key, long data)
        {
            // Calls the ttl-less abstract Set directly, unlike SetInt32, which passes -1 to the
            // ttl overload.
            Set(key, BitConverter.GetBytes(data));
        }

        public void SetInt64(byte[] key, long data, int ttlsec)
        {
            Set(key, BitConverter.GetBytes(data), ttlsec);
        }

        public void SetInt64(IEnumerable<KeyValuePair<byte[], long>> objects)
        {
            Set(objects.Select((kvp) => new KeyValuePair<byte[], byte[]>(kvp.Key, BitConverter.GetBytes(kvp.Value))));
        }

        public void SetInt64(string key, long data, int ttlsec)
        {
            SetInt64(Strings.EncodeBytes(key), data, ttlsec);
        }

        public void SetInt64(string key, long data)
        {
            SetInt64(Strings.EncodeBytes(key), data);
        }

        public void SetInt64(IEnumerable<KeyValuePair<string, long>> objects)
        {
            Set(objects.Select((kvp) => new KeyValuePair<byte[], byte[]>(Strings.EncodeBytes(kvp.Key), BitConverter.GetBytes(kvp.Value))));
        }

        public uint GetUInt32(byte[] key)
        {
            // Same four-byte layout as GetInt32, with only the sign interpretation differing: an
            // int -1 written by SetInt32 reads back here as 4294967295.
            return BitConverter.ToUInt32(ValidateResponseNotNull(Get(key)), 0);
        }

        public uint GetUInt32(string key)
        {
            return GetUInt32(Strings.EncodeBytes(key));
        }

        public IEnumerable<uint> GetUInt32(IEnumerable<byte[]> keys)
        {
            return Get(keys).Select((v) => BitConverter.ToUInt32(ValidateResponseNotNull(v), 0));
        }

        public IEnumerable<uint> GetUInt32(IEnumerable<string> keys)
        {
            return GetUInt32(keys.Select((key) => Strings.EncodeBytes(key)));
        }

        public void SetUInt32(byte[] key, uint data)
        {
            SetUInt32(key, data, -1);
        }

        public void SetUInt32(byte[] key, uint data, int ttlsec)
        {
            Set(key, BitConverter.GetBytes(data), ttlsec);
        }

        public void SetUInt32(IEnumerable<KeyValuePair<byte[], uint>> objects)
        {
            Set(objects.Select((kvp) => new KeyValuePair<byte[], byte[]>(kvp.Key, BitConverter.GetBytes(kvp.Value))));
        }

        public void SetUInt32(string key, uint data)
        {
            // Goes straight to the three-argument overload with -1, the same call the byte[]
            // two-argument overload makes.
            SetUInt32(Strings.EncodeBytes(key), data, -1);
        }

        public void SetUInt32(string key, uint data, int ttlsec)
        {
            SetUInt32(Strings.EncodeBytes(key), data, ttlsec);
        }

        public void SetUInt32(IEnumerable<KeyValuePair<string, uint>> objects)
        {
            Set(objects.Select((kvp) => new KeyValuePair<byte[], byte[]>(Strings.EncodeBytes(kvp.Key), BitConverter.GetBytes(kvp.Value))));
        }

        public ulong GetUInt64(byte[] key)
        {
            // An Int64 of -1 written by SetInt64 reads back here as 18446744073709551615, since
            // both use the same eight bytes.
            return BitConverter.ToUInt64(ValidateResponseNotNull(Get(key)), 0);
        }

        public ulong GetUInt64(string key)
        {
            return GetUInt64(Strings.EncodeBytes(key));
        }

        public IEnumerable<ulong> GetUInt64(IEnumerable<byte[]> keys)
        {
            return Get(keys).Select((v) => BitConverter.ToUInt64(ValidateResponseNotNull(v), 0));
        }

        public IEnumerable<ulong> GetUInt64(IEnumerable<string> keys)
        {
            return GetUInt64(keys.Select((key) => Strings.EncodeBytes(key)));
        }

        public void SetUInt64(byte[] key, ulong data)
        {
            Set(key, BitConverter.GetBytes(data));
        }

        public void SetUInt64(byte[] key, ulong data, int ttlsec)
        {
            Set(key, BitConverter.GetBytes(data), ttlsec);
        }

        public void SetUInt64(IEnumerable<KeyValuePair<byte[], ulong>> objects)
        {
            Set(objects.Select((kvp) => new KeyValuePair<byte[], byte[]>(kvp.Key, BitConverter.GetBytes(kvp.Value))));
        }

        public void SetUInt64(string key, ulong data)
        {
            SetUInt64(Strings.EncodeBytes(key), data);
        }

        public void SetUInt64(string key, ulong data, int ttlsec)
        {
            SetUInt64(Strings.EncodeBytes(key), data, ttlsec);
        }

        public void SetUInt64(IEnumerable<KeyValuePair<string, ulong>> objects)
        {
            Set(objects.Select((kvp) => new KeyValuePair<byte[], byte[]>(Strings.EncodeBytes(kvp.Key), BitConverter.GetBytes(kvp.Value))));
        }

        public float GetFloat(byte[] key)
        {
            // Reinterprets four bytes as an IEEE single, so an int written by SetInt32 comes back
            // as an unrelated float with no error.
            return BitConverter.ToSingle(ValidateResponseNotNull(Get(key)), 0);
        }

        public float GetFloat(string key)
        {
            return GetFloat(Strings.EncodeBytes(key));
        }

        public IEnumerable<float> GetFloat(IEnumerable<byte[]> keys)
        {
            return Get(keys).Select((v) => BitConverter.ToSingle(ValidateResponseNotNull(v), 0));
        }

        public IEnumerable<float> GetFloat(IEnumerable<string> keys)
        {
            return GetFloat(keys.Select((key) => Strings.EncodeBytes(key)));
        }

        public void SetFloat(byte[] key, float data)
        {
            // Stores the four IEEE bytes through the ttl-less Set.
            Set(key, BitConverter.GetBytes(data));
        }

        public void SetFloat(byte[] key, float data, int ttlsec)
        {
            Set(key, BitConverter.GetBytes(data), ttlsec);
        }

        public void SetFloat(IEnumerable<KeyValuePair<byte[], float>> objects)
        {
            Set(objects.Select((kvp) => new KeyValuePair<byte[], byte[]>(kvp.Key, BitConverter.GetBytes(kvp.Value))));
        }

        public void SetFloat(string key, float data, int ttlsec)
        {
            SetFloat(Strings.EncodeBytes(key), data, ttlsec);
        }

        public void SetFloat(string key, float data)
        {
            SetFloat(Strings.EncodeBytes(key), data);
        }

        public void SetFloat(IEnumerable<KeyValuePair<string, float>> objects)
        {
            Set(objects.Select((kvp) => new KeyValuePair<byte[], byte[]>(Strings.EncodeBytes(kvp.Key), BitConverter.GetBytes(kvp.Value))));
        }

        public double GetDouble(byte[] key)
        {
            // Needs eight IEEE bytes, so an entry written by SetFloat has only four and throws
            // ArgumentException here.
            return BitConverter.ToDouble(ValidateResponseNotNull(Get(key)), 0);
        }

        public double GetDouble(string key)
        {
            return GetDouble(Strings.EncodeBytes(key));
        }

        public IEnumerable<double> GetDouble(IEnumerable<byte[]> keys)
        {
            return Get(keys).Select((v) => BitConverter.ToDouble(ValidateResponseNotNull(v), 0));
        }

        public IEnumerable<double> GetDouble(IEnumerable<string> keys)
        {
            return GetDouble(keys.Select((key) => Strings.EncodeBytes(key)));
        }

        public void SetDouble(byte[] key, double data)
        {
            Set(key, BitConverter.GetBytes(data));
        }

        public void SetDouble(byte[] key, double data, int ttlsec)
        {
            Set(key, BitConverter.GetBytes(data), ttlsec);
        }

        public void SetDouble(IEnumerable<KeyValuePair<byte[], double>> objects)
        {
            Set(objects.Select((kvp) => new KeyValuePair<byte[], byte[]>(kvp.Key, BitConverter.GetBytes(kvp.Value))));
        }

        public void SetDouble(string key, double data)
        {
            SetDouble(Strings.EncodeBytes(key), data);
        }

        public void SetDouble(string key, double data, int ttlsec)
        {
            SetDouble(Strings.EncodeBytes(key), data, ttlsec);
        }

        public void SetDouble(IEnumerable<KeyValuePair<string, double>> objects)
        {
            Set(objects.Select((kvp) => new KeyValuePair<byte[], byte[]>(Strings.EncodeBytes(kvp.Key), BitConverter.GetBytes(kvp.Value))));
        }

        public DateTime GetDateTime(byte[] key)
        {
            // FromBinary reverses the ToBinary used by SetDateTime and restores the Kind. A Local
            // value is stored as UTC ticks with a Local flag and comes back converted to the
            // reading machine's time zone.
            return DateTime.FromBinary(BitConverter.ToInt64(ValidateResponseNotNull(Get(key)), 0));
        }

        public DateTime GetDateTime(string key)
        {
            return GetDateTime(Strings.EncodeBytes(key));
        }

        /// <summary>
        /// Named GetDateTimes rather than GetDateTime. Like the other batch getters, it calls Get
        /// eagerly and converts lazily.
        /// </summary>
        public IEnumerable<DateTime> GetDateTimes(IEnumerable<byte[]> keys)
        {
            return Get(keys).Select((v) => DateTime.FromBinary(BitConverter.ToInt64(ValidateResponseNotNull(v), 0)));
        }

        public IEnumerable<DateTime> GetDateTimes(IEnumerable<string> keys)
        {
            return GetDateTimes(keys.Select((key) => Strings.EncodeBytes(key)));
        }

        public void SetDateTime(byte[] key, DateTime data)
        {
            // ToBinary packs the Kind into the top bits of the Int64 so that GetDateTime can
            // restore it, which storing Ticks alone would not allow.
            Set(key, BitConverter.GetBytes(data.ToBinary()));
        }

        public void SetDateTime(byte[] key, DateTime data, int ttlsec)
        {
            Set(key, BitConverter.GetBytes(data.ToBinary()), ttlsec);
        }

        public void SetDateTimes(IEnumerable<KeyValuePair<byte[], DateTime>> objects)
        {
            // Each value goes through ToBinary as well, so batch and single writes share one
            // layout.
            Set(objects.Select((kvp) => new KeyValuePair<byte[], byte[]>(kvp.Key, BitConverter.GetBytes(kvp.Value.ToBinary()))));
        }

        public void SetDateTime(string key, DateTime data)
        {
            SetDateTime(Strings.EncodeBytes(key), data);
        }

        public void SetDateTime(string key, DateTime data, int ttlsec)
        {
            SetDateTime(Strings.EncodeBytes(key), data, ttlsec);
        }

        public void SetDateTimes(IEnumerable<KeyValuePair<string, DateTime>> objects)
        {
            Set(objects.Select((kvp) => new KeyValuePair<byte[], byte[]>(Strings.EncodeBytes(kvp.Key), BitConverter.GetBytes(kvp.Value.ToBinary()))));
        }

        public string GetString(byte[] key)
        {
            // Unlike the numeric getters, a missing entry is not an error here: null from Get is
            // returned as null.
            var d = Get(key);

            if (d == null)
                return null;

            return Strings.DecodeString(d);
        }

        public string GetString(string key)
        {
            return GetString(Strings.EncodeBytes(key));
        }

        public string GetStringCompressed(string key)
        {
            // The stored bytes are passed to LZ4.Decompress, so this pairs only with entries
            // written by SetStringCompressed or by Set<T> for dobject.
            var d = Get(Strings.EncodeBytes(key));

            if (d == null)
                return null;

            return Strings.DecodeString(LZ4.Decompress(d));
        }

        public IEnumerable<string> GetStrings(IEnumerable<byte[]> keys)
        {
            // A null result from the derived batch Get is treated as no entries, giving an empty
            // sequence rather than null.
            var d = Get(keys);

            if (d == null)
                return Enumerable.Empty<string>();

            return d.Select((v) =>
            {
                // A null entry stays null in its slot, so each result keeps the position the
                // derived Get gave it.
                if (v != null)
                    return Strings.DecodeString(v);

                return null;
            });
        }

        public IEnumerable<string> GetStrings(IEnumerable<string> keys)
        {
            return GetStrings(keys.Select((key) => Strings.EncodeBytes(key)));
        }

        public void SetString(string key, string data, int ttl)
        {
            // Both key and data go through Strings.EncodeBytes, and GetString decodes with
            // Strings.DecodeString, so the two must stay a matching pair.
            Set(Strings.EncodeBytes(key), Strings.EncodeBytes(data), ttl);
        }

        public void SetStringCompressed(string key, string data)
        {
            // Encodes, then compresses, then calls the ttl-less Set; GetStringCompressed undoes
            // these steps in the opposite order.
            Set(Strings.EncodeBytes(key), LZ4.Compress(Strings.EncodeBytes(data)));
        }

        public void SetStringCompressed(string key, string value, int ttl)
        {
            byte[] d = null;

            // A null value skips encoding and compression and hands null data to Set, leaving its
            // meaning to the derived class.
            if (value != null)
                d = LZ4.Compress(Strings.EncodeBytes(value));

            Set(Strings.EncodeBytes(key), d, ttl);
        }

        public void SetString(string key, string data)
        {
            Set(Strings.EncodeBytes(key), Strings.EncodeBytes(data));
        }

        public void SetStrings(IEnumerable<KeyValuePair<string, string>> objects)
        {
            // Pairs are encoded lazily as the derived Set enumerates them.
            Set(objects.Select((kvp) => new KeyValuePair<byte[], byte[]>(Strings.EncodeBytes(kvp.Key), Strings.EncodeBytes(kvp.Value))));
        }

        public T Get<T>(string key)
        {
            object d;

            // Tests T by exact type against the same eleven types Set<T> handles, so an int? or a
            // dobject subclass does not match. A dobject is read as a compressed string and parsed
            // by JsonExtensions.JsonToDynamic, a byte[] is returned raw, and any other T yields
            // default(T) without touching the store.
            if (typeof(T) == typeof(string))
                d = GetString(key);
            else if (typeof(T) == typeof(DateTime))
                d = GetDateTime(key);
            else if (typeof(T) == typeof(int))
                d = GetInt32(key);
            else if (typeof(T) == typeof(long))
                d = GetInt64(key);
            else if (typeof(T) == typeof(float))
                d = GetFloat(key);
            else if (typeof(T) == typeof(double))
                d = GetDouble(key);
            else if (typeof(T) == typeof(short))
                d = GetInt16(key);
            else if (typeof(T) == typeof(uint))
                d = GetUInt32(key);
            else if (typeof(T) == typeof(ulong))
                d = GetUInt64(key);
            else if (typeof(T) == typeof(dobject))
                d = JsonExtensions.JsonToDynamic(GetStringCompressed(key));
            else if (typeof(T) == typeof(byte[]))
                d = Get(Strings.EncodeBytes(key));
            else
                d = default(T);

            // Each branch produced exactly T boxed, so this only unboxes and never converts.
            // Value-type branches have already thrown on a missing key, while string and byte[]
            // can return null.
            return (T)d;
        }

        public void Set<T>(string key, T o)
        {
            // Uses -1 as the ttl, so every generic write reaches a ttl-taking path, unlike the
            // two-argument typed helpers for long, float, double and DateTime.
            Set(key, o, -1);
        }

        public void Set<T>(string key, T value, int ttl)
        {
            // Boxes the value once so each branch can unbox it back to its exact type.
            object d = value;

            if (typeof(T) == typeof(string))
            {
                // The value must not be null, because ToString is called on it before SetString.
                SetString(key, d.ToString(), ttl);
                return;
            }

            if (typeof(T) == typeof(DateTime))
            {
                // Going through SetDateTime keeps the ToBinary layout that Get<DateTime> reads.
                SetDateTime(key, (DateTime)d, ttl);
                return;
            }

            if (typeof(T) == typeof(int))
            {
                SetInt32(key, (int)d, ttl);
                return;
            }

            if (typeof(T) == typeof(uint))
            {
                SetUInt32(key, (uint)d, ttl);
                return;
            }

            if (typeof(T) == typeof(float))
            {
                SetFloat(key, (float)d, ttl);
                return;
            }

            if (typeof(T) == typeof(long))
            {
                // The long, ulong and double branches pass ttl to their three-argument helpers,
                // which call the ttl-taking Set.
                SetInt64(key, (long)d, ttl);
                return;
            }


            if (typeof(T) == typeof(ulong))
            {
                SetUInt64(key, (ulong)d, ttl);
                return;
            }

            if (typeof(T) == typeof(double))
            {
                SetDouble(key, (double)d, ttl);
                return;
            }

            if (typeof(T) == typeof(short))
            {
                SetInt16(key, (short)d, ttl);
                return;
            }

            if (typeof(T) == typeof(byte[]))
            {
                // Byte arrays are stored as they are, with the requested ttl passed through.
                Set(Strings.EncodeBytes(key), (byte[])d, ttl);
                return;
            }

            // Dynamic objects are written as LZ4-compressed UTF JSON with the requested ttl, the
            // same layout GetStringCompressed reads back in Get<T>. Changing either side alone
            // makes existing entries unreadable.
            if (typeof(T) == typeof(dobject))
            {
                // Since T is exactly dobject here, the boxed value is either a dobject or null, so
                // as yields null only for a null value.
                var obj = (d as dobject);

                // Casting to object forces a reference comparison, so any == operator defined on
                // dobject plays no part in this null test.
                if ((object)obj == null)
                    throw new NotImplementedException("only dynamic objects are supported");

                // ToJson output is encoded and compressed as SetStringCompressed would do it, but
                // passed with the ttl straight to the byte-level Set.
                Set(Strings.EncodeBytes(key), LZ4.Compress(Strings.EncodeBytes(obj.ToJson())), ttl);
                return;
            }

            // Any T outside the eleven handled types throws, whereas Get<T> for the same T returns
            // default(T).
            throw new NotImplementedException();
        }

        public bool Contains(string key)
        {
            // String-key Contains and Remove encode the key and forward to the abstract byte[]
            // members.
            return Contains(Strings.EncodeBytes(key));
        }

        public bool Remove(string key)
        {
            return Remove(Strings.EncodeBytes(key));
        }

        public int Remove(IEnumerable<string> keys)
        {
            // Returns the count from the derived batch Remove, with keys encoded lazily as it
            // enumerates them.
            return Remove(keys.Select((key) => Strings.EncodeBytes(key)));
        }

        /// <summary>
        /// Does nothing here, and derived classes can override it to release whatever they hold.
        /// </summary>
        public virtual void Dispose()
        {
        }
    }
}
