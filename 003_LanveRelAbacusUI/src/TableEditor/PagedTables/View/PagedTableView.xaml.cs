/*
 * Shows the currently selected page of a paged-table view model as a GridView inside a ListView.
 * Setting ViewModel binds PagedTable one-way to the view model's SelectedTable. It also hooks the
 * BeforeExecution events of the view model's ClearCommand and UpdateCommand, and unhooks both from
 * a replaced view model. Before an update runs, the columns are rebuilt from the update's schema,
 * and each cell reads its value through RowValueProvider by column ordinal. A finished rebuild
 * raises the bubbling TableUpdated routed event.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using LanveRel.Abacus.UI.TableEditor.PagedTables.ViewModel;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Dravovex;

namespace LanveRel.Abacus.UI.TableEditor.PagedTables.View
{    
    /// <summary>
    /// Interaction logic for PagedTableView.xaml
    /// </summary>
    public partial class PagedTableView : UserControl
    {                                                                   
        /// <summary>
        /// Reads a single cell for a GridView column. The binding has no path, so it receives the
        /// whole row item, and the column's ordinal arrives as the converter parameter.
        /// </summary>
        public class RowValueProvider : IValueConverter
        {
            /// <summary>
            /// One shared instance serves every generated column, because the converter keeps no
            /// state; the ordinal comes from each call's parameter.
            /// </summary>
            public static RowValueProvider Instance = new RowValueProvider();
            #region IValueConverter Members

            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                // Expects a DataRowView and an int parameter. For example, parameter 2 returns the
                // third column's value of the underlying DataRow.
                return ((DataRowView)value).Row[(int)parameter];
            }

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                // The columns are display-only, so converting back is refused.
                throw new NotSupportedException();
            }

            #endregion
        }

        #region Fields

        /// <summary>
        /// When this property changes, PagedTable_Changed is called; the value normally comes from
        /// the one-way binding set up in ViewModel_Changed.
        /// </summary>
        internal static readonly DependencyProperty PagedTableProperty = DependencyProperty.Register("PagedTable", typeof(vmPagedTableBase), typeof(PagedTableView), new PropertyMetadata(null, PagedTable_Changed));
        /// <summary>
        /// Setting this property runs ViewModel_Changed, which wires or unwires the binding and the
        /// command hooks.
        /// </summary>
        internal static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel", typeof(vmPagedTablesBase<vmPagedTableBase>), typeof(PagedTableView), new PropertyMetadata(null, ViewModel_Changed));

        /// <summary>
        /// Identifies the PagedTableView.TableUpdatedEvent routed event.
        /// </summary>
        public static RoutedEvent TableUpdatedEvent = EventManager.RegisterRoutedEvent("TableUpdated", RoutingStrategy.Bubble, typeof(RoutedGenericHandler<object>), typeof(PagedTableView));

        #endregion

        /// <summary>
        /// Returns null when the dependency object is not a PagedTableView.
        /// </summary>
        public static PagedTableView This(DependencyObject d)
        {
            return d as PagedTableView;
        }

        /// <summary>
        /// Treats two missing tables (a null view model or a null DataTable) as the same schema,
        /// and a missing table against a present one as different.
        /// </summary>
        private static bool IsSameSchema(vmPagedTableBase vm1, vmPagedTableBase vm2)
        {
            if (vm1 == null || vm1.DataTable == null)
            {
                if (vm2 == null || vm2.DataTable == null)
                {
                    return true;
                }
                return false;
            }

            if (vm2 == null || vm2.DataTable == null)
            {
                return false;
            }

            // Two tables with present schemas match only when they have the same column count, and
            // then at each position the same name, compared ignoring case, and the same DataType.
            if (vm1.DataTable.Columns.Count != vm2.DataTable.Columns.Count)
            {
                return false;
            }

            for (int i = 0; i < vm1.DataTable.Columns.Count; i++)
            {
                var column1 = vm1.DataTable.Columns[i];
                var column2 = vm2.DataTable.Columns[i];
                if (!column1.ColumnName.Equals(column2.ColumnName, StringComparison.OrdinalIgnoreCase) || column1.DataType != column2.DataType)
                {
                    return false;
                }
            }

            return true;
        }

        private static void PagedTable_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var that = This(d);
            vmPagedTableBase oldVMPagedTable = e.OldValue as vmPagedTableBase;
            vmPagedTableBase newVMPagedTable = e.NewValue as vmPagedTableBase;                        
        }

        /// <summary>
        /// Backed by PagedTableProperty; ViewModel_Changed binds it to the view model's
        /// SelectedTable.
        /// </summary>
        internal vmPagedTableBase PagedTable
        {
            get
            {
                return (vmPagedTableBase)GetValue(PagedTableProperty);
            }
            set
            {
                SetValue(PagedTableProperty, value);
            }
        }

        /// <summary>
        /// The PagedTable binding and the command handlers are removed from the old view model.
        /// </summary>
        private static void ViewModel_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var that = This(d);
            // Any old value is unbound from PagedTable, even one that is not the expected view
            // model type; the command handlers are only removed when the cast succeeds.
            if (e.OldValue != null)
            {
                BindingTools.UnBind(that, PagedTableProperty);
                var oldVM = e.OldValue as vmPagedTablesBase<vmPagedTableBase>;
                if (oldVM != null)
                {
                    oldVM.ClearCommand.BeforeExecution -= that.HandleClearCommandExecution;
                    oldVM.UpdateCommand.BeforeExecution -= that.HandleUpdateCommandExecution;
                }
            }
            if (e.NewValue != null)
            {
                var newVM = e.NewValue as vmPagedTablesBase<vmPagedTableBase>;
                // A value of another type leaves the control unbound and unhooked.
                if (newVM == null)
                {
                    return;
                }

                BindingTools.Bind(newVM, "SelectedTable", that, PagedTableProperty, BindingMode.OneWay);

                // The handlers run before the commands execute, so the grid columns change before
                // the view model clears or reloads its pages.
                newVM.ClearCommand.BeforeExecution += that.HandleClearCommandExecution;
                newVM.UpdateCommand.BeforeExecution += that.HandleUpdateCommandExecution;
            }
        }

        internal vmPagedTablesBase<vmPagedTableBase> ViewModel
        {
            get
            {
                return (vmPagedTablesBase<vmPagedTableBase>)GetValue(ViewModelProperty);
            }
            set
            {
                SetValue(ViewModelProperty, value);
            }
        }

        public PagedTableView()
        {
            InitializeComponent();
        }                        

        /// <summary>
        /// The command argument must be the view model's UpdateCommandArgs; its TableSchema drives
        /// the column rebuild.
        /// </summary>
        void HandleUpdateCommandExecution(GenericCommand command, GenericCommandBeforeExecutionArgs args)
        {            
            UpdateSchema((args.CommandArgument as vmPagedTablesBase<vmPagedTableBase>.UpdateCommandArgs).TableSchema);
        }

        /// <summary>
        /// Removes every grid column before the view model's Clear runs.
        /// </summary>
        void HandleClearCommandExecution(GenericCommand command, GenericCommandBeforeExecutionArgs args)
        {
            GridView gv = this.listView.View as GridView;
            gv.Columns.Clear();
        }        

        #region Event handling

        #region Internal

        /// <summary>
        /// Rebuilds all grid columns from a DataTable's columns. The new columns only define
        /// headers and bindings, and the rows come from the ListView's items.
        /// </summary>
        internal void UpdateSchema(DataTable newSchema)
        {            
            GridView gv = this.listView.View as GridView;
            // Columns are cleared first, so a null schema leaves an empty grid and returns without
            // raising TableUpdated.
            gv.Columns.Clear();
            if (newSchema == null || newSchema == null)
            {
                return;
            }

            foreach (DataColumn col in newSchema.Columns)
            {
                // One column per DataColumn, in schema order. For example, columns Id and Name
                // give headers "Id" and "Name", bound with ordinals 0 and 1.
                gv.Columns.Add
                (
                    new GridViewColumn
                    {
                        Header = col.ColumnName,
                        DisplayMemberBinding = new Binding
                        {
                            Converter = RowValueProvider.Instance,
                            ConverterParameter = col.Ordinal
                        }
                    }
                );
            }
            // Raised only after a non-null schema has been applied; the parameter is always null
            // here.
            OnTableUpdated(null);
        }

        #endregion

        #region Events

        #region Handlers

        /// <summary>
        /// CLR wrapper over the routed event, so handlers can also be attached on ancestors because
        /// the event bubbles.
        /// </summary>
        public event RoutedGenericHandler<object> TableUpdated
        {
           add { AddHandler(TableUpdatedEvent, value); }
           remove { RemoveHandler(TableUpdatedEvent, value); }
        }

        #endregion

        #region Raise Events

        protected virtual void OnTableUpdated(object parameter)
        {
            // The source is this control, and the payload is the parameter given to
            // OnTableUpdated.
            this.RaiseEvent(new RoutedGenericArgs<object>(parameter, TableUpdatedEvent, this));
        }

        #endregion

        #endregion

        #endregion
     }
}
