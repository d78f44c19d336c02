/*
 * Wraps a FileSystemWatcher so that its Changed, Created, Deleted and Renamed notifications are
 * collected into batches and re-raised from a thread-pool thread. InitObserver merges the four
 * watcher events into one Rx stream and buffers it by time or count. Each batch goes to
 * OnFileSystemEvents, which drops repeats and raises the matching typed event and then AnyChange
 * for each entry. Turning EnableRaisingEvents on builds the subscription, and changing BufferTime
 * or BufferSize rebuilds it. Path, Filter, IncludeSubdirectories and NotifyFilter pass straight
 * through to the inner watcher.
 */
using System;
using System.Collections.Generic;
using System.Concurrency;
using System.Runtime.CompilerServices;
namespace System.IO
{
    /// <summary>
    /// Will observe up to bufferSize events at a time or watch events as they happen for bufferTime.
    /// This serves to only transmit valuble file events that really need observation.
    /// </summary>
    public class BufferedFileSystemWatcher : IDisposable
    {

        /// <summary>
        /// Inner watcher that produces the raw events; it is created in the parameterless
        /// constructor, which every other constructor chains to.
        /// </summary>
        private FileSystemWatcher _fsw;

        /// <summary>
        /// Current Rx subscription; null until InitObserver runs and again after raising is
        /// disabled or the object is disposed.
        /// </summary>
        private IDisposable _observer;

        private TimeSpan _bufferTime;

        /// <summary>
        /// Largest number of events in one batch; a batch is flushed once it reaches this count,
        /// even if the buffer time has not elapsed.
        /// </summary>
        private Int32 _bufferSize;


        [MethodImpl(MethodImplOptions.NoInlining)]
        public BufferedFileSystemWatcher()
        {

            // Default flush interval: events are collected for 200 ms before being delivered as
            // one batch.
            this._bufferTime = TimeSpan.FromMilliseconds(200);

            // Default count cap of 262,144 events (1024 × 256) per batch.
            this._bufferSize = 1024 * 256;

            _fsw = new FileSystemWatcher();


        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BufferedFileSystemWatcher(String path)
            : this()
        {

            _fsw.Path = path;

        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public BufferedFileSystemWatcher(String path, String filter)
            : this(path)
        {

            _fsw.Filter = filter;

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BufferedFileSystemWatcher(String path, TimeSpan bufferTime)
            : this(path)
        {

            this._bufferTime = bufferTime;

        }


        /// <summary>
        /// Chains through (path, bufferTime) and then (path), so the path, time and size are all
        /// set, while the filter keeps the watcher's own default.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BufferedFileSystemWatcher(String path, TimeSpan bufferTime, Int32 bufferSize)
            : this(path, bufferTime)
        {

            this._bufferSize = bufferSize;

        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitObserver()
        {

            // Drops any earlier subscription first, so that rebuilding the pipeline does not leave
            // two handler sets attached to the watcher.
            if (this._observer != null)
            {
                this._observer.Dispose();
            }

            // The Renamed stream is cast to the shared FileSystemEventArgs type so it can be
            // merged; its entries still carry RenamedEventArgs at runtime, which
            // OnFileSystemEvents checks. Batches run on the thread pool, so every public event is
            // raised there and not on the thread that enabled the watcher.
            this._observer = Observable.Merge(Observable.Merge(Observable.Merge(Observable.FromEvent<FileSystemEventHandler, FileSystemEventArgs>(h => new FileSystemEventHandler((sender, e) => h(sender, e)), fsHandler => _fsw.Changed += fsHandler, fsHandler => _fsw.Changed -= fsHandler), Observable.FromEvent<FileSystemEventHandler, FileSystemEventArgs>(h => new FileSystemEventHandler((sender, e) => h(sender, e)), fsHandler => _fsw.Created += fsHandler, fsHandler => _fsw.Created -= fsHandler)), Observable.FromEvent<FileSystemEventHandler, FileSystemEventArgs>(h => new FileSystemEventHandler((sender, e) => h(sender, e)), fsHandler => _fsw.Deleted += fsHandler, fsHandler => _fsw.Deleted -= fsHandler)), (IObservable<IEvent<FileSystemEventArgs>>)Observable.FromEvent<RenamedEventHandler, RenamedEventArgs>(h => new RenamedEventHandler((sender, e) => h(sender, e)), fsHandler => _fsw.Renamed += fsHandler, fsHandler => _fsw.Renamed -= fsHandler))
                .BufferWithTimeOrCount(this._bufferTime, this._bufferSize)
                .ObserveOn(Scheduler.ThreadPool)
                .SubscribeOn(Scheduler.ThreadPool).Subscribe(l => OnFileSystemEvents(l));
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnFileSystemEvents(IList<IEvent<FileSystemEventArgs>> changes)
        {
            
            try
            {
                // A time-based flush can deliver an empty list when nothing happened during the
                // interval, and such a batch is ignored.
                if (changes.Count == 0)
                {
                    return;
                }

                var changes2 = new List<FileSystemEventArgs>();
                // Records which path-and-change-type keys have already been kept from this batch.
                var tracking = new Dictionary<string, Boolean>();
                // Walks the batch from newest to oldest, so each duplicate keeps its last
                // occurrence. Example: [Changed a, Changed b, Changed a] yields [Changed b,
                // Changed a].
                for (int x = changes.Count -1; x > -1 ; x--)
                {


                    var item = changes[x].EventArgs;
                    // The key joins the full path and the numeric change type, so a Created and a
                    // Changed event for the same file both survive, but two Changed events
                    // collapse into one.
                    var key = item.FullPath + "***" + ((int)item.ChangeType);
                    if (tracking.ContainsKey(key))
                    {
                        continue;
                    }
                    //since we are working backward make sure that we insert this item at 0
                    //so it will be in correct order
                    changes2.Insert(0, item);
                    tracking[key] = true;

                }

                foreach (var change in changes2)
                {
                    switch (change.ChangeType)
                    {
                        case WatcherChangeTypes.Changed:
                            this.OnChanged(change);
                            break;
                        case WatcherChangeTypes.Renamed:
                            // A Renamed entry whose args are not RenamedEventArgs raises no
                            // Renamed event, yet still reaches AnyChange below.
                            if (change is RenamedEventArgs)
                            {
                                this.OnRenamed((RenamedEventArgs)change);
                            }
                            break;
                        case WatcherChangeTypes.Deleted:
                            this.OnDeleted(change);
                            break;
                        case WatcherChangeTypes.Created:
                            this.OnCreated(change);
                            break;
                        default:
                            break;
                    }



                    // Raised for every kept entry, after its typed event, including entries whose
                    // change type matched no case.
                    this.OnAnyChange(change);
                }
            }
            catch (Exception e)
            {
                // Any exception thrown here, including one thrown by a subscriber's handler, is
                // logged, and the rest of that batch is skipped.
                Prism.Runtime.Base.Tools.Logger.Instance.AppendException(e, "BufferedFileSystemWatcher.OnFileSystemEvents");
            }

        }



        public Boolean EnableRaisingEvents
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._fsw.EnableRaisingEvents;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {

                // Enabling rebuilds the subscription each time, even when it is already active.
                if (value)
                {
                    this.InitObserver();
                }
                else
                {
                    // Disabling disposes the subscription, which detaches the handlers from the
                    // watcher before its own raising is turned off.
                    if (this._observer != null)
                    {
                        this._observer.Dispose();
                        this._observer = null;
                    }
                }
                this._fsw.EnableRaisingEvents = value;
            }
        }

        public String Filter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._fsw.Filter;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._fsw.Filter = value;
            }
        }


        public Boolean IncludeSubdirectories
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._fsw.IncludeSubdirectories;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._fsw.IncludeSubdirectories = value;
            }
        }


