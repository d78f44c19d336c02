/*
 * Registers the client application manifests at start-up. It covers app restrictions found by
 * reflection, manifests stored as embedded resources, manifests built on the fly, and an optional
 * custom dashboard file from the configuration folder. The on-the-fly manifests come from
 * SetManifest, which walks an assembly's embedded resources. It turns each matching resource name
 * into a path and a short name, asks a callback for one App element, and collects the elements
 * under an Apps root that is streamed out. These builders are passed to GenericSource as
 * delegates, so the resource scan runs when the source invokes them, not directly in Run.
 */
using Prism.Runtime.Base;
// (namespace Prism.Runtime.Base.ClientApp is declared nowhere: the client application types stand in Prism.Web, 037) using Prism.Runtime.Base.ClientApp;
using Prism.Runtime.Base.Tools;
using Prism.Web.AppServices.Configuration;
// (namespace Prism.Web.AppServices.Dashboards is declared nowhere and nothing from it is used) using Prism.Web.AppServices.Dashboards;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Prism.Web.Application.Init
{
	public class InitClientApplication : IAppInitializer
	{
		#region Public Constants

		public const string CustomDashboardConfigName = "dashboard_client_code.config";
		public static readonly string CustomDashboardConfigPath = Path.Combine( FileSystemProxy.ConfigurationFolder, CustomDashboardConfigName );

		public static readonly string JsPacageExt = ".jspkg";

		#endregion

		#region Private Methods

		/// <summary>
		/// Adds one generated element per matching resource and returns the element it was given.
		/// Each name loses its first assemblyname.Length + 1 characters and its extension, and the
		/// remaining dots become slashes. Example with Prism.Web and the resource
		/// Prism.Web.views.grid.ejs: the cut leaves views.grid.ejs, giving extension .ejs, path
		/// views/grid and short name grid, so the callback gets (Prism.Web, grid, views/grid,
		/// .ejs).
		/// </summary>
		XElement SetManifest( XElement lmnt, string assemblyname, Predicate< string > resourcePredicate, Func< string, string, string, string, XElement > xmlgen )
		{
			var assembly = Assemblies.Get( assemblyname );
            int baselen = assemblyname.Length + 1;
            foreach( var f in assembly.GetManifestResourceNames().Where( f => resourcePredicate( f ) ) )
            {
				var tfile = f.Substring( baselen );
				var extension = Path.GetExtension( tfile );
				var localpath = Path.GetFileNameWithoutExtension( tfile ).Replace( '.', '/' );
				var tname = Path.GetFileNameWithoutExtension( localpath );
				lmnt.Add( xmlgen( assemblyname, tname, localpath, extension ) );
			}
			return lmnt;
		}

		Stream GetManifestStreamCore( GenericSource s, string assemblyname, Predicate< string > resourcePredicate, Func< string, string, string, string, XElement > xmlgen )
		{
			return SetManifest( new XElement( "Apps" ), assemblyname, resourcePredicate, xmlgen ).StreamOut();
		}

		Stream GetManifestStream( GenericSource s, string assemblyname, Predicate< string > resourcePredicate )
		{
			return GetManifestStream( s, assemblyname, resourcePredicate, apptype => apptype );
		}

		/// <summary>
		/// The EmbeddedSource attribute joins the assembly and the resource path with a semicolon,
		/// as in Prism.Web;views/grid.ejs. Type is apptypegen applied to the short name.
		/// </summary>
		Stream GetManifestStream( GenericSource s, string assemblyname, Predicate< string > resourcePredicate, Func< string, string > apptypegen )
		{
			return GetManifestStreamCore( s, assemblyname, resourcePredicate, ( a, apptype, localpath, extension ) =>
				new XElement( "App",
					new XAttribute( "Type", apptypegen( apptype ) ),
                    new XAttribute( "EmbeddedSource", $"{a};{localpath}{extension}" )
                ) );
		}

		#endregion

		#region Private Source Methods

		Stream RegisterApplicationManifests( GenericSource s )
		{
            string assemblyName = "Prism.Web.Manifests";
            // Here Type is the whole slash path rather than the short name. Only resource names
            // starting with the assembly name are taken.
            return GetManifestStreamCore( s, assemblyName, f => f.StartsWith( assemblyName ), ( a, apptype, localpath, extension ) =>
				new XElement( "App",
					new XAttribute( "Type", localpath ),
					new XAttribute( "EmbeddedSource", $"{a};{localpath}{extension}" )
                ) );
		}

		Stream RegisterPageHeirarchy( GenericSource s )
		{
            string assemblyName = "Prism.Web.Pages";
            return GetManifestStreamCore( s, assemblyName, f => f.StartsWith( assemblyName ), ( a, apptype, localpath, extension ) =>
				{
					// Each page path also gets a route with the same name and pattern and a
					// text/html asset handler. The lookup skips names already present, because
					// adding a duplicate route name to the route table throws.
					if( System.Web.Routing.RouteTable.Routes[localpath] == null )
					{
						System.Web.Routing.RouteTable.Routes.Add( localpath, new System.Web.Routing.Route( localpath, new Maestro.Web.GenericAssetRouteHandler( "text/html", null ) ) );
					}
					return new XElement( "App",
						new XAttribute( "Type", localpath ),
						new XAttribute( "EmbeddedSource", $"{a};{localpath}{extension}" )
                    );
				} ) ;
		}

		Stream GetNestedViewsStream( GenericSource s )
		{
			var xele = new XElement( "Apps" );
			// The source here is a child element with separate Assembly and Name attributes. Type
			// keeps the extension, so views/grid.ejs gives Type grid.ejs.
			var callback = new Func< string, string, string, string, XElement >( ( assemblyname, apptype, localpath, extension ) =>
				new XElement( "App",
					new XAttribute( "Type", apptype + extension ),
						new XElement( "EmbeddedSource",
							new XAttribute( "Assembly", assemblyname ),
							new XAttribute( "Name", localpath + extension )
                )
			) );
		    
			this.SetManifest( xele, "Prism.Web", f => Path.GetExtension( f ).Equals( ".ejs", StringComparison.OrdinalIgnoreCase ), callback );
			this.SetManifest( xele, "Maestro.Web.Resources", f => Path.GetExtension( f ).Equals( ".ejs", StringComparison.OrdinalIgnoreCase ), callback );
			return xele.StreamOut();
		}
        
		Stream GetJavascriptPackagesStream( GenericSource s )
		{
			var xele = new XElement( "Apps" );
			// Each package resource is itself XML, and its loaded root becomes the App element. A
			// resource scripts/core.jspkg yields that root with IsAssembly true and Type core.js.
			// XElement.Add throws on a duplicate attribute, so a package root must not already
			// carry either attribute.
			this.SetManifest( xele, "Prism.Web", f => Path.GetExtension( f ).Equals( JsPacageExt, StringComparison.OrdinalIgnoreCase ), ( assemblyname, apptype, localpath, extension ) =>
            {
                XElement newElement = null;
                using( var stream = new EmbeddedSource( assemblyname, localpath + extension ).OpenRead() )
                {
                    newElement = XElement.Load( stream );
                    newElement.Add( new XAttribute( "IsAssembly", "true" ) ); 
                }                
                newElement.Add( new XAttribute( "Type", apptype + ".js" ) );
                return newElement;
            }
            );
			return xele.StreamOut();
		}

		/// <summary>
		/// Returns null when the custom file is absent, and also when reading it throws, after
		/// logging the exception under this method's name.
		/// </summary>
		ClientApplicationManifest GetCustomDashboardSources()
		{
			ClientApplicationManifest cas = null;
			try
			{
				if( File.Exists( CustomDashboardConfigPath ) )
				{
					cas = new ClientApplicationManifest( new FileSource( CustomDashboardConfigPath ) );
				}
			}
			catch( Exception ex )
			{
				Logger.Instance.AppendException( ex, $@"{nameof( InitClientApplication )}.{nameof( GetCustomDashboardSources )}" );
			}

			return cas;
		}

		#endregion

		#region IAppInitializer Members

		public void Run()
		{
			// Every type in that assembly assignable to IAppRestriction is created through its
			// parameterless constructor. The query is deferred, so instances are made only when
			// the sequence is enumerated, and anew on each enumeration.
			IEnumerable< IAppRestriction > restrictions =
				from t in Assemblies.Get( "Prism.Web.AppServices" ).GetTypes()
				where typeof( IAppRestriction ).IsAssignableFrom( t )
				select ( IAppRestriction ) Activator.CreateInstance( t );

			ClientApplication.Register( restrictions );

			// The second delegate yields a timestamp: a year before now when
			// CommonConstants.IsDebug is false, a day after now when it is true.
			ClientApplication.Register( new ClientApplicationManifest( new GenericSource( GetJavascriptPackagesStream, x => !CommonConstants.IsDebug ? DateTime.Now.AddDays( -365 ) : DateTime.Now.AddDays(1) ) ) );
			ClientApplication.Register( new ClientApplicationManifest( new EmbeddedSource( "Prism.Web", @"manifests/script.xml" ) ) );
			ClientApplication.Register( new ClientApplicationManifest( new EmbeddedSource( "Prism.Web", @"manifests/styles.xml" ) ) );
			ClientApplication.Register( new ClientApplicationManifest( new EmbeddedSource( "Prism.Web", @"extensibility/manifest.xml" ) ) );
			ClientApplication.Register( new ClientApplicationManifest( new GenericSource( RegisterPageHeirarchy ) ) );
			ClientApplication.Register( new ClientApplicationManifest( new GenericSource( GetNestedViewsStream ) ) );

			ClientApplication.Register( GetCustomDashboardSources() );
		}

		#endregion
	}
}
