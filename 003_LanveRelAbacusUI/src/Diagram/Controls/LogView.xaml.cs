/*
 * A WPF control that shows publish-session log entries in the _loggerTree tree and follows new
 * entries at the bottom. Setting DataContext, directly or through Update, also sets the ViewModel
 * property. The ViewModel change callback then moves the NodeAdded_Event callback from the old
 * entries collection to the new one. For each added entry, entries_NodeAdded scrolls down only
 * when the entry is a log entry at an accepted trace level and the view was already at the bottom.
 * NodeAdded expands, focuses and selects tree items along an entry's path. Hyperlink clicks bubble
 * up as CloudModelElementClicked events whose source is the clicked entry.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using LanveRel.InformationSourceManager.Abacus;
using Prism.Dravovex;
using System.Diagnostics;
using LanveRel.Abacus.UI.Browser;
using LanveRel.Abacus.UI.Browser.Data;
using System.Windows.Media;
using Prism.Runtime.Base;

namespace LanveRel.Abacus.UI.Diagram.Controls
{
    /// <summary>
    /// Interaction logic for LogView.xaml
    /// </summary>
    public partial class LogView : UserControl
    {
        #region Constants

        private const string ID = "Abacus_LogView_Control";
        #endregion
        #region Static Fields

        /// <summary>
        /// Changes go through ViewModel_Changed, which rewires which entries collection calls back
        /// into this control.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel", typeof(PublishSessionLogEntries), typeof(LogView), new PropertyMetadata(null, ViewModel_Changed));

        public static readonly DependencyProperty AvailableCloudProperty =
            DependencyProperty.Register("AvailableCloud", typeof(AvailableCloud), typeof(LogView), new PropertyMetadata(null, AvailableCloud_ValueChanged));

        /// <summary>
        /// A bubbling event raised by OnRefreshLogs, carrying this control as its payload.
        /// </summary>
        public static RoutedEvent RefreshLogsEvent =
           EventManager.RegisterRoutedEvent("RefreshLogs", RoutingStrategy.Bubble, typeof(RoutedGenericHandler<LogView>), typeof(LogView));

        /// <summary>
        /// Raised with the clicked log entry passed as the event source, so handlers read the entry
        /// from the event arguments' source.
        /// </summary>
        public static RoutedEvent CloudModelElementClickedEvent =
            EventManager.RegisterRoutedEvent("CloudModelElementClicked", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(LogView));
        #endregion

        #region Constructors
        public LogView()
        {
            InitializeComponent();
        }
        public LogView(PublishSessionLogEntries entries)
            : this()
        {
            // Update only assigns DataContext; OnPropertyChanged turns that into the ViewModel
            // value.
            Update(entries);
        }

        public LogView(PublishSessionLogEntriesIterator iterator)
            : this()
        {
            Update(iterator);
        }

        #endregion
        #region Methods

        private static LogView This(DependencyObject d)
        {
            return d as LogView;
        }

        private static void ViewModel_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // NodeAdded_Event is assigned rather than combined. Clearing it on the old collection
            // stops a collection that is no longer shown from calling into this control.
            if (e.OldValue != null && e.OldValue is PublishSessionLogEntries)
            {
                (e.OldValue as PublishSessionLogEntries).NodeAdded_Event = null;
            }

            // The new collection's single callback is replaced by this control's handler.
            if (e.NewValue != null && e.NewValue is PublishSessionLogEntries)
            {
                (e.NewValue as PublishSessionLogEntries).NodeAdded_Event = This(d).entries_NodeAdded;
            }
        }

        private void entries_NodeAdded(PublishSessionEntryBase entry)
        {
            // Only log entries carry a TraceLevel, so other entry kinds never move the view.
            if (!(entry is PublishSessionLogEntry))
                return;

            if (ViewModel == null)
                return;

            // Entries that IsSupported rejects for the configured LogsTraceLevel do not trigger
            // scrolling.
            if (!PublishSessionLogEntry.IsSupported(AbacusSettings.Instance.LogsTraceLevel, (entry as PublishSessionLogEntry).TraceLevel))
            {
                return;
            }

            // If the user has scrolled up to read older lines, a new entry leaves their position
            // alone.
            if (!IsScrolledToBottom())
            {
                return;
            }

            ScrollToBottom();
        }

        public PublishSessionLogEntries ViewModel
        {
            get
            {
                return (PublishSessionLogEntries)GetValue(ViewModelProperty);
            }

            set
            {
                SetValue(ViewModelProperty, value);
            }
        }


        private static void AvailableCloud_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            
        }

        public AvailableCloud AvailableCloud
        {
            get
            {
                return (AvailableCloud)GetValue(AvailableCloudProperty);
            }

            set
            {
                SetValue(AvailableCloudProperty, value);
            }
        }

        public void Update(PublishSessionLogEntries entries)
        {
            DataContext = entries;
        }

        public void Update(PublishSessionLogEntriesIterator iterator)
        {
        }

        #endregion

        #region Methods
        /// <summary>
        /// ContainerFromItem gives null for an item whose container has not been generated yet, so
        /// callers must handle null.
        /// </summary>
        private TreeViewItem GetChildNode(ItemsControl parent, PublishSessionEntryBase childEntry)
        {
            if (parent == null)
            {
                return null;
            }

            return parent.ItemContainerGenerator.ContainerFromItem(childEntry) as TreeViewItem;
        }


        private void SetNewNodeAppearanceProperties(TreeViewItem node, bool focus, bool select)
        {
            if (node == null)
            {
                return;
            }

            if (focus)
            {
                node.Focus();
            }

            if (select)
            {
                node.IsSelected = true;
            }
        }

        /// <summary>
        /// Expands the given node; the expandNode argument does not change the result.
        /// </summary>
        private void SetPathToNewNodeNode(TreeViewItem pathNode, bool expandNode)
        {
            pathNode.IsExpanded = true;
        }

        public void NodeAdded(PublishSessionEntryBase newEntry)
        {
            // Element 0 is never looked up as a tree item. The walk starts at path[1] among
            // _loggerTree's top-level containers, so a path with fewer than two elements has
            // nothing to walk.
            var path = newEntry.PathFromRoot;

            if (path == null ||path.Count < 2)
            {
                return;
            }

            TreeViewItem pathNode = _loggerTree.ItemContainerGenerator.ContainerFromItem(path[1]) as TreeViewItem;

            // Trace for path [root, A, B] with newEntry B: at cnt 1, A's item is expanded but not
            // focused, and B's container is looked up under it. At cnt 2, B's item is expanded,
            // focused and selected. A container that is not found makes pathNode null and ends the
            // walk.
            for (int cnt = 1; cnt < path.Count && pathNode != null; cnt++)
            {
                SetPathToNewNodeNode(pathNode, (path[cnt] != newEntry));
                SetNewNodeAppearanceProperties(pathNode, (path[cnt] == newEntry), (path[cnt] == newEntry));

                if (path[cnt] != newEntry)
                {
                    pathNode = GetChildNode(pathNode, path[cnt + 1]);
                }
            }

            // pathNode is non-null here only when every container along the path was found, and it
            // then holds the item for the final path element.
            if (pathNode != null)
            {
                pathNode.Focus();
            }
        }
        #endregion

        public event RoutedGenericHandler<LogView> RefreshLogs { add { AddHandler(RefreshLogsEvent, value); } remove { RemoveHandler(RefreshLogsEvent, value); } }
        protected virtual void OnRefreshLogs()
        {
            base.RaiseEvent(new RoutedGenericArgs<LogView>(this, RefreshLogsEvent, this));
        }

        /// <summary>
        /// Finds the first ScrollViewer below the tree through DependencyTools.FindFirst and does
        /// nothing if none is found. The result is always true.
        /// </summary>
        private bool ScrollToBottom()
        {
            var scrollviewer = DependencyTools.FindFirst<ScrollViewer>(_loggerTree);
            if (scrollviewer != null)
            {
                scrollviewer.ScrollToBottom();
            }
            return true;
        }

        /// <summary>
        /// With no visible scroll viewer this reports "at bottom", so new entries still trigger
        /// ScrollToBottom.
        /// </summary>
        private bool IsScrolledToBottom()
        {
            var scrollviewer = GetScrollViewer();

            if (scrollviewer == null || !scrollviewer.IsVisible)
                return true;


            // Example: offset 300 plus viewport 200 against extent 500 gives true; offset 250
            // gives false.
            return (scrollviewer.VerticalOffset + scrollviewer.ViewportHeight >= scrollviewer.ExtentHeight);
        }

        /// <summary>
        /// In some cases the Visual tree can not be initialized, and thus an
        /// exception will be raised.
        /// </summary>
        private ScrollViewer GetScrollViewer()
        {
            // Looks exactly two levels down, at the tree's first child and then that child's first
            // child, which is expected to be the ScrollViewer. If the template is not built yet,
            // or the lookup throws, the result is null.
            if (VisualTreeHelper.GetChildrenCount(_loggerTree) < 1)
            {
                return null;
            }
            try
            {
                DependencyObject child0 = VisualTreeHelper.GetChild(_loggerTree, 0);
                if (child0 == null || VisualTreeHelper.GetChildrenCount(child0) < 1)
                {
                    return null;
                }
                return VisualTreeHelper.GetChild(child0, 0) as ScrollViewer;
            }
            catch
            {
                return null;
            }
        }

        #region Overrides' implementation
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // A DataContext that is not a PublishSessionLogEntries sets ViewModel to null, which
            // detaches the previous collection's callback.
            if (e.Property == FrameworkElement.DataContextProperty)
            {
                ViewModel = e.NewValue as PublishSessionLogEntries;
            }
        }

        
        #endregion
        public enum ProcessStateTypes { Processing, Finished, Paused }

        public event RoutedEventHandler CloudModelElementClicked { add { AddHandler(CloudModelElementClickedEvent, value); } remove { RemoveHandler(CloudModelElementClickedEvent, value); } }
        protected virtual void OnCloudModelElementClicked(PublishSessionLogEntry entry)
        {
            // A null entry raises no event.
            if (entry == null)
                return;

            RaiseEvent(new RoutedEventArgs(CloudModelElementClickedEvent, entry));
        }

        private void HyperLink_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is FrameworkElement))
                return;

            // The link's DataContext is the row's entry. A sender whose DataContext is not a log
            // entry passes null and raises nothing.
            OnCloudModelElementClicked((sender as FrameworkElement).DataContext as PublishSessionLogEntry);
        }

        private void TextBlock_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var textBlock = sender as TextBlock;

            if (textBlock == null)
                return;

            // Only text blocks that carry a "waitingBoard" storyboard resource are animated. The
            // storyboard runs while the block's Visibility is Visible and stops otherwise.
            if (!textBlock.Resources.Contains("waitingBoard"))
                return;

            var waitingBoard = textBlock.Resources["waitingBoard"] as System.Windows.Media.Animation.Storyboard;



            if (textBlock.Visibility == System.Windows.Visibility.Visible)
                waitingBoard.Begin();
            else
                waitingBoard.Stop();
        }
    }
}
