/*
 * Holds each Redis command name as a UTF-8 byte array, encoded once when the class is first used,
 * so callers pass ready-made bytes instead of encoding text on every request. RedisClient and
 * RedisInt hand these fields to RedisSocket's send methods as the first argument, followed by key
 * and value arguments. The fields are shared process-wide, and readonly fixes only the array
 * reference, so writing into one of these arrays would change that command for every later send.
 */
namespace ValvaRo.Storage.Redis
{
	public static class RedisCommands
	{
		#region transaction
		/// <summary>
		/// The names are plain ASCII, so UTF-8 gives one byte per character; for example, DISCARD
		/// becomes 7 bytes.
		/// </summary>
		public static readonly byte[] DISCARD = System.Text.Encoding.UTF8.GetBytes("DISCARD");
		public static readonly byte[] EXEC = System.Text.Encoding.UTF8.GetBytes("EXEC");
		public static readonly byte[] MULTI = System.Text.Encoding.UTF8.GetBytes("MULTI");
		public static readonly byte[] UNWATCH = System.Text.Encoding.UTF8.GetBytes("UNWATCH");
		public static readonly byte[] WATCH = System.Text.Encoding.UTF8.GetBytes("WATCH");
		#endregion

		#region server
		public static readonly byte[] BGREWRITEAOF = System.Text.Encoding.UTF8.GetBytes("BGREWRITEAOF");
		public static readonly byte[] BGSAVE = System.Text.Encoding.UTF8.GetBytes("BGSAVE");
		/// <summary>
		/// ConfigSet and ConfigGet send CONFIG followed by SET or GET as a separate argument, so
		/// SET and GET below also act as CONFIG subcommands, and renaming either affects both uses.
		/// </summary>
		public static readonly byte[] CONFIG = System.Text.Encoding.UTF8.GetBytes("CONFIG");
		/// <summary>
		/// This entry holds two words joined by a space inside a single array, so it travels as one
		/// argument, not as a command plus a subcommand.
		/// </summary>
		public static readonly byte[] CONFIG_RESETSTAT = System.Text.Encoding.UTF8.GetBytes("CONFIG RESETSTAT");
		public static readonly byte[] DBSIZE = System.Text.Encoding.UTF8.GetBytes("DBSIZE");
		public static readonly byte[] DEBUG_OBJECT = System.Text.Encoding.UTF8.GetBytes("DEBUG OBJECT");
		public static readonly byte[] DEBUG_SEGFAULT = System.Text.Encoding.UTF8.GetBytes("DEBUG SEGFAULT");
		public static readonly byte[] FLUSHALL = System.Text.Encoding.UTF8.GetBytes("FLUSHALL");
		public static readonly byte[] FLUSHDB = System.Text.Encoding.UTF8.GetBytes("FLUSHDB");
		public static readonly byte[] INFO = System.Text.Encoding.UTF8.GetBytes("INFO");
		public static readonly byte[] LASTSAVE = System.Text.Encoding.UTF8.GetBytes("LASTSAVE");
		public static readonly byte[] MONITOR = System.Text.Encoding.UTF8.GetBytes("MONITOR");
		public static readonly byte[] SAVE = System.Text.Encoding.UTF8.GetBytes("SAVE");
		public static readonly byte[] SHUTDOWN = System.Text.Encoding.UTF8.GetBytes("SHUTDOWN");
		public static readonly byte[] SLAVEOF = System.Text.Encoding.UTF8.GetBytes("SLAVEOF");
		public static readonly byte[] SYNC = System.Text.Encoding.UTF8.GetBytes("SYNC");
		#endregion

