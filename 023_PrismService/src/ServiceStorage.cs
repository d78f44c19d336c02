using System;
using ValvaRo.Caching;

namespace Prism.Service
{
	/// <summary>
	/// A class that helps to store / retrieve query results and user UI infos
	/// </summary>
	public static class ServiceStorage
	{
		#region Fields

		/// <summary>
		/// Key suffixes; keys take the form "&lt;dashboardKey&gt;_&lt;widgetId&gt;_&lt;suffix&gt;",
		/// e.g. "d1_w2_Result".
		/// </summary>
		private const string WidgetQueryResultPostfix = "Result";
		private const string WidgetAdditionalInfoPostfix = "AdditionInfo";

		private static ObjectCache _dataContextCache;
		private static ObjectCache _queryResultCache;

		#endregion

		#region Private

		/// <summary>
		/// Disposes what is cached under the key before it is replaced or removed, so nothing
		/// disposable is dropped undisposed. A missing entry does nothing.
		/// </summary>
		private static void TryDispose(string key)
		{
			var item = QueryResultCache.Get<object>(key);
			if (item is IDisposable)
				((IDisposable)item).Dispose();
		}

		private static object locker = new object();
		#endregion

		#region Properties

		/// <summary>
		/// Get the cache to store a data context of prism.walkabout
		/// </summary>
		public static ObjectCache DataContextCache
		{
			get
			{
				// Double-checked lazy creation under a shared lock, so concurrent first calls get
				// the same cache.
				if (_dataContextCache == null)
				{
					lock (locker)
					{
						if (_dataContextCache == null)
							_dataContextCache = AppCache.Get("DataContext");
					}
				}

				return _dataContextCache;
			}
		}

		/// <summary>
		/// Get the cache to store a query result of prism.walkabout
		/// </summary>
		public static ObjectCache QueryResultCache
		{
			get
			{
				if (_queryResultCache == null)
				{
					lock (locker)
					{
						if (_queryResultCache == null)
							_queryResultCache = AppCache.Get("QueryResult");
					}
				}

				return _queryResultCache;
			}
		}

		#endregion

		#region Set Data

		/// <summary>
		/// Remove the data of the specific widget.
		/// </summary>
		/// <param name="dashboardKey">The key of dashboard</param>
		/// <param name="widgetId">The DID of a widget</param>
		public static void RemoveWidgetData(string dashboardKey, string widgetId)
		{
			// Null keys are ignored, but empty strings are not, which differs from the getters.
			if (dashboardKey == null || widgetId == null)
				return;
			string key = GetWidgetQueryResultKey(dashboardKey, widgetId);
			// The result is disposed before it is removed; the additional info is removed without
			// being disposed.
			TryDispose(key);
			QueryResultCache.Remove(key);
			QueryResultCache.Remove(GetWidgetAdditionalInfoKey(dashboardKey, widgetId));
		}

		public static void RemoveWidgetData(IServiceWidget w)
		{
			if (w == null)
				return;
			RemoveWidgetData(w.GetDashboard().Key, w.DID);
		}

		/// <summary>
		/// Remove all data of a dashboard.
		/// </summary>
		/// <param name="dboard">A dashboard instance</param>
		public static void RemoveDashbaordData(PrismDashboard dboard)
		{
			if (dboard == null)
				return;
			foreach (var w in dboard.Widgets)
			{
				RemoveWidgetData(w);
			}
		}

		#endregion

		#region Set Data

		/// <summary>
		/// Set the query result and additional(UI related) info at the same time.
		/// </summary>
		/// <param name="w">A widget in the old session (or newly created session)</param>
		/// <param name="queryResult">A query result instance</param>
		/// <param name="additionalInfo">A widget addtional info instance</param>
		public static void SetWidgetData(IServiceWidget w, object queryResult, object additionalInfo)
		{
			if (w == null)
				return;

			var dkey = w.GetDashboard().Key;

			// Query Result
			var key = GetWidgetQueryResultKey(dkey, w.DID);
			// A new result replaces the old one only after the old one is disposed, even when it
			// is the same object, so passing back the object already cached disposes it.
			TryDispose(key);
			QueryResultCache.Set(key, queryResult);

			// Additional Info
			QueryResultCache.Set(GetWidgetAdditionalInfoKey(dkey, w.DID), additionalInfo);
		}

