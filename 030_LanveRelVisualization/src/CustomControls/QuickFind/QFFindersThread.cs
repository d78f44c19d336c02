namespace LanveRel.Visualization.CustomControls.QuickFind
{
    using System;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Windows.Forms;

    using Prism.Runtime.Base.Exceptions;
    using Timer = System.Windows.Forms.Timer;

    /// <summary>
    /// Contains a background worker that performs all search tasks.
    /// </summary>
    public class QFFindersThread : IDisposable
    {
        /// <summary>
        /// The form's list, cursor and button are changed from both the worker callbacks and the
        /// cancel timer, so every path that sets busy state also clears it.
        /// </summary>
        private QuickFind _qf;
        private bool _isBusy, _filterPreviousMode, _cancel;
        private string _lastTerm;
        private BackgroundWorker _worker;
        private Timer _cancelationTimer;
        #region Methods

        /// <summary>
        /// Creates one worker and one cancel timer for the whole lifetime of the QuickFind; qf must
        /// not be null.
        /// </summary>
        internal QFFindersThread(QuickFind qf)
        {
            PrismNullArgumentException.VerifyNotNull(qf, "qf");

            _qf = qf;

            // Initialize worker
            _worker = new BackgroundWorker();
            _worker.WorkerReportsProgress = false;
            _worker.WorkerSupportsCancellation = true;
            _worker.DoWork += new DoWorkEventHandler(_worker_DoWork);
            _worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_worker_RunWorkerCompleted);

            // Cancelationtimer
            _cancelationTimer = new Timer();
            // Polls every 30 ms after a cancel request until the worker reports it has stopped.
            // The term waiting to run is carried in the timer's Tag.
            _cancelationTimer.Interval = 30;
            _cancelationTimer.Tick += new EventHandler(_cancelationTimer_Tick);
        }

        /// <summary>
        /// Whether previous list should be filtered or "research".
        /// </summary>
        internal bool FilterPreviousMode
        {
            get { return _filterPreviousMode; }
        }

        /// <summary>
        /// The last search term that got fired.
        /// </summary>
        internal string LastTerm
        {
            get { return _lastTerm; }
            set { _lastTerm = value; }
        }

        /// <summary>
        /// Whether thread is currently busy.
        /// </summary>
        internal bool IsBusy
        {
            get { return _isBusy; }
            // Each change is mirrored on the list cursor and the button's loading state, so the
            // flag and the visible state stay in step.
            private set
            {
                _isBusy = value;

                if (value)
                {
                    // Setting cursor to waitcursor
                    _qf.Form.List.Cursor = System.Windows.Forms.Cursors.WaitCursor;

                    // Set loading on button
                    _qf.Form.QFButton.TriggerWorkStarted();
                }
                else
                {
                    // Setting cursor to default
                    _qf.Form.List.Cursor = System.Windows.Forms.Cursors.Default;

                    // Set not loading on button
                    _qf.Form.QFButton.TriggerWorkEnded();
                }
            }
        }




        /// <summary>
        /// Finds based on search term in background. If busy, cancels current operation.
        /// </summary>
        internal void Find(string text)
        {
            // Find can be re-entered from the cancel timer's tick, so the busy check and the start
            // or park step are done under one lock.
            lock (this)
            {
                if (text == null)
                {
                    text = string.Empty;
                }

                // The term is lowercased so that it matches QFItem.LowercaseText and the textbox's
                // lowercased comparison with LastTerm on Enter.
                text = text.ToLower();

                // A running search is not restarted in place. It is flagged to stop and the new
                // term is parked in the timer's Tag. Calls that arrive while busy overwrite the
                // Tag, so only the latest term is searched.
                if (_isBusy)
                {
                    // Cancel
                    _cancel = true;
                    _worker.CancelAsync();

                    // start cancellation timer, expecting worker to be finished after that
                    _cancelationTimer.Tag = text;
                    _cancelationTimer.Start();
                }
                else
                {
                    // Reset before starting so that a cancel left over from a previous run does
                    // not abort this search at its first check.
                    _cancel = false;
                    // The BeginUpdate that follows is matched by the EndUpdate in
                    // _worker_RunWorkerCompleted, which runs for both cancelled and completed
                    // searches.
                    IsBusy = true;

                    // Suspend updates
                    _qf.Form.List.BeginUpdate();

                    // Start worker
                    _worker.RunWorkerAsync(text);
                }
            }
        }

        /// <summary>
        /// Cancels current work.
        /// </summary>
        private void CancelWork(object sender, DoWorkEventArgs e)
        {
            // Clear
            _lastTerm = string.Empty;
            // LastTerm was cleared just above, so pressing Enter on the same text afterwards
            // starts a new search instead of choosing an entry from a partial list.

            // Marks the run as cancelled, which stops the completion handler from selecting a
            // first entry.
            e.Cancel = true;

            // Call cancel on all finders
            for (int i = 0; i < _qf.QuickFinders.Count; i++)
            {
                _qf.QuickFinders[i].PreviousOperationCanceled();
            }

            _cancel = false;
        }

        #endregion


        #region IDisposable Members

        public void Dispose()
        {
            // Work
            _worker.DoWork -= new DoWorkEventHandler(_worker_DoWork);
            _worker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(_worker_RunWorkerCompleted);
            _worker.Dispose();
            _worker = null;

            // Timer
            _cancelationTimer.Tick -= new EventHandler(_cancelationTimer_Tick);
            _cancelationTimer.Dispose();
            _cancelationTimer = null;
        }

        #endregion


        #region Events

        private void _worker_DoWork(object sender, DoWorkEventArgs e)
        {
            string text = e.Argument as string;
            List<QFItem> items;
            List<QFItem> newItems = new List<QFItem>();

            _filterPreviousMode = false;

            // Call find on all finders
            for (int i = 0; i < _qf.QuickFinders.Count; i++)
            {
                if (_cancel)
                {
                    CancelWork(sender, e);
                    return;
                }

                // _cancel is passed by reference so that a finder can see a cancel raised during
                // its own search, or raise one itself.
                items = _qf.QuickFinders[i].Find(text, ref _cancel);
                if (items != null)
                {
                    for (int j = 0; j < items.Count; j++)
                    {
                        if (_cancel)
                        {
                            CancelWork(sender, e);
                            return;
                        }

                        // Fill some vars for later use
                        newItems.Add(items[j]);
                    }
                }
            }

            // Set result & term
            e.Result = newItems;
            // LastTerm is only updated when every finder has finished without a cancel.
            _lastTerm = text;
        }

        private void _worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Busy state
            IsBusy = false;

            // Empty list and add the new items on the UI thread
            _qf.Form.List.Nodes.Clear();
            if (!e.Cancelled && e.Error == null)
            {
                List<QFItem> newItems = (List<QFItem>)e.Result;
                for (int i = 0; i < newItems.Count; i++)
                {
                    _qf.Form.List.AddQFItem(newItems[i]);
                }
            }

            // Resume updates, show one update with new items
            _qf.Form.List.EndUpdate();

            // Select first entry
            if (!e.Cancelled && _qf.Form.List.SelectedNodes.IsEmpty && !_qf.Form.List.Nodes.IsEmpty)
            {
                // Only on a finished run, with nothing selected yet and at least one result.
                _qf.Form.List.JumpTo(_qf.Form.List.Nodes[0], CustomControls.CustomTree.ShowNodeType.Top);
            }
        }

        private void _cancelationTimer_Tick(object sender, EventArgs e)
        {
            // Keeps polling until the worker has fully stopped. Starting it again earlier would
            // make BackgroundWorker.RunWorkerAsync throw.
            if (_worker.IsBusy)
            {
                return;
            }

            // The Tag is taken and the timer stopped before calling Find, because Find may start
            // the timer again with a newer term.
            string newText = _cancelationTimer.Tag as string;
            _cancelationTimer.Tag = null;
            _cancelationTimer.Stop();

            // Call "Find" again
            Find(newText);
        }

        #endregion
    }
}
