/*
 * Entry point of the server executable. Main validates the license, sets up app statics and runs a
 * single-instance WinForms application. OnStartup either hands off to the installed management
 * Windows service or, when that fails, hosts an AggregatedServiceRuntime in-process inside a
 * form-less message loop. Main's finally block stops that runtime after Run returns.
 */
using System;
using System.Windows.Forms;
using System.ServiceProcess;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using Microsoft.VisualBasic.ApplicationServices;

using Prism.Runtime.Base;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Common.Resources.Branding;

using RenneTia.Shared;
using RenneTia.Shared.WindowsServices;
using RenneTia.Server.Resources;

namespace RenneTia.Server
{
	[LicenseProvider(typeof(ApplicationLicenseProvider))]
	public class Application : WindowsFormsApplicationBase
	{
		#region 

		private static Application _application;
		private AggregatedServiceRuntime _serviceRuntime;

		#endregion

		#region Contructors

		[MethodImpl(MethodImplOptions.NoInlining)] protected Application()
		{
			LicenseManager.Validate(typeof(Application));
			// With single instance on, a second launch is routed to OnStartupNextInstance, which
			// does nothing, so the second launch has no effect.
			IsSingleInstance = true;

			UnhandledException += OnUnhandledApplicationException;
			UnmanagedWrapper.ManagedWriteManager.DisableNativeErrWindowMode();
		}

		#endregion

		[MethodImpl(MethodImplOptions.NoInlining)] protected override bool OnStartup(StartupEventArgs eventArgs)
        {
            try
            {
                // Any exception from looking up or starting the service lands in the inner catch,
                // which then runs both services inside this process instead.
                try
                {
                    // check server is running as a service, else - start it manually
                    using (var serviceController = WindowsServiceTools.GetServiceController(WindowsServiceTools.ManagementServiceName))
                    {
                        if (serviceController.Status != ServiceControllerStatus.Running)
                            WindowsServiceTools.Start(WindowsServiceTools.ManagementServiceName);
                        // Returning false ends startup without a form or message loop, leaving the
                        // work to the Windows service.
                        return false;
                    }
                }
                // server is not a service
                catch (Exception)
                {
                    _serviceRuntime = new AggregatedServiceRuntime();

                    _serviceRuntime.Start();
                }
            }
            catch (Exception ex)
			{
				// Only failures while building or starting the in-process runtime reach here. They
				// are logged and shown, and startup is abandoned.
				LogError(ex, Invariants.MethodName);
				Views.ShowError(BrandStringFormatter.Convert(Errors.InitExceptionTitle, Brand.Brand_prism,Brand.Brand_rennetia),
								BrandStringFormatter.Convert(Errors.InitException, Brand.Brand_prism,Brand.Brand_rennetia, ex.Message));

                return false;
            }

            // Runs a message loop with no form, so the in-process services keep running until the
            // loop ends.
            System.Windows.Forms.Application.Run();

			return false;
        }

		[MethodImpl(MethodImplOptions.NoInlining)] 
        protected override void OnStartupNextInstance(StartupNextInstanceEventArgs eventArgs)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)] 
        private static void LogError(Exception ex, string handler)
		{
			// Nothing is logged when the logger cannot write or there is no exception. An empty
			// handler name is replaced with a fixed label.
			if (!Logger.CanWrite || (ex == null))
				return;
			
            if (string.IsNullOrEmpty(handler))
				handler = "impostor Main";

			Logger.Instance.AppendException(ex, handler, true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)] 
        private void OnUnhandledApplicationException(object sender, Microsoft.VisualBasic.ApplicationServices.UnhandledExceptionEventArgs e)
		{
			LogError(e.Exception, "OnUnhandledApplicationException");
		}

		[STAThread, MethodImpl(MethodImplOptions.NoInlining)] 
        private static void Main(String[] args)
		{
			Task.Factory.StartNew(CheckLicense);
			System.Windows.Forms.Application.EnableVisualStyles();
			System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);

			// LicenseManager.Validate throws when no valid license is granted. This call sits
			// before the try, so that exception is not caught here.
			LicenseManager.Validate(typeof(Application));

			AppStatics.Setup(AppType.PrismServer);

			try
			{
				_application = new Application();
				_application.Run(args);
			}
			catch (Exception ex)
			{
				LogError(ex, "Main");
				Views.ShowError(BrandStringFormatter.Convert(Errors.MainExceptionTitle, Brand.Brand_prism,Brand.Brand_rennetia),
							BrandStringFormatter.Convert(Errors.MainException, Brand.Brand_prism,Brand.Brand_rennetia, ex.Message));
			}
			finally
			{
				// Stops the in-process runtime only if OnStartup created one, whether Run returned
				// normally or threw.
				if (_application != null && _application._serviceRuntime != null)
				{
					_application._serviceRuntime.Stop();
					_application._serviceRuntime = null;
				}
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]private static void CheckLicense(){bool hasValidLicense = Prism.OxygenLicense.Instance.HasValidLicense;}
		
		}
	}
