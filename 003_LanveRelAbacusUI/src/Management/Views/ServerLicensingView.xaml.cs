/*
 * Code-behind for the server licensing view. It supplies a static multi-value converter that names
 * which child panel to show, and it exposes a BrowseForLicenseCommand property. The Loaded handler
 * detaches itself the first time it runs.
 */
namespace LanveRel.Abacus.UI.Management.Views
{
    using Prism.Runtime.Base;
    using Prism.Runtime.Base.ObjectModel;
    using Prism.Dravovex;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

	using RenneTia.Shared.Licensing;

    using LanveRel.Abacus.UI.Browser.Data;
    using LanveRel.Abacus.UI.Resources.Localized;
    using System.Windows.Threading;

    /// <summary>
    /// Interaction logic for ServerLicensingView.xaml
    /// </summary>
    public partial class ServerLicensingView : UserControl
    {
        #region Statics & Consts
        /// <summary>
        /// Needs exactly two bound values and returns null for any other count. Only the first
        /// value is read: true gives "validationPanel", while false, null or a non-bool gives
        /// "contentPanel".
        /// </summary>
        public static readonly GenericMultiValueConverter ChildPanelNameResolver = new GenericMultiValueConverter(
            delegate(Object[] args)
            {
                if (args.Length != 2)
                    return null;

                bool? invalidProp = args[0] as bool?;

                if (invalidProp.HasValue && invalidProp.Value)
                    return "validationPanel";
                else
                    return "contentPanel";
            });

        #endregion

        #region Methods
        private GenericCommand _browseForLicense = null;
        public ICommand BrowseForLicenseCommand
        {
            get
            {
                return _browseForLicense;
            }
        }
        public ServerLicensingView()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(HandleLoaded);
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            DependencyProperty dp = e.Property;
        }

        private void HandleLoaded(object sender, RoutedEventArgs e)
        {
            // The handler removes itself on the first Loaded, so it will not run again if the
            // control is unloaded and loaded again.
            this.Loaded -= new RoutedEventHandler(HandleLoaded);
        }
        #endregion
    }
}
