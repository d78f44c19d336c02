/*
 * Hosts a query editor made of a syntax pane, an error list and paged result tables, driven by one
 * composite view model. Assigning vmTableEditor copies its syntax, execute, errors and paged-table
 * sub-models into separate dependency properties. It then moves command gestures from the old
 * model to the new one, adjusts the main grid's row heights depending on whether the model is a
 * preview, and sets DataContext. Routed events bubbling up from the child views switch tabs or ask
 * the syntax model to select an error's source range. Clicks on available functions or tables
 * insert them through the syntax model.
 */
using System.Windows;
using System.Windows.Controls;
using Prism.Runtime.AES;
using Prism.Runtime.Base.ObjectModel;
using LanveRel.Abacus.UI.TableEditor.TableEditor.ViewModel;
using LanveRel.Abacus.UI.TableEditor.Errors.ViewModel;
using LanveRel.Abacus.UI.TableEditor.Errors.Model;
using LanveRel.Abacus.UI.TableEditor.Errors.View;
using LanveRel.Abacus.UI.TableEditor.Execute.ViewModel;
using LanveRel.Abacus.UI.TableEditor.PagedTables.ViewModel;
using LanveRel.Abacus.UI.TableEditor.PagedTables.Model;
using LanveRel.Abacus.UI.TableEditor.PagedTables.View;
using LanveRel.Abacus.UI.TableEditor.Syntax.ViewModel;
using LanveRel.Abacus.UI.TableEditor.Syntax.View;
using LanveRel.Abacus.UI.TableEditor.Syntax.Model;
using System.Collections.Specialized;
using System.Windows.Threading;

namespace LanveRel.Abacus.UI.TableEditor.TableEditor.View
{
    /// <summary>
    /// Interaction logic for TableEditorView.xaml
    /// </summary>
    public partial class TableEditorView : UserControl
    {

        private const string ObjectID = "TableEditorView";
        public TableEditorView()
        {
            // Creates the named elements (sqlRow, displayRow, tabVisual, mainContentGrid) that the
            // properties and handlers below use, so it must run before anything touches them.
            InitializeComponent();
            // Handlers on this view catch these routed events as they bubble up from the error list and
            // table views inside this control, so the child views need no reference back to this
            // view.
            AddHandler(ErrorsVisual.SelectedErrorChangedEvent, new Prism.Runtime.Base.RoutedGenericHandler<ErrorBase>(HandleSelectedErrorChanged));
            AddHandler(ErrorsVisual.ErrorsUpdatedEvent, new Prism.Runtime.Base.RoutedGenericHandler<NotifyCollectionChangedEventArgs>(HandleErrorsUpdated));
            AddHandler(PagedTableView.TableUpdatedEvent, new Prism.Runtime.Base.RoutedGenericHandler<object>(HandleTableUpdated));
        }

        #region Properties
        /// <summary>
        /// Reads and writes the sqlRow height directly, so hosts can pass pixel, star or Auto
        /// lengths.
        /// </summary>
        public GridLength SqlLength
        {
            get
            {
                return sqlRow.Height;
            }
            set
            {
                sqlRow.Height = value;
            }
        }

        /// <summary>
        /// Same pass-through as SqlLength, but for displayRow.
        /// </summary>
        public GridLength DisplayLength
        {
            get
            {
                return displayRow.Height;
            }
            set
            {
                displayRow.Height = value;
            }
        }
        #endregion

        /// <summary>
        /// Only CompilationError carries a source range; any other ErrorBase is ignored here.
        /// </summary>
        private void HandleSelectedErrorChanged(object sender, Prism.Runtime.Base.RoutedGenericArgs<ErrorBase> e)
        {
            if (!(e.Args is CompilationError))
                return;
            NQuery.SourceRange err = (e.Args as CompilationError).ErrorRange;
            // Uses the vmSyntax dependency property, which vmTableEditor_vmChanged fills from the
            // composite model.
            vmSyntax.SelectCommand.Execute(err);
        }

        private void HandleErrorsUpdated(object sender, Prism.Runtime.Base.RoutedGenericArgs<NotifyCollectionChangedEventArgs> e)
        {
            // Only additions bring the second tab forward; removals, replacements and resets leave
            // the current tab selected.
            if (e.Args.Action == NotifyCollectionChangedAction.Add)
                tabVisual.SelectedIndex = 1;
        }

        private void HandleTableUpdated(object sender, Prism.Runtime.Base.RoutedGenericArgs<object> e)
        {
            // Any table update brings the first tab forward, whatever the argument.
            tabVisual.SelectedIndex = 0;
        }

