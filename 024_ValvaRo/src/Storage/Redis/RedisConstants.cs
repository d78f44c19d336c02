/*
 * Collects the protocol's marker bytes, the CRLF line ending in both text and byte form, a
 * value-size limit and the names TYPE can return, and turns a TYPE reply into a RedisObjectType.
 */
using System.Text;

namespace ValvaRo.Storage.Redis
{
	public static class RedisConstants
	{
		public const string NewLine = "\r\n";
		public const string OK = "OK";
		/// <summary>
		/// 2^30 bytes; RedisClient's Set and GetSet overloads refuse longer values before anything
		/// is sent.
		/// </summary>
		public const int GB = 1073741824;

		/// <summary>
		/// ErrorChar and Minus hold the same '-' byte.
		/// </summary>
		public static readonly byte ErrorChar = (byte)'-';
		public static readonly string Null = "nil";
		public static readonly byte StringChar = (byte)'+';
		public static readonly byte IntegerChar = (byte)':';
		public static readonly byte CR = (byte)'\r';
		public static readonly byte LF = (byte)'\n';
		public static readonly byte Astrix = (byte)'*';
		public static readonly byte Minus = (byte)'-';
		public static readonly byte One = (byte)'1';
		public static readonly byte[] AstrixArr = new byte[] { Astrix };
		public static readonly byte Dollar = (byte)'$';
		public static readonly byte[] DollarArr = new byte[] { Dollar };
		public static readonly byte[] NewLineBin = Encoding.UTF8.GetBytes(NewLine);

				
		#region RedisObjectTypes
		public static class RedisObjectTypes
		{
			public const string none = "none";
			public const string str = "string";
			public const string set = "set";
			public const string zset = "zset";
			public const string hash = "hash";
			public const string list = "list";

			/// <summary>
			/// Matching is case-sensitive; "none", null and any unknown name all fall through to
			/// the default and give None.
			/// </summary>
			public static RedisObjectType ToRedisObjectType(string typeName)
			{
				switch (typeName) {
					case str:  return RedisObjectType.String;
					case set:  return RedisObjectType.Set;
					case zset: return RedisObjectType.ZSet;
					case hash: return RedisObjectType.Hash;
					case list: return RedisObjectType.List;
					default:   return RedisObjectType.None;
				}
			}
		}
		#endregion		
	}
}
