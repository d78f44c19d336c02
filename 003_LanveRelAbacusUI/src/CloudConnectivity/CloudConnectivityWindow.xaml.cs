/*
 * Hosts a window built from its markup which, once closed, disposes the model held by its _view
 * element so that model's resources are released with the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Prism.Dravovex.Windows;

namespace LanveRel.Abacus.UI.CloudConnectivity
{
    /// <summary>
    /// Interaction logic for CloudConnectivityWindow.xaml
    /// </summary>
    public partial class CloudConnectivityWindow : WindowBase
    {
        public CloudConnectivityWindow()
        {
            this.InitializeComponent();
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Disposal follows the base close handling, and a view without a model is skipped.
            if (_view.Model != null)
                _view.Model.Dispose();
        }


    }
}
