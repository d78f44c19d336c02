/*
 * Provides the templated WPF editor for one diagram column, driven by a ColumnViewModel that the
 * constructor requires and that also becomes the DataContext. The constructor binds five routed
 * commands to handlers that add, edit or remove the column's transformations, remove the column
 * after a Yes/No confirmation, or copy the last transformation's expression to the clipboard. When
 * the template is applied, its PART_Name text box is bound two-way to the model's Name, with a
 * validator chosen by column type. FocusAliasTextbox has an effect only after such a binding has
 * been made.
 */
using Localized = LanveRel.Abacus.UI.Resources.Localized;
using LanveRel.Abacus.UI.Diagram.Data;
using LanveRel.Abacus.UI.Diagram.Transformations;
using LanveRel.Abacus.UI.Diagram.Transformations.Data;
using LanveRel.Abacus.UI.Diagram.ViewModels;
using LanveRel.Abacus.UI.Resources;
using LanveRel.Abacus.UI.TableEditor.Commands;
using LanveRel.InformationSourceManager.Abacus.Model;
using LanveRel.InformationSourceManager.Abacus.Model.Transformations;
using Prism.Dravovex.ViewModels;
using Prism.Dravovex.Windows;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using EditColumnTransformationArgs = LanveRel.Abacus.UI.TableEditor.Syntax.Model.EditColumnTransformationArgs;

namespace LanveRel.Abacus.UI.Diagram.Views
{
    /// <summary>
    /// The template is expected to supply a TextBox named PART_Name; if it is absent the name is
    /// never bound and FocusAliasTextbox does nothing.
    /// </summary>
    [TemplatePart(Name = "PART_Name", Type = typeof(TextBox))]
    public class ColumnEditor : ContentControl
    {
        #region Event & property parameters

        /// <summary>
        /// Shared routed commands; when a control inside this editor raises one, it reaches the
        /// handlers bound per instance in the constructor.
        /// </summary>
        public static readonly RoutedUICommand AddTransformationCommand = new RoutedUICommand("Add Transformation", "AddTransformation", typeof(ColumnEditor));
        public static readonly RoutedUICommand EditTransformationCommand = new RoutedUICommand("Edit Transformation", "EditTransformation", typeof(ColumnEditor));
        public static readonly RoutedUICommand RemoveTransformationCommand = new RoutedUICommand("Remove Transformation", "RemoveTransformation", typeof(ColumnEditor));
        public static readonly RoutedUICommand RemoveColumnCommand = new RoutedUICommand("Remove Column", "RemoveColumn", typeof(ColumnEditor));
        public static readonly RoutedUICommand CopyExpressionCommand = new RoutedUICommand("Copy Expression", "CopyExpression", typeof(ColumnEditor));
        

        #region ViewModel

        /// <summary>
        /// The change callback copies each new view model into DataContext.
        /// </summary>
        public static DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel", typeof(ColumnViewModel), typeof(ColumnEditor), new PropertyMetadata(null, HandleViewModelChanged));

        public ColumnViewModel ViewModel
        {
            get { return (ColumnViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        #endregion

        #endregion Event & property parameters


        #region Events cb


        /// <summary>
        /// Keeps DataContext equal to ViewModel so template bindings resolve against the column
        /// view model; assigning null clears the DataContext too.
        /// </summary>
        private static void HandleViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = (ColumnEditor)d;
            view.DataContext = e.NewValue;
        }

        #endregion Events cb 


        static ColumnEditor()
        {
            // Makes WPF look up the theme style keyed to ColumnEditor instead of the one for
            // ContentControl.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ColumnEditor), new FrameworkPropertyMetadata(typeof(ColumnEditor)));
        }

        public ColumnEditor(ColumnViewModel viewModel) : base()
        {
            // Throws on a null view model before any command is bound.
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(viewModel, "viewModel");
            ViewModel = viewModel;

            CommandBindings.Add(new CommandBinding(AddTransformationCommand, Cmd_AddTrans_Execute, Cmd_AddTrans_CanExecute));
            CommandBindings.Add(new CommandBinding(EditTransformationCommand, Cmd_EditTrans_Execute, Cmd_EditTrans_CanExecute));
            CommandBindings.Add(new CommandBinding(RemoveTransformationCommand, Cmd_RemoveTrans_Execute, Cmd_RemoveTrans_CanExecute));
            CommandBindings.Add(new CommandBinding(CopyExpressionCommand, Cmd_CopyExpression_Execute, Cmd_CopyExpression_CanExecute));
            CommandBindings.Add(new CommandBinding(RemoveColumnCommand, Cmd_RemoveColumn_Execute, Cmd_RemoveColumn_CanExecute));
        }


        /// <summary>
        /// Assigned only by BindAliasTextbox after its checks pass; it stays null until then.
        /// </summary>
        TextBox _aliasTextbox = null;

        public void FocusAliasTextbox()
        {
            if (_aliasTextbox == null)
            {
                return;
            }
            _aliasTextbox.Focus();
        }

        private void Cmd_EditTrans_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            // Edits the transformation passed as the command parameter.
            this.ViewModel.Environment.EditSqlGeneratedTableCommand.Execute(new EditSqlGeneratedTableCommand.Args
            {
                AvailableCloud = ViewModel.ParentViewModel.ParentViewModel.ParentViewModel,
                ColumnTransformation = e.Parameter as ColumnTransformation,
                InitialMode = EditSqlGeneratedTableCommand.Args.Mode.Expression,
                IsNameless = false,
            });
        }
         
        private void Cmd_EditTrans_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only with a view model and a ColumnTransformation parameter, which the
            // Execute handler then casts with as.
            e.CanExecute = ViewModel != null
                            && e.Parameter != null
                            && e.Parameter is ColumnTransformation;
        }

