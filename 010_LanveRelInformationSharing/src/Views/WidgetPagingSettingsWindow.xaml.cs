/*
 * Implements a dialog for a widget's paged-query settings. WidgetPagingSettingsModel, used as
 * DataContext, copies PagedResultRowCount and IsPagedQuery from the widget's QueryBuilder when a
 * model is attached. The OK command reads the disable check box and page-size text box into the
 * model, writes back to the QueryBuilder only when the values differ, then closes. Cancel closes
 * with DialogResult false.
 */
using LanveRel.IntelliAppServices.Data;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Dravovex.ViewModels;
using Prism.Dravovex.Windows;
using System;
using System.Windows;
using System.Windows.Controls;
using LanveRel.IntelliAppServices;

namespace LanveRel.InformationSharing.Views
{
    /// <summary>
    /// Interaction logic for WidgetPagingSettingsWindow.xaml
    /// </summary>
    public partial class WidgetPagingSettingsWindow : WindowBase
    {
        private GenericCommand _okCommand;
        public GenericCommand OKCommand
        {
            get
            {
                // Built once and cached. Paging is enabled only when the disable box is unchecked
                // and the text parses as a positive int; "0", "-5" or "abc" turn paging off and
                // leave PageSize unchanged.
                return _okCommand ?? (_okCommand = new GenericCommand(o =>
                {
                    // The cast throws if DataContext is not a WidgetPagingSettingsModel.
                    var model = (WidgetPagingSettingsModel) DataContext;
                    int temp;
                    if (!btn_disable.IsChecked.Value && int.TryParse(textbox_pagesize.Text, out temp) && temp > 0)
                    {
                        model.PageSize = temp;
                        model.IsPagingEnabled = true;
                    }
                    else
                        model.IsPagingEnabled = false;

                    // When nothing changed, the widget is not touched and DialogResult is not set
                    // to true, though the window still closes.
                    if (model.IsDirty)
                    {
                        model.UpdateWidget();
                        DialogResult = true;
                    }

                    this.Close();
                    return null;
                }));
            }
        }

        private GenericCommand _cancelCommand;
        public GenericCommand CancelCommand
        {
            get { return _cancelCommand ?? (_cancelCommand = new GenericCommand(o => { DialogResult = false; Close(); return null; })); }
        }
                
        public WidgetPagingSettingsWindow()
        {
            InitializeComponent();
        }
    }

    public class WidgetPagingSettingsModel : ViewModel<Prism.Runtime.AES.Host.Environment, LanveRel.IntelliAppServices.Data.IWidgetV2>
    {
        private bool _isPagingEnabled;
        /// <summary>
        /// Dirty when PageSize differs from the builder's row count, or when the enabled flag
        /// differs from the value AttachModel derives. Example: builder paged at 100, user ticks
        /// disable, so false differs from true.
        /// </summary>
        public bool IsDirty
        {
            get { return (PageSize != this.Model.Data.QueryBuilder.PagedResultRowCount) || 
                (this.IsPagingEnabled != (this.Model.Data.QueryBuilder.IsPagedQuery && PageSize > 0));  }
        }
        public bool IsPagingEnabled
        {
            get { return _isPagingEnabled; }
            set { UpdateOnChangeAndRaise(ref _isPagingEnabled, value, "IsPagingEnabled"); }
        }

        private int _pageSize;
        public int PageSize
        {
            get { return _pageSize; }
            set { UpdateOnChangeAndRaise(ref _pageSize, value, "PageSize"); }
        }

        public WidgetPagingSettingsModel(LanveRel.IntelliAppServices.Data.IWidgetV2 model)
            : base(model.GetEnvironment(), model)
        {
            
        }

        /// <summary>
        /// Writes both values into the QueryBuilder.
        /// </summary>
        internal void UpdateWidget()
        {
            this.Model.Data.QueryBuilder.PagedResultRowCount = PageSize;
            this.Model.Data.QueryBuilder.IsPagedQuery = IsPagingEnabled;
        }

        /// <summary>
        /// Seeds the properties from the QueryBuilder. A row count of 0 or less shows paging as
        /// disabled even if the query is flagged paged. PageSize is set first because the flag
        /// reads it.
        /// </summary>
        public override void AttachModel(IWidgetV2 model, bool attachOwningThread)
        {
            base.AttachModel(model, attachOwningThread);
            if (model != null)
            {
                
                this.PageSize = model.Data.QueryBuilder.PagedResultRowCount;
                this.IsPagingEnabled = model.Data.QueryBuilder.IsPagedQuery && PageSize > 0;
            }

        }
    }
}
