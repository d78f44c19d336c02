/*
 * A dialog window for editing a GroupedPropertiesVM, kept in sync with DataContext the same way as
 * the mask editor. The window listens for ColorPicker eye-dropper routed events raised by pickers
 * inside it. A start event saves Top in _topbackup and moves the window, and the end event puts
 * Top back, so each start must be paired with an end. OK runs the parent view model's SaveCommand
 * when it is allowed, then closes with a true result. Each font family item's Grid gets a sample
 * text, drawn in that font, once it has loaded.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using LanveRel.InformationSharing.ViewModels.DataFormatting;
using Prism.Dravovex.Windows;
using Prism.Dravovex.Controls;

namespace Prism.Applications.Desktop.Common.Views.DataFormatting
{
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Keep code together")]
    [SuppressMessage("Microsoft.Design", "CA1053:StaticHolderTypesShouldNotHaveConstructors", Justification = "Suppress this to keep the code consistent")]
    public partial class PropertyStyleGroupsWindow : WindowBase
    {
        #region Constructors

        public PropertyStyleGroupsWindow()
        {
            InitializeComponent();

            // Registering on the window catches these routed events from any ColorPicker in its
            // tree, so no picker has to be wired up one by one.
            AddHandler(ColorPicker.EyeDropperStartEvent, new RoutedEventHandler(HandleEyeDropperSessionStart));
            AddHandler(ColorPicker.EyeDropperEndEvent, new RoutedEventHandler(HandleEyeDropperSessionEnd));
        }
        public PropertyStyleGroupsWindow(GroupedPropertiesVM viewModel)
            : this()
        {
            DataContext = viewModel;
        }

        #endregion

        #region Bindable properties

        public GroupedPropertiesVM ViewModel
        {
            get { return (GroupedPropertiesVM)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }
        /// <summary>
        /// The explicit null callback means a change to ViewModel runs no code of its own.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = 
            DependencyProperty.Register(
            "ViewModel", 
            typeof(GroupedPropertiesVM), 
            typeof(PropertyStyleGroupsWindow), 
            new PropertyMetadata((PropertyChangedCallback)null));

        #endregion

        #region Event handlers

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // A DataContext that is not a GroupedPropertiesVM, or is null, sets ViewModel to null
            // through the as cast.
            if (e.Property == DataContextProperty) { ViewModel = e.NewValue as GroupedPropertiesVM; }
        }

        /// <summary>
        /// Holds the window's Top from the most recent eye-dropper start; it is meaningful only
        /// between a start event and its end event.
        /// </summary>
        private double _topbackup;
        private void HandleEyeDropperSessionStart(object sender, RoutedEventArgs e)
        {
            _topbackup = this.Top;
            // Top stays at -32000 until the matching end event restores the saved value.
            this.Top = -32000;
        }
        private void HandleEyeDropperSessionEnd(object sender, RoutedEventArgs e)
        {
            this.Top = _topbackup;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Save runs only when ViewModel and its ParentViewModel both exist and
            // SaveCommand.CanExecute(null) is true; in every other case the dialog still closes
            // with a true result.
            if (ViewModel != null && ViewModel.ParentViewModel != null) { if (ViewModel.ParentViewModel.SaveCommand.CanExecute(null)) { ViewModel.ParentViewModel.SaveCommand.Execute(); } }
            
            DialogResult = true;
            Close();
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// The sender's DataContext must be a font family name string; the casts throw if the
        /// sender is not a Grid or the DataContext is not a string.
        /// </summary>
        private void fontFamilyItemRoot_Loaded(object sender, RoutedEventArgs e)
        {
            var root = (Grid)sender;
            // Loaded can fire more than once for the same Grid, and more than one child means the
            // sample was already added, so returning prevents stacking duplicate samples.
            if (root.Children.Count > 1) { return; }

            var sampleText = new TextBlock();
            sampleText.TextWrapping = TextWrapping.NoWrap;
            sampleText.TextTrimming = TextTrimming.CharacterEllipsis;
            sampleText.Text = "ABC abc 123";
            // Building the FontFamily from the item's name makes the sample render in the font
            // being listed.
            sampleText.FontFamily = new FontFamily((string)root.DataContext);
            sampleText.FontSize = 10;
            sampleText.VerticalAlignment = VerticalAlignment.Center;
            sampleText.HorizontalAlignment = HorizontalAlignment.Right;
            sampleText.Margin = new Thickness(0, 0, 4, 0);
            // Puts the right-aligned sample in column 1 of the item's root Grid.
            Grid.SetColumn(sampleText, 1);

            root.Children.Add(sampleText);
        }

        #endregion
    }
}
