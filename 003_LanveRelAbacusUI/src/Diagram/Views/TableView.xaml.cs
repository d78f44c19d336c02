/*
 * Code-behind for a table box on a diagram canvas, driven by a TableViewModel given through the
 * ViewModel dependency property. Its change handler moves command and column-collection
 * subscriptions to the new model, sets DataContext and wires the named XAML parts: name textbox
 * and text block, header border, columns container and scroll viewer. Zoom-factor changes switch
 * VisualStyle between Full and Midi, which sets size limits and the read-only
 * IsFullStyle/IsMidiStyle flags. Mouse enter/leave and selection changes add or remove a fading
 * toolbar adorner. Double-clicking the name starts title editing, which ends on focus loss and
 * blocks dragging meanwhile.
 */
namespace LanveRel.Abacus.UI.Diagram.Views
{
    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media.Animation;
    using System.Windows.Threading;
    using Prism.Runtime.Base;
    using Prism.Runtime.Base.Exceptions;
    using Prism.Runtime.Base.ObjectModel;
    using Prism.Dravovex;
    using Prism.Dravovex.Controls;
    using Prism.Dravovex.Managers.Edges;
    using Prism.Dravovex.Managers.Selection;
    using Prism.Dravovex.Tools;
    using Prism.Dravovex.ViewModels;
    using Prism.Dravovex.WpfCanvas;
    using LanveRel.Abacus.UI.Diagram.ViewModels;
    using LanveRel.Abacus.UI.Diagram.Data;
    using LanveRel.InformationSourceManager.Abacus.Model;
    using System.Timers;
    using LanveRel.Abacus.UI.Diagram.Views.Hosts;
    

    /// <summary>
    /// Interaction logic for TableView.xaml
    /// </summary>
    [TemplatePart(Name = "PART_Tooltul", Type = typeof(Tooltul))]
    [TemplatePart(Name = "PART_NameTextbox", Type = typeof(TextBox))]
    [TemplatePart(Name = "PART_TableHeaderBg", Type = typeof(Border))]
    [TemplatePart(Name = "PART_NameTextblock", Type = typeof(TextBox))]
    [TemplatePart(Name = "PART_ColumnsScrollViewer", Type = typeof(ScrollViewer))]
    [TemplatePart(Name = "PART_ColumnsContainer", Type = typeof(ItemsControl))]
    public partial class TableView : UserControl
    {
        #region members

        /// <summary>
        /// Created on first read of ShowContextMenuCommand and reused after that.
        /// </summary>
        private GenericCommand _showContextMenuCommand;
        private Border _tableHeaderBg;
        private TextBox _nameTextbox;
        private TextBlock _nameTextblock;
        private ItemsControl _columnsContainer;
        private ScrollViewer _columnsScrollViewer;
        /// <summary>
        /// The toolbar adorner now shown, or null; the add and remove paths test this for null so
        /// that only one toolbar exists at a time.
        /// </summary>
        private ContentAdorner<TableViewToolbar> _toolbar;
        /// <summary>
        /// Looked up from this element on the first toolbar add and reused for every later add and
        /// remove.
        /// </summary>
        private AdornerLayer _adornerlayer;
        /// <summary>
        /// Cached WpfCanvas ancestor; see Canvas.
        /// </summary>
        private WpfCanvas _canvas;

        #endregion members


        /// <summary>
        /// The metadata flags make the parent re-measure and re-arrange, because
        /// HandleVisualStyleChanged changes this view's min and max sizes.
        /// </summary>
        public static readonly DependencyProperty VisualStyleProperty = DependencyProperty.Register(
                                                "VisualStyle",
                                                typeof(TableVisualStyle),
                                                typeof(TableView),
                                                new FrameworkPropertyMetadata(
                                                TableVisualStyle.Full,
                                                FrameworkPropertyMetadataOptions.AffectsParentMeasure |
                                                FrameworkPropertyMetadataOptions.AffectsParentArrange |
                                                FrameworkPropertyMetadataOptions.AffectsRender, HandleVisualStyleChanged));

