/*
 * A panel that collects a server location, user and password and turns them into a connected
 * server entry. Show hands over the shared server list and combo box, then animates the panel
 * open. Hide animates it closed. The _isShown flag makes repeated Show or Hide calls no-ops. On
 * Connect, a server whose name already matches is simply selected. Otherwise a new server is
 * verified, added to the list, recorded in the server history and asked for its clouds, then
 * selected. DisplayText and DisplayColor report progress and errors while the environment's
 * waiting handler is set around the attempt.
 */
using System.Windows;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;
using LanveRel.Abacus.UI.Browser.Data;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System;
using Prism.Runtime.Base.Branding;

namespace LanveRel.Abacus.UI.Browser.Controls
{
	/// <summary>
	/// Interaction logic for ServerConnectionVisual.xaml
	/// </summary>
	public partial class ServerConnectionVisual : System.Windows.Controls.UserControl {
#pragma warning disable 618

        private enum Result
        {
            Fail = 0,
            Success = 1
        }

        /// <summary>
        /// Both are dependency properties so they can be bound and styled. DisplayText defaults to
        /// empty and DisplayColor to black, though ResetResult switches the color to blue before
        /// every connect attempt.
        /// </summary>
        public static DependencyProperty DisplayTextProperty = DependencyProperty.Register("DisplayText", typeof(string), typeof(ServerConnectionVisual), new PropertyMetadata(string.Empty));
        public static DependencyProperty DisplayColorProperty = DependencyProperty.Register("DisplayColor", typeof(Brush), typeof(ServerConnectionVisual), new PropertyMetadata(Brushes.Black));

        /// <summary>
        /// Guards Show and Hide so an animation starts only when the panel actually changes between
        /// shown and hidden.
        /// </summary>
        private bool _isShown;
        /// <summary>
        /// Set by Show and kept after Hide. The connect handler adds new servers to this list and
        /// points the combo's selection at the chosen server, so Show must have run before a click
        /// reaches them.
        /// </summary>
        private AvailableServers _servers;
        private ComboBox _serversCombo;

        /// <summary>
        /// The four animations are built once in the constructor and reused on every Show and Hide.
        /// </summary>
        private DoubleAnimation _hideHeightAnimation;
        private DoubleAnimation _hideOppacityAnimation;

        private DoubleAnimation _showHeightAnimation;
        private DoubleAnimation _showOppacityAnimation;
        
        public ServerConnectionVisual()
        {
            InitializeComponent();
            InitAnimations();
        }

        #region Props

        public string ConnectivityString
        {
            get { return this.txtBoxLocation.Text; }
            set { this.txtBoxLocation.Text = value; }
        }

        /// <summary>
        /// Returns the connectivity string itself, so a server created here gets the same text as
        /// both its descriptive name and its name.
        /// </summary>
        public string DesctiptiveName
        {
            get { return this.ConnectivityString; }
        }

        public string User
        {
            get { return this.txtBoxUser.Text; }
            set { this.txtBoxUser.Text = value; }
        }

        public string Password
        {
            get { return this.txtBoxPassword.Password; }
            set { this.txtBoxPassword.Password = value; }
        }

        /// <summary>
        /// Read through the AppWindow environment property. The as-cast yields null when the stored
        /// value is not an AbacusEnvironment.
        /// </summary>
        public LanveRel.Abacus.UI.AbacusEnvironment Env
        {
            get { return GetValue(Prism.Dravovex.Windows.AppWindow.EnvironmentProperty) as LanveRel.Abacus.UI.AbacusEnvironment; }
        }

        public bool IsShown
        {
            get { return _isShown; }
        }

        public string DisplayText
        {
            get { return (string)GetValue(DisplayTextProperty); }
            set { SetValue(DisplayTextProperty, value); }
        }

        public Brush DisplayColor
        {
            get { return (Brush)GetValue(DisplayColorProperty); }
            set { SetValue(DisplayColorProperty, value); }
        }

        #endregion Props

        #region Private

        /// <summary>
        /// Clears the inputs and the status text but leaves DisplayColor as it was.
        /// </summary>
        private void ResetContent()
        {
            ConnectivityString = string.Empty;
            User = string.Empty;
            Password = string.Empty;
            DisplayText = string.Empty;
        }

        #endregion Private

        #region IShowable

        /// <summary>
        /// A call while already shown returns early, so the server list and combo from the first
        /// call are kept.
        /// </summary>
        public void Show(AvailableServers servers, ComboBox serversCombo)
        {
            if (_isShown)
                return;

            _servers = servers;
            _serversCombo = serversCombo;

            _isShown = true;
            // Show
            BeginAnimation(HeightProperty, _showHeightAnimation);
            BeginAnimation(OpacityProperty, _showOppacityAnimation);
        }

        public void Hide()
        {
            if (!_isShown)
                return;

            _isShown = false;
            // Hide
            BeginAnimation(HeightProperty, _hideHeightAnimation);
            BeginAnimation(OpacityProperty, _hideOppacityAnimation);
        }

        #endregion IShowable

        #region Animations

