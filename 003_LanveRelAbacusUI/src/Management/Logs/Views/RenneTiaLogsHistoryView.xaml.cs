/*
 * Code-behind for a logs history view that loads its XAML and exposes an Environment dependency
 * property for the markup or a parent to bind or set.
 */
namespace LanveRel.Abacus.UI.Management.Logs.Views
{
    using System;
    using System.Windows;

    public partial class RenneTiaLogsHistoryView
    {
        private const string ObjectID = nameof(RenneTiaLogsHistoryView);

        #region Dependency Properties

        /// <summary>
        /// No metadata is passed, so the default is null and no change callback runs.
        /// </summary>
        public static readonly DependencyProperty EnvironmentProperty =
            DependencyProperty.Register(
            "Environment",
            typeof(AbacusEnvironment),
            typeof(RenneTiaLogsHistoryView));

        #endregion

        #region Constructors

        public RenneTiaLogsHistoryView()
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
    }
}
