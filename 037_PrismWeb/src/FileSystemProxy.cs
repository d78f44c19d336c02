/*
 * Resolves the application's folder paths and caches them. Each property computes its path on
 * first read, from HttpRuntime.AppDomainAppPath or from the machine-wide common application data
 * folder, and keeps it for the life of the process. The resource and script folders, and the CSS,
 * image and template folders derived from the resources folder, depend on CommonConstants.IsDebug.
 * In debug builds they point into a folder beside the app folder; otherwise they point inside it.
 */
using System;
using System.IO;
using System.Web;
using Prism.Runtime.Base;
using Prism.Runtime.Common.Resources.Branding;

namespace Prism.Web
{
	public static class FileSystemProxy
	{
		/// <summary>
		/// A null cache field means the path is not computed yet; no field is ever reset.
		/// </summary>
		private static string _webConfigFile;

		private static string _binFolder;

		private static string _dataFolder;

		private static string _appResourcesFolder;

		private static string _javscriptFolder;

		private static string _cssFolder;

		private static string _templatesFolder;

		private static string _applicationImagesFolder;

		private static string _configurationFolder;

		private static string _companyDataFolder;

		private static string _extFolder;

		/// <summary>
		/// Read on every access rather than cached.
		/// </summary>
		public static string AppFolder => HttpRuntime.AppDomainAppPath;

		public static string ConfigurationFolder
		{
			get
			{
				if (_configurationFolder == null)
				{
					_configurationFolder = GetConfigurationsFolder();
				}
				return _configurationFolder;
			}
		}

		public static string AppResorucesFolder
		{
			get
			{
				if (_appResourcesFolder == null)
				{
					_appResourcesFolder = GetApplicationResourcesFolder();
				}
				return _appResourcesFolder;
			}
		}

		public static string WebConfigFile
		{
			get
			{
				if (_webConfigFile == null)
				{
					_webConfigFile = Path.Combine(AppFolder, "web.config");
				}
				return _webConfigFile;
			}
		}

		public static string AppImagesFolder
		{
			get
			{
				if (_applicationImagesFolder == null)
				{
					_applicationImagesFolder = GetApplicationImagesFolder();
				}
				return _applicationImagesFolder;
			}
		}

		public static string TemplatesFolder
		{
			get
			{
				if (_templatesFolder == null)
				{
					_templatesFolder = GetTemplatesFolder();
				}
				return _templatesFolder;
			}
		}

		public static string CssFolder
		{
			get
			{
				if (_cssFolder == null)
				{
					_cssFolder = GetCssFolder();
				}
				return _cssFolder;
			}
		}

		public static string JavascriptFolder
		{
			get
			{
				if (_javscriptFolder == null)
				{
					_javscriptFolder = GetJavascriptFolder();
				}
				return _javscriptFolder;
			}
		}

		public static string BinFolder
		{
			get
			{
				if (_binFolder == null)
				{
					_binFolder = GetBinFolder();
				}
				return _binFolder;
			}
		}

		public static string CompanyDataFolder
		{
			get
			{
				if (_companyDataFolder == null)
				{
					_companyDataFolder = GetCompantyDataFolder();
				}
				return _companyDataFolder;
			}
		}

		public static string ExtendedContentFolder
		{
			get
			{
				if (_extFolder == null)
				{
					_extFolder = GetExtFolder();
				}
				return _extFolder;
			}
		}

		public static string DataFolder
		{
			get
			{
				if (_dataFolder == null)
				{
					_dataFolder = GetDataFolder();
				}
				return _dataFolder;
			}
		}

		private static string GetExtFolder()
		{
			return Path.Combine(AppFolder, "extensions");
		}

		private static string GetCompantyDataFolder()
		{
			// Appending the backslash makes the result end with a separator:
			// CommonApplicationData, then the company folder, then a trailing separator.
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Brand.Folder_company + "\\");
		}

		private static string GetDataFolder()
		{
			// Nests the web folder inside the company folder and also ends with a separator.
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Brand.Folder_company, Brand.Folder_web + "\\");
		}

		private static string GetBinFolder()
		{
			return Path.Combine(AppFolder, "bin");
		}

		private static string GetApplicationResourcesFolder()
		{
			string text = null;
			string appFolder = AppFolder;
			// In debug builds the resources are resolved under the app folder's parent directory;
			// otherwise they are under Resources inside the app folder.
			if (CommonConstants.IsDebug)
			{
				text = Path.Combine(new DirectoryInfo(appFolder).Parent.FullName, "Common\\Maestro.Web.Resources");
			}
			else
			{
				text = Path.Combine(appFolder, "Resources");
			}
			return text;
		}

		private static string GetConfigurationsFolder()
		{
			return Path.Combine(AppFolder, "App_Data\\Configurations");
		}

		private static string GetJavascriptFolder()
		{
			string text = null;
			string appFolder = AppFolder;
			if (CommonConstants.IsDebug)
			{
				text = Path.Combine(new DirectoryInfo(appFolder).Parent.FullName, "Prism.Web\\client");
			}
			else
			{
				// The release path ends with a separator, while the debug path does not.
				text = Path.Combine(appFolder, "client\\");
			}
			return text;
		}

		private static string GetCssFolder()
		{
			// Calls the resource resolver directly instead of the cached AppResorucesFolder. CSS,
			// Images and templates still follow the same debug switch.
			return Path.Combine(GetApplicationResourcesFolder(), "css");
		}

		private static string GetApplicationImagesFolder()
		{
			return Path.Combine(GetApplicationResourcesFolder(), "Images");
		}

		private static string GetTemplatesFolder()
		{
			return Path.Combine(GetApplicationResourcesFolder(), "templates");
		}

		private static void GetLogsFolder()
		{
		}

		private static void VerifyDashboardImagesFolderExists()
		{
		}

		public static void SetDashboardImage()
		{
		}

		public static void GetDashboardImage()
		{
		}
	}
}
