/*
 * Environment settings stored under the key "RecentlyUsedSettings" for a given environment type,
 * holding four colors for the recently used list. Each color starts with a fixed default (silver
 * background and theme, black font, dark gray border) and is exposed as a property marked with
 * EnvSettingsProperty for the settings manager passed in the constructor.
 */
using System.Drawing;

 
namespace Prism.Applications.Desktop.Common
{
 	using Run = Prism.Runtime.AES.Managers.EnvSettings;
	
	public class RecentlyUsedSettings: Run.EnvSettingsBase
	{
		public const string _Key="RecentlyUsedSettings";
		Color _recentBackColor = Color.Silver;
		Color _recentFontColor = Color.Black;
		Color _recentThemeColor = Color.Silver;
		Color _recentBorderColor = Color.DarkGray;

		/// <summary>
		/// Passes the settings manager, the environment type and the fixed key to the base class,
		/// which ties this settings set to that manager.
		/// </summary>
		public RecentlyUsedSettings (Run.EnvSettingsManager host, Runtime.AES.PrismEnvironmentType envType):
			base(host,envType,_Key)
		{
			
		}
		
		[Run.EnvSettingsProperty()]
		public Color RecentlyUsedBackColor
		{
			get { return _recentBackColor; }
			set { _recentBackColor = value; }
		}

		[Run.EnvSettingsProperty()]
		public Color RecentlyUsedBorderColor
		{
			get { return _recentBorderColor; }
			set { _recentBorderColor = value; }
		}

		[Run.EnvSettingsProperty()]
		public Color RecentlyUsedFontColor
		{
			get { return _recentFontColor; }
			set { _recentFontColor = value; }
		}
		
		[Run.EnvSettingsProperty()]
		public Color RecentlyUsedThemeColor
		{
			get { return _recentThemeColor; }
			set { _recentThemeColor = value; }
		}
    }
}
