/*
 * Reports whether a WPF Application currently has an active window, keeping one flag per
 * application hash code in a static map that the application's Activated and Deactivated events
 * update after the first call.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Media.Effects;

namespace Prism.Dravovex
{
	public static class ApplicationExtensions
	{
		#region Dependency Objects Seek

		public static bool IsActive(this Application app)
		{
			if (app == null)
				return false;

			bool result = false;

			// First query only: subscribe to the events, then seed the flag by scanning the open
			// windows.
			if (!_isActiveMap.TryGetValue(app.GetHashCode(), out result))
			{
				app.Activated += (o, e) => { _isActiveMap[app.GetHashCode()] = true; };
				app.Deactivated += (o, e) => { _isActiveMap[app.GetHashCode()] = false; };

				result = app.Windows.OfType<Window>().Any(w => w.IsActive);

				_isActiveMap[app.GetHashCode()] = result;
			}

			return result;
		}

		/// <summary>
		/// _isActivedMap - .
		/// </summary>
		private static Dictionary<int, bool> _isActiveMap = new Dictionary<int, bool>();
		#endregion Dependency Objects Seek
	}
}
