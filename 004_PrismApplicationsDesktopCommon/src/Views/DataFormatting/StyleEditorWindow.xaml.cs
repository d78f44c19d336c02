/*
 * A dialog window for editing a VisualFormatCollectionVM. DataContext flows into the ViewModel
 * dependency property, and its change callback reshapes the collection around its
 * NumericMaskFormatVM entry. If that entry is selected, or is the only entry, the list is cut down
 * to it alone and the window switches to a compact 556 by 512 layout with the selection pane
 * collapsed; otherwise the entry is removed from the list. Eye-dropper sessions shift and restore
 * Top as in the groups window, and OK executes the collection's SaveCommand before closing.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;

using LanveRel.InformationSharing.ViewModels.DataFormatting;
using Prism.Dravovex.Controls;
using Prism.Dravovex.Windows;

namespace Prism.Applications.Desktop.Common.Views.DataFormatting
{
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Keep code together")]
    [SuppressMessage("Microsoft.Design", "CA1053:StaticHolderTypesShouldNotHaveConstructors", Justification = "Suppress this to keep the code consistent")]
    public partial class StyleEditorWindow : WindowBase
    {
        #region Constructors

        public StyleEditorWindow()
        {
            InitializeComponent();

            AddHandler(ColorPicker.EyeDropperStartEvent, new RoutedEventHandler(HandleEyeDropperSessionStart));
            AddHandler(ColorPicker.EyeDropperEndEvent, new RoutedEventHandler(HandleEyeDropperSessionEnd));
        }

        /// <summary>
        /// Setting DataContext here sets off a chain: OnPropertyChanged copies it into ViewModel,
        /// and ViewModel_Changed then edits the collection and the window layout.
        /// </summary>
        public StyleEditorWindow(VisualFormatCollectionVM viewModel)
            : this()
        {
            DataContext = viewModel;
        }
        /// <summary>
        /// Changes the new view model's ViewModels list in place. For example, [A, mask, B] with A
        /// selected becomes [A, B], while the same list with mask selected becomes [mask] in the
        /// compact layout.
        /// </summary>
        private static void ViewModel_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var window = d as StyleEditorWindow;
            var newVm = e.NewValue as VisualFormatCollectionVM;
            // A null view model, a null list, or a list with no mask entry leaves both the
            // collection and the window unchanged.
            if (newVm == null) { return; }
            if (newVm.ViewModels == null) { return; }

            // Only the first NumericMaskFormatVM is handled; any later ones stay in the list.
            var mvm = newVm.ViewModels.OfType<NumericMaskFormatVM>().FirstOrDefault();
            if (mvm == null) { return; }

            if (newVm.Selected == mvm)
            {
                newVm.ViewModels.Clear();
                newVm.ViewModels.Add(mvm);
            }

            // A count of 1 is reached either through the branch above or when the mask entry was
            // already the only one; both cases keep it and use the compact layout.
            if (newVm.ViewModels.Count == 1)
            {
                window.Width = 556;
                window.Height = 512;
                window.SelectionPaneVisibility = Visibility.Collapsed;
                return;
            }

            // In the full layout, the mask entry is dropped from the list that the selection pane
            // shows.
            newVm.ViewModels.Remove(mvm);
        }

        #endregion

        #region Dependency properties

        public VisualFormatCollectionVM ViewModel
        {
            get { return (VisualFormatCollectionVM)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }
        /// <summary>
        /// WPF calls ViewModel_Changed only when the value actually changes, so assigning the same
        /// instance again does not reshape its list a second time.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = 
            DependencyProperty.Register(
            "ViewModel", 
            typeof(VisualFormatCollectionVM), 
            typeof(StyleEditorWindow),
            new PropertyMetadata((object)null, new PropertyChangedCallback(ViewModel_Changed)));

        public Visibility SelectionPaneVisibility
        {
            get { return (Visibility)GetValue(SelectionPaneVisibilityProperty); }
            set { SetValue(SelectionPaneVisibilityProperty, value); }
        }

        /// <summary>
        /// Defaults to Visible; in this class only ViewModel_Changed sets it, collapsing it for the
        /// single-entry case.
        /// </summary>
        public static readonly DependencyProperty SelectionPaneVisibilityProperty =
            DependencyProperty.Register(
            "SelectionPaneVisibility",
            typeof(Visibility),
            typeof(StyleEditorWindow),
            new PropertyMetadata(Visibility.Visible));
        
        #endregion

        #region Methods

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // The as cast maps any DataContext that is not a VisualFormatCollectionVM to a null
            // ViewModel, which the change callback then ignores.
            if (e.Property == DataContextProperty) { ViewModel = e.NewValue as VisualFormatCollectionVM; }
        }

        #endregion

        #region Event handlers

        private double _topbackup;
        private void HandleEyeDropperSessionStart(object sender, RoutedEventArgs e)
        {
            _topbackup = this.Top;
            // Top is parked at -32000 until the eye-dropper end event restores _topbackup.
            this.Top = -32000;
        }
        private void HandleEyeDropperSessionEnd(object sender, RoutedEventArgs e)
        {
            this.Top = _topbackup;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // This SaveCommand belongs to the collection view model itself, not to a parent as in
            // the groups window.
            if (ViewModel != null && ViewModel != null) { ViewModel.SaveCommand.Execute(); }
            DialogResult = true;
            Close();
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        #endregion
    }
}
