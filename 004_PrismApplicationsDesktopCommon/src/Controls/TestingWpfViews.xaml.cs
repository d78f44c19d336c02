/*
 * A WPF floating view whose code-behind loads its XAML content through InitializeComponent and
 * closes itself from a button click handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ServiceModel;


using Prism.Runtime.AES.Views;
using Prism.Runtime.AES.Host;

namespace Prism.Applications.Desktop.Common.Controls
{
    /// <summary>
    /// Interaction logic for TestingWpfViews.xaml
    /// </summary>
    public partial class TestingWpfViews : FloatingWpfView
    {
        public TestingWpfViews()
            : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Passes the host Environment to the FloatingWpfView base before the XAML content is
        /// loaded.
        /// </summary>
        public TestingWpfViews(Prism.Runtime.AES.Host.Environment env)
            : base(env)
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Close();
        }
    }
}