        public enum TableVisualStyle { Full, Midi };


        /// <summary>
        /// Keeps the two read-only flags and the size limits in step with the new style. Full gives
        /// min 200x93 and max 1024x1024. Midi lifts the limits to 0 and 99999.
        /// </summary>
        private static void HandleVisualStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TableView view = (TableView)d;
            switch ((TableVisualStyle)e.NewValue)
            {
                case TableVisualStyle.Full:
                {
                    view.IsFullStyle = true;
                    view.IsMidiStyle = false;
                    view.MinHeight = 93;
                    view.MinWidth = 200;
                    view.MaxWidth = 1024;
                    view.MaxHeight = 1024;
                    break;
                }
                case TableVisualStyle.Midi:
                {
                    view.MinHeight = 0;
                    view.MinWidth = 0;
                    view.MaxWidth = 99999;
                    view.MaxHeight = 99999;
                    view.IsFullStyle = false;
                    view.IsMidiStyle = true;
                    break;
                }
            }
        }


        public TableVisualStyle VisualStyle
        {
            get { return (TableVisualStyle)GetValue(VisualStyleProperty); }
            set { SetValue(VisualStyleProperty, value); }
        }


        /// <summary>
        /// Only diagram-hosted views react to zoom. A zoom of 0.3 selects Midi and 0.31 or above
        /// selects Full. The style is written only when it differs from the current one.
        /// </summary>
        private void UpdateVisualStyle(double zoomFactor, bool isMouseOver)
        {
            if (!this.IsDiagramHosted)
                return;

            if (zoomFactor < 0.31)
            {
                if (VisualStyle != TableVisualStyle.Midi)
                    VisualStyle = TableVisualStyle.Midi;
            }
            else if (VisualStyle != TableVisualStyle.Full)
                VisualStyle = TableVisualStyle.Full;
        }


        /// <summary>
        /// Only HandleVisualStyleChanged sets this, through the private setter. The default of true
        /// matches the default Full style.
        /// </summary>
        public static readonly DependencyPropertyKey IsFullStylePropertyKey = DependencyProperty.RegisterReadOnly(
                                                "IsFullStyle",
                                                typeof(bool),
                                                typeof(TableView),
                                                new PropertyMetadata(true));

        /// <summary>
        /// Public read-only face of the key; bindings read this, while writes need the key.
        /// </summary>
        public static readonly DependencyProperty IsFullStyleProperty = IsFullStylePropertyKey.DependencyProperty;


        public bool IsFullStyle
        {
            get { return (bool)GetValue(IsFullStyleProperty); }
            private set { SetValue(IsFullStylePropertyKey, value); }
        }


        /// <summary>
        /// Set only by HandleVisualStyleChanged; the default of false matches the default Full
        /// style.
        /// </summary>
        public static readonly DependencyPropertyKey IsMidiStylePropertyKey = DependencyProperty.RegisterReadOnly(
                                                "IsMidiStyle",
                                                typeof(bool),
                                                typeof(TableView),
                                                new PropertyMetadata(false));

        public static readonly DependencyProperty IsMidiStyleProperty = IsMidiStylePropertyKey.DependencyProperty;


        public bool IsMidiStyle
        {
            get { return (bool)GetValue(IsMidiStyleProperty); }
            private set { SetValue(IsMidiStylePropertyKey, value); }
        }


        /// <summary>
        /// True while the name textbox is being edited. AllowDragHandler and
        /// OnPreviewMouseDoubleClick check it, and HandleNameTextBoxFocusLost clears it.
        /// </summary>
        public static readonly DependencyProperty IsEditingTitleProperty = DependencyProperty.Register(
                                                "IsEditingTitle",
                                                typeof(bool),
                                                typeof(TableView),
                                                new PropertyMetadata(false));


        public bool IsEditingTitle
        {
            get { return (bool)GetValue(IsEditingTitleProperty); }
            set { SetValue(IsEditingTitleProperty, value); }
        }


