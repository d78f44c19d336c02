/*
 * Displays a publish session's progress as a log tree and reflects its state in the window's
 * cursor. Run stores the session, binds the tree to its entries' display level, sets ProcessState
 * to the processing text and hands the session two callbacks. NodeAdded expands and selects the
 * path to each new entry and scrolls it into view, while ProcessStateChanged sets the finished
 * text on the UI thread. Closing the window clears both callbacks.
 */
using System;
using System.Windows;
using LanveRel.InformationSourceManager.Abacus;
using Prism.Dravovex.Windows;
using Prism.Runtime.Base.Exceptions;
using Telerik.Windows.Controls;
using System.Windows.Markup;
using System.ComponentModel;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using Microsoft.Win32;
using ActiproSoftware.Windows;
using System.Windows.Input;
using System.IO;

namespace LanveRel.Abacus.UI.Diagram.Processing
{
    /// <summary>
    /// Interaction logic for ProcessingWindow.xaml
    /// </summary>
    public partial class ProcessingWindow : WindowBase
    {
        const string ID = @"Abacus_Processing_Dialog";
                    
        #region (Members)

        /// <summary>
        /// Set by Run and null before that, which is why Window_Closing checks it before unhooking.
        /// </summary>
        PublishSession _session = null;

        #endregion

        #region (Constructor)
        
        public ProcessingWindow()
        {
            InitializeComponent();
        }

        #endregion

        #region (Static)

        /// <summary>
        /// Runs on each ProcessState change and parses the text with GetStateType, so it must match
        /// the display strings exactly. For example, "Processing..." yields Processing and the busy
        /// AppStarting cursor, while any unrecognised text falls to Paused and gets the arrow.
        /// </summary>
        static void ProcessState_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d == null || !(d is ProcessingWindow))
                return;

            var processingWindow = d as ProcessingWindow;

            var stateType = processingWindow.GetStateType((string)e.NewValue);

