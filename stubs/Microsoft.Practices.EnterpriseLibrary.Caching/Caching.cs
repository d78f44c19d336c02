// Stand-in for Microsoft.Practices.EnterpriseLibrary.Caching (Enterprise Library Caching Application Block):
// named in-memory cache managers, item priorities, sliding expirations and refresh actions; only the
// members the suite calls.
using System;
using System.Collections.Generic;
using Microsoft.Practices.EnterpriseLibrary.Caching.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Caching.Expirations;

namespace Microsoft.Practices.EnterpriseLibrary.Caching
{
	public enum CacheItemPriority
	{
		None = 0,
		Low = 1,
		Normal = 2,
		High = 3,
		NotRemovable = 4
	}

	public enum CacheItemRemovedReason
	{
		Expired = 0,
		Removed = 1,
		Scavenged = 2,
		Unknown = 9999
	}

	/// <summary>Called when an item leaves the cache.</summary>
	public interface ICacheItemRefreshAction
	{
		void Refresh(string removedKey, object expiredValue, CacheItemRemovedReason removalReason);
	}

	/// <summary>Decides whether an item has expired.</summary>
	public interface ICacheItemExpiration
	{
		bool HasExpired();

		void Notify();
	}

	public interface ICacheManager
	{
		void Add(string key, object value, CacheItemPriority scavengingPriority, ICacheItemRefreshAction refreshAction, params ICacheItemExpiration[] expirations);

		bool Contains(string key);

		object GetData(string key);

		void Remove(string key);

		void Flush();
	}

	public static class CacheFactory
	{
		private static readonly Dictionary<string, CacheManager> _managers = new Dictionary<string, CacheManager>();

		/// <summary>One manager per name for the life of the application domain.</summary>
		public static ICacheManager GetCacheManager(string cacheManagerName)
		{
			lock (_managers)
			{
				CacheManager m;
				// Any name gets a new manager on first request. Enterprise Library builds managers
				// from configuration and throws for a name with no configured cache manager.
				if (!_managers.TryGetValue(cacheManagerName, out m))
				{
					m = new CacheManager(new CacheManagerData(cacheManagerName));
					_managers[cacheManagerName] = m;
				}
				return m;
			}
		}
	}

	public class CacheManager : ICacheManager
	{
		private class Item
		{
			public object Value;
			public ICacheItemRefreshAction RefreshAction;
			public ICacheItemExpiration[] Expirations;
		}

		private readonly Dictionary<string, Item> _items = new Dictionary<string, Item>();

		public CacheManager(CacheManagerData data)
		{
			Data = data;
		}

		public CacheManagerData Data { get; private set; }

		/// <summary>
		/// The scavenging priority is ignored and nothing is ever scavenged, unlike Enterprise
		/// Library, which removes low-priority items once the cache holds more than its configured
		/// maximum count.
		/// </summary>
		public void Add(string key, object value, CacheItemPriority scavengingPriority, ICacheItemRefreshAction refreshAction, params ICacheItemExpiration[] expirations)
		{
			if (key == null) throw new ArgumentNullException("key");
			Item old;
			lock (_items)
			{
				_items.TryGetValue(key, out old);
				_items[key] = new Item { Value = value, RefreshAction = refreshAction, Expirations = expirations ?? new ICacheItemExpiration[0] };
			}
			if (old != null) Notify(key, old, CacheItemRemovedReason.Removed);
		}

		public bool Contains(string key)
		{
			return Lookup(key, false) != null;
		}

		public object GetData(string key)
		{
			var item = Lookup(key, true);
			return item == null ? null : item.Value;
		}

		public void Remove(string key)
		{
			Item old;
			lock (_items)
			{
				if (!_items.TryGetValue(key, out old)) return;
				_items.Remove(key);
			}
			Notify(key, old, CacheItemRemovedReason.Removed);
		}

		public void Flush()
		{
			List<KeyValuePair<string, Item>> all;
			lock (_items)
			{
				all = new List<KeyValuePair<string, Item>>(_items);
				_items.Clear();
			}
			foreach (var kv in all) Notify(kv.Key, kv.Value, CacheItemRemovedReason.Removed);
		}

		// an expired item is dropped (and its refresh action called); a read restarts sliding expirations
		private Item Lookup(string key, bool touch)
		{
			Item item;
			bool expired = false;
			lock (_items)
			{
				if (key == null || !_items.TryGetValue(key, out item)) return null;
				foreach (var e in item.Expirations)
					if (e.HasExpired()) expired = true;
				if (expired) _items.Remove(key);
				else if (touch)
					foreach (var e in item.Expirations) e.Notify();
			}
			// Expiry is only noticed when Contains or GetData looks up the key, so an expired item
			// that is never looked up stays stored and its refresh action gets no Expired call.
			// Enterprise Library also removes expired items on a background poll timer.
			if (expired)
			{
				Notify(key, item, CacheItemRemovedReason.Expired);
				return null;
			}
			return item;
		}

		private static void Notify(string key, Item item, CacheItemRemovedReason reason)
		{
			if (item.RefreshAction != null) item.RefreshAction.Refresh(key, item.Value, reason);
		}
	}
}

namespace Microsoft.Practices.EnterpriseLibrary.Caching.Expirations
{
	/// <summary>Expires an item that has not been read for the given time.</summary>
	public class SlidingTime : ICacheItemExpiration
	{
		private DateTime _lastUsed = DateTime.UtcNow;

		public SlidingTime(TimeSpan slidingExpiration)
		{
			ItemSlidingExpiration = slidingExpiration;
		}

		public TimeSpan ItemSlidingExpiration { get; private set; }

		public bool HasExpired()
		{
			return DateTime.UtcNow - _lastUsed >= ItemSlidingExpiration;
		}

		public void Notify()
		{
			_lastUsed = DateTime.UtcNow;
		}
	}
}

namespace Microsoft.Practices.EnterpriseLibrary.Caching.Configuration
{
	/// <summary>Settings of one named cache manager.</summary>
	public class CacheManagerData
	{
		public CacheManagerData(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}
}
