/*
 * A desktop app variant that can only ever host viewers. CanCreateEnvironment refuses Author
 * outright, and CreateXbapViewer builds the single instance for the process, initializes it, opens
 * one Viewer environment and strips that window's border.
 */
using System;
using Prism.Runtime.AES;
using System.Windows.Forms;
using System.Reflection;

namespace Prism.Applications.Desktop.Common
{
    [ApplicationInstanceHostTypeAttribute(Runtime.AES.HostApplicationType.IntelliAPP)]
    [Obfuscation(Exclude = true, ApplyToMembers = true)] 
    public class XbapApp : DesktopApp
    {
        /// <summary>
        /// Outside this assembly and its subclasses, CreateXbapViewer is the way to obtain an
        /// instance.
        /// </summary>
        protected internal XbapApp() : base() { }

        public static XbapApp XbapAppAppInstance
	    {
		    get
		    {
			    return Instance as XbapApp;
		    }
	    }
	    public override bool CanCreateEnvironment(Runtime.AES.PrismEnvironmentType envType)
	    {
			// Author is refused here before the base check, so it is refused even when IsViewer is
			// false.
			if(envType == PrismEnvironmentType.Author)
				return false;

            return base.CanCreateEnvironment(envType);
	    }

        public static Runtime.AES.Host.Environment CreateXbapViewer()
        {
			// Only one application instance is allowed per process, so a second call throws
			// instead of creating another.
			if (ApplicationInstance.Instance != null)
			{
				throw new InvalidOperationException("Cannot create more than single XBAP environments in the same process");
			}

            // The order of steps matters: assemblies are registered before Init, and the hierarchy
            // is registered before the Viewer environment is created.
            XbapApp app = new XbapApp();
            app.RegisterAssemblies();

            //initialize the application
            app.Init();

            Execution.HierarchyManifest.RegisterHierarchy();
            
            Runtime.AES.Host.Environment viewerEnv = Instance.CreateEnvironment(PrismEnvironmentType.Viewer);

            AppWindow.Viewer.ViewerWindow viewer = viewerEnv.GetEnvironmentWindow() as AppWindow.Viewer.ViewerWindow; 
            // Removes the window border from the viewer window.
            viewer.FormBorderStyle = FormBorderStyle.None;

            return viewerEnv;
        }
    }
}
