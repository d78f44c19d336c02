/*
 * Hosts the desktop application instance. It registers the assemblies of the packages it uses,
 * decides which kind of environment (Author, Viewer or Cancel) a launch or a document gets, and
 * picks the matching window type. DetermineEnvironmentType starts from the command-line arguments
 * and, for a valid file, calls DetermineEnvType, which reads the user's rights on that document
 * and may show a RestrictionDialog. CanCreateEnvironment refuses Author whenever IsViewer holds,
 * and that veto feeds both decisions. The static Load* helpers drive an environment that already
 * exists: they show the welcome view, create a new document or open a file through
 * document-template commands. A DesktopAppContext made per instance collects each new environment
 * window and is disposed when the application closes.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using Prism.Applications.Desktop.Common.AppWindow.Author;
using Prism.Applications.Desktop.Common.AppWindow.Viewer;
using Prism.Applications.Desktop.Common.Controls;
using Prism.Applications.Desktop.Common.Execution;
using LanveRel.InformationSharing;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Serialization;
using LanveRel.IntelliAppServices;
using LanveRel.RepositoryServices;
using LanveRel.Visualization.Canvas.AES;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Packages;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Windows;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Serialization;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Common.Interfaces;
using Prism.Dravovex;
using LanveRel.Abacus.UI;
using Prism.Service.Migration;
using Prism.Libraries.QuestionComposition;
using Prism.Runtime.Common.Resources;
using LanveRel.Visualization;using System.Xml;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace Prism.Applications.Desktop.Common
{
    [ApplicationInstanceHostTypeAttribute(HostApplicationType.IntelliAPP)]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class DesktopApp : ApplicationInstance
	{
		/// <summary>
		/// Created in the constructor with this instance as its owner, filled by
		/// OnEnvironmentCreated, and disposed in InvokeApplicationClosed.
		/// </summary>
		private DesktopAppContext _appContext;
		private static string _processName;
		private static string _singleProcessMutextName;

		public DesktopApp()
		{
			_appContext = new DesktopAppContext(this);
		}

		#region  **************************** Properties *********************************

		public DesktopAppContext AppContext
		{
			get { return _appContext; }
		}

        public static DesktopApp DesktopAppInstance
        {
            get
            {
                // Null when no instance exists or when the current instance is not a DesktopApp.
                return Instance as DesktopApp;
            }
        }
		#endregion

		#region ************************ Methods ****************************************
		/// <summary>
		/// Hands the assembly that holds each listed type to Assemblies.Register;
		/// XbapApp.CreateXbapViewer calls this before Init.
		/// </summary>
		public void RegisterAssemblies()
		{
			Assemblies.Register(typeof(VisualizationPackage).Assembly);
			Assemblies.Register(typeof(RepositoryServicesPackage).Assembly);
			Assemblies.Register(typeof(LanveRel.InformationSourceManager.InformationSourceManagerPackage).Assembly);
			Assemblies.Register(typeof(LanveRel.InformationSharing.InformationSharingPackage).Assembly);
            Assemblies.Register(typeof(LanveRel.InformationSourceWizard.InformationSourceWizardPackage).Assembly);
            Assemblies.Register(typeof(LanveRel.IntelliAppServices.IntelliAppServicesPackage).Assembly);
            Assemblies.Register(typeof(LanveRel.UALFormulaEditor.UALFormulaEditorPackage).Assembly);
			Assemblies.Register(typeof(DesktopPackage).Assembly);
			Assemblies.Register(typeof(VisuPackage).Assembly);
			Assemblies.Register(typeof(LanveRel.Abacus.UI.Package).Assembly);
			Assemblies.Register(typeof(LanveRel.Repository.Repository).Assembly);
			Assemblies.Register(typeof(CommonConstants).Assembly);
            Assemblies.Register(typeof(IModifiable).Assembly);
            Assemblies.Register(typeof(LanveRel.GridServices.Report).Assembly);
			Assemblies.Register(typeof(ApplicationInstance).Assembly);
            Assemblies.Register(typeof(UalConnection).Assembly);
		}
		#endregion	

		#region ************** INTERNAL PROCESSES MANAGEMENT *************

		#region  lazy loading
		object _lock = new object();

		/// <summary>
		/// A trigger to run these assemblies only once.
		/// </summary>
		private bool _areBackgroundAssembliesLoaded = false;

		/// <summary>
		/// Run all heavy tasks on separate a thread in order not to lock the startup UI
		/// </summary>
		internal void RunBackgroundAssembliesLoad()
		{
			// The lock and the flag together make sure that concurrent or repeated calls start at
			// most one thread per instance.
			lock (_lock)
			{
                if (_areBackgroundAssembliesLoaded)
                    return;

				ThreadStart preloadAssembliesAction = () =>
				{
				};

				Thread thread = new Thread(preloadAssembliesAction);
				// The thread runs as an STA, in the background and at below-normal priority, so it
				// cannot keep the process alive on exit.
				thread.SetApartmentState(ApartmentState.STA);
				thread.IsBackground = true;
				thread.Priority = ThreadPriority.BelowNormal;
				thread.Start();

				_areBackgroundAssembliesLoaded = true;
			}
		}
		#endregion

		/// <summary>
		/// Viewer mode or a standard author app
		/// </summary>
		internal static bool IsViewer
		{
			get
			{
                // True if the command line asked for the viewer or the license info has a "viewer"
                // property set; a missing property counts as false.
                return
                    ApplicationInstanceCmdArgs.ParsedArgs.IsViewer ||
				(OxygenLicense.Instance.Info.GetPropertyOrDefault("viewer", false)
				);
			}
		}
    #endregion

	#region ************** APPLICATION STARTUP MANAGEMENT *************
		#region  launchPonint
		public enum LaunchPhase
		{
			A_Entry,
			B_VersionUpdate,
			C_CommandLineParse,
			D_SplashShow,
			E_SingleInstanceCheck,
			F_Login,
			G_AppInstanceCreation,
			H_EnvironmentCreation,
			I_SplashHidden,
			J_EnvironmentLoad,
			K_ApplicationRun,
			/// <summary>
			/// This member has the same value as K_ApplicationRun, so the two cannot be told apart
			/// by value or in the logged phase name.
			/// </summary>
			L_ApplicationRunSuccessfullyEnded = K_ApplicationRun,
			Z_Closed
		}

        private static LaunchPhase _launchPhase = LaunchPhase.A_Entry;
		protected static LaunchPhase CurrentLaunchPhase
		{
			get
			{
				return _launchPhase;
			}
			set
			{
				// Each assignment also writes the new phase name to the logger, which leaves a
				// trace of how far startup got.
				_launchPhase = value;
				Logger.Instance.Append(_launchPhase.ToString());
			}
		}
		#endregion


		public static void LoadEmptyViewerEnvironment(Environment env, PrismDocumentTemplate doctemplate)
		{
			PrismNullArgumentException.VerifyNotNull(doctemplate, "doctemplate");
			PrismNullArgumentException.VerifyNotNull(env, "env");

			// Unlike the desktop variant, an empty viewer shows at most the welcome view and never
			// creates a new document.
			if (Settings__StudioWindow.Instance.ShowWelcomeViewAtStartup)
			{
				env.CreateCommand("WelcomeView_Show").Execute();
			}

		}
		public static void LoadEmptyDesktopEnvironment(Environment env, PrismDocumentTemplate doctemplate)
		{
			PrismNullArgumentException.VerifyNotNull(doctemplate, "doctemplate");
			PrismNullArgumentException.VerifyNotNull(env, "env");

			//if main window has not been yet created
			System.Windows.Forms.Application.DoEvents();
			// DoEvents pumps pending window messages, and the environment may be closed while they
			// run, so the method stops here rather than act on a closing environment.
			if (env.Closing || env.Closed)
				return;

			if (Settings__StudioWindow.Instance.ShowWelcomeViewAtStartup)
			{
				env.CreateCommand("WelcomeView_Show").Execute();
			}
			else
			{
				// When the welcome view is turned off in settings, an empty desktop starts with a
				// fresh document instead.
				NewPrismDocumentCommand cmd = doctemplate.CreateCommand("NewPrismDocument") as NewPrismDocumentCommand;
				cmd.Execute();
			}
		}
		public static void LoadFileToEnvironment(PrismDocumentTemplate doctemplate, string filename, bool restrictViewerEnvironment, bool refreshDocument)
		{
			PrismNullArgumentException.VerifyNotNull(doctemplate, "doctemplate");
			PrismNullArgumentException.VerifyNotNull(filename, "filename");

            // A missing file raises FileNotFoundException before any command is created.
            if (!File.Exists(filename))
            {
                throw new FileNotFoundException(filename);
            }

			OpenPrismDocumentCommand cmd = doctemplate.CreateCommand("OpenPrismDocument") as OpenPrismDocumentCommand;
			cmd.Uri = OpenPrismDocumentCommand.TryGetUri(filename);
			cmd.RefreshDocument = refreshDocument;

			// If the command's environment is closing or closed, the method returns silently and
			// the file is not opened.
			if (cmd.Environment.Closing || cmd.Environment.Closed)
				return;
			(cmd.Environment.GetEnvironmentWindow() as Prism.Applications.Desktop.Common.AppWindow.AppWindowBase).IsWelcomeViewVisible = false;
			
			// Forces the document to open in a Viewer environment even when the user's rights
			// would allow Author.
			if (restrictViewerEnvironment)
				cmd.RequestedEnvironmentType = PrismEnvironmentType.Viewer;

			cmd.Execute();
		}
        internal static PrismEnvironmentType DetermineEnvironmentType(ApplicationInstanceCmdArgs args, bool handleErrors)
        {
            // Stays Cancel when args is null, so a call without arguments never creates an
            // environment.
            PrismEnvironmentType envType = PrismEnvironmentType.Cancel;

            if (args != null)
            {
                // Test if we have should open a file, the file name is valid and the environment
                // can be created.
                if (args.IsValidFilename)
                {
                    DocumentRight docRights;
                    string docOwner;
                    // The document's rights decide the type, and when handleErrors is true a
                    // denied document shows a dialog. The rights and owner outputs are not used
                    // here.
                    envType = Instance.DetermineEnvType(
                        args.Filename,
                        handleErrors,
                        out docRights,
                        out docOwner);
                }
                else if (Instance.CanCreateEnvironment(PrismEnvironmentType.Author))
                {
                    envType = PrismEnvironmentType.Author;
                }
                else
                {
                    envType = PrismEnvironmentType.Viewer;
                }
            }
            // The viewer command-line switch downgrades Author to Viewer but never turns Cancel
            // into a usable type.
            if ((args != null) && args.IsViewer && envType != PrismEnvironmentType.Cancel)
            {
                envType = PrismEnvironmentType.Viewer;
            }
            return envType;
        }

		#endregion


		#region ****************** ApplicationRuntime Methods Tributaries ******************
		public override void InvokeApplicationClosed()
		{
			// The base runs first and the context is disposed after it, so the context is still
			// alive during base closing work.
			base.InvokeApplicationClosed();
			_appContext.Dispose();
		}

		protected override void OnEnvironmentCreated(Environment env)
		{
			base.OnEnvironmentCreated(env);
			_appContext.RegisterEnvWindow(env.GetEnvironmentWindow());
		}
		protected override Environment CreateEnvironmentCore(PrismEnvironmentType envType)
		{
			// The environment gets this application's synchronization context and thread, and its
			// window type comes from DetermineEnvWindowType.
			return new Environment(this.SynchronizationContext, this.Thread, envType, DetermineEnvWindowType(envType));
		}
		public override PrismEnvironmentType DetermineEnvType(string document, bool handleErrors, out DocumentRight documentRight, out string documentOwner)
		{
			documentRight = PrismDocumentStorage.GetUserRights(document, out documentOwner);

			// A corrupted file returns Cancel at once, without any dialog, even when handleErrors
			// is true.
			if (documentRight == DocumentRight.FileCorrupted)
				return PrismEnvironmentType.Cancel;

			PrismEnvironmentType envType = PrismEnvironmentType.Viewer;

			//Check for any deny rights. Then we do not permit an app to be run
			if (((int)documentRight & 0xffe0) != 0)
			{
				if (handleErrors)
				{
					RestrictionDialog restrictionDialog = new RestrictionDialog(DocOpenErrors.GetErrorDialogArgs(documentRight, document, documentOwner));
					restrictionDialog.BringToFront();
					// The first open form becomes the dialog owner only when it belongs to the
					// calling thread; otherwise the dialog is shown without an owner.
					if (System.Windows.Forms.Application.OpenForms != null && System.Windows.Forms.Application.OpenForms.Count > 0 &&
						!System.Windows.Forms.Application.OpenForms[0].InvokeRequired)
					{
						restrictionDialog.ShowDialog(System.Windows.Forms.Application.OpenForms[0]);
					}
					else
						restrictionDialog.ShowDialog();

					restrictionDialog.Dispose();
				}

				envType = PrismEnvironmentType.Cancel;
			}
			else if (((int)documentRight & 3) != 0 &&
				CanCreateEnvironment(PrismEnvironmentType.Author))
			{
				envType = PrismEnvironmentType.Author;
			}
			else
				envType = PrismEnvironmentType.Viewer;

			return envType;
		}

		protected override Type DetermineEnvWindowType(PrismEnvironmentType envType)
		{
			if (envType == PrismEnvironmentType.Viewer)
				return typeof(ViewerWindow);
			else if (envType == PrismEnvironmentType.Author)
				return typeof(AuthorWindow);

			// Cancel, or any other type, gets the empty window.
			return typeof(EmptyEnvWindow);
		}

		public override bool CanCreateEnvironment(PrismEnvironmentType envType)
		{
			// Only Author is ever refused, and only in viewer mode; every other type is allowed.
			if (envType == PrismEnvironmentType.Author && IsViewer)
			{
				return false;
			}
			return true;
		}
		#endregion
	}
}
