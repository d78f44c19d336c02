using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace Prism.Setup.UX.Resources.Localized
{
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[DebuggerNonUserCode]
	public class Custom
	{
		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public static ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					ResourceManager resourceManager = new ResourceManager("Prism.Setup.UX.Resources.Localized.Custom", typeof(Custom).Assembly);
					resourceMan = resourceManager;
				}
				return resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public static CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}

		public static string btn_back => ResourceManager.GetString("btn_back", resourceCulture);

		public static string btn_continue => ResourceManager.GetString("btn_continue", resourceCulture);

		public static string btnCaption_back => ResourceManager.GetString("btnCaption_back", resourceCulture);

		public static string btnCaption_continue => ResourceManager.GetString("btnCaption_continue", resourceCulture);

		public static string control_title => ResourceManager.GetString("control_title", resourceCulture);

		public static string deskapp_title => ResourceManager.GetString("deskapp_title", resourceCulture);

		public static string LongIndex_info => ResourceManager.GetString("LongIndex_info", resourceCulture);

		public static string notification_iis_post => ResourceManager.GetString("notification_iis_post", resourceCulture);

		public static string notification_iis_pre => ResourceManager.GetString("notification_iis_pre", resourceCulture);

		public static string notification_iis_text => ResourceManager.GetString("notification_iis_text", resourceCulture);

		public static string notification_manual_post => ResourceManager.GetString("notification_manual_post", resourceCulture);

		public static string notification_manual_pre => ResourceManager.GetString("notification_manual_pre", resourceCulture);

		public static string notification_manual_text => ResourceManager.GetString("notification_manual_text", resourceCulture);

		public static string portEmpty => ResourceManager.GetString("portEmpty", resourceCulture);

		public static string portInUse => ResourceManager.GetString("portInUse", resourceCulture);

		public static string portNegative => ResourceManager.GetString("portNegative", resourceCulture);

		public static string portNotNumeric => ResourceManager.GetString("portNotNumeric", resourceCulture);

		public static string portSuggestion => ResourceManager.GetString("portSuggestion", resourceCulture);

		public static string portToBig => ResourceManager.GetString("portToBig", resourceCulture);

		public static string server_BD => ResourceManager.GetString("server_BD", resourceCulture);

		public static string server_embedded => ResourceManager.GetString("server_embedded", resourceCulture);

		public static string server_server => ResourceManager.GetString("server_server", resourceCulture);

		public static string server_subtitle_x32 => ResourceManager.GetString("server_subtitle_x32", resourceCulture);

		public static string server_subtitle_x64 => ResourceManager.GetString("server_subtitle_x64", resourceCulture);

		public static string server_type => ResourceManager.GetString("server_type", resourceCulture);

		public static string url_iis_manual => ResourceManager.GetString("url_iis_manual", resourceCulture);

		public static string url_LongIndex => ResourceManager.GetString("url_LongIndex", resourceCulture);

		public static string web_configure_header => ResourceManager.GetString("web_configure_header", resourceCulture);

		public static string web_IIS => ResourceManager.GetString("web_IIS", resourceCulture);

		public static string web_manual => ResourceManager.GetString("web_manual", resourceCulture);

		public static string web_mssql => ResourceManager.GetString("web_mssql", resourceCulture);

		public static string web_port => ResourceManager.GetString("web_port", resourceCulture);

		public static string web_serverType => ResourceManager.GetString("web_serverType", resourceCulture);

		public static string web_storageType => ResourceManager.GetString("web_storageType", resourceCulture);

		public static string web_trial => ResourceManager.GetString("web_trial", resourceCulture);

		public static string web_website => ResourceManager.GetString("web_website", resourceCulture);

		public static string websiteEmpty => ResourceManager.GetString("websiteEmpty", resourceCulture);

		public static string websiteName_isUse => ResourceManager.GetString("websiteName_isUse", resourceCulture);

		public static string websiteUsed => ResourceManager.GetString("websiteUsed", resourceCulture);

		internal Custom()
		{
		}
	}
}
