/*
 * Keeps three process-wide concurrent dictionaries that map id, email and username to the same
 * user model, and fills them lazily from AppControllers.User on a miss. Each lookup checks its own
 * map first. When the controller returns a user, Map registers it under every key, so a later
 * lookup by any of them hits the cache. Count caches the controller's total until ResetCount
 * clears it, and Remove drops a user from all maps by id. A null result is never cached, so an
 * unknown key goes to the controller every time.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Web;

using Prism.Web.AppServices;
using Prism.Web.AppServices.Caching;
using Prism.Web.AppServices.StorageLogic;

namespace Prism.Web.AppServices.Caching
{
	public static class UserCache
	{
		static ConcurrentDictionary<string, IUserModel> _idmap = new ConcurrentDictionary<string, IUserModel>();
		static ConcurrentDictionary<string, IUserModel> _emailmap = new ConcurrentDictionary<string, IUserModel>();
		static ConcurrentDictionary<string, IUserModel> _usernamemap = new ConcurrentDictionary<string, IUserModel>();

		/// <summary>
		/// Entries are overwritten, so a newer model for the same key replaces the old one, and a
		/// user with no username stays out of the username map.
		/// </summary>
		private static void Map(IUserModel user)
		{
			_idmap[user.id] = user;
			_emailmap[user.email] = user;
			if (!string.IsNullOrEmpty(user.username))
			{
				_usernamemap[user.username] = user;
			}
		}

		public static IUserModel Get(string id)
		{
			IUserModel user;
			if (!_idmap.TryGetValue(id, out user))
			{
				user = AppControllers.User.TryGet(id);
				if (user != null)
				{
					Map(user);
				}
			}

			return user;
		}

		public static IUserModel GetByUserName(string username)
		{
			IUserModel user;
			if (!_usernamemap.TryGetValue(username, out user))
			{
				user = AppControllers.User.TryGetByName(username);
				if (user != null)
				{
					Map(user);
				}
			}

			return user;
		}

		public static IUserModel GetByEmail(string email)
		{
			IUserModel user;
			if (!_emailmap.TryGetValue(email, out user))
			{
				user = AppControllers.User.TryGetByName(email);
				if (user != null)
				{
					Map(user);
				}
			}

			return user;
		}

		private static object locker = new object();

		private static int? _count = null;
		/// <summary>
		/// Double-checked: the unlocked HasValue read skips the lock once a value is cached, and
		/// the null check inside the lock keeps two threads from both querying the controller.
		/// </summary>
		public static int Count()
		{
			var count = 0;
			if (_count.HasValue)
			{
				count = _count.Value;
			}
			else
			{
				lock (locker)
				{
					if (_count == null)
					{
						_count = AppControllers.User.Count();
						count = _count.Value;
					}
				}
			}

			return count;
		}

		internal static void ResetCount()
		{
			lock (locker)
			{
				_count = null;
			}
		}

		/// <summary>
		/// The other entries are found through the removed model's own email and username, so an id
		/// that is not cached removes nothing and returns null.
		/// </summary>
		internal static IUserModel Remove(string id)
		{
			IUserModel user;
			_idmap.TryRemove(id, out user);

			if (user != null)
			{
				IUserModel usertmp;
				_emailmap.TryRemove(user.email, out usertmp);
				if (user.username != null)
				{
					_usernamemap.TryRemove(user.username, out usertmp);
				}
			}

			return user;
		}
	}
}
