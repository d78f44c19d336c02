/*
 * User control for editing a column's name. Setting ViewModel makes it the DataContext and rebinds
 * the PART_Name text box two-way to the model's Name, using a validator chosen by column kind. On
 * first load the control shows the actions panel only if it holds a visible hyperlink, and it
 * takes focus once the name box has loaded. Clicking the edit image moves focus into the name box
 * with the caret at the end.
 */
using System;
using System.Linq;
using LanveRel.Abacus.UI.Diagram.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Prism.Dravovex;
using LanveRel.InformationSourceManager.Abacus.Model;
using LanveRel.Abacus.UI.Diagram.Data;
using Prism.Dravovex.ViewModels;
using Prism.Dravovex.Controls;
using System.Windows.Input;

namespace LanveRel.Abacus.UI.Diagram.Views
{
    public partial class ColumnContextMenu : UserControl
    {
        #region Constructors

        public ColumnContextMenu()
        {
            InitializeComponent();

            // Both handlers detach themselves when they first run, so each acts on the first
            // Loaded event only.
            this.Loaded += new RoutedEventHandler(HandleLoaded);
            PART_Name.Loaded += new RoutedEventHandler(HandleNameTextBoxLoaded);
        }

        #endregion

        #region Private methods

        private void BindAliasTextbox()
        {
            Binding alias = new Binding("Name");
            alias.Source = ViewModel.Model;
            alias.Mode = BindingMode.TwoWay;
            // The fallback is the name as it is now, so the box still shows it if the binding
            // cannot resolve.
            alias.FallbackValue = ViewModel.Model.Name;
            // With the PropertyChanged trigger, each keystroke is validated and written to the
            // model, not only when focus leaves.
            alias.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            // A MergedColumn gets its own validator built from the merged column. Every other
            // column uses ColumnNameValidator.
            if (ViewModel.Model is MergedColumn)
                alias.ValidationRules.Add(new MergedColumnNameValidator(ViewModel.Model as MergedColumn));
            else
                alias.ValidationRules.Add(new ColumnNameValidator(ViewModel.Model));

            PART_Name.SetBinding(TextBox.TextProperty, alias);
        }

        #endregion

        #region Dependency Properties

        public static DependencyProperty ViewModelProperty =
            DependencyProperty.Register(
                "ViewModel",
                typeof(ColumnViewModel),
                typeof(ColumnContextMenu),
                new PropertyMetadata(null, HandleViewModelChanged));

        private static void HandleViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColumnContextMenu view = (ColumnContextMenu)d;
            view.DataContext = e.NewValue;
            // The old binding is cleared first so the box cannot keep writing to the previous
            // model. When the new value is null, the box stays unbound.
            BindingTools.UnBind(view.PART_Name, TextBox.TextProperty);
            if (e.NewValue != null)
                view.BindAliasTextbox();
        }

        public ColumnViewModel ViewModel
        {
            get { return (ColumnViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        #endregion

        #region Event handlers

        private void HandleLoaded(object sender, RoutedEventArgs e)
        {
            this.Loaded -= new RoutedEventHandler(HandleLoaded);
            // A count above zero means at least one hyperlink is visible. Otherwise the panel is
            // collapsed so an empty panel takes no space. This check runs only once, on first
            // load.
            if (actionsPanel.Children.OfType<HyperLink>().Count(hl => hl.Visibility == Visibility.Visible) > 0)
            {
                actionsPanel.Visibility = Visibility.Visible;
            }
            else
            {
                actionsPanel.Visibility = Visibility.Collapsed;
            }
        }
        private void HandleNameTextBoxLoaded(object sender, RoutedEventArgs e)
        {
            PART_Name.Loaded -= new RoutedEventHandler(HandleNameTextBoxLoaded);
            // Focus goes to the control itself, not into the text box.
            this.Focus();
        }

        private void EditImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            PART_Name.Focus();
            // Puts the caret after the last character, for example 5 for "Sales". Math.Max raises
            // the index to 1 when the text is empty.
            PART_Name.CaretIndex = Math.Max(PART_Name.Text.Length, 1);
        }
        #endregion
    }
}