        /// <summary>
        /// ViewModel DependencyProperty
        /// </summary>
        public static DependencyProperty ViewModelProperty = DependencyProperty.Register(
                                                "ViewModel",
                                                typeof(TableViewModel),
                                                typeof(TableView),
                                                new PropertyMetadata(null, HandleViewModelChanged));

        /// <summary>
        /// Unhooks the old model's Columns and command events before hooking the new one, so a
        /// replaced model no longer calls into this view. Columns is cast to ObservableCollection,
        /// so any other collection type throws here.
        /// </summary>
        private static void HandleViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TableView view = (TableView)d;
            TableViewModel vm = e.OldValue as TableViewModel;

            if (vm != null)
            {
                ((ObservableCollection<ColumnViewModel>)vm.Columns).CollectionChanged -= view.HandleColumnViewModelsChanged;
                vm.AddColumnCommand.Executed -= view.HandleAddColumnCommandExecuted;
                vm.FitToContent.Executed -= view.HandleFitToContentCommandExecuted;
            }

            vm = e.NewValue as TableViewModel;

            if (vm != null)
            {
                vm.AddColumnCommand.Executed += view.HandleAddColumnCommandExecuted;
                vm.FitToContent.Executed += view.HandleFitToContentCommandExecuted;
                ((ObservableCollection<ColumnViewModel>)vm.Columns).CollectionChanged += view.HandleColumnViewModelsChanged;

                // Parts are attached only once a model is known, because AttachNameTextbox binds
                // to ViewModel.Model.
                view.AttachNameTextbox(view.PART_NameTextbox);
                view.AttachNameTextblock(view.PART_NameTextblock);
                view.AttachTableHeaderBg(view.PART_TableHeaderBg);
                view.AttachColumnsContainer(view.PART_ColumnsContainer);
                view.AttachColumnsScrollViewer(view.PART_ColumnsScrollViewer);
            }