        private void AvailableFunction_Click(object sender, RoutedEventArgs e)
        {
            // The clicked element's DataContext is cast with as, so a context of another type
            // reaches InsertCommand as null.
            vmTableEditor.vmSyntax.InsertCommand.Execute((sender as FrameworkElement).DataContext as AvailableFunction);
        }

        private void AvailableTable_Click(object sender, RoutedEventArgs e)
        {
            vmTableEditor.vmSyntax.InsertCommand.Execute((sender as FrameworkElement).DataContext as AvailableTable);
        }

        #region Static GetThis
        /// <summary>
        /// Lets the static change callbacks reach the instance; returns null if d is not a
        /// TableEditorView.
        /// </summary>
        public static TableEditorView This(DependencyObject d)
        {
            return d as TableEditorView;
        }
        #endregion

        #region IsInEdit

        public bool IsInEdit
        {
            get
            {
                return (bool)GetValue(IsInEditProperty);
            }
            set
            {
                SetValue(IsInEditProperty, value);
            }
        }

        /// <summary>
        /// Defaults to true, so a new view counts as in edit until a host sets it to false.
        /// </summary>
        public static readonly DependencyProperty IsInEditProperty
            = DependencyProperty.Register("IsInEdit", typeof(bool), typeof(TableEditorView), new PropertyMetadata(true));
        #endregion

        #region DisplayName
        public string EditedObjectDisplayName
        {
            get
            {
                return (string)GetValue(EditedObjectDisplayNameProeprty);
            }
            set
            {
                SetValue(EditedObjectDisplayNameProeprty, value);
            }
        }

        /// <summary>
        /// Registered under the name EditedObjectDisplayName, so bindings use that name rather than
        /// the field's spelling; the default is an empty string.
        /// </summary>
        public static readonly DependencyProperty EditedObjectDisplayNameProeprty
            = DependencyProperty.Register("EditedObjectDisplayName", typeof(string), typeof(TableEditorView), new PropertyMetadata(string.Empty));
        #endregion

        #region vmTableEditor
        /// <summary>
        /// Runs only when the value actually changes; WPF skips it when the same instance is
        /// assigned again.
        /// </summary>
        private static void vmTableEditor_vmChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var This = TableEditorView.This(d);

            var newVal = e.NewValue as vmTableEditorBase;
            var oldVal = e.OldValue as vmTableEditorBase;

            // A null new model clears all four sub-model properties at once.
            var isNull = newVal == null;
            This.vmSyntax = isNull ? null : newVal.vmSyntax;
            This.vmExecute = isNull ? null : newVal.vmExecute;
            // The as-cast through object yields null instead of throwing when the model's vmErrors
            // is not this vmErrors type.
            This.vmErrors = isNull ? null : (object)newVal.vmErrors as vmErrors;
            This.vmPagedTables = newVal == null ? null : newVal.vmPagedTables;
            
            // Old gestures are removed before new ones are added, so key bindings of a replaced
            // model stop acting on this view.
            if (oldVal != null)
                foreach (var cmd in GenericCommand.GetCommands(oldVal))
                    cmd.UnRegisterGestures(This);

            if (newVal != null)
            {
                foreach (var cmd in GenericCommand.GetCommands(newVal))
                    cmd.RegisterGestures(This);

                // Preview models start executing as soon as they are assigned, with a null command
                // parameter.
                if (newVal is vmTablePreview)
                    newVal.ExecuteCommandAsync.Execute(null);
            }

            if (newVal is vmTablePreview)
            {
                // Moving from an editor model to a preview makes row 1 Auto-sized (the default
                // GridLength) and gives row 3 all remaining star space. A first assignment that is
                // already a preview keeps the heights from markup.
                if (oldVal != null && !(oldVal is vmTablePreview))
                {
                    This.mainContentGrid.RowDefinitions[1].Height = new GridLength();
                    This.mainContentGrid.RowDefinitions[3].Height = new GridLength(1, GridUnitType.Star);
                }
            }
            else
            {
                // On the first assignment, or when leaving a preview, rows 1 and 3 get a 0.25 to
                // 0.75 star split, so row 3 is three times as tall. Switching between two editor
                // models keeps whatever heights are currently set.
                if (oldVal == null || oldVal is vmTablePreview)
                {
                    This.mainContentGrid.RowDefinitions[1].Height = new GridLength(0.25, GridUnitType.Star);
                    This.mainContentGrid.RowDefinitions[3].Height = new GridLength(0.75, GridUnitType.Star);
                }
            }

            // Assigned last, so bindings see the new model after the sub-model properties and row
            // layout are already in place.
            This.DataContext = newVal;
        }