		/// <summary>
		/// Set widget query result.
		/// </summary>
		/// <param name="widgetQueryResultKey">The key to identify the query result</param>
		/// <param name="queryResult">A query result instance</param>
		public static void SetWidgetQueryResult(string widgetQueryResultKey, object queryResult)
		{
			if (widgetQueryResultKey == null)
				return;
			TryDispose(widgetQueryResultKey);
			QueryResultCache.Set(widgetQueryResultKey, queryResult);
		}

		/// <summary>
		/// Set widget additional info.
		/// </summary>
		/// <param name="widgetAdditionalInfoKey">The key to identify the additional info</param>
		/// <param name="additionalInfo">A widget addtional info instance</param>
		public static void SetWidgetAdditionalInfo(string widgetAdditionalInfoKey, object additionalInfo)
		{
			if (widgetAdditionalInfoKey == null)
				return;
			TryDispose(widgetAdditionalInfoKey);
			QueryResultCache.Set(widgetAdditionalInfoKey, additionalInfo);
		}

		/// <summary>
		/// Set the additional(UI related) info.
		/// </summary>
		/// <param name="dashboardKey">The key of dashboard that is being run</param>
		/// <param name="widgetId">The DID of a widget instance</param>
		/// <param name="additionalInfo">A widget addtional info instance</param>
		public static void SetWidgetAdditionalInfo(string dashboardKey, string widgetId, object additionalInfo)
		{
			if (dashboardKey == null || widgetId == null)
				return;
			SetWidgetAdditionalInfo(GetWidgetAdditionalInfoKey(dashboardKey, widgetId), additionalInfo);
		}

		#endregion

		#region Get Data

		/// <summary>
		/// Get all data from cache concerning the ID.
		/// </summary>
		/// <param name="sessionId">The key of dashboard that is being run</param>
		/// <param name="widgetId">The DID of a widget instance</param>
		/// <returns>A tuple with multiple data retrieved from cache</returns>
		public static Tuple<object, object> GetWidgetData(string sessionId, string widgetId )
		{
			// Empty or null ids give (null, null) rather than an exception.
			object queryResult = GetWidgetQueryResult(sessionId, widgetId);
			object additionalInfo = GetWidgetAdditionalInfo(sessionId, widgetId);
			return new Tuple<object, object>(queryResult, additionalInfo);
		}

		/// <summary>
		/// Get query result concerning the specific widget in the dashboard.
		/// </summary>
		/// <param name="w">A widget which should have query result</param>
		/// <returns>A query result instance</returns>
		public static object GetWidgetQueryResult(IServiceWidget w)
		{
			if (w == null)
				return null;
			return QueryResultCache.Get<object>(GetWidgetQueryResultKey(w.GetDashboard().Key, w.DID));
		}

		/// <summary>
		/// Get additional(UI related) info concerning the specific widget in the dashboard.
		/// </summary>
		/// <param name="dashboardKey">The key of dashboard</param>
		/// <param name="widgetId">The DID of a widget</param>
		/// <returns>A widget addtional info instance</returns>
		public static object GetWidgetAdditionalInfo(string dashboardKey, string widgetId)
		{
			if (string.IsNullOrEmpty(dashboardKey) || string.IsNullOrEmpty(widgetId))
				return null;
			return QueryResultCache.Get<object>(GetWidgetAdditionalInfoKey(dashboardKey, widgetId));
		}

		/// <summary>
		/// Get query result concerning the specific widget in the dashboard.
		/// </summary>
		/// <param name="dashboardKey">The key of dashboard</param>
		/// <param name="widgetId">The DID of a widget</param>
		/// <returns>A query result instance</returns>
		public static object GetWidgetQueryResult(string dashboardKey, string widgetId)
		{
			if (string.IsNullOrEmpty(dashboardKey) || string.IsNullOrEmpty(widgetId))
				return null;
			return QueryResultCache.Get<object>(GetWidgetQueryResultKey(dashboardKey, widgetId));
		}

		public static string GetWidgetAdditionalInfoKey(string sessionKey, string widgetId)
		{
			return sessionKey + '_' + widgetId + '_' + WidgetAdditionalInfoPostfix;
		}

		public static string GetWidgetQueryResultKey(string sessionKey, string widgetId)
		{
			return sessionKey + '_' + widgetId + '_' + WidgetQueryResultPostfix;
		}

		#endregion
	}
}