        private void Cmd_RemoveTrans_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            // The matching CanExecute only enables this for a ColumnTransformation parameter.
            ViewModel.Model.Transformations.Remove(e.Parameter as ColumnTransformation);
        }

        private void Cmd_RemoveTrans_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ViewModel != null
                            && e.Parameter != null
                            && e.Parameter is ColumnTransformation;
        }

        private void Cmd_AddTrans_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            // The transformation is created through the column's collection before the dialog
            // opens; if the args report Result.Fail once ShowChildWindow returns, it is removed
            // again, and any other result keeps it.
            var trans = ViewModel.Model.Transformations.CreateTransformation();
            var editArgs = new EditColumnTransformationArgs();
            editArgs.ColumnTransformation = trans;
            var cwin = new EditColumnTransformation();
            cwin.Init(editArgs);
            ViewModel.Environment.ApplicationWindow.ShowChildWindow(cwin);
            if (editArgs.DialogResult == EditColumnTransformationArgs.Result.Fail)
            {
                ViewModel.Model.Transformations.Remove(trans);
            }
        }

        private void Cmd_AddTrans_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ViewModel != null;
        }

        private void Cmd_RemoveColumn_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            var x = ViewModel.Model.Tag;

            // When the owning window is a Popper popupWindow, SuspendClosure is true while the
            // message box is up and is reset afterwards, whichever answer was given.
            System.Windows.Window win = System.Windows.Window.GetWindow(this) as System.Windows.Window;
            var popper = win as Prism.Dravovex.Controls.Popper.popupWindow;
            if (popper != null)
            {
                popper.SuspendClosure = true;
            }
            // The column name is formatted into the localized confirmation text; No is the default
            // button, and only Yes removes the model from its table's Columns.
            if (MessageBox.Show(win,
                                 String.Format(Localized.Diagram.ColumnEditor_RemoveConfirmation, ViewModel.Model.Name),
                                 Localized.Diagram.ColumnEditor_RemoveConfirmationTitle,
                                 MessageBoxButton.YesNo,
                                 MessageBoxImage.Question,
                                 MessageBoxResult.No
                                 ) == MessageBoxResult.Yes)
            {
                ViewModel.Model.Table.Columns.Remove(ViewModel.Model);
            }
            if (popper != null)
            {
                popper.SuspendClosure = false;
            }
        }

        private void Cmd_RemoveColumn_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Also requires the model's CanBeRemoved flag.
            e.CanExecute = ViewModel != null && ViewModel.Model.CanBeRemoved;
        }

        private void Cmd_CopyExpression_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            // Copies the Expression at index Count-1, the last transformation; with three
            // transformations that is index 2. CanExecute requires a custom column with at least
            // one transformation.
            Clipboard.SetText(ViewModel.Model.Transformations[ViewModel.Model.Transformations.Count-1].Expression);
        }

        private void Cmd_CopyExpression_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ViewModel != null && ViewModel.Model.IsCustom && ViewModel.Model.Transformations.Count > 0;
        }

        void UnbindAliasTextbox()
        {
            if (_aliasTextbox == null)
            {
                return;
            }

            // Clears only the Text binding; the _aliasTextbox field keeps its reference.
            BindingOperations.ClearBinding(_aliasTextbox, TextBox.TextProperty);
        }

        void BindAliasTextbox(TextBox aliasTextbox)
        {

            // The previous binding is always cleared first; if the new box is null or the view
            // model is missing or not loaded, the method returns without binding and _aliasTextbox
            // still points at the old box.
            UnbindAliasTextbox();

            if (aliasTextbox == null
                || ViewModel == null
                || !ViewModel.IsLoaded)
            {
                return;
            }

            _aliasTextbox = aliasTextbox;

            Binding formatTypeCodeBinding = new Binding("Name");
            formatTypeCodeBinding.Source = ViewModel.Model;
            formatTypeCodeBinding.Mode = BindingMode.TwoWay;
            formatTypeCodeBinding.FallbackValue = ViewModel.Model.Name;
            // TwoWay with a PropertyChanged trigger, so every keystroke is validated and written
            // to the model's Name; FallbackValue shows the name as it was when the binding was
            // made.
            formatTypeCodeBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            // A MergedColumn gets its own validator, and every other column uses
            // ColumnNameValidator.
            if (ViewModel.Model is MergedColumn)
            {
                formatTypeCodeBinding.ValidationRules.Add(new MergedColumnNameValidator(ViewModel.Model as MergedColumn));
            }
            else
            {
                formatTypeCodeBinding.ValidationRules.Add(new ColumnNameValidator(ViewModel.Model));
            }

            _aliasTextbox.SetBinding(TextBox.TextProperty, formatTypeCodeBinding);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Runs each time WPF applies the template, so a new PART_Name gets a fresh binding; a
            // missing or non-TextBox part gives null, which leaves nothing bound.
            BindAliasTextbox(GetTemplateChild("PART_Name") as TextBox);
        }
    }
}
