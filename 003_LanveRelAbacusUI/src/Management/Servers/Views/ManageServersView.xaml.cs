/*
 * Code-behind for the server management view, which exposes an Environment dependency property.
 * When a tooltip loads, it marks the tooltip as loading, fetches the selected server's info
 * through ThreadTools.Run and clears the loading mark in a second delegate.
 */
namespace LanveRel.Abacus.UI.Management.Servers.Views
{
    using System;
    using System.Windows;

    using LanveRel.Abacus.UI.Management.ViewModels;
    using Prism.Dravovex;

    public partial class ManageServersView
    {
        private const string ObjectID = nameof(ManageServersView);

        public static readonly DependencyProperty EnvironmentProperty =
            DependencyProperty.Register(
            "Environment",
            typeof(AbacusEnvironment),
            typeof(ManageServersView));

        #region Constructors

        public ManageServersView()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Properties

        public AbacusEnvironment Environment
        {
            get { return ((AbacusEnvironment)GetValue(EnvironmentProperty)); }

            set { SetValue(EnvironmentProperty, value); }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The DataContext must be a SelectableServerListVM or the cast throws. The server is read
        /// once here, so the fetched info goes to the server that was selected when the tooltip
        /// opened.
        /// </summary>
        private void HandleTooltipLoaded(object sender, RoutedEventArgs e)
        {
            DependencyProperties.SetIsLoading((DependencyObject)sender, true);
            var selectedServer = ((SelectableServerListVM)this.DataContext).Selected;

            // The first delegate does the fetch and the second clears the loading flag that was
            // set on the tooltip above.
            Prism.Runtime.Base.Tools.ThreadTools.Run(
            "LoadTooltip",
            () =>
            {
                // Any exception, including a null selection, is caught and ignored, so ServerInfo
                // keeps its previous value and the loading flag is still cleared.
                try
                {
                    selectedServer.ServerInfo = selectedServer.Manager.cloudManager.GetInfo();
                }
                catch{}
            },
            () =>
            {
                DependencyProperties.SetIsLoading((DependencyObject)sender, false);
            });
        }

        #endregion
    }
}
