/*
 * Code-behind for a logs properties view that loads its XAML and holds an Environment dependency
 * property that bindings can read or set.
 */
using System;
using System.Windows;

namespace LanveRel.Abacus.UI.Management.Logs.Views
{
    public partial class RenneTiaLogsPropertiesView
    {
        private const string ObjectID = nameof(RenneTiaLogsPropertiesView);

        /// <summary>
        /// Registered without metadata, so it starts as null and changes trigger no callback.
        /// </summary>
        public static readonly DependencyProperty EnvironmentProperty =
            DependencyProperty.Register(
            "Environment",
            typeof(AbacusEnvironment),
            typeof(RenneTiaLogsPropertiesView));

        public RenneTiaLogsPropertiesView()
        {
            InitializeComponent();
        }

        public AbacusEnvironment Environment
        {
            get { return ((AbacusEnvironment)GetValue(EnvironmentProperty)); }

            set { SetValue(EnvironmentProperty, value); }
        }
    }
}