		#region key
		public static readonly byte[] DEL = System.Text.Encoding.UTF8.GetBytes("DEL");
		public static readonly byte[] EXISTS = System.Text.Encoding.UTF8.GetBytes("EXISTS");
		public static readonly byte[] EXPIRE = System.Text.Encoding.UTF8.GetBytes("EXPIRE");
		public static readonly byte[] EXPIREAT = System.Text.Encoding.UTF8.GetBytes("EXPIREAT");
		public static readonly byte[] KEYS = System.Text.Encoding.UTF8.GetBytes("KEYS");
		public static readonly byte[] MOVE = System.Text.Encoding.UTF8.GetBytes("MOVE");
		public static readonly byte[] OBJECT = System.Text.Encoding.UTF8.GetBytes("OBJECT");
		public static readonly byte[] PERSIST = System.Text.Encoding.UTF8.GetBytes("PERSIST");
		public static readonly byte[] RANDOMKEY = System.Text.Encoding.UTF8.GetBytes("RANDOMKEY");
		public static readonly byte[] RENAME = System.Text.Encoding.UTF8.GetBytes("RENAME");
		public static readonly byte[] RENAMENX = System.Text.Encoding.UTF8.GetBytes("RENAMENX");
		public static readonly byte[] SORT = System.Text.Encoding.UTF8.GetBytes("SORT");
		public static readonly byte[] TTL = System.Text.Encoding.UTF8.GetBytes("TTL");
		public static readonly byte[] TYPE = System.Text.Encoding.UTF8.GetBytes("TYPE");
		#endregion

		#region connection
		public static readonly byte[] QUIT = System.Text.Encoding.UTF8.GetBytes("QUIT");
		public static readonly byte[] PING = System.Text.Encoding.UTF8.GetBytes("PING");
		public static readonly byte[] AUTH = System.Text.Encoding.UTF8.GetBytes("AUTH");
		public static readonly byte[] ECHO = System.Text.Encoding.UTF8.GetBytes("ECHO");
		/// <summary>
		/// The Db setter stores the new number locally first, then sends SELECT with that number
		/// passed through RedisSocket.Encode.
		/// </summary>
		public static readonly byte[] SELECT = System.Text.Encoding.UTF8.GetBytes("SELECT");
		#endregion

		#region strings
		public static readonly byte[] APPEND = System.Text.Encoding.UTF8.GetBytes("APPEND");
		public static readonly byte[] DECR = System.Text.Encoding.UTF8.GetBytes("DECR");
		public static readonly byte[] DECRBY = System.Text.Encoding.UTF8.GetBytes("DECRBY");
		public static readonly byte[] GET = System.Text.Encoding.UTF8.GetBytes("GET");
		public static readonly byte[] GETBIT = System.Text.Encoding.UTF8.GetBytes("GETBIT");
		public static readonly byte[] GETRANGE = System.Text.Encoding.UTF8.GetBytes("GETRANGE");
		public static readonly byte[] GETSET = System.Text.Encoding.UTF8.GetBytes("GETSET");
		public static readonly byte[] INCR = System.Text.Encoding.UTF8.GetBytes("INCR");
		public static readonly byte[] INCRBY = System.Text.Encoding.UTF8.GetBytes("INCRBY");
		public static readonly byte[] MGET = System.Text.Encoding.UTF8.GetBytes("MGET");
		/// <summary>
		/// MSET takes keys and values alternating in one list; RedisClient puts key i at index 2i
		/// and its value at 2i+1, so two pairs give four entries.
		/// </summary>
		public static readonly byte[] MSET = System.Text.Encoding.UTF8.GetBytes("MSET");
		public static readonly byte[] MSETNX = System.Text.Encoding.UTF8.GetBytes("MSETNX");
		public static readonly byte[] SET = System.Text.Encoding.UTF8.GetBytes("SET");
		public static readonly byte[] SETBIT = System.Text.Encoding.UTF8.GetBytes("SETBIT");
		/// <summary>
		/// SETEX carries the seconds between key and value; RedisClient sends it only for a TTL of
		/// 1 or more and falls back to plain SET otherwise.
		/// </summary>
		public static readonly byte[] SETEX = System.Text.Encoding.UTF8.GetBytes("SETEX");
		public static readonly byte[] SETNX = System.Text.Encoding.UTF8.GetBytes("SETNX");
		public static readonly byte[] SETRANGE = System.Text.Encoding.UTF8.GetBytes("SETRANGE");
		public static readonly byte[] STRLEN = System.Text.Encoding.UTF8.GetBytes("STRLEN");
		#endregion				
	}
}
