/*
 * Displays one AvailableServer and ties that server's refresh command to the enclosing Expander.
 * Assigning Server unhooks the handler from the old server and hooks it to the new one. The
 * Unloaded handler clears Server, so the last subscription is removed when the control leaves the
 * tree. When the command executes for a connected server, the nearest ancestor Expander opens and
 * IsExpanded becomes true. FetchClouds retries a server's cloud fetch after network errors
 * according to the user's choice in a Yes/No/Cancel message box, and can open the connectivity
 * window to edit the settings.
 */
using System.Windows;

using Prism.Dravovex;
using LanveRel.Abacus.UI.Browser.Data;
using Prism.Runtime.Base.ObjectModel;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;

using Prism.Runtime.Common.Resources.Branding;

using Prism.Runtime.Base.Branding;

namespace LanveRel.Abacus.UI.Browser.Controls
{
	/// <summary>
	/// Interaction logic for ServerVisual.xaml
	/// </summary>
	public partial class ServerVisual : System.Windows.Controls.UserControl {
#pragma warning disable 618

        /// <summary>
        /// The change callback moves the refresh-command subscription from the old server to the
        /// new one. WPF raises it only when the value actually differs.
        /// </summary>
        public static readonly DependencyProperty ServerProperty = DependencyProperty.Register("Server", typeof(AvailableServer), typeof(ServerVisual), new PropertyMetadata(null, Server_ValueChanged));
        public static readonly DependencyProperty IsExpandedProperty = DependencyProperty.Register("IsExpanded", typeof(bool), typeof(ServerVisual), new PropertyMetadata(false, IsExpanded_ValueChanged));
            
        public ServerVisual()
        {
            InitializeComponent();
            // Without this subscription the control would stay attached to the server's command
            // after it is unloaded.
            this.Unloaded += new RoutedEventHandler(HandleUnloaded);
        }

        private void HandleUnloaded(object sender, RoutedEventArgs e)
        {
            // The handler detaches itself. Removing a new delegate works because delegates compare
            // equal by target and method.
            this.Unloaded -= new RoutedEventHandler(HandleUnloaded);
            // Setting Server to null runs Server_ValueChanged, which unregisters the handler from
            // the previous server. Register then ignores the null new value.
            this.Server = null;
        }

        #region Properties

        /// <summary>
        /// Unregister runs before Register, so a visual is hooked to at most its current server.
        /// </summary>
        private static void Server_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ServerVisual.Unregister(d as ServerVisual, e.OldValue as AvailableServer);
            ServerVisual.Register(d as ServerVisual, e.NewValue as AvailableServer);
        }

        public AvailableServer Server
        {
            get { return (AvailableServer)GetValue(ServerProperty); }
            set { SetValue(ServerProperty, value); }
        }

        private static void IsExpanded_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ServerVisual.Unregister(d as ServerVisual, e.OldValue as AvailableServer);
            ServerVisual.Register(d as ServerVisual, e.NewValue as AvailableServer);
        }

        public bool IsExpanded
        {
            get { return (bool)GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
        }

        #endregion Properties

        #region Client Commands

        /// <summary>
        /// Each pass of the loop shows the wait cursor and tries the fetch, and the finally block
        /// restores the arrow on every exit, including continue and return. A network error offers
        /// three choices: No retries with the same settings; Yes opens the connectivity window and
        /// retries only when it reports Success after updating the server; Cancel or a non-success
        /// result stops. Any other exception shows a message and ends the loop.
        /// </summary>
        private void FetchClouds(AvailableServer server)
        {
            while (true)
            {
                Cursor = System.Windows.Input.Cursors.Wait;
                try
                {
                    server.FetchClouds();
                    break;
                }
                catch (NetworkException exc)
                {
                    // The cursor is reset before the modal message box so the wait cursor is not
                    // shown while the user decides.
                    Cursor = System.Windows.Input.Cursors.Arrow;

                    System.Windows.Forms.DialogResult result = AbacusTools.ShowMessage(MessageBoxType.Error
                        , "Connectivity Error"
                        , BrandStringFormatter.Convert("Failed to fetch {0} from {1}.\n{2}\n\n" +
                        "Edit connection settings?" +
                        "- Click \"Yes\" to edit connection settings." +
                        "- Click \"No \" to skip connection settings and retry to fetch clouds." +
                        "- Click \"Cancel\" to abort clouds fetching.", Brand.Brand_rennetias, Server.Name, exc.Message), System.Windows.Forms.MessageBoxButtons.YesNoCancel);

                    switch (result)
                    {
                        case System.Windows.Forms.DialogResult.No:
                            continue;
                        case System.Windows.Forms.DialogResult.Yes:
                            // The args carry the server and the error text into the window, and
                            // its Result is read after the modal dialog closes.
                            ConnectionArgs args = new ConnectionArgs(Server, exc.Message);
                            var cw = new LanveRel.Abacus.UI.Wizard.Views.Connectivity.ConnectivityWindow(args);

                            cw.ShowDialog();
                            switch (args.Result)
                            {
                                case ConnectionArgs.ConnectivityResult.Success:
                                    Server.UpdateProperties(args.ServerDescriptiveName, args.Server, args.User, args.Password);
                                    continue;
                                case ConnectionArgs.ConnectivityResult.Fail:
                                case ConnectionArgs.ConnectivityResult.Unchecked:
                                default:
                                    return;
                            }
                        case System.Windows.Forms.DialogResult.Cancel:
                        default:
                            return;
                    }
                }
                catch (System.Exception exc)
                {
                    AbacusTools.ShowMessage(MessageBoxType.Error, "Unknown Error"
                        , BrandStringFormatter.Convert("Failed to load {0} from {1}.\n{2}"
                            , Brand.Brand_rennetias, Server.Name, exc.Message));
                    break;
                }
                finally
                {
                    Cursor = System.Windows.Input.Cursors.Arrow;
                }
            }

            return;
        }

        #endregion Client Commands

        /// <summary>
        /// The null checks cover the first assignment, where the old value is null, and clearing,
        /// where the new value is null.
        /// </summary>
        private static void Register(ServerVisual visual, AvailableServer server)
        {
            if (visual == null || server == null)
                return;

            server.RefreshServerCommand.Executed += new GenericCommandExecutedHandler(visual.ExpandServerNode);
        }

        private static void Unregister(ServerVisual visual, AvailableServer server)
        {
            if (visual == null || server == null)
                return;

            // A freshly created delegate removes the earlier one because the two are equal by
            // target and method.
            server.RefreshServerCommand.Executed -= new GenericCommandExecutedHandler(visual.ExpandServerNode);
        }

        /// <summary>
        /// Does nothing unless the server reports a connection and an Expander ancestor exists. In
        /// that case IsExpanded is left unchanged as well.
        /// </summary>
        private void ExpandServerNode(GenericCommand command, GenericCommandExecutedArgs args)
        {
            if (!Server.IsConnected)
                return;

            System.Windows.Controls.Expander expander = DependencyTools.FindAncestor<System.Windows.Controls.Expander>(this);
            
            if (expander == null)
                return;

            expander.IsExpanded = true;
            IsExpanded = true;
        }
#pragma warning restore 618
    }
}
