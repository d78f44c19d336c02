/*
 * Resolves CultureInfo objects from a culture name or a numeric culture identifier through
 * CultureInfo.GetCultureInfo, which returns cached read-only instances.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;

namespace System
{
	public static class CultureCache
	{
		#region fields

		static ConcurrentDictionary<int, CultureInfo> _map = new ConcurrentDictionary<int, CultureInfo>();
		static ConcurrentDictionary<string, CultureInfo> _namemap = new ConcurrentDictionary<string, CultureInfo>();

		#endregion fields

		#region methods

		/// <summary>
		/// Null gives null and a string is treated as a culture name. A numeric type is converted
		/// to an int LCID. Any other type throws NotSupportedException.
		/// </summary>
		public static CultureInfo GetAny(object o)
		{
			if (o == null)
			{ return null; }
			if (o is string)
			{ return Get((string)o); }
			if (o.GetType().IsNumeric())
			{ return Get(Convert.ToInt32(o)); }
			throw new NotSupportedException();
		}

		public static CultureInfo Get(string name)
		{
			return CultureInfo.GetCultureInfo(name);
		}

		public static CultureInfo Get(int lcid)
		{
			return CultureInfo.GetCultureInfo(lcid);
		}

		#endregion methods
	}
}