        public vmTableEditorBase vmTableEditor
        {
            get
            {
                return (vmTableEditorBase)GetValue(vmTableEditorProperty);
            }
            set
            {
                SetValue(vmTableEditorProperty, value);
            }
        }

        /// <summary>
        /// Defaults to null; every change goes through vmTableEditor_vmChanged.
        /// </summary>
        public static readonly DependencyProperty vmTableEditorProperty
            = DependencyProperty.Register("vmTableEditor", typeof(vmTableEditorBase), typeof(TableEditorView), new PropertyMetadata(null, vmTableEditor_vmChanged));
        #endregion

        #region vmErrors
        static void vmErrors_vmChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var This = TableEditorView.This(d);
        }

        /// <summary>
        /// Set by vmTableEditor_vmChanged; null when the composite model is null or its errors
        /// model is not a vmErrors.
        /// </summary>
        public vmErrors vmErrors
        {
            get
            {
                return (vmErrors)GetValue(vmErrorsProperty);
            }
            set
            {
                SetValue(vmErrorsProperty, value);
            }
        }

        public static readonly DependencyProperty vmErrorsProperty
            = DependencyProperty.Register("vmErrors", typeof(vmErrors), typeof(TableEditorView), new PropertyMetadata(null, vmErrors_vmChanged));
        #endregion

        #region vmExecute
        static void vmExecute_vmChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var This = TableEditorView.This(d);
        }

        /// <summary>
        /// Mirrors the composite model's vmExecute, or null when the composite model is null.
        /// </summary>
        public vmExecuteBase vmExecute
        {
            get
            {
                return (vmExecuteBase)GetValue(vmExecuteProperty);
            }
            set
            {
                SetValue(vmExecuteProperty, value);
            }
        }

        public static readonly DependencyProperty vmExecuteProperty
            = DependencyProperty.Register("vmExecute", typeof(vmExecuteBase), typeof(TableEditorView), new PropertyMetadata(null, vmExecute_vmChanged));
        #endregion

        #region vmPagedTables
        static void vmPagedTables_vmChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var This = TableEditorView.This(d);
        }

        /// <summary>
        /// Typed with vmPagedTableBase as the item type, matching the composite model's
        /// vmPagedTables.
        /// </summary>
        public vmPagedTablesBase<vmPagedTableBase> vmPagedTables
        {
            get
            {
                return (vmPagedTablesBase<vmPagedTableBase>)GetValue(vmPagedTablesProperty);
            }
            set
            {
                SetValue(vmPagedTablesProperty, value);
            }
        }

        public static readonly DependencyProperty vmPagedTablesProperty
            = DependencyProperty.Register("vmPagedTables", typeof(vmPagedTablesBase<vmPagedTableBase>), typeof(TableEditorView), new PropertyMetadata(null, vmPagedTables_vmChanged));
        #endregion

        #region vmSyntax
        static void vmSyntax_vmChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var This = TableEditorView.This(d);
        }

        /// <summary>
        /// Both error-selection paths call SelectCommand on this property.
        /// </summary>
        public vmSyntaxBase vmSyntax
        {
            get
            {
                return (vmSyntaxBase)GetValue(vmSyntaxProperty);
            }
            set
            {
                SetValue(vmSyntaxProperty, value);
            }
        }

        public static readonly DependencyProperty vmSyntaxProperty
            = DependencyProperty.Register("vmSyntax", typeof(vmSyntaxBase), typeof(TableEditorView), new PropertyMetadata(null, vmSyntax_vmChanged));


        #endregion

        #region SelectedError
        /// <summary>
        /// Passes the ErrorBase itself to SelectCommand, unlike HandleSelectedErrorChanged, which
        /// passes only a compilation error's range. Clearing the selection passes null.
        /// </summary>
        private static void SelectedError_HasChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var This = TableEditorView.This(d);
            This.vmSyntax.SelectCommand.Execute((e.NewValue as ErrorBase));
        }

        public ErrorBase SelectedError
        {
            get
            {
                return (ErrorBase)GetValue(SelectedErrorProprety);
            }
            set
            {
                SetValue(SelectedErrorProprety, value);
            }
        }

        /// <summary>
        /// Registered under the name SelectedError, so bindings use that name rather than the
        /// field's spelling.
        /// </summary>
        public static readonly DependencyProperty SelectedErrorProprety =
                DependencyProperty.Register("SelectedError", typeof(ErrorBase), typeof(TableEditorView), new PropertyMetadata(null, SelectedError_HasChanged));
        #endregion
    }
}