            switch (stateType)
            {
                case ProcessStateTypes.Processing:
                    processingWindow.Cursor = Cursors.AppStarting;
                    break;
                case ProcessStateTypes.Finished:
                    processingWindow.Cursor = Cursors.Arrow;
                    break;
                default:
                    processingWindow.Cursor = Cursors.Arrow;
                    break;
            }
        }

        #endregion

        #region (Properties)

        /// <summary>
        /// The default is the empty string, and the callback fires only when the value actually
        /// changes, so the first cursor change comes when Run sets the processing text.
        /// </summary>
        public static readonly DependencyProperty ProcessStateProperty = DependencyProperty.Register(
            "ProcessState",
            typeof(string),
            typeof(ProcessingWindow),
            new PropertyMetadata(@"", ProcessState_ValueChanged));
        public string ProcessState
        {
            get { return (string)GetValue(ProcessStateProperty); }
            set { SetValue(ProcessStateProperty, value); }
        }

        #endregion

        #region (Public)

        /// <summary>
        /// Rejects a null session. The callbacks are assigned rather than added, so any handlers
        /// the session held before are replaced by this window's.
        /// </summary>
        public void Run(PublishSession session)
        {
            PrismNullArgumentException.VerifyNotNull(session, @"session");

            _session = session;

            _loggerTree.DataContext = _session.Entries.DisplayLevel;
            ProcessState = @"Processing...";

            //Subscribe
            _session.Entries.NodeAdded_Event = new PublishSessionLogEntriesIterator.NodeAdded(NodeAdded);
            _session.Entries.StateChanged_Event = new PublishSessionLogEntriesIterator.StateChanged(ProcessStateChanged);
        }

        /// <summary>
        /// Builds a new session from the last process ID and cloud, then runs it.
        /// </summary>
        public void Run(int lastProcessID, LanveRel.InformationSourceManager.Abacus.Model.Cloud cloud)
        {
            Run(new PublishSession(lastProcessID, cloud));
        }

        /// <summary>
        /// The dependency property belongs to the window's dispatcher thread, so the update is
        /// queued there with BeginInvoke. The text becomes "Finished" whatever newState holds.
        /// </summary>
        public void ProcessStateChanged(PublishSessionLogEntriesIterator iterator, string newState, object returnedParameter)
        {
            this.Dispatcher.BeginInvoke(new System.Windows.Forms.MethodInvoker(() =>
            {
                ProcessState = @"Finished";
                return;
            }));
        }

        #endregion

        #region (Private)

        public enum ProcessStateTypes
        {
            Processing = 0,
            Finished = 1,
            Paused = 2,
        }
        
        #region (ProcessState)

        void UpdateState(string newState)
        {
            _stateDisplay.Text = newState;
        }

        string GetStateDisplay(ProcessStateTypes stateType)
        {
            switch (stateType)
            {
                case ProcessStateTypes.Processing:
                    return @"Processing...";
                case ProcessStateTypes.Finished:
                    return @"Finished";
                case ProcessStateTypes.Paused:
                    return @"Paused";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Comparison is exact and case-sensitive, and unknown text, including the empty default,
        /// maps to Paused.
        /// </summary>
        ProcessStateTypes GetStateType(string displayText)
        {
            switch (displayText)
            {
                case @"Processing...":
                    return ProcessStateTypes.Processing;
                case @"Finished":
                    return ProcessStateTypes.Finished;
                case @"Paused":
                    return ProcessStateTypes.Paused;
                default:
                    return ProcessStateTypes.Paused;
            }
        }

        #endregion

        #region (Tree)
                
        /// <summary>
        /// Returns null when the parent is null or when the child's container has not been
        /// generated, for example under a collapsed parent; NodeAdded stops walking on null.
        /// </summary>
        RadTreeViewItem GetChildNode(ItemsControl parent, PublishSessionEntryBase childEntry)
        {
            if (parent == null)
                return null;

            return parent.ItemContainerGenerator.ContainerFromItem(childEntry) as RadTreeViewItem;
        }
                
        void SetNewNodeAppearanceProperties(RadTreeViewItem node, bool focus, bool select)
        {
            if (focus)
                node.Focus();

            if (select)
                node.IsSelected = true;
        }

        void SetPathToNewNodeNode(RadTreeViewItem pathNode, bool expandNode)
        {
            pathNode.IsExpanded = true;
        }

        #endregion

        #endregion

        #region (Hidden)

        /// <summary>
        /// Walks the entry's path, starting below the root, down to the entry itself. For example,
        /// with path [root, A, B] and B new, A's top-level container is expanded and used to find
        /// B's container, and then B is expanded, focused and selected. Paths shorter than two hold
        /// no entry below the root and are ignored.
        /// </summary>
        public void NodeAdded(PublishSessionEntryBase newEntry)
        {
            var path = newEntry.PathFromRoot;

            if (path == null || path.Count < 2)
                return;

            var parentNode = _loggerTree.ItemContainerGenerator.ContainerFromItem(path[1]) as RadTreeViewItem;
            for (var i = 1; i < path.Count && parentNode != null; i++)
            {
                this.SetPathToNewNodeNode(parentNode, path[i] != newEntry);
                this.SetNewNodeAppearanceProperties(parentNode, path[i] == newEntry, path[i] == newEntry);

                if (path[i] != newEntry)
                    parentNode = GetChildNode(parentNode, path[i + 1]);
            }

            //Auto scroll
            if (_loggerTree.ScrollViewer != null)
            {
                // Scrolls to the bottom and then to the left edge, so the latest entries at the
                // end of the tree come into view from their start.
                _loggerTree.ScrollViewer.ScrollToEnd();
                _loggerTree.ScrollViewer.ScrollToLeftEnd();
            }
        }

        #endregion

        #region (UI Handlers)

        /// <summary>
        /// Unhooks both callbacks so the session stops calling into this window after it closes.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (_session != null)
            {
                _session.Entries.NodeAdded_Event = null;
                _session.Entries.StateChanged_Event = null;
            }
        }

        #region (Menu)
        
        #region (File)

        private void _btnStopProcess_Click(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException("Stop process is not supported yet.");
        }

        #endregion
        #endregion
        #endregion            
    }
}
