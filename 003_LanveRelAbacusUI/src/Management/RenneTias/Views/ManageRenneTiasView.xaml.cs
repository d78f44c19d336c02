/*
 * Lists the available clouds sorted by name, with a text box that filters them by a
 * case-insensitive substring of the name. RenneTiasFilter holds the normalized filter text and
 * tests each cloud. The view sets the filter text from the box on every text change and whenever
 * the data context changes, then puts the predicate on the default view of the list's source. The
 * view also dims itself while disabled.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using LanveRel.Abacus.UI.Browser.Data;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.ObjectModel;
using Prism.Dravovex.Controls;
using System.Windows.Media.Effects;
using Prism.Runtime.Base.Exceptions;
using Prism.Dravovex.Windows.Messaging;
using Prism.Dravovex.Effects;

namespace LanveRel.Abacus.UI.Management.RenneTias.Views
{
    public class RenneTiasFilter
    {
        #region Fields

        private string _text;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Reading Text returns the trimmed, lower-cased form rather than the value that was set.
        /// </summary>
        public string Text
        {
            get { return _text; }
            set { Parse(value); }
        }

        public bool IsEmpty { get { return string.IsNullOrEmpty(_text) || string.IsNullOrEmpty(_text.Trim()); } }

        #endregion Properties

        #region Implementation

        private void Parse(string text)
        {
            // Trim is called on the value directly, so the setter expects a non-null string. For
            // example, "  Sal " is stored as "sal".
            _text = text.Trim().ToLower();
        }

        public bool Matches(AvailableCloud cloud)
        {
            if (cloud == null)
                return false;

            // A case-insensitive substring test on the name: with the text "sal", a cloud named
            // Sales2019 matches.
            return cloud.Name.ToLower().Contains(_text);

        }

        #endregion Implementation
    }

    /// <summary>
    /// Interaction logic for ManageRenneTiasView.xaml
    /// </summary>
    public partial class ManageRenneTiasView : UserControl
    {
        #region Constants

        private const string ObjectID = "ManageRenneTiasView";

        #endregion Constants

        #region Fields

        public static readonly DependencyProperty EnvironmentProperty =
            DependencyProperty.Register("Environment", typeof(AbacusEnvironment),
                                        typeof(ManageRenneTiasView));

        private RenneTiasFilter _filter = new RenneTiasFilter();

        #endregion Fields

        #region Constructor

        public ManageRenneTiasView()
        {
            InitializeComponent();
            SetSorting();
        }

        #endregion Constructor

        #region Properties

        public AbacusEnvironment Environment
        {
            get { return (AbacusEnvironment)GetValue(EnvironmentProperty); }
            set { SetValue(EnvironmentProperty, value); }
        }

        #endregion Properties

        #region Implementation

        private void SetSorting()
        {
            _list.Items.SortDescriptions.Clear();
            _list.Items.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));

        }


        private bool FilterCallback(object item)
        {
            return _filter.Matches(item as AvailableCloud);

        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.Property == IsEnabledProperty)
            {
                if ((bool)e.NewValue)
                {
                    this.Effect = null;
                    this.Opacity = 1.0;
                    _list.Opacity = 1.0;
                }
                else
                {
                    // WPF multiplies nested opacities, so the disabled list is drawn at 0.8 × 0.4
                    // = 0.32 of full opacity.
                    this.Effect = new GrayscaleEffect() { DesaturationFactor = .3 };
                    this.Opacity = 0.8;
                    _list.Opacity = 0.4;
                }
            }
        }

        private void ManageRenneTiasView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A new data context can bring a new ItemsSource, whose default view has no filter
            // yet, so the current text is applied again. The handler never reads the null event
            // argument.
            _filterBox_TextChanged(sender, null);

        }

        private void _eraserButton_Click(object sender, RoutedEventArgs e)
        {
            _filterBox.Text = string.Empty;
        }

        private void _filterBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            _filter.Text = _filterBox.Text;

            // The filter is set on the shared default view of the source collection, so other
            // controls bound to that collection's default view see the same filtering.
            var defaultView = System.Windows.Data.CollectionViewSource.GetDefaultView(_list.ItemsSource);


            if (defaultView == null) 
                return;

            // An empty or blank filter removes the predicate, so every cloud is shown without
            // testing each name.
            defaultView.Filter = _filter.IsEmpty ? null : new Predicate<object>(FilterCallback);
        }

        private void _list_keyDown(object sender, KeyEventArgs e)
        {
            // Any key in the list clears the box, which removes the filter through TextChanged,
            // and moves focus back to the box.
            _filterBox.Text = string.Empty;
            _filterBox.Focus();
        }

        private void unselect_click(object sender, MouseEventArgs e)
        {
            _list.UnselectAll();
        }

        private void SelectedRenneTia_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void ShortEc_Loaded(object sender, RoutedEventArgs e)
        {
            var c = (sender as FrameworkElement).DataContext as AvailableCloud;
            if (c == null) return;

            // Each time a short item template loads, the cloud's progress indication is reset to
            // None.
            c.ProgressIndication = AvailableCloud.ProgressIndications.None;
        }

        #endregion Implementation
    }
}