        public NotifyFilters NotifyFilter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._fsw.NotifyFilter;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._fsw.NotifyFilter = value;
            }
        }



        public String Path
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._fsw.Path;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._fsw.Path = value;
            }
        }


        public TimeSpan BufferTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _bufferTime;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Setting the time rebuilds the pipeline right away, whether or not raising is
                // currently enabled.
                this._bufferTime = value;
                this.InitObserver();
            }
        }

        public Int32 BufferSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _bufferSize;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Setting the size rebuilds the pipeline right away, just as BufferTime does.
                this._bufferSize = value;
                this.InitObserver();
            }
        }



        public event FileSystemEventHandler AnyChange;

        public event FileSystemEventHandler Changed;
       
        
        public event FileSystemEventHandler Created;

        public event FileSystemEventHandler Deleted;


        public event RenamedEventHandler Renamed;


        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnAnyChange(FileSystemEventArgs e)
        {
            // With no subscribers the entry is skipped silently; the other On* raisers follow the
            // same null check.
            if (this.AnyChange != null)
            {
                this.AnyChange(this, e);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnChanged(FileSystemEventArgs e)
        {
            if (this.Changed != null)
            {
                this.Changed(this, e);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnCreated(FileSystemEventArgs e)
        {
            if (this.Created != null)
            {
                this.Created(this, e);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnDeleted(FileSystemEventArgs e)
        {
            if (this.Deleted != null)
            {
                this.Deleted(this, e);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnRenamed(RenamedEventArgs e)
        {
            if (this.Renamed != null)
            {
                this.Renamed(this, e);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // Raising is stopped before the watcher is disposed, and the Rx subscription is
            // disposed after that.
            this._fsw.EnableRaisingEvents = false;
            this._fsw.Dispose();
            if (this._observer != null)
            {
                // Disposing the subscription removes the handlers it attached to the watcher's
                // events.
                this._observer.Dispose();
            }
            this._observer = null;

        }
    }
}