        /// <summary>
        /// Height runs from 0 to 150 while opacity runs from 0 to 1, both over 0.5 s, so the panel
        /// grows and fades in together. InitHideAnimation plays the exact reverse.
        /// </summary>
        private void InitShowAnimation()
        {
            _showHeightAnimation = new DoubleAnimation();

            _showHeightAnimation.From = 0;
            _showHeightAnimation.To = 150;
            _showHeightAnimation.Duration = new Duration(System.TimeSpan.FromSeconds(0.5));

            _showOppacityAnimation = new DoubleAnimation();

            _showOppacityAnimation.From = 0;
            _showOppacityAnimation.To = 1;
            _showOppacityAnimation.Duration = new Duration(System.TimeSpan.FromSeconds(0.5));
        }

        private void InitHideAnimation()
        {
            _hideHeightAnimation = new DoubleAnimation();

            _hideHeightAnimation.From = 150;
            _hideHeightAnimation.To = 0;
            _hideHeightAnimation.Duration = new Duration(System.TimeSpan.FromSeconds(0.5));

            _hideOppacityAnimation = new DoubleAnimation();

            _hideOppacityAnimation.From = 1;
            _hideOppacityAnimation.To = 0;
            _hideOppacityAnimation.Duration = new Duration(System.TimeSpan.FromSeconds(0.5));
        }

        private void InitAnimations()
        {
            InitShowAnimation();
            InitHideAnimation();
        }

        #endregion Animations

        /// <summary>
        /// Blue marks progress messages; the catch in btnConnect_Click switches to red for errors.
        /// </summary>
        private void ResetResult()
        {
            DisplayText = string.Empty;
            DisplayColor = Brushes.Blue;
        }

        #region Server Connectivity

        /// <summary>
        /// The waiting state is released and set again around the status update. The server is
        /// added to the list and written to history only when TryToGetManager(true) returns a
        /// manager; otherwise the method returns null and nothing is stored.
        /// </summary>
        private AvailableServer CreateServer()
        {
            Env.WaitingHandler.ReleaseWaiting();
            DisplayText = "Connecting to server...";
            Env.WaitingHandler.SetWaiting(true, true, true);

            AvailableServer server = new AvailableServer(Env, DesctiptiveName, ConnectivityString, User, Password);

            if (server.TryToGetManager(true) == null)
                return null;

            // Add server
            _servers.Add(server);

            // History is updated from the server object's own properties after it has joined the
            // list.
            ServerHistory.Update(new ServerCredentials(server.DescriptiveName, server.Name, server.User, server.Password));

            return server;
        }

        private AvailableClouds CreateClouds(AvailableServer server)
        {
            DisplayText = "Fetching clouds from server...";

            return server.FetchClouds();
        }

        /// <summary>
        /// Matches the existing server names against the typed location, case-insensitively under
        /// the invariant culture. For example, typing "srv01" finds an existing "SRV01", which is
        /// then selected while the panel hides and clears, and no new server is created.
        /// </summary>
        private bool TryFocusOnExistingServer()
        {
            foreach (var s in _servers)
            {
                if (s.Name.Equals(ConnectivityString, StringComparison.InvariantCultureIgnoreCase))
                {
                    Hide();
                    ResetContent();

                    _serversCombo.SelectedItem = s;
                    return true;
                }
            }

            return false;
        }

        #endregion Server Connectivity

        #region Handle Events

        /// <summary>
        /// The waiting state is set and both buttons are disabled for the whole attempt. Every exit
        /// path, including the early return for an existing server, enables the buttons again and
        /// releases the waiting state.
        /// </summary>
        private void btnConnect_Click(object sender, RoutedEventArgs e)
        {
            Prism.Runtime.AES.Host.Environment env = Env;

            env.WaitingHandler.SetWaiting(true, true, true);

            ResetResult();

            btnCancel.IsEnabled = false;
            btnConnect.IsEnabled = false;

            // Verify if connectivity already exists
            if (TryFocusOnExistingServer())
            {
                btnConnect.IsEnabled = true;
                btnCancel.IsEnabled = true;

                env.WaitingHandler.ReleaseWaiting();
                return;
            }

            try
            {
                // create server
                AvailableServer server = CreateServer();

                // fetch clouds
                AvailableClouds clouds = CreateClouds(server);

                // A server with zero clouds is still kept and selected; only the status text notes
                // that it is empty.
                if (clouds.Count == 0)
                    DisplayText = server.Name + " contains no clouds";

                // clean up
                Hide();
                ResetContent();

                // focus new server
                _serversCombo.SelectedItem = server;
            }
            catch (Exception ex)
            {
                // Any exception from creating the server or fetching its clouds is shown in red
                // with its message, and the panel stays open with its inputs intact.
                DisplayText = string.Empty;
                DisplayColor = Brushes.Red;
                DisplayText = ex.Message;
                btnConnect.IsEnabled = true;
                btnCancel.IsEnabled = true;

                // The finally block still runs after this return, so the waiting state is released
                // here too.
                return;
            }
            finally
            {
                btnConnect.IsEnabled = true;
                btnCancel.IsEnabled = true;

                env.WaitingHandler.ReleaseWaiting();
            }
        }

        /// <summary>
        /// Cancel only hides and clears the inputs; the server list and combo selection are left
        /// unchanged.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Hide();
            ResetContent();
        }

        #endregion Handle Events
#pragma warning restore 618
    }
}
