/*
 * Gives RedisObjectBase an untyped variant whose read always returns null and whose write sends
 * nothing.
 */
using Prism.Runtime.Base.Exceptions;

namespace ValvaRo.Storage.Redis
{
	public class RedisObject : RedisObjectBase<object>
	{
		public RedisObject(RedisSocket socket, string key) : base(socket, key) { }
		public RedisObject(RedisSocket socket, byte[] key) : base(socket, key) { }

		protected override object RetrieveNativeObject()
		{
			return null;
		}

		protected override void SetNativeObject(object value)
		{
			return;
		}
	}	
}