            // Also runs when the new value is null, which clears the DataContext that bindings
            // use.
            view.DataContext = vm;
        }


        public TableViewModel ViewModel
        {
            get { return (TableViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        /// <summary>
        /// Gets the ShowContextMenuCommand
        /// </summary>
        public ICommand ShowContextMenuCommand
        {
            // Each execution looks up the "contextMenu" resource, gives it the current DataContext
            // and opens it. The command result is null.
            get
            {
                if (_showContextMenuCommand == null)
                    _showContextMenuCommand = new GenericCommand(o =>
                    {
                        ContextMenu menu = (ContextMenu)this.FindResource("contextMenu");
                        menu.DataContext = this.DataContext;
                        menu.IsOpen = true;

                        return null;
                    });

                return _showContextMenuCommand;
            }
        }
               
        /// <summary>
        /// Routed handlers come from descendants too: drag permission, selection changes and edge
        /// drag start and end.
        /// </summary>
        public TableView()
        {
            InitializeComponent();

            // register events
            AddHandler(LMNT.AllowDragEvent, new AllowDragHandler(AllowDragHandler));
            AddHandler(Selections.IsSelectedChangedEvent, new RoutedGenericHandler<bool>(HandleIsSelectedChanged));
            AddHandler(EdgesManager.EdgeDragStartedEvent, new EdgeEventHandler(HandleEdgeDragStart));
            AddHandler(EdgesManager.EdgeDragEndedEvent, new EdgeEventHandler(HandleEdgeDragEnd));
        }

        /// <summary>
        /// The null check runs before the assignment, so HandleViewModelChanged never receives null
        /// from this constructor.
        /// </summary>
        public TableView(TableViewModel viewModel)
            : this()
        {
            PrismNullArgumentException.VerifyNotNull(viewModel, "viewModel");

            this.ViewModel = viewModel;
        }

        /// <summary>
        /// Host is set after the ViewModel assignment, so IsDiagramHosted is still false while
        /// HandleViewModelChanged runs.
        /// </summary>
        public TableView(TableViewHost host, TableViewModel viewModel)
            : this(viewModel)
        {
            PrismNullArgumentException.VerifyNotNull(host, "host");

            this.Host = host;
        }

        /// <summary>
        /// A null lookup result is not stored, so later reads retry. Once an ancestor is found it
        /// stays cached.
        /// </summary>
        public WpfCanvas Canvas
        {
            get
            {
                if (_canvas == null)
                    _canvas = this.FindAncestor<WpfCanvas>();

                return _canvas;
            }
        }

        /// <summary>
        /// 0 until the header border has been attached.
        /// </summary>
        public double HeaderHeight
        {
            get
            {
                return (_tableHeaderBg == null)
                    ? 0
                    : _tableHeaderBg.ActualHeight;
            }
        }

        public TableViewHost Host { get; private set; }

        /// <summary>
        /// Gates zoom-driven style switching in UpdateVisualStyle.
        /// </summary>
        public bool IsDiagramHosted
        {
            get
            {
                return this.Host != null;
            }
        }



        #region attachments

        /// <summary>
        /// Hooks focus and key handlers on the textbox. It then binds Text two-way to the model's
        /// Name, pushing every keystroke through TableNameValidator. FallbackValue shows the name
        /// read at attach time if the binding fails. A non-null textbox needs ViewModel to be set.
        /// </summary>
        protected virtual void AttachNameTextbox(TextBox tbox)
        {
            if (_nameTextbox != null)
            {
                tbox.LostFocus -= HandleNameTextBoxFocusLost;
                tbox.GotFocus -= HandleNameTextBoxFocusGot;
                tbox.KeyDown -= HandleNameTextBoxKeyDown;
            }

            _nameTextbox = tbox;

            if (tbox != null)
            {
                tbox.LostFocus += HandleNameTextBoxFocusLost;
                tbox.GotFocus += HandleNameTextBoxFocusGot;
                tbox.KeyDown += HandleNameTextBoxKeyDown;

                Binding binding = new Binding("Name");
                binding.Source = this.ViewModel.Model;
                binding.Mode = BindingMode.TwoWay;
                binding.FallbackValue = this.ViewModel.Model.Name;
                binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                binding.ValidationRules.Add(new TableNameValidator(this.ViewModel.Model));
                
                _nameTextbox.SetBinding(TextBox.TextProperty, binding);
            }
        }

        /// <summary>
        /// On replacement, clears bindings on this view's MaxWidth and MaxHeight and any pending
        /// Loaded handler. The new container gets a one-shot Loaded handler that may fit the table
        /// to its content.
        /// </summary>
        protected virtual void AttachColumnsContainer(ItemsControl columnsContainer)
        {
            if (_columnsContainer != null)
            {
                BindingTools.UnBind(this, FrameworkElement.MaxWidthProperty);
                BindingTools.UnBind(this, FrameworkElement.MaxHeightProperty);
                _columnsContainer.Loaded -= HandleColumnsLoaded;
            }

            _columnsContainer = columnsContainer;

            if (_columnsContainer != null)
            {
                _columnsContainer.Loaded += HandleColumnsLoaded;
            }
        }

        /// <summary>
        /// Kept so HandleAddColumnCommandExecuted can scroll new columns into view.
        /// </summary>
        protected virtual void AttachColumnsScrollViewer(ScrollViewer columnsScrollViewer)
        {
            _columnsScrollViewer = columnsScrollViewer;
        }

        protected virtual void AttachNameTextblock(TextBlock nameTextblock)
        {
            _nameTextblock = nameTextblock;
        }

        protected virtual void AttachTableHeaderBg(Border tableHeaderBg)
        {
            _tableHeaderBg = tableHeaderBg;
        }
        #endregion attachments

        /// <summary>
        /// Whenever the temaplate for the control appears, this event is raised.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Required in order to receive notification
            base.OnApplyTemplate();
        }


        /// <summary>
        /// A zoom-factor change on this element re-evaluates the visual style; other properties
        /// only get the base behaviour.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (ReferenceEquals(e.Property, Zoom.ZoomFactorProperty))
                UpdateVisualStyle((double)e.NewValue, this.IsMouseOver);
        }

        /// <summary>
        /// Checks run in order. During editing or for a non-left button nothing happens. A
        /// double-click on the name text block starts editing with all text selected and marks the
        /// event handled. In Midi style it asks the DiagramView ancestor to focus this table.
        /// Otherwise, if the host's scale at the click point is not Normal, the table refits.
        /// </summary>
        protected override void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDoubleClick(e);

            if (IsEditingTitle)
                return;

            if (!MouseTools.IsLeft(e))
                return;

            if (e.OriginalSource == _nameTextblock)
            {
                this.IsEditingTitle = true;
                _nameTextbox.Focus();
                _nameTextbox.Select(0, _nameTextbox.Text.Length);
                e.Handled = true;
            }

            else if (IsMidiStyle)
            {
                var view = this.FindAncestor<DiagramView>();
                if (view != null)
                    view.FocusMetadataVisualCommand.Execute(this.ViewModel);
            }

            else if (this.Host != null && this.Host.GetCurrentScale(e.GetPosition(this.Host)) != Prism.Dravovex.Managers.Scaling.ScaleType.Normal)
                ((TableViewModel)this.ViewModel).FitToContent.Execute();
        }

        #region event handling and misc methods

        /// <summary>
        /// Hands the tooltip to ToolTipTools once it has loaded.
        /// </summary>
        private void ToolTip_Loaded(object sender, RoutedEventArgs e)
        {
            ToolTipTools.RegisterCustom(sender as ToolTip);
        }

        private void HandleEdgeDragStart(object sender, EdgeEventArgs args)
        {
        }

        private void HandleEdgeDragEnd(object sender, EdgeEventArgs args)
        {
        }

        /// <summary>
        /// While editing, the table is never dragged. In non-Full styles it drags from anywhere. In
        /// Full style only the header strip inset 1 px from the top, left and right edges drags.
        /// Example: width 200, header 30: (100,20) drags, while (100,40) or (199.5,20) do not.
        /// Without a header border the height check is dropped.
        /// </summary>
        private void AllowDragHandler(object sender, AllowDragArgs e)
        {
            if (IsEditingTitle)
            {
                e.AllowDrag = false;
                e.Handled = true;
                return;
            }

            if (this.VisualStyle != TableVisualStyle.Full)
            {
                e.AllowDrag = true;
                e.Handled = true;
                return;
            }

            e.AllowDrag = (_tableHeaderBg == null || e.MousePosition.Y < _tableHeaderBg.ActualHeight) &&
                            e.MousePosition.Y > 1 &&
                            e.MousePosition.X > 1 &&
                            e.MousePosition.X < (this.ActualWidth - 1);
            e.Handled = true;
        }

        /// <summary>
        /// bg_selected shows the selection highlight. Selecting removes the toolbar when the canvas
        /// has any selection. Deselecting restores it if the pointer is still over the view and no
        /// toolbar is shown.
        /// </summary>
        private void HandleIsSelectedChanged(object sender, RoutedGenericArgs<bool> args)
        {
            bg_selected.Visibility = (args.Args) ? Visibility.Visible : Visibility.Collapsed;

            if (args.Args)
            {
                if (this.Canvas != null && this.Canvas.Selections.Count > 0)
                    AdornerActionsRemoval();
            }
            else
            {
                if (this.IsMouseOver && _toolbar == null)
                    AdornerActionsAdding();
            }
        }

        /// <summary>
        /// Unsubscribes itself, so it runs once per container. It fits only when the host has zero
        /// width or height, that is, before any size has been set.
        /// </summary>
        private void HandleColumnsLoaded(object sender, RoutedEventArgs e)
        {
            _columnsContainer.Loaded -= HandleColumnsLoaded;

            if (Host != null && (Host.Width == 0 || Host.Height == 0))
                this.ViewModel.FitToContent.Execute();
        }

        private void HandleHeaderMouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// For each column container, the first TextBlock is measured unconstrained, and addWidth
        /// keeps the largest shortfall of desired width minus actual width. With no such text
        /// block, the width stays at DesiredSize.Width. When every column has room to spare, the
        /// name text block can cap the shrink, because addFromName is never positive. Example:
        /// columns -20 and -50 give -20, and a name at -10 gives -10. From ActualWidth 300 this
        /// yields 290, which is then clamped to MinWidth..MaxWidth.
        /// </summary>
        private void HandleFitToContentCommandExecuted(GenericCommand command, GenericCommandExecutedArgs args)
        {
            double addWidth = double.MinValue;
            double width = this.DesiredSize.Width;

            for (int i = 0; i < _columnsContainer.Items.Count; i++)
            {
                TextBlock block = (_columnsContainer.ItemContainerGenerator.ContainerFromIndex(i) as FrameworkElement).FindFirst<TextBlock>();

                if (block != null)
                {
                    block.Measure(Sizes.Large);
                    addWidth = System.Math.Max(addWidth, block.DesiredSize.Width - block.ActualWidth);
                }
            }

            if (addWidth != double.MinValue)
            {
                if (addWidth < 0)
                {
                    _nameTextblock.Measure(Sizes.Large);
                    double addFromName = System.Math.Min(0, _nameTextblock.DesiredSize.Width - _nameTextblock.ActualWidth);
                    addWidth = System.Math.Max(addFromName, addWidth);
                }

                width = System.Math.Min(this.MaxWidth, System.Math.Max(this.MinWidth, this.ActualWidth + addWidth));
            }

            // The body grid is measured unconstrained and arranged 2 px narrower than desired. Its
            // desired height becomes the table height.
            bodyGrid.Measure(Sizes.Large);
            bodyGrid.Arrange(new Rect(0, 0, bodyGrid.DesiredSize.Width - 2, bodyGrid.DesiredSize.Height));

            this.Width = width;
            this.Height = bodyGrid.DesiredSize.Height;
        }

        /// <summary>
        /// Scrolls to the bottom so the new column is visible. After 100 ms it puts into editing
        /// the column view model that the Columns BoundCollection maps from the Column returned as
        /// the command result.
        /// </summary>
        private void HandleAddColumnCommandExecuted(GenericCommand command, GenericCommandExecutedArgs args)
        {
            // scroll to the bottom

            if (_columnsScrollViewer != null)
                _columnsScrollViewer.ScrollToBottom();

            TimerService.Run(TimeSpan.FromMilliseconds(100), o =>
            {
                ((BoundCollection<Column, ColumnViewModel>)this.ViewModel.Columns)[(Column)args.CommandResult].IsEditing = true;
                return false;
            });
        }

        /// <summary>
        /// Only Remove actions are handled, and only the first removed item. The ColumnView bound
        /// to that item is reported to the DiagramView ancestor, then its ViewModel and Popper are
        /// cleared.
        /// </summary>
        private void HandleColumnViewModelsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                ColumnView c = this.FindFirst<ColumnView>(view => ReferenceEquals(view.ViewModel, e.OldItems[0]));

                if (c != null)
                {
                    var v = this.FindAncestor<DiagramView>();
                    if (v != null)
                        v.HandleColumnUnloaded(c);

                    c.ViewModel = null;
                    c.Popper = null;
                }
            }
        }

        /// <summary>
        /// Return or Escape moves focus away from the name, which raises LostFocus and ends
        /// editing. Escape does not restore the old name, because the binding already pushed each
        /// keystroke to the model.
        /// </summary>
        private void HandleNameTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Escape)
                _nameTextblock.MoveFocus(new TraversalRequest(FocusNavigationDirection.Up));
        }

        private void HandleNameTextBoxFocusGot(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Leaving the textbox always ends title editing.
        /// </summary>
        private void HandleNameTextBoxFocusLost(object sender, RoutedEventArgs e)
        {
            IsEditingTitle = false;
        }
        #endregion event handling and misc methods

        #region metadata

        /// <summary>
        /// Adds the toolbar on hover unless one is already shown or this table's host is part of a
        /// multi-selection.
        /// </summary>
        void fullViewGrid_MouseEnter(object sender, MouseEventArgs e)
        {
            if (_toolbar != null)
                return;

            if ((this.Canvas != null && this.Canvas.Selections.Count > 1) &&
                this.Canvas.Selections.Contains(this.Host))
                return;

            AdornerActionsAdding();
        }

        /// <summary>
        /// When the pointer has moved onto the toolbar adorner, removal waits until it leaves the
        /// toolbar.
        /// </summary>
        void fullViewGrid_MouseLeave(object sender, MouseEventArgs e)
        {
            if (_toolbar == null)
                return;

            if (_toolbar.IsMouseOver == true)
            {
                _toolbar.MouseLeave += this._toolbar_MouseLeave;
                return;
            }

            AdornerActionsRemoval();
        }

        /// <summary>
        /// One-shot handler: it unsubscribes itself and removes the toolbar only if the pointer is
        /// not back over the view.
        /// </summary>
        void _toolbar_MouseLeave(object sender, MouseEventArgs e)
        {
            _toolbar.MouseLeave -= this._toolbar_MouseLeave;

            if (this.IsMouseOver == false)
                AdornerActionsRemoval();
        }

        /// <summary>
        /// Fades the toolbar from the opacity 0 set in AdornerActionsAdding to 1. The fade starts
        /// after 300 ms and lasts 240 ms with an exponential ease-out; HoldEnd keeps the toolbar at
        /// 1.
        /// </summary>
        private void Animate(TableViewToolbar tb)
        {
            Storyboard sb = new Storyboard
            {
                BeginTime = TimeSpan.FromMilliseconds(300),
                RepeatBehavior = new RepeatBehavior(1)
            };

            DoubleAnimation fadeInAnimation = new DoubleAnimation
            {
                FillBehavior = FillBehavior.HoldEnd,
                BeginTime = new TimeSpan?(TimeSpan.FromMilliseconds(0.0)),
                To = new double?(1.0),
                RepeatBehavior = new RepeatBehavior(1.0),
                AutoReverse = false,
                Duration = TimeSpan.FromMilliseconds(240.0),
                EasingFunction = new ExponentialEase() { EasingMode = EasingMode.EaseOut }
            };

            Storyboard.SetTarget(fadeInAnimation, tb);
            Storyboard.SetTargetProperty(fadeInAnimation, new PropertyPath(OpacityProperty));

            sb.Children.Add(fadeInAnimation);
            sb.Begin();
        }

        /// <summary>
        /// Column hit-testing is turned off even when no toolbar exists; the adorner is then
        /// removed and the field cleared.
        /// </summary>
        private void AdornerActionsRemoval()
        {
            PART_ColumnsScrollViewer.IsHitTestVisible = false;

            if (_toolbar == null)
                return;

            _adornerlayer.Remove(_toolbar);
            _toolbar = null;
        }

        /// <summary>
        /// Turns column hit-testing on, then builds a toolbar that shares this view's DataContext
        /// and current width. The toolbar starts transparent and fades in through Animate.
        /// </summary>
        private void AdornerActionsAdding()
        {
            PART_ColumnsScrollViewer.IsHitTestVisible = true;

            if (_adornerlayer == null)
                _adornerlayer = AdornerLayer.GetAdornerLayer(this);

            TableViewToolbar toolbar = new TableViewToolbar();
            toolbar.ParentView = this;
            toolbar.DataContext = this.DataContext;
            toolbar.Width = this.ActualWidth;
            toolbar.Opacity = 0;

            _toolbar = new ContentAdorner<TableViewToolbar>(this, toolbar);

            _adornerlayer.Add(_toolbar);

            Animate(toolbar);
        }

        #endregion metadata
    }
}
