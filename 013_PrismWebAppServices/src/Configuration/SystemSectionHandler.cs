/*
 * Binds the application's custom configuration section to typed properties, so that callers read
 * settings such as the SMTP and mail-API blocks without parsing XML themselves. Every property is
 * read-only here and casts the value that the ConfigurationSection indexer stores under its
 * attribute or element name.
 */
using System.Configuration;

namespace Prism.Web.AppServices.Configuration
{
	/// <summary>
	/// The configuration section for the WebWrapper module.
	/// </summary>
	public class SystemSectionHandler : ConfigurationSection
	{
		/// <summary>
		/// Gets the name of the server to connect to.
		/// </summary>
		/// <value>The name of the server to connect to.</value>
		[ConfigurationProperty( "serverUrl", DefaultValue = "", IsRequired = false )]
		public string ServerUrl
		{
			get
			{
				return (string) this[ "serverUrl" ];
			}
		}

		/// <summary>
		/// The string in each ConfigurationProperty attribute must match the element name used in
		/// the config file, and the indexer key below must repeat it exactly. Otherwise the cast
		/// reads a different or default entry.
		/// </summary>
		[ConfigurationProperty("fileSystemSettings")]
		public FileSystemSettings FileSystemSettings
		{
			get
			{
				return (FileSystemSettings) this[ "fileSystemSettings" ];
			}
		}

		[ConfigurationProperty( "smtpSettings" )]
		public SmtpSettings SmtpSettings
		{
			get
			{
				return (SmtpSettings) this["smtpSettings"];
			}
		}
		[ConfigurationProperty("emailApiSettings")]
		public EmailApiSettings EmailApiSettings
		{
			get
			{
				return (EmailApiSettings)this["emailApiSettings"];
			}
		}
		[ConfigurationProperty("tracing")]
		public TracingSettings Tracing
		{
			get
			{
				return (TracingSettings)this["tracing"];
			}
		}

		[ConfigurationProperty("clientcache")]
		public ClientCacheControlSetting ClientCacheControlSetting
		{
			get
			{
				return (ClientCacheControlSetting)this["clientcache"];
			}
		}
	}

	public class TracingSettings : ConfigurationElement
	{
		/// <summary>
		/// Left out of the config, this stays false. The setter allows code to change it at runtime
		/// through the element.
		/// </summary>
		[ConfigurationProperty("fullExceptionTrace", DefaultValue = false, IsRequired = false )]
		public bool FullExceptionTrace
		{
			get
			{
				return (bool)this["fullExceptionTrace"];
			}
			set
			{
				this["fullExceptionTrace"] = value;
			}
		}
	}
}
