/*
 * Binds a DiagramViewModel to a zoomable canvas of table hosts, column views, merged-column hosts
 * and merged-column edges, and keeps the two in step. Setting the ViewModel property detaches the
 * old model and attaches the new one: host collections are rebuilt from the model, and handlers
 * are hooked to its commands, its selection and the parent AvailableCloud. Selection flows from
 * canvas to model and from model to canvas, each direction guarded by a running-operation check so
 * one change does not echo back. The log-view row opens and closes from cloud processing flags,
 * splitter drags and double-clicks. Search results, log-entry clicks and added tables are scrolled
 * into view and briefly animated. Layout runs through LayoutHandler, after which each
 * merged-column host is re-centred between the tables it connects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using LanveRel.Abacus.UI.Browser.Data;
using LanveRel.Abacus.UI.Diagram.Controls;
using LanveRel.Abacus.UI.Diagram.Edges;
using LanveRel.Abacus.UI.Diagram.Layout;
using LanveRel.Abacus.UI.Diagram.ViewModels;
using LanveRel.Abacus.UI.Diagram.Views.Hosts;
using LanveRel.InformationSourceManager.Abacus;
using LanveRel.InformationSourceManager.Abacus.Model;
using LanveRel.RepositoryServices;
using LanveRel.Abacus.UI.Resources;
using LanveRel.Abacus.UI.Resources.Converters;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Dravovex;
using Prism.Dravovex.Controls;
using Prism.Dravovex.Managers.Edges;
using Prism.Dravovex.Tools;
using Prism.Dravovex.ViewModels;
using Prism.Dravovex.WpfCanvas;
using Prism.Dravovex.Windows;
using Rectangle = System.Windows.Shapes.Rectangle;
using Abacus=LanveRel.Abacus.UI;
namespace LanveRel.Abacus.UI.Diagram.Views
{
    using Edge = LanveRel.Abacus.UI.Diagram.Layout.Edge;
    public partial class DiagramView : UserControl
    {
        /// <summary>
        /// Logger row height, in pixels, below which a splitter drag shows the collapse hint and a
        /// release hides the log view.
        /// </summary>
        private const double SPLITTER_MIN_HEIGHT = 90.0;

        /// <summary>
        /// Its change callback, HandleViewModelChanged, swaps the whole model attachment, so
        /// assigning this property is how a model is connected to or removed from the view.
        /// </summary>
        public static DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel", typeof(DiagramViewModel), typeof(DiagramView), new PropertyMetadata(null, HandleViewModelChanged));

        /// <summary>
        /// Created in AttachViewModel for the current model and set to null in DettachViewModel.
        /// </summary>
        private InstanceObserver<DiagramViewModel> _viewModelObserver;
        /// <summary>
        /// Watches the model's parent AvailableCloud; its handlers for IsProcessing, IsFetchingLogs
        /// and IsLogsProvided drive IsLogViewVisible.
        /// </summary>
        private InstanceObserver<AvailableCloud> _availableCloudObserver;
        /// <summary>
        /// While true, HandleEndPointLocationChanged ignores endpoint moves, so merged-column hosts
        /// are not repositioned.
        /// </summary>
        private bool _isInLoadCloudMode;
        /// <summary>
        /// Logger row height saved as a GridLengthConverter string when a splitter drag starts;
        /// DragCompleted restores it into the model before collapsing, and an empty value means
        /// nothing is waiting to be restored.
        /// </summary>
        private string _lastLoggerHeight;
        private GenericCommand _focusSearchCommand;
        private GenericCommand _focusMetadataVisualCommand;

        /// <summary>
        /// Called as a column view loads; it registers the view in Columns once and then schedules
        /// a deferred reload of merged-column edges that may now find their endpoint.
        /// </summary>
        internal void HandleColumnLoaded(ColumnView view)
        {
            // A null Columns means no model is attached; a non-null result from the indexer means
            // a view for this column view model is already registered, which keeps duplicates out.
            if (Columns == null || view == null || view.ViewModel == null || Columns[view.ViewModel] != null)
                return;

            ((Collection<ColumnView>)Columns).Add(view);

            // Edge loading runs 50 ms later through TimerService, keyed by this view's hash code
            // and the handler name.
            TimerService.Run(TimeSpan.FromMilliseconds(50), sender =>
            {
                MergedColumnEdges.LoadUnloadedEdges();
                return false;
            }, GetHashCode() + ".DiagramView.HandleColumnLoaded");
        }

        /// <summary>
        /// Counterpart of HandleColumnLoaded: the view is removed from Columns and edge unloading
        /// is scheduled 50 ms later under its own timer key. There is no duplicate check here.
        /// </summary>
        internal void HandleColumnUnloaded(ColumnView view)
        {
            if (Columns == null || view == null || view.ViewModel == null)
                return;
            ((Collection<ColumnView>)Columns).Remove(view);
            TimerService.Run(TimeSpan.FromMilliseconds(50), sender =>
            {
                MergedColumnEdges.UnloadEdges();
                return false;
            }, GetHashCode() + ".DiagramView.HandleColumnUnloaded");
        }

        /// <summary>
        /// Root updates are batched and the page hidden while the old model is detached and the new
        /// one attached, so the host collections are torn down and rebuilt without showing
        /// intermediate states.
        /// </summary>
        private static void HandleViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = d as DiagramView;

            view.DiagramPage.BeginRootsUpdate();
            view.DiagramPage.Visibility = Visibility.Hidden;

            // Detaching runs first so the old host collections are cleared and the old handlers
            // removed before new ones replace them; OldValue is null on the first assignment, and
            // DettachViewModel then only clears DataContext.
            view.DettachViewModel((DiagramViewModel)e.OldValue);
            view.AttachViewModel((DiagramViewModel)e.NewValue);

            view.DiagramPage.Visibility = Visibility.Visible;
            view.DiagramPage.EndRootsUpdate(false, true);
        }

        /// <summary>
        /// A null model leaves the view empty; DataContext has already been cleared by
        /// DettachViewModel in that case.
        /// </summary>
        private void AttachViewModel(DiagramViewModel model)
        {
            if (model == null)
                return;

            // Changing DataContext also reaches OnPropertyChanged, which hands the model's parent
            // AvailableCloud to the log view.
            DataContext = model;

            // Tables, merged-column hosts and edges are built from the model's collections.
            // Columns is given only this view, and column views join it through
            // HandleColumnLoaded.
            Columns = new DiagramColumns(this);
            Tables = new TableViewHosts(this, model.Tables);
            MergedColumns = new MergedColumnViewHosts(this, model.MergedColumnsTable.Columns);
            MergedColumnEdges = new MergedColumnEdges(this, model.MergedColumnEdges);

            // Each subscription here has a matching unsubscription in DettachViewModel; without it
            // a replaced model would keep calling into this view.
            model.AddTablesCommand.Executed += HandleAddTablesCommand_Executed;
            model.AutoLayoutCommand.Executed += HandleAutoLayoutCommand_Executed;
            model.AddSqlExpressionTableCommand.Executed += HandleAddSqlExpressionTableCommand_Executed;
            model.ShowDiagram.Executed += HandleShowDiagramCommand_Executed;
            model.EnterSearchCommand.Executed += EnterSearchCommand_Executed;

            _viewModelObserver = new InstanceObserver<DiagramViewModel>(model);
            _availableCloudObserver = new InstanceObserver<AvailableCloud>(model.ParentViewModel);
            // Processing or fetching logs opens the log view, and a cleared IsLogsProvided closes
            // it.
            _availableCloudObserver.RegisterHandler("IsProcessing", HandleAvailableCloudIsProcessingChanged);
            _availableCloudObserver.RegisterHandler("IsFetchingLogs", HandleAvailableCloudIsFetchingLogsChanged);
            _availableCloudObserver.RegisterHandler("IsLogsProvided", HandleAvailableCloudIsLogsProvided);

            // Two-way bindings let the model hold the zoom factor and scroll offset, and a newly
            // attached model's values are pushed to the page and canvas.
            BindingTools.Bind(model, "ZoomFactor", DiagramPage, Zoom.ZoomFactorProperty, BindingMode.TwoWay);
            BindingTools.Bind(model, "ScrollPosition", _canvas, WpfCanvas.ScrollOffsetProperty, BindingMode.TwoWay);

            // Model selection changes are mirrored onto the canvas by
            // HandleViewModelSelectionChanged.
            model.Selection.SelectionChanged += HandleViewModelSelectionChanged;
        }

        /// <summary>
        /// Reverses AttachViewModel. DataContext is cleared first, even when there is no model to
        /// detach.
        /// </summary>
        private void DettachViewModel(DiagramViewModel model)
        {
            DataContext = null;

            if (model == null)
                return;

            model.Selection.SelectionChanged -= HandleViewModelSelectionChanged;

            _viewModelObserver = null;
            _availableCloudObserver.UnregisterHandler("IsProcessing");
            _availableCloudObserver.UnregisterHandler("IsFetchingLogs");
            _availableCloudObserver = null;

            // Removes the bindings set on this view, the logger row, the page zoom and the canvas
            // scroll offset so they stop writing into the old model.
            BindingTools.UnBind(this, IsLogViewVisibleProperty);
            BindingTools.UnBind(_rowLogger, RowDefinition.HeightProperty);
            BindingTools.UnBind(_canvas.ActivePage, Zoom.ZoomFactorProperty);
            BindingTools.UnBind(_canvas, WpfCanvas.ScrollOffsetProperty);

            model.AddTablesCommand.Executed -= HandleAddTablesCommand_Executed;
            model.AutoLayoutCommand.Executed -= HandleAutoLayoutCommand_Executed;
            model.AddSqlExpressionTableCommand.Executed -= HandleAddSqlExpressionTableCommand_Executed;
            model.ShowDiagram.Executed -= HandleShowDiagramCommand_Executed;
            model.EnterSearchCommand.Executed -= EnterSearchCommand_Executed;

            ((Collection<EdgeView>)MergedColumnEdges).Clear();
            MergedColumnEdges = null;

            ((Collection<TableViewHost>)Tables).Clear();
            Tables = null;

            ((Collection<ColumnView>)Columns).Clear();
            Columns = null;

            ((Collection<MergedColumnViewHost>)MergedColumns).Clear();
            MergedColumns = null;
        }

        public DiagramViewModel ViewModel
        {
            get { return (DiagramViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        /// <summary>
        /// Defaults to false; IsLoggerVisibleChanged sizes the logger row whenever it changes.
        /// </summary>
        public static DependencyProperty IsLogViewVisibleProperty =
            DependencyProperty.Register("IsLogViewVisible", typeof(bool), typeof(DiagramView), new PropertyMetadata(false, IsLoggerVisibleChanged));

        /// <summary>
        /// Showing the log view hides the button tip, gives the logger row a pixel height and binds
        /// it two-way to LoggerRowHeight, so splitter drags are stored in the model. Hiding it
        /// unbinds the row and sets it to zero.
        /// </summary>
        private static void IsLoggerVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = d as DiagramView;

            if ((bool)e.NewValue)
            {
                view.ViewModel.IsLogViewButtonTipVisible = false;

                var newHeight = view.ViewModel.LoggerRowHeight;
                // A star height is replaced, in both the model and the row, by a pixel height with
                // the same number, so a stored 1* becomes 1 pixel.
                if (newHeight.IsStar)
                    view.ViewModel.LoggerRowHeight = newHeight = new GridLength(newHeight.Value);

                // Setting the height directly gives the row its size at once; the two-way binding
                // that follows keeps row and model in step from then on.
                view._rowLogger.Height = newHeight;
                view._rowLogger.SetBinding(RowDefinition.HeightProperty, new Binding("LoggerRowHeight") { Source = view.ViewModel, Mode = BindingMode.TwoWay });
            }
            else
            {
                // The binding is cleared before the zero height is applied, so the zero is not
                // written back into LoggerRowHeight and the previous height is still there the
                // next time the view is shown.
                BindingOperations.ClearBinding(view._rowLogger, RowDefinition.HeightProperty);
                view._rowLogger.Height = new GridLength(0);
            }
        }

        public bool IsLogViewVisible
        {
            get { return (bool)GetValue(IsLogViewVisibleProperty); }
            set { SetValue(IsLogViewVisibleProperty, value); }
        }

        /// <summary>
        /// Hooks edge creation, endpoint moves and log-entry clicks as routed events on this
        /// control, then adds the adorner layer used for edges.
        /// </summary>
        public DiagramView()
        {
            InitializeComponent();

            EdgesManager.BeforeEdgeAttached += EdgesManager_BeforeEdgeAttached;
            AddHandler(EndPoint.AbsoluteLocationChangedEvent, new RoutedEventHandler(HandleEndPointLocationChanged));
            AddHandler(LogView.CloudModelElementClickedEvent, new RoutedEventHandler(HandleCloudModelElementClicked));

            // Runs after InitializeComponent because it needs _canvas and its active page.
            InitEdgesAdornerLayer();
        }

        /// <summary>
        /// Gives EdgesManager an adorner layer on the active page: an AdornerDecorator that
        /// stretches over the page, holding a border with no background or border brush.
        /// </summary>
        private void InitEdgesAdornerLayer()
        {
            var transparentBorder =
                new Border
                {
                    Background = null,
                    BorderBrush = null,
                };

            // ClipToBounds is false, so adorners drawn in this layer are not clipped to the
            // decorator's bounds.
            var deco =
                new System.Windows.Documents.AdornerDecorator
                {
                    ClipToBounds = false,
                    VerticalAlignment = VerticalAlignment.Stretch,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    Child = transparentBorder,
                };
            _canvas.ActivePage.Children.Add(deco);
            EdgesManager.SetEdgesAdornerLayer(deco.AdornerLayer, transparentBorder);
        }

        public TableViewHosts Tables { get; private set; }
        public MergedColumnViewHosts MergedColumns { get; private set; }
        public DiagramColumns Columns { get; private set; }
        public MergedColumnEdges MergedColumnEdges { get; private set; }
        /// <summary>
        /// DiagramPage is the page named in the markup; EdgesManager is looked up from that page on
        /// each access.
        /// </summary>
        public Prism.Dravovex.WpfCanvas.Page DiagramPage { get { return _page; } }
        public EdgesManager EdgesManager { get { return EdgesManager.GetEdgesManager(_page); } }
        /// <summary>
        /// Read from the inherited AppWindow.EnvironmentProperty value; it is null when that value
        /// is not a RenneTiaManagerEnvironment.
        /// </summary>
        public RenneTiaManagerEnvironment Environment { get { return GetValue(AppWindow.EnvironmentProperty) as RenneTiaManagerEnvironment; } }

        /// <summary>
        /// Pushes canvas selection into the model. It returns at once while a select operation runs
        /// on the canvas, on this view or on the model selection, which includes the
        /// model-to-canvas pass in HandleViewModelSelectionChanged, so that pass does not come back
        /// here.
        /// </summary>
        private void HandleCanvasSelectionChanged(object sender, Prism.Dravovex.Managers.Selection.SelectionArgs e)
        {
            if (ViewModel == null || DiagramSelection.SelectElementsOperation.IsRunningAny(_canvas, this, ViewModel.Selection))
                return;

            DiagramSelection.SelectElementsOperation.Run(_canvas, () =>
            {
                // Only elements that implement IDiagramElementView and carry a view model reach
                // the model selection.
                var selections = from view in e.Elements.OfType<IDiagramElementView>()
                                 where view.ViewModel != null
                                 select view.ViewModel;
                ViewModel.Selection.Select(selections);
            });
        }

        /// <summary>
        /// Handles a click on a publish-log entry by scrolling to the table or merged column the
        /// entry names, then marks the event handled.
        /// </summary>
        private void HandleCloudModelElementClicked(object sender, RoutedEventArgs e)
        {
            // Other sources of CloudModelElementClickedEvent are left unhandled for other
            // listeners.
            if (!(e.OriginalSource is LanveRel.InformationSourceManager.Abacus.PublishSessionLogEntry))
                return;

            var entry = e.OriginalSource as LanveRel.InformationSourceManager.Abacus.PublishSessionLogEntry;
            // Table, column, relationship and dimension entries all resolve through the entry's
            // TableName to a table host.
            switch (entry.CloudModelElement)
            {
                case LanveRel.InformationSourceManager.Abacus.PublishSessionLogEntry.CloudModelElements.Table:
                case LanveRel.InformationSourceManager.Abacus.PublishSessionLogEntry.CloudModelElements.Column:
                case LanveRel.InformationSourceManager.Abacus.PublishSessionLogEntry.CloudModelElements.Relationship:
                case LanveRel.InformationSourceManager.Abacus.PublishSessionLogEntry.CloudModelElements.Dimension:
                {
                    if (Tables != null)
                    {
                        // Names are compared without regard to case, blank names are skipped, and
                        // the first match is focused through FocusMetadataVisualCommand.
                        var h = Tables.FirstOrDefault(th => th.Table != null && !String.IsNullOrWhiteSpace(th.Table.Name) && th.Table.Name.Equals(entry.TableName, StringComparison.OrdinalIgnoreCase));
                        if (h != null)
                            FocusMetadataVisualCommand.Execute(h.ViewModel);
                    }
                }
                break;
                // For merged-column entries the TableName field is matched against merged-column
                // names.
                case LanveRel.InformationSourceManager.Abacus.PublishSessionLogEntry.CloudModelElements.MergedColumn:
                {
                    if (MergedColumns != null)
                    {
                        var mcHost = MergedColumns.FirstOrDefault(mc => mc.MergedColumn != null && !String.IsNullOrWhiteSpace(mc.MergedColumn.Name) && mc.MergedColumn.Name.Equals(entry.TableName, StringComparison.OrdinalIgnoreCase));
                        if (mcHost != null)
                        {
                            // The participating tables are the hosts whose table name matches the
                            // table of any column in the merged column.
                            var tables = Tables.Where(th => mcHost.MergedColumn.Columns.Any(c => c.Table.Name == th.Table.Name));
                            var minTop = Math.Min(mcHost.Bounds.Top, tables.Min(t => t.Bounds.Top));
                            var maxBottom = Math.Max(mcHost.Bounds.Bottom, tables.Max(t => t.Bounds.Bottom));
                            var minLeft = Math.Min(mcHost.Bounds.Left, tables.Min(t => t.Bounds.Left));
                            var maxRight = Math.Max(mcHost.Bounds.Right, tables.Max(t => t.Bounds.Right));
                            // The union box of the merged column and its tables is padded by 30%
                            // of its size on each side: from left 100 to right 500, the padding is
                            // 120, giving X = -20 and Width = 640.
                            var actualWidth = (maxRight - minLeft) * 0.3;
                            var actualHeight = (maxBottom - minTop) * 0.3;
                            var bounds = new Rect(minLeft - actualWidth, minTop - actualHeight, maxRight - minLeft + 2 * actualWidth, maxBottom - minTop + 2 * actualHeight);
                            // A box narrower than the viewport is widened to the viewport around
                            // the same centre: with a viewport of 1000, X moves by 180 to -200 and
                            // the width becomes 1000, keeping the centre at 300. Height is handled
                            // the same way.
                            if (_canvas.ViewportWidth > bounds.Width)
                            {
                                bounds.X -= (_canvas.ViewportWidth - bounds.Width) / 2;
                                bounds.Width = _canvas.ViewportWidth;
                            }
                            if (_canvas.ViewportHeight > bounds.Height)
                            {
                                bounds.Y -= (_canvas.ViewportHeight - bounds.Height) / 2;
                                bounds.Height = _canvas.ViewportHeight;
                            }

                            // After scrolling, the merged-column host becomes the only selection
                            // unless it is already selected.
                            _canvas.BringIntoView(bounds, false);
                            if (!mcHost.Selected)
                                _canvas.Selections.Restart(mcHost);
                        }
                    }
                }
                break;
            }
            // Reached for any entry kind, including unmatched ones, so the click does not travel
            // further.
            e.Handled = true;
        }

        /// <summary>
        /// Places a merged-column host between the tables it joins. X is the mean of the table
        /// edges that face the tables' common centre, Y is the mean anchor height of the column
        /// endpoints, and the host is centred on that point.
        /// </summary>
        internal void RecalcDimensionTableLocation(MergedColumn mc)
        {
            if (mc == null || ViewModel == null)
                return;

            // Maps the model merged column to its view model and then to its host; either step
            // yields nothing if the merged column is not shown.
            var mcHost = MergedColumns[ViewModel.MergedColumnsTable.Columns[mc]];
            if (mcHost == null)
                return;

            // For each edge on the merged column's column view, the first ColumnEndPoint at the
            // source or sink is kept; edges with none are dropped, and a host without such
            // endpoints stays where it is.
            var mcEPs = EdgesManager[mcHost.ColumnView].OfType<EdgeView>().Select(ep => new EndPoint[] { ep.Source, ep.Sink }.OfType<ColumnEndPoint>().FirstOrDefault()).Where(ep => ep != null).ToList();
            if (mcEPs.Count == 0)
                return;

            // For each endpoint's table host, records its left edge, its horizontal centre and its
            // right edge.
            var bounds = mcEPs.Select(c => new { Column = c, TH = c.TableVisual.Host }).Select(a => new { Left = a.TH.X, Center = a.TH.X + (a.TH.Width / 2), a.TH.Right }).ToList();
            var cgX = bounds.Average(x => x.Center);
            // Tables at X 0 and X 600, both 200 wide, have centres 100 and 700, so cgX is 400. The
            // first lies left of it and contributes its right edge, 200; the second contributes
            // its left edge, 600. The mean is 400, and an 80-wide host then gets X 360.
            var xLocation = bounds.Average(x => cgX <= x.Center ? x.Left : x.Right);
            var yLocation = mcEPs.Average(ep => ep.AnchorLocation.Y);

            var width = mcHost.ActualWidth;
            var height = mcHost.ActualHeight;
            // Turns the computed centre into the host's top-left corner.
            xLocation -= width / 2;
            yLocation -= height / 2;

            mcHost.Location = new Point(xLocation, yLocation);
        }

        /// <summary>
        /// When a table column's endpoint moves, the merged column that contains that column is
        /// repositioned.
        /// </summary>
        private void HandleEndPointLocationChanged(object sender, RoutedEventArgs e)
        {
            var ep = e.OriginalSource as ColumnEndPoint;
            if (_isInLoadCloudMode || ViewModel == null)
                return;
            // Moves of merged-column endpoints are not followed, so only table-side moves trigger
            // repositioning.
            if (e.OriginalSource is MergedColumnEndPoint)
                return;
            if (ep == null)
                return;

            // A column outside any merged column maps to null here, and
            // RecalcDimensionTableLocation then returns at once.
            var model = ViewModel.Model.MergedColumns[ep.ColumnView.ViewModel.Model];
            RecalcDimensionTableLocation(model);
        }

        /// <summary>
        /// Turns an edge drawn between two column views into a model merge; the edge itself is
        /// cancelled, so visible links come only from the model's merged columns.
        /// </summary>
        private void EdgesManager_BeforeEdgeAttached(object sender, RoutedCancelableArgs<SourceSinkEventArgs> args)
        {
            // Both endpoint hosts are taken to be ColumnView instances.
            Column leftColumn = (args.Args.SourceEndPoint.Host as ColumnView).Column;
            Column rightColumn = (args.Args.SinkEndPoint.Host as ColumnView).Column;

            MergedColumn mergedLeft = ViewModel.Model.MergedColumns[leftColumn];
            MergedColumn mergedRight = ViewModel.Model.MergedColumns[rightColumn];

            // A column that already belongs to a merged column is replaced by that merged column,
            // so dragging onto a member merges with the whole group.
            if (mergedLeft != null)
                leftColumn = mergedLeft;
            if (mergedRight != null)
                rightColumn = mergedRight;

            var loc = args.Args.SourceLocation.Avg(args.Args.SinkLocation);
            leftColumn.Merge(rightColumn);
            // Once a merge is made, the drag tip flag is turned off.
            FlagsService.Set("AbacusUI_showDragTip", false);
            args.Cancel = true;
        }

        /// <summary>
        /// A left double-click on the splitter hides the log view, which also sets the logger row
        /// to zero.
        /// </summary>
        private void HandleLogViewSplitterDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (!e.IsLeft())
                return;
            IsLogViewVisible = false;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);

            if (e.Key == Key.System)
            {
                var key = Keyboard.Modifiers;
            }
        }

        protected override void OnPreviewKeyUp(KeyEventArgs e)
        {
            base.OnPreviewKeyUp(e);

            if(e.Key == Key.System)
            {
                var key = Keyboard.Modifiers;
            }
        }

        /// <summary>
        /// When DataContext changes, the log view receives the AvailableCloud: the value itself,
        /// the parent of a DiagramViewModel, or null for anything else. Nothing happens while
        /// _logView is null.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == FrameworkElement.DataContextProperty && _logView != null)
            {
                AvailableCloud acloud = null;
                if(e.NewValue is AvailableCloud)
                {
                    acloud = e.NewValue as AvailableCloud;
                }
                else if (e.NewValue is DiagramViewModel)
                {
                    acloud = (e.NewValue as DiagramViewModel).ParentViewModel;
                }
                _logView.AvailableCloud = acloud;
            }
        }

        /// <summary>
        /// Makes sel the only canvas selection if it is not already selected, starts the
        /// storyboard, and removes the temporary elements from the page when it completes.
        /// </summary>
        private void BeginAndRemove(Storyboard sb, IEnumerable<FrameworkElement> els, Prism.Dravovex.Managers.Selection.ISelectable sel)
        {
            if (sel != null && !_canvas.Selections.Contains(sel))
                _canvas.Selections.Restart(sel);
            // Completed is subscribed before Begin, so removal happens however quickly the
            // storyboard ends.
            sb.Completed += (s, e) => els.ToList().ForEach(el => _page.Children.Remove(el));
            sb.Begin();
        }

        /// <summary>
        /// Setting the flag to false and then to true produces a change even when the column is
        /// already in search focus.
        /// </summary>
        private void PumpToView(ColumnView cv)
        {
            if (cv == null)
                return;

            cv.ViewModel.IsInSearchFocus = false;
            cv.ViewModel.IsInSearchFocus = true;
        }

        /// <summary>
        /// Pulses a table by placing a bitmap snapshot over it. The snapshot scales to 1.05 in 80
        /// ms and back to 1 from 80 ms over 320 ms, while its shadow fades in over 200 ms. The
        /// snapshot is then removed and the table selected.
        /// </summary>
        private void PumpToView(TableViewHost tvh)
        {
            if (tvh == null || tvh.TableView == null)
                return;

            var tableView = tvh.TableView;

            // block instant scroll
            WpfCanvas.SetIsInVisibleRectangle(tvh, true);
            var tableLeft = Canvas.GetLeft(tvh);
            var tableTop = Canvas.GetTop(tvh);
            // Two above the host's own z-index, so the snapshot covers the table while it
            // animates.
            var zindex = Panel.GetZIndex(tvh) + 2;
            var duration = 400;

            const double maxZoomFactor = 1.05;

            // The animation targets this snapshot, so the live host's own transform is not
            // changed.
            var tmpImage = BrushService.CreateImage(tableView);
            _page.Children.Add(tmpImage);

            tmpImage.BeginInit();
            tmpImage.RenderTransform = new ScaleTransform(1, 1);
            // A centred origin makes the snapshot grow evenly from its middle.
            tmpImage.RenderTransformOrigin = new Point(.5, .5);
            Canvas.SetLeft(tmpImage, tableLeft);
            Canvas.SetTop(tmpImage, tableTop);
            Panel.SetZIndex(tmpImage, zindex);
            tmpImage.EndInit();

            var tmpShadow = new DropShadowEffect();
            tmpShadow.BlurRadius = 15;
            tmpShadow.Opacity = 0;
            tmpShadow.ShadowDepth = 0;
            tmpShadow.RenderingBias = RenderingBias.Performance;
            tmpShadow.Color = Color.FromRgb(221, 221, 221);
            tmpShadow.Freeze();

            tmpImage.Effect = tmpShadow;

            var sb = new Storyboard()
            {
                BeginTime = TimeSpan.FromMilliseconds(0),
                RepeatBehavior = new RepeatBehavior(1),
            };

            var shadowOpacity = new DoubleAnimation()
            {
                FillBehavior = System.Windows.Media.Animation.FillBehavior.HoldEnd,
                BeginTime = TimeSpan.FromMilliseconds(0),
                To = 1,
                RepeatBehavior = new RepeatBehavior(1),
                AutoReverse = false,
                Duration = TimeSpan.FromMilliseconds(.5 * duration),
            };

            var maximizeAnim = new DoubleAnimation()
            {
                FillBehavior = System.Windows.Media.Animation.FillBehavior.HoldEnd,
                BeginTime = TimeSpan.FromMilliseconds(0),
                To = maxZoomFactor,
                RepeatBehavior = new RepeatBehavior(1),
                AutoReverse = false,
                Duration = TimeSpan.FromMilliseconds(.2 * duration),
                EasingFunction = new ExponentialEase() { EasingMode = EasingMode.EaseOut },
            };

            var minimizeAnim = new DoubleAnimation()
            {
                FillBehavior = System.Windows.Media.Animation.FillBehavior.HoldEnd,
                BeginTime = TimeSpan.FromMilliseconds(.2 * duration),
                To = 1,
                RepeatBehavior = new RepeatBehavior(1),
                AutoReverse = false,
                Duration = TimeSpan.FromMilliseconds(.8 * duration),
                EasingFunction = new ExponentialEase() { EasingMode = EasingMode.EaseOut },
            };

            // The clones carry the same timing and easing to ScaleY, so the scaling stays uniform.
            var maximizeAnimY = maximizeAnim.Clone();
            var minimizeAnimY = minimizeAnim.Clone();

            var timelines = new List<Timeline>(new Timeline[] { maximizeAnim, minimizeAnim, maximizeAnimY, minimizeAnimY, shadowOpacity });
            foreach (var one in timelines)
                Storyboard.SetTarget(one, tmpImage);
            Storyboard.SetTargetProperty(maximizeAnim, new PropertyPath("(Image.RenderTransform).(ScaleTransform.ScaleX)"));
            Storyboard.SetTargetProperty(minimizeAnim, new PropertyPath("(Image.RenderTransform).(ScaleTransform.ScaleX)"));
            Storyboard.SetTargetProperty(maximizeAnimY, new PropertyPath("(Image.RenderTransform).(ScaleTransform.ScaleY)"));
            Storyboard.SetTargetProperty(minimizeAnimY, new PropertyPath("(Image.RenderTransform).(ScaleTransform.ScaleY)"));
            Storyboard.SetTargetProperty(shadowOpacity, new PropertyPath("(Image.Effect).(DropShadowEffect.Opacity)"));

            sb.Children.AddRange(timelines);

            BeginAndRemove(sb, new[] { tmpImage }, tvh);
        }

        /// <summary>
        /// Draws two outline rectangles over a table host or column that start 225 ms apart. Each
        /// grows by 25 px on every side, thickens its stroke to 5 and fades its colour over 900 ms;
        /// the rectangles are removed when the storyboard ends.
        /// </summary>
        private void MarkToView(FrameworkElement el)
        {
            if (el == null)
                return;

            var marginWidth = 0;
            double xPos, yPos;
            // A column is positioned from its table host's canvas location plus the column's
            // vertical offset inside the host; a column with no host ancestor is skipped.
            if (el is ColumnView)
            {
                var th = el.FindAncestor<TableViewHost>();
                if (th == null)
                    return;

                // The cast expects TransformToAncestor to return a MatrixTransform.
                var columnY = ((MatrixTransform)el.TransformToAncestor(th)).Matrix.OffsetY;
                xPos = Canvas.GetLeft(th) - .5 * marginWidth;
                yPos = Canvas.GetTop(th) + columnY - .5 * marginWidth;
            }
            else
            {
                xPos = Canvas.GetLeft(el) - .5 * marginWidth;
                yPos = Canvas.GetTop(el) - .5 * marginWidth;
            }
            // With marginWidth 0 the rectangle has exactly the element's actual size.
            var w = el.ActualWidth + marginWidth;
            var h = el.ActualHeight + marginWidth;

            var ticks = 2;
            var dur = 225;
            var lastDur = 900;

            // The stroke starts at alpha 125 of the curl colour and animates to the resource
            // colour at its own alpha.
            var footprintColor = (Color)el.FindResource("blueset_curltip_curl_color");
            footprintColor.A = 125;
            var targetFootprintColor = (Color)el.FindResource("blueset_curltip_curl_color");
            var bgColor = (Color)el.FindResource("blueset_heavy_background_color");
            // An alpha of 0 makes the second colour step fade the stroke out.
            bgColor.A = 0;

            var sb = new Storyboard()
            {
                BeginTime = TimeSpan.FromMilliseconds(0),
                RepeatBehavior = new RepeatBehavior(1),
            };
            var tempRects = new List<FrameworkElement>();
            for (var tIter = 0; tIter < ticks; ++tIter)
            {
                // Tick 0 starts at 0 ms and tick 1 at 225 ms, so the storyboard ends at 225 + 900
                // = 1125 ms.
                var start = tIter * dur;
                var animDur = lastDur;

                // Each rectangle gets its own brush, so each one's colour animation runs on its
                // own.
                var solidColorBrush = new SolidColorBrush(footprintColor);
                var bg = new Rectangle()
                {
                    Width = w,
                    Height = h,
                    Fill = null,
                    StrokeThickness = 1,
                    Stroke = solidColorBrush,
                };
                bg.RenderTransformOrigin = new Point(.5, .5);
                _page.Children.Add(bg);
                tempRects.Add(bg);
                Canvas.SetLeft(bg, xPos);
                Canvas.SetTop(bg, yPos);
                // The z-index is the larger of Tables.Count + 1 and 1000, placing the outlines
                // above hosts with lower indexes.
                Panel.SetZIndex(bg, Math.Max(Tables.Count + 1, 1000));

                // The first 10% of the tick (90 ms) brings the stroke to the target colour; the
                // remaining 810 ms fade it to the transparent background colour.
                var colorAnim1 = new ColorAnimation()
                {
                    BeginTime = TimeSpan.FromMilliseconds(start),
                    Duration = new Duration(
                        TimeSpan.FromMilliseconds(.1 * animDur)),
                    AutoReverse = false,
                    RepeatBehavior = new RepeatBehavior(1),
                    To = targetFootprintColor
                };

                var colorAnim2 = new ColorAnimation()
                {
                    BeginTime = TimeSpan.FromMilliseconds(start + .1 * animDur),
                    Duration = new Duration(
                        TimeSpan.FromMilliseconds(.9 * animDur)),
                    AutoReverse = false,
                    RepeatBehavior = new RepeatBehavior(1),
                    To = bgColor
                };

                var bigThickAnim = new DoubleAnimation()
                {
                    BeginTime = TimeSpan.FromMilliseconds(start),
                    Duration = new Duration(
                        TimeSpan.FromMilliseconds(1 * animDur)),
                    AutoReverse = false,
                    RepeatBehavior = new RepeatBehavior(1),
                    To = 5,
                };

                // Left and top move 25 px out while width and height grow by 50, so the rectangle
                // expands around the same centre: a 200-wide element ends 250 wide at xPos - 25.
                var bigMoveAnimX = new DoubleAnimation()
                {
                    BeginTime = TimeSpan.FromMilliseconds(start),
                    Duration = new Duration(
                        TimeSpan.FromMilliseconds(1 * animDur)),
                    AutoReverse = false,
                    RepeatBehavior = new RepeatBehavior(1),
                    To = xPos - 25,
                };

                var bigMoveAnimY = new DoubleAnimation()
                {
                    BeginTime = TimeSpan.FromMilliseconds(start),
                    Duration = new Duration(
                        TimeSpan.FromMilliseconds(1 * animDur)),
                    AutoReverse = false,
                    RepeatBehavior = new RepeatBehavior(1),
                    To = yPos - 25,
                };

                var bigSizeAnimX = new DoubleAnimation()
                {
                    BeginTime = TimeSpan.FromMilliseconds(start),
                    Duration = new Duration(
                        TimeSpan.FromMilliseconds(1 * animDur)),
                    AutoReverse = false,
                    RepeatBehavior = new RepeatBehavior(1),
                    To = w + 50
                };

                var bigSizeAnimY = new DoubleAnimation()
                {
                    BeginTime = TimeSpan.FromMilliseconds(start),
                    Duration = new Duration(
                        TimeSpan.FromMilliseconds(1 * animDur)),
                    AutoReverse = false,
                    RepeatBehavior = new RepeatBehavior(1),
                    To = h + 50
                };

                var timelines = new List<Timeline>(new Timeline[] { colorAnim1, colorAnim2, bigThickAnim, bigMoveAnimX, bigMoveAnimY, bigSizeAnimX, bigSizeAnimY });
                foreach (var one in timelines)
                    Storyboard.SetTarget(one, bg);

                Storyboard.SetTargetProperty(colorAnim1, new PropertyPath("(Rectangle.Stroke).(SolidColorBrush.Color)"));
                Storyboard.SetTargetProperty(colorAnim2, new PropertyPath("(Rectangle.Stroke).(SolidColorBrush.Color)"));
                Storyboard.SetTargetProperty(bigThickAnim, new PropertyPath("(Rectangle.StrokeThickness)"));
                Storyboard.SetTargetProperty(bigMoveAnimY, new PropertyPath("(Canvas.Top)"));
                Storyboard.SetTargetProperty(bigMoveAnimX, new PropertyPath("(Canvas.Left)"));
                Storyboard.SetTargetProperty(bigSizeAnimX, new PropertyPath("(Rectangle.Width)"));
                Storyboard.SetTargetProperty(bigSizeAnimY, new PropertyPath("(Rectangle.Height)"));
                sb.Children.AddRange(timelines);
            }
            // A null selectable leaves the canvas selection as it is.
            BeginAndRemove(sb, tempRects, null);
        }

        /// <summary>
        /// Scales the host itself: up to 1.4 in 240 ms with a quintic ease-out, then back to 1 over
        /// 60 ms. Its RenderTransform is replaced with a fresh ScaleTransform first.
        /// </summary>
        private void AnimateToView(TableViewHost tvh)
        {
            if (tvh == null)
                return;

            tvh.RenderTransform = new ScaleTransform(1.0, 1.0);

            const int InitialTime = 300;

            var sb = new Storyboard
            {
                BeginTime = TimeSpan.FromMilliseconds(0),
                RepeatBehavior = new RepeatBehavior(1),
            };

            var maximizeAnim = new DoubleAnimation()
            {
                FillBehavior = System.Windows.Media.Animation.FillBehavior.HoldEnd,
                BeginTime = TimeSpan.FromMilliseconds(0),
                To = 1.4,
                RepeatBehavior = new RepeatBehavior(1),
                AutoReverse = false,
                Duration = TimeSpan.FromMilliseconds(.8 * InitialTime),
                EasingFunction = new QuinticEase() { EasingMode = EasingMode.EaseOut },
            };

            var minimizeAnim = new DoubleAnimation()
            {
                FillBehavior = System.Windows.Media.Animation.FillBehavior.HoldEnd,
                BeginTime = TimeSpan.FromMilliseconds(.8 * InitialTime),
                To = 1,
                RepeatBehavior = new RepeatBehavior(1),
                AutoReverse = false,
                Duration = TimeSpan.FromMilliseconds(.2 * InitialTime),
                EasingFunction = new QuinticEase() { EasingMode = EasingMode.EaseIn },
            };

            var maximizeAnimY = maximizeAnim.Clone();
            var minimizeAnimY = minimizeAnim.Clone();
            var tls = new List<Timeline>() { maximizeAnim, minimizeAnim, maximizeAnimY, minimizeAnimY };
            foreach (var one in tls)
                Storyboard.SetTarget(one, tvh);
            Storyboard.SetTargetProperty(maximizeAnim, new PropertyPath("(UIElement.RenderTransform).(ScaleTransform.ScaleX)"));
            Storyboard.SetTargetProperty(minimizeAnim, new PropertyPath("(UIElement.RenderTransform).(ScaleTransform.ScaleX)"));
            Storyboard.SetTargetProperty(maximizeAnimY, new PropertyPath("(UIElement.RenderTransform).(ScaleTransform.ScaleY)"));
            Storyboard.SetTargetProperty(minimizeAnimY, new PropertyPath("(UIElement.RenderTransform).(ScaleTransform.ScaleY)"));

            sb.Children.AddRange(tls);

            sb.Begin();
        }

        /// <summary>
        /// Removed items lose search focus. Added table and column view models are brought into
        /// view through FocusMetadataVisualCommand and pulsed when a host is found.
        /// </summary>
        private void FocusSearchResult(IList removedItems, IList addedItems)
        {
            if (removedItems != null)
                removedItems.OfType<ISearchableViewModel>().ToList().ForEach(svm => svm.IsInSearchFocus = false);

            if (addedItems != null)
            {
                addedItems.OfType<TableViewModel>().ToList().ForEach(tvm =>
                    {
                        // The command returns the host it scrolled to, or null when the item has
                        // no host on the canvas.
                        var found = FocusMetadataVisualCommand.Execute(tvm) as TableViewHost;
                        if (found != null)
                            PumpToView(found);
                    });
                addedItems.OfType<ColumnViewModel>().ToList().ForEach(cvm =>
                    {
                        var found = FocusMetadataVisualCommand.Execute(cvm) as ColumnView;
                        if (found != null)
                            PumpToView(found);
                    });
            }
        }

        /// <summary>
        /// Pushes model selection to the canvas. While a canvas-initiated select runs, only the
        /// remove-selection button's visibility is refreshed, so the change is not echoed back.
        /// </summary>
        private void HandleViewModelSelectionChanged(object sender, EventArgs e)
        {
            if (DiagramSelection.SelectElementsOperation.IsRunning(_canvas))
            {
                _btnRemoveSelection.Visibility = (Visibility)SelectionButtonVisibilityProvider.Instance.Convert(new object[] { ViewModel, true }, typeof(Visibility), null, Culture.Current);
                return;
            }

            DiagramSelection.SelectElementsOperation.Run(this, () =>
            {
                // Each selected view model is mapped to its host; edges, tables and merged columns
                // are supported, and any other type throws NotImplementedException.
                var new_selections = new List<Prism.Dravovex.Managers.Selection.ISelectable>(ViewModel.Selection.Selection.Count);
                foreach (var vm in ViewModel.Selection.Selection)
                    if (vm is EdgeViewModel)
                        new_selections.Add(MergedColumnEdges[(EdgeViewModel)vm]);
                    else if (vm is TableViewModel)
                        new_selections.Add(Tables[(TableViewModel)vm]);
                    else if (vm is MergedColumnViewModel)
                        new_selections.Add(MergedColumns[(MergedColumnViewModel)vm]);
                    else
                        throw new NotImplementedException();
                // Runs under this view's select operation, which HandleCanvasSelectionChanged
                // checks before writing back into the model.
                _canvas.Selections.Restart(new_selections);
            });
        }

        /// <summary>
        /// Only a change to true opens the log view; a change to false leaves it as it is.
        /// </summary>
        private void HandleAvailableCloudIsProcessingChanged(AvailableCloud acloud)
        {
            if (!acloud.IsProcessing)
                return;
            IsLogViewVisible = true;
        }

        private void HandleAvailableCloudIsFetchingLogsChanged(AvailableCloud acloud)
        {
            if (!acloud.IsFetchingLogs)
                return;
            IsLogViewVisible = true;
        }

        /// <summary>
        /// Only a change to false acts, hiding the log view.
        /// </summary>
        private void HandleAvailableCloudIsLogsProvided(AvailableCloud acloud)
        {
            if (!acloud.IsLogsProvided)
                IsLogViewVisible = false;
        }

        private void HandleShowDiagramCommand_Executed(GenericCommand command, GenericCommandExecutedArgs args)
        {
            canvasHost.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Re-lays out the whole diagram with the overlapping-layout activity and no new elements.
        /// </summary>
        private void HandleAutoLayoutCommand_Executed(GenericCommand command, GenericCommandExecutedArgs args)
        {
            Layout(LayoutHandler.Activity.LayoutWithOverlapping, null, null, null);
        }

        /// <summary>
        /// Takes the first TableViewModel from the command result; with none the command counts as
        /// cancelled. Otherwise the SQL table editor opens on the new nameless table in
        /// custom-table mode.
        /// </summary>
        private void HandleAddSqlExpressionTableCommand_Executed(GenericCommand command, GenericCommandExecutedArgs args)
        {
            Table newTable = null;

            if (args.CommandResult != null && args.CommandResult is IEnumerable<IDiagramElementViewModel>)
            {
                TableViewModel table = ((IEnumerable<IDiagramElementViewModel>)args.CommandResult).OfType<TableViewModel>().FirstOrDefault();
                if (table != null)
                    newTable = table.Model;
            }

            if (newTable == null)
                return;//Canceled

            this.Environment.EditSqlGeneratedTableCommand.Execute(new LanveRel.Abacus.UI.TableEditor.Commands.EditSqlGeneratedTableCommand.Args()
            {
                AvailableCloud = this.ViewModel.ParentViewModel,
                Table = newTable,
                InitialMode = LanveRel.Abacus.UI.TableEditor.Commands.EditSqlGeneratedTableCommand.Args.Mode.CustomTable,
                IsNameless = true
            });
        }

        /// <summary>
        /// An exception result is shown in an error box. Otherwise the waiting indicator is shown
        /// while the new tables and merged columns are laid out as added vertices.
        /// </summary>
        private void HandleAddTablesCommand_Executed(GenericCommand command, GenericCommandExecutedArgs args)
        {
            if (args.CommandResult is Exception)
            {
                System.Windows.MessageBox.Show(((Exception)args.CommandResult).Message, "Error Adding Table(s)", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            var adding = args.CommandResult as IEnumerable<IDiagramElementViewModel>;
            if (adding == null)
                return;

            Environment.WaitingHandler.SetWaiting(true, true, true);
            // Both indexers map the added view models to hosts; ColumnViewModel entries are looked
            // up among merged-column hosts.
            var hosts = Tables[adding.OfType<TableViewModel>()].ToList();
            var mcHosts = MergedColumns[adding.OfType<ColumnViewModel>()].ToList();

            // Bounds are invalidated and layout updated first, so new hosts are measured before
            // LayoutHandler reads their sizes.
            _canvas.ActivePage.InvalidateBounds(false);
            _canvas.UpdateLayout();
            Layout(LayoutHandler.Activity.AddVertices, hosts, mcHosts, null);

            Environment.WaitingHandler.ReleaseWaiting();
        }

        /// <summary>
        /// Saves the current logger row height as a string before the drag; a conversion failure is
        /// ignored and the previous value is kept.
        /// </summary>
        private void GridSplitter_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            try
            {
                var converter = new GridLengthConverter();
                _lastLoggerHeight = converter.ConvertToString(_rowLogger.Height);
            }
            catch
            {
            }
        }

        /// <summary>
        /// While the row is below 90 px, the collapse hint shows and the log view dims to 30%
        /// opacity; above that both are reset.
        /// </summary>
        private void GridSplitter_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            if (_rowLogger.Height.Value < SPLITTER_MIN_HEIGHT)
            {
                collapseHint.Visibility = Visibility.Visible;
                collapseHint.Message = LanveRel.Abacus.UI.Resources.Localized.Diagram.SplitterReleaseToCollapse;
                _logViewHost.Opacity = 0.3;
            }
            else
            {
                collapseHint.Visibility = Visibility.Hidden;
                collapseHint.Message = String.Empty;
                _logViewHost.Opacity = 1.0;
            }
        }

        /// <summary>
        /// On release below 90 px, the pre-drag height goes back into the model before the log view
        /// is hidden, so reopening uses that height. A drag from 200 to 60 stores 200 again and
        /// leaves the row at 0.
        /// </summary>
        private void GridSplitter_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            _logViewHost.Opacity = 1.0;
            // With no saved height, nothing else happens, even if the row ended below the minimum.
            if (String.IsNullOrEmpty(_lastLoggerHeight))
                return;
            if (_rowLogger.Height.Value < SPLITTER_MIN_HEIGHT)
            {
                try
                {
                    var converter = new GridLengthConverter();
                    // The two-way row binding is still active here, so the restored height also
                    // reaches the row until IsLogViewVisible clears it.
                    ViewModel.LoggerRowHeight = (GridLength)converter.ConvertFromString(_lastLoggerHeight);
                    _lastLoggerHeight = String.Empty;
                }
                catch { }
                IsLogViewVisible = false;
            }
        }

        #region tooltip
        private void ToolTip_Loaded(object sender, RoutedEventArgs e)
        {
            ToolTipTools.RegisterCustom(sender as ToolTip, ToolTipTools.CustomOrientations.Bottom, false);
        }
        #endregion

        #region slider
        /// <summary>
        /// When the slider value rises from below 0.31 to 0.31 or more, every merged-column host is
        /// repositioned.
        /// </summary>
        private void RadSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (e.OldValue < 0.31 && e.NewValue >= 0.31 && MergedColumns != null)
            {
                // A model that is not a MergedColumn becomes null and RecalcDimensionTableLocation
                // skips it.
                MergedColumns.ForEach(mc => RecalcDimensionTableLocation(((Column)mc.ViewModel.Model) as MergedColumn));
            }
        }
        #endregion

        #region search
        /// <summary>
        /// Down arrow in the search box selects and focuses the first result; if its container is
        /// not yet generated, only the selection changes.
        /// </summary>
        private void _searchBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (ViewModel == null)
                return;

            if (e.Key == Key.Down && lstSearch.Items.Count > 0)
            {
                e.Handled = true;
                lstSearch.SelectedIndex = 0;

                ListViewItem lvi = null;

                try
                {
                    lvi = lstSearch.ItemContainerGenerator.ContainerFromIndex(0) as ListViewItem;
                }catch { }

                if (lvi != null)
                {
                    lvi.Focus();
                    lvi.BringIntoView();
                }
            }
        }

        /// <summary>
        /// Return runs the search command with the current search phrase.
        /// </summary>
        private void _searchBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (ViewModel == null)
                return;

            if (e.Key == Key.Return)
            {
                ViewModel.SearchCommand.Execute(ViewModel.SearchPhrase);
            }
        }

        private void lstSearch_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e == null) return;

            FocusSearchResult(e.RemovedItems, e.AddedItems);
        }

        /// <summary>
        /// Up arrow on the first result sends focus back to the search box.
        /// </summary>
        private void lstSearch_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (lstSearch.Items == null || lstSearch.Items.Count < 1)
                return;

            if (e.Key == Key.Up && lstSearch.SelectedIndex == 0)
            {
                _searchBox.Focus();
            }
        }

        /// <summary>
        /// Opening search restores focus on the selected result and selects the whole search text.
        /// </summary>
        private void SearchToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            if (lstSearch != null && lstSearch.SelectedItem != null)
            {
                ISearchableViewModel svm = lstSearch.SelectedItem as ISearchableViewModel;
                if (svm != null)
                    svm.IsInSearchFocus = true;
            }

            _searchBox.Focus();
            _searchBox.SelectAll();
        }

        private void SearchToggleButton_Unchecked(object sender, RoutedEventArgs e)
        {
            if (lstSearch != null && lstSearch.SelectedItem != null)
            {
                ISearchableViewModel svm = lstSearch.SelectedItem as ISearchableViewModel;
                if (svm != null)
                    svm.IsInSearchFocus = false;
            }
        }

        private void EnterSearchCommand_Executed(GenericCommand command, GenericCommandExecutedArgs args)
        {
            _searchBox.Focus();
            _searchBox.SelectAll();
        }

        /// <summary>
        /// Clicking a result focuses it directly, whatever the list selection is.
        /// </summary>
        private void brdrItem_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var element = sender as FrameworkElement;
            if (element == null)
                return;

            FocusSearchResult(new List<object>(), new List<object>() { element.DataContext });
        }
        #endregion

        /// <summary>
        /// Shows the confirmation panel unless the cancel-build tip has been dismissed in settings;
        /// if it has, the build stops at once.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            SetCancelBuildBtnVisbality();
        }

        /// <summary>
        /// Puts the cancel button panel back and hides the confirmation panel.
        /// </summary>
        private void CancelButtonConfirmation_Click(object sender, RoutedEventArgs e)
        {
            CancelBuildStackButtonnPnl.Visibility = System.Windows.Visibility.Visible;
            CancelBuildStackPnl.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Any visibility change of the grid resets the cancel panels to show the button.
        /// </summary>
        private void Grid_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            CancelBuildStackButtonnPnl.Visibility = System.Windows.Visibility.Visible;
            CancelBuildStackPnl.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void SetCancelBuildBtnVisbality()
        {
            if (!AbacusSettings.Instance.IsShowCancelBuildTipDismissed)
            {
                CancelBuildStackButtonnPnl.Visibility = System.Windows.Visibility.Collapsed;
                CancelBuildStackPnl.Visibility = System.Windows.Visibility.Visible;
                return;
            }
            //else execute command
            ViewModel.ParentViewModel.StopBuildCommand.Execute();
        }

        /// <summary>
        /// Created on first access with Ctrl+Space as its input gesture.
        /// </summary>
        public GenericCommand FocusSearchCommand
        {
            get
            {
                if (_focusSearchCommand == null)
                {
                    _focusSearchCommand = new GenericCommand((o) =>
                    {
                        //handled in key bindings
                        return null;
                    });
                    _focusSearchCommand.InputGestures.Add(new KeyGesture(Key.Space, ModifierKeys.Control));
                }

                return _focusSearchCommand;
            }
        }

        /// <summary>
        /// Created on first access; it can run only for a TableViewModel or a ColumnViewModel.
        /// </summary>
        public GenericCommand FocusMetadataVisualCommand
        {
            get
            {
                if (_focusMetadataVisualCommand == null)
                {
                    _focusMetadataVisualCommand = new GenericCommand(Cmd_FocusMetadataVisual_ExecutionBody, (o) => { return o is TableViewModel || o is ColumnViewModel; });
                }

                return _focusMetadataVisualCommand;
            }
        }

        /// <summary>
        /// A column resolves to its parent table. The table host is brought to the front and
        /// scrolled into view with the same viewport centring as merged columns. The result is the
        /// column view or table host, or null when either is missing.
        /// </summary>
        private object Cmd_FocusMetadataVisual_ExecutionBody(object o)
        {
            var table = o as TableViewModel;
            var column = o as ColumnViewModel;

            if (column != null)
                table = column.ParentViewModel;

            var tableHost = Tables[table];
            if (tableHost == null)
                return null;

            var bound = tableHost.Bounds;
            _canvas.BringToFront(tableHost);

            if (_canvas.ViewportWidth > bound.Width)
            {
                bound.X -= (_canvas.ViewportWidth - bound.Width) / 2;
                bound.Width = _canvas.ViewportWidth;
            }

            if (_canvas.ViewportHeight > bound.Height)
            {
                bound.Y -= (_canvas.ViewportHeight - bound.Height) / 2;
                bound.Height = _canvas.ViewportHeight;
            }

            _canvas.BringIntoView(bound, false);
            var wasSelected = tableHost.Selected;

            if (column != null)
            {
                var columnHost = Columns[column];
                if (columnHost == null)
                    return null;

                var sv = tableHost.TableView.PART_ColumnsScrollViewer;
                if (sv != null && sv.ComputedVerticalScrollBarVisibility == System.Windows.Visibility.Visible)
                {
                    try
                    {
                        // Adding the column's offset inside the scroll viewer to the current
                        // offset brings it to the top: offset 40 plus a column 120 down scrolls to
                        // 160. Transform errors are swallowed.
                        var pos = columnHost.TransformToAncestor(sv) as MatrixTransform;
                        if (pos != null)
                            sv.ScrollToVerticalOffset(sv.VerticalOffset + pos.Matrix.OffsetY);
                    }
                    catch
                    {
                        //swallow
                    }
                }

                return columnHost;
            }

            return tableHost;
        }

        /// <summary>
        /// Completion callback for LayoutHandler. The viewport sizes are invalidated so scroll
        /// extents are recomputed, and merged columns are repositioned after adding vertices or the
        /// default activity.
        /// </summary>
        private void LayoutEnded(LayoutHandler.Activity activityTaken, bool isAutoMergeNeeded, List<TableViewHost> tablesAdded)
        {
            if (_canvas != null)
            {
                _canvas.InvalidateProperty(ScrollViewer.ViewportHeightProperty);
                _canvas.InvalidateProperty(ScrollViewer.ViewportWidthProperty);
            }

            if (activityTaken == LayoutHandler.Activity.AddVertices || activityTaken == default(LayoutHandler.Activity))
            {
                MergedColumns.ForEach(mc => RecalcDimensionTableLocation(mc.MergedColumn));
            }
        }

        /// <summary>
        /// Asks the user only when a merged-column host is on the active page and returns true for
        /// Yes; with no such host it returns false.
        /// </summary>
        private bool IsIgnoreMergedColumns()
        {
            foreach (Visual el in _canvas.ActivePage.Children)
            {
                if (el is MergedColumnViewHost)
                {
                    var result = Environment.FrameManager.ShowQuestionMessageBox("Would you like to ignore merged columns as central vertices and apply fully connections to all participant tables?", String.Empty, System.Windows.Forms.MessageBoxButtons.YesNo);
                    return result == System.Windows.Forms.DialogResult.Yes;
                }
            }
            return false;
        }

        /// <summary>
        /// Edges are treated as undirected, so a match in either direction counts.
        /// </summary>
        private bool ContainsEdge(List<Edge> edges, Vertex v1, Vertex v2)
        {
            foreach (var edge in edges)
            {
                if ((edge.Source == v1 && edge.Target == v2) || (edge.Source == v2 && edge.Target == v1))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Runs the FR algorithm through LayoutHandler with LayoutEnded as its callback, then
        /// repositions every merged-column host.
        /// </summary>
        public void Layout(LayoutHandler.Activity activity, List<TableViewHost> newTablesToAdd, List<MergedColumnViewHost> newMergedColumnsToAdd, MergedColumnViewHost newMergedColumnToAdd)
        {
            bool isAutoMergeNeeded = false;
            var lh = new LayoutHandler();

            lh.Layout(Environment, _canvas, activity, LayoutHandler.AlgorithmTypes.FR, newTablesToAdd, newMergedColumnsToAdd, newMergedColumnToAdd, LayoutEnded, isAutoMergeNeeded);

            MergedColumns.ForEach(mc => RecalcDimensionTableLocation(mc.ViewModel.Model as MergedColumn));
        }

        /// <summary>
        /// Same signature as LayoutEnded.
        /// </summary>
        public delegate void LayoutEndedEvent(LayoutHandler.Activity activityTaken, bool isAutoMergeNeeded, List<TableViewHost> newTablesAdded);
    }
}
