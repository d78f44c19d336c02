/*
 * Displays a PublishSessionLogEntries collection in the _loggerTree tree and keeps the view
 * following new log output. Entries can come from a constructor, either Update overload, the
 * Entries property or the DataContext. Every change of Entries runs Entries_CollectionChanged,
 * which clears the old collection's NodeAdded_Event and points the new collection's event at
 * entries_NodeAdded. That handler scrolls to the bottom only for log entries at a trace level
 * allowed by AbacusSettings, and only when the view was already at the bottom. NodeAdded
 * separately walks an entry's PathFromRoot to reveal its item, and RefreshLogs is a bubbling
 * routed event raised by OnRefreshLogs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

using Prism.Dravovex;
using Prism.Dravovex.ViewModels;


using Prism.Runtime.Common;
using Prism.Runtime.Base;

using LanveRel.Abacus.UI;
using LanveRel.Abacus;
using LanveRel.Abacus.UI.Browser;
using LanveRel.Abacus.UI.Browser.Data;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Abacus;




using Telerik.Windows.Controls;

using WpfForms = System.Windows.Forms;



using System.Windows.Threading;
using System.Windows.Media.Effects;

namespace LanveRel.Abacus.UI.Diagram.Controls
{
	///<summary>
	/// LogViewTreeView class.
	///</summary>
	public partial class LogViewTreeView : UserControl
	{
		#region ID

		private const string ID = "Abacus_LogViewTreeView_Control";

		#endregion

		#region CTORS 
		/// <summary>
		/// Default constructor.
		/// </summary>
		public LogViewTreeView() 
		{
			InitializeComponent();
		}

        public LogViewTreeView(PublishSessionLogEntries entries) : this() 
        {
            this.Update(entries);
        }

        public LogViewTreeView(PublishSessionLogEntriesIterator iterator) : this()
        {
            this.Update(iterator);
        }

		#endregion

        #region Rendering 
        
        /// <summary>
        /// Counts NodeAdded calls: each call writes the current count to the console and then
        /// increments it.
        /// </summary>
        private int counter = 1;  

        #endregion Rendering

        #region STATICS

        /// <summary>
        /// Bubbling routed event: once raised on this control, it travels up through its ancestors,
        /// so a containing view can handle it without holding a reference to the control.
        /// </summary>
        public static System.Windows.RoutedEvent RefreshLogsEvent
            = EventManager.RegisterRoutedEvent("RefreshLogs", RoutingStrategy.Bubble,
            typeof(RoutedGenericHandler<LogViewTreeView>), typeof(LogViewTreeView));

        private static LogViewTreeView This(DependencyObject d)
        {
            return d as LogViewTreeView;
        }

        /// <summary>
        /// The collection holds one NodeAdded delegate, which is assigned rather than added.
        /// Clearing it on the old collection removes whatever handler was there, and assigning it
        /// on the new collection replaces any existing one.
        /// </summary>
        private static void Entries_CollectionChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            if ((e.OldValue != null) && (e.OldValue is PublishSessionLogEntries))
            {
                PublishSessionLogEntries entries = e.OldValue as PublishSessionLogEntries;
                if (entries != null)
                {
                    entries.NodeAdded_Event = null;
                }
            }


            if ((e.NewValue != null) && (e.NewValue is PublishSessionLogEntries))
            {
                PublishSessionLogEntries entries = e.NewValue as PublishSessionLogEntries;
                entries.NodeAdded_Event = new PublishSessionLogEntries.NodeAdded(This(d).entries_NodeAdded);
                    
            }

        }

        /// <summary>
        /// Returns without scrolling for entries that are not log entries, when Entries is unset,
        /// when the entry's TraceLevel is not supported at the configured LogsTraceLevel, or when
        /// the view has been scrolled away from the bottom, so reading older lines is not
        /// interrupted.
        /// </summary>
        private void entries_NodeAdded(PublishSessionEntryBase entry)
        {

            if (!(entry is PublishSessionLogEntry))
                return;

            if (Entries == null)
                return;

            if (!PublishSessionLogEntry.IsSupported(AbacusSettings.Instance.LogsTraceLevel, 
                (entry as PublishSessionLogEntry).TraceLevel))
                return;

            if (!IsScrolledToBottom())
                return;

            this.ScrollToBottom();
            
        }

#endregion #STATICS

        #region PROPERTIES

        public static readonly DependencyProperty EntriesProperty = DependencyProperty.Register("Entries", typeof(PublishSessionLogEntries),
            typeof(LogViewTreeView), new PropertyMetadata(null, new PropertyChangedCallback(Entries_CollectionChanged)));
        
        public PublishSessionLogEntries Entries 
        {
            get { return (PublishSessionLogEntries)GetValue(EntriesProperty); }
            set { SetValue(EntriesProperty, value); }
        }

        public static readonly DependencyProperty AvailableCloudProperty = DependencyProperty.Register("AvailableCloud", typeof(AvailableCloud),
            typeof(LogViewTreeView), new PropertyMetadata(null, new PropertyChangedCallback(AvailableCloud_ValueChanged)));

        private static void AvailableCloud_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        { 
        }

        public AvailableCloud AvailableCloud
        {
            get { return (AvailableCloud)GetValue(AvailableCloudProperty); }
            set { SetValue(AvailableCloudProperty, value); }
        }
        
        #endregion 
        
        #region FUNCTIONS 

        public void Update(PublishSessionLogEntries entries)
        {
            Entries = entries;
        }

        /// <summary>
        /// A null iterator leaves Entries unchanged. Otherwise its DisplayLevel becomes the shown
        /// collection, which moves the add handler to that collection.
        /// </summary>
        public void Update(PublishSessionLogEntriesIterator iterator)
        {
            if (iterator == null)
                return;

            Entries = iterator.DisplayLevel;
        }
        /// <summary>
        /// Returns null when parent is null or when no container has been generated for childEntry
        /// yet.
        /// </summary>
        private TreeViewItem GetChildNode(ItemsControl parent, PublishSessionEntryBase childEntry)
        {
            if (parent == null)
                return null;

            return parent.ItemContainerGenerator.ContainerFromItem(childEntry) as TreeViewItem;
        }

        private void SetNewNodeAppearanceProperties(TreeViewItem node, bool focus, bool select)
        {
            if (focus)
            {
                node.Focus();
            }

            if (select)
            {
                node.IsSelected = true;
            }
        }

        private void SetPathToNewNodeNode(TreeViewItem pathNode, bool expandNode)
        {
            pathNode.IsExpanded = true;
        }

        /// <summary>
        /// Walks PathFromRoot from index 1 and looks up each container inside the previous one. For
        /// a path [root, A, B, newEntry], A comes from _loggerTree, B from A and newEntry from B.
        /// Each item along the way is expanded, and newEntry's item is also focused and selected.
        /// The walk stops quietly at the first item without a container.
        /// </summary>
        public void NodeAdded(PublishSessionEntryBase newEntry)
        {
            Console.WriteLine("Node: {0}", counter++);

            List<PublishSessionEntryBase> logEntryPath = newEntry.PathFromRoot;
            // A path shorter than two has no item below its first element, so there is nothing to
            // reveal.
            if ((logEntryPath == null) || (logEntryPath.Count < 2))
            {
                return;
            }

            TreeViewItem node = _loggerTree.ItemContainerGenerator.ContainerFromItem(logEntryPath[1]) as TreeViewItem;

            for (int i = 1; (i < logEntryPath.Count) && (node != null); i++)
            {
                SetPathToNewNodeNode(node, !(logEntryPath[i] == newEntry));
                SetNewNodeAppearanceProperties(node, (logEntryPath[i] == newEntry), (logEntryPath[i] == newEntry));

                if (logEntryPath[i] != newEntry)
                    node = this.GetChildNode(node, logEntryPath[i + 1]);
            }

            if (node != null)
                node.Focus();
        }

        #endregion 

        #region EVENTS 

        

        /// <summary>
        /// Each item the tree prepares is expanded and selected as it is prepared. Any exception
        /// from these setters is caught and ignored.
        /// </summary>
        private void _loggerTree_ItemPrepared(object sender, RadTreeViewItemPreparedEventArgs e)
        {
            try
            {
                if (!e.PreparedItem.IsExpanded)
                {
                    e.PreparedItem.IsExpanded = true;
                }

                if (!e.PreparedItem.IsSelected)
                {
                    e.PreparedItem.IsSelected = true;
                }
            }
            catch
            {
                ;
            }
        }

        
        #region PUBLIC EVENTS 

        public event RoutedGenericHandler<LogViewTreeView> RefreshLogs
        {
            add { AddHandler(RefreshLogsEvent, value); }
            remove { RemoveHandler(RefreshLogsEvent, value); }
        }

        protected virtual void OnRefreshLogs()
        {
            RaiseEvent(new RoutedGenericArgs<LogViewTreeView>(this, RefreshLogsEvent, this));
        }
        #endregion PUBLIC EVENTS 

        #endregion #EVENTS

        #region ScrollToBottom 

        public enum ProcessStateTypes { Processing, Finished, Paused };

        /// <summary>
        /// Always returns true. The ScrollViewer is found through DependencyTools.FindFirst rather
        /// than through GetScrollViewer. When no ScrollViewer is found, nothing scrolls.
        /// </summary>
        private bool ScrollToBottom()
        {
            ScrollViewer scroller = Prism.Dravovex.DependencyTools.FindFirst<ScrollViewer>(this._loggerTree);

            if (scroller != null)
            {
                scroller.ScrollToBottom();
            }

            return true;
        }

        /// <summary>
        /// A missing or invisible ScrollViewer counts as being at the bottom, so new entries still
        /// trigger scrolling. Otherwise the view is at the bottom when offset plus viewport height
        /// meets the extent: an offset of 400 with a viewport of 200 and an extent of 600 gives
        /// true, and an offset of 390 gives false.
        /// </summary>
        private bool IsScrolledToBottom()
        {
            ScrollViewer scroller = this.GetScrollViewer();
            if ((scroller == null) || (!scroller.IsVisible))
                return true;

            return (scroller.VerticalOffset + scroller.ViewportHeight >= scroller.ExtentHeight);
        }

        

        private ScrollViewer GetScrollViewer()
        {
            // Assumes the tree's template puts the ScrollViewer as the first child of its first
            // visual child; returns null if the tree has no visual children yet.
            if (VisualTreeHelper.GetChildrenCount(_loggerTree) == 0)
                return null;

            DependencyObject parent = VisualTreeHelper.GetChild(_loggerTree, 0);
            if ((parent == null) || (VisualTreeHelper.GetChildrenCount(parent) == 0))
                return null;

            return VisualTreeHelper.GetChild(parent, 0) as ScrollViewer;
        }
           
        #endregion  ScrollToBottom

        /// <summary>
        /// Any DataContext change replaces Entries. A PublishSessionLogEntries context is shown;
        /// any other value, null included, sets Entries to null and detaches the handler from the
        /// previous collection. This overrides a collection that was set earlier through Update.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.Property == FrameworkElement.DataContextProperty)
            {
                Entries = e.NewValue as PublishSessionLogEntries;
            }
        }



         
        
        
	}
}
