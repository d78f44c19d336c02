/*
 * Registers the email template manifests. The built-in one is read from the templates folder on
 * disk when CommonConstants.IsDebug is set, and from an embedded Maestro.Web.Resources resource
 * otherwise. An optional custom manifest from the configuration folder follows it.
 */
using Prism.Runtime.Base;
// (namespace Prism.Runtime.Base.ClientApp is declared nowhere and nothing from it is used) using Prism.Runtime.Base.ClientApp;
using Prism.Runtime.Base.Tools;
using System;
using System.IO;

namespace Prism.Web.Application.Init
{
	public class InitEmailTemplates : IAppInitializer
	{
		#region Public Constants

		public const string CustomTemplatesConfigName = "email_templates.config";
		public static readonly string CustomTemplatesConfigPath = Path.Combine( FileSystemProxy.ConfigurationFolder, CustomTemplatesConfigName );

		public static readonly string WebClientDebugPath = Path.Combine( FileSystemProxy.TemplatesFolder, @"emails\manifest.xml" );
        public const string WebClientName = @"emails.xml";

		#endregion

		#region Private Methods

		/// <summary>
		/// Gives null when email_templates.config is missing, or when loading it throws, in which
		/// case the exception is logged first.
		/// </summary>
		ClientApplicationManifest GetCustomTemplates()
		{
			ClientApplicationManifest cas = null;
			try
			{
				if( File.Exists( CustomTemplatesConfigPath ) )
				{
					cas = new ClientApplicationManifest( new FileSource( CustomTemplatesConfigPath ) );
				}
			}
			catch( Exception ex )
			{
				Logger.Instance.AppendException( ex, "InitEmailTemplates.GetCustomTemplatesSources" );
			}

			return cas;
		}

		#endregion

		#region IAppInitializer Members

		public void Run()
		{
			ClientApplicationManifest cam = null;
			if( CommonConstants.IsDebug )
			{
				cam = new ClientApplicationManifest( new FileSource( WebClientDebugPath ) );
			}
			else
			{
				cam = new ClientApplicationManifest( new EmbeddedSource( "Maestro.Web.Resources", @"templates.emails.manifest.xml" ) );
			}
			
			ClientApplication.Register( cam );
			// The custom manifest comes after the built-in one and may be null.
			ClientApplication.Register( GetCustomTemplates() );
		}

		#endregion
	}
}
