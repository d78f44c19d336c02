/*
 * Starts Prism environments from parsed command-line arguments, reusing existing work where
 * possible. LaunchEnvironment determines the environment type and returns early when the named
 * file is already loading or already open, activating the open document in the latter case.
 * Otherwise it creates a new environment, marshalling onto the application instance's thread when
 * that instance reports InvokeRequired. LoadEnvironment then fills the environment with a file, an
 * empty viewer, a new dashboard or an empty desktop, and optionally connects to a cloud cube named
 * by a "connect=" argument. Arguments that have been acted on are removed from args. Both worker
 * methods are Synchronized, so on this static class they serialize on the type's lock.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Views.MetaDataView;
using LanveRel.InformationSourceManager.Abacus;
using LanveRel.InformationSourceManager.Abacus.Model;
using LanveRel.InformationSourceManager.Commands;
using LanveRel.InformationSourceManager.Documents;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace Prism.Applications.Desktop.Common.Execution
{
    //==============================
    // CLASS: PrismAppLauncher 
    //==============================
    public static class PrismAppLauncher
    {
        //-------------------
        // PUBLIC METHODS
        //-------------------

        /// <exception cref="Prism.Runtime.Base.Exceptions.PrismNullArgumentException"> Argument 'args' is a null reference.</exception>
        public static void LaunchEnvironment(ApplicationInstanceCmdArgs args, bool handleErrors)
        {
            PrismNullArgumentException.VerifyNotNull(args, "args");

            // PrismEnvironmentType.None means no environment is launched. handleErrors is passed
            // through to the type check.
            PrismEnvironmentType envType = DesktopApp.DetermineEnvironmentType(args, handleErrors);
            if (envType == PrismEnvironmentType.None)
            {
                return;
            }

            if (args.IsValidFilename)
            {
                // a file that is being loaded already is not loaded again
                foreach (Environment env in ApplicationInstance.Instance.Environments)
                {
                    // Every existing environment's PrismDocumentTemplate is asked whether it is
                    // currently loading this filename.
                    PrismDocumentTemplate template = env.RDT.GetDocumentTemplate(typeof(PrismDocumentTemplate).ToString()) as PrismDocumentTemplate;
                    if (template.IsLoadingDocument(args.Filename))
                    {
                        return;
                    }
                }

                // an opened document is brought to front instead
                PrismDocument document = ApplicationInstance.Instance.FindEnvironmentDocumentByFilename(args.Filename, envType) as PrismDocument;
                // The lookup is limited to environments of the same type as envType.
                if (document != null)
                {
                    document.ActivateContext();
                    document.GetEnvironment().Activate();
                    return;
                }
            }

            // When InvokeRequired reports another thread, creation runs through the instance's
            // Invoke with the delegate and an argument array in the handler's parameter order.
            if (ApplicationInstance.Instance.InvokeRequired)
            {
                ApplicationInstance.Instance.Invoke(new CreateEnvironmentHandler(CreateEnvironment_Internal), new object[] { envType, args });
            }
            else
            {
                CreateEnvironment_Internal(envType, args);
            }
            // "refresh" is removed only on this path. On the early returns above it stays in args.
            args.RemoveArgument("refresh");
        }


        //------------------
        // INTERNAL METHODS
        //------------------

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal static void LoadEnvironment(Environment env, ApplicationInstanceCmdArgs args)
        {
            // A null or closed environment triggers an assertion and is skipped, while null args
            // returns silently.
            if (env == null)
            {
                ErrorReporting.Assert(false, "PrismAppLaucnhed", "LoadEnvironment", "Null Input Environment");
                return;
            }
            if (env.Closed)
            {
                ErrorReporting.Assert(false, "PrismAppLaucnhed", "LoadEnvironment", "Closed Environment");
                return;
            }
            if (args == null)
            {
                return;
            }

            try
            {
                PrismDocumentTemplate template = env.RDT.GetDocumentTemplate(typeof(PrismDocumentTemplate).ToString()) as PrismDocumentTemplate;
                // The branches run in priority order, filename, then viewer, then newdashboard,
                // then empty desktop. For example, args that carry both a valid filename and
                // "newdashboard" load the file and leave "newdashboard" in args.
                if (args.IsValidFilename)
                {
                    // Passes whether a "refresh" argument is present. "refresh" is not removed
                    // here.
                    DesktopApp.LoadFileToEnvironment(template, args.Filename, args.IsViewer, args.Contains("refresh"));
                    args.RemoveFile();
                }
                else if (args.IsViewer)
                {
                    DesktopApp.LoadEmptyViewerEnvironment(env, template);
                }
                else if (args.Contains("newdashboard"))
                {
                    (template.CreateCommand("NewPrismDocument") as NewPrismDocumentCommand).Execute();
                    args.RemoveArgument("newdashboard");
                }
                else
                {
                    DesktopApp.LoadEmptyDesktopEnvironment(env, template);
                }

                // connecting to the requested cube
                string connectArgument;
                // GetPartial finds the argument beginning with "connect=". Split('=')[1] keeps the
                // text between the first and second '=', so "connect=X" yields "X".
                if (!string.IsNullOrEmpty(connectArgument = args.GetPartial("connect=")))
                {
                    CloudUri cubeUri = CloudUri.Parse(connectArgument.Split('=')[1]);
                    // Chooses the first Abacus datasource whose source server matches the URI
                    // server ignoring case and whose cloud name matches exactly.
                    DataSourceDocument dsd = InformationSourceManagerDocument.GetManager().Infosources
                        .Where(isource => isource.Server.Equals(cubeUri.Server, StringComparison.OrdinalIgnoreCase))
                        .SelectMany(isd => isd.Datasources.Where(dsource => dsource.IsAbacus && dsource.AbacusData.Cloud.Name.Equals(cubeUri.CloudName)))
                        .FirstOrDefault();

                    // When no datasource matches, the cloud is fetched and added as a new
                    // information source from its default view, and that source's first datasource
                    // is used. A failure shows its message and returns, leaving "connect=" in args
                    // and skipping the outer error report.
                    if (dsd == null)
                    {
                        try
                        {
                            Cloud cloud = LanveRel.InformationSourceManager.Abacus.Service.GetCloud(cubeUri.CloudUriString);
                            AddInformationSourceCommand addCommand = (AddInformationSourceCommand)InformationSourceManagerDocument.GetManager().CreateCommand("AddInformationSource");
                            addCommand.Execute(cloud.DefaultView);
                            dsd = addCommand.InformationSourceDocument.Datasources[0];
                        }
                        catch (Exception ex)
                        {
                            System.Windows.MessageBox.Show(ex.Message);
                            return;
                        }
                    }

                    ICommand connectCommand = dsd.CreateCommand("DSD.Connect");
                    // Without a DataView the connection still runs but no datasource is activated.
                    DataView dataView = (DataView)env.RVT.GetView(typeof(DataView));
                    if (dataView != null)
                    {
                        // Activation runs through env.Invoke, and only if the connection
                        // succeeded.
                        connectCommand.OnExecutionFinished += (command, e) =>
                        {
                            if (dsd.IsConnected)
                            {
                                env.Invoke(new Action(() => dataView.ActivateDataSource(dsd)));
                            }
                        };
                    }
                    connectCommand.Execute();
                    // The prefix is removed once the connect command has been started, not when it
                    // finishes.
                    args.RemoveByPrefix("connect=");
                }
            }
            catch (Exception ex)
            {
                // Other failures are wrapped and reported instead of propagating to the caller.
                ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "AppLauncher.LoadEnvironment"));
            }
        }


        //------------------
        // PRIVATE METHODS
        //------------------

        [MethodImpl(MethodImplOptions.Synchronized)]
        private static void CreateEnvironment_Internal(PrismEnvironmentType envType, ApplicationInstanceCmdArgs args)
        {
            // Called under the type lock and then calls LoadEnvironment, which is also
            // Synchronized. Monitor locks are re-entrant, so the same thread enters it without
            // blocking.
            Environment env = ApplicationInstance.Instance.CreateEnvironment(envType);
            LoadEnvironment(env, args);
        }


        //------------------
        // DELEGATES
        //------------------

        private delegate void CreateEnvironmentHandler(PrismEnvironmentType envType, ApplicationInstanceCmdArgs args);

        private delegate void LoadEnvironmentHandler(Environment env, ApplicationInstanceCmdArgs args);
    }//end PrismAppLauncher
}
