/*
 * Merges the Changed, Created, Deleted and Renamed events of a wrapped FileSystemWatcher into one
 * Rx stream and raises a single argument-free Changed event once that stream has been quiet for
 * the throttle time. The pass-through properties configure the inner watcher directly. Setting
 * EnableRaisingEvents to true builds the subscription and setting it to false tears it down.
 * Changing ThrottleTime rebuilds the subscription. For example, with the default 200 ms, three
 * file events 50 ms apart produce one Changed event about 200 ms after the last of them.
 */
using System;
using System.Concurrency;

namespace System.IO
{
    /// <summary>
    /// FileSystemWatcher with throttle capabilities and circumvent the fsw change event firing multiple update events
    /// for a singular changed event. When a new event is fired during time tT after a throttle triggered event occurs, delay the
    /// firing of the throttle event by tT.
    /// </summary>
    public class ThrottledFileSystemWatcher : IDisposable
    {
        private FileSystemWatcher _fsw;
        private IDisposable _observer;
        private TimeSpan _throttleTime;

        public ThrottledFileSystemWatcher()
        {
            // Default quiet period; the path-and-throttle-time constructor chains through here and
            // then overwrites it.
            _throttleTime = TimeSpan.FromMilliseconds(200);
            _fsw = new FileSystemWatcher();
        }

        public ThrottledFileSystemWatcher(string path)
            : this()
        {
            _fsw.Path = path;
        }

        public ThrottledFileSystemWatcher(string path, string filter)
            : this(path)
        {
            _fsw.Filter = filter;
        }

        public ThrottledFileSystemWatcher(string path, TimeSpan throttleTime)
            : this(path)
        {
            _throttleTime = throttleTime;
        }

        /// <summary>
        /// Throttle drops each event that is followed by another within _throttleTime, so
        /// subscribers are notified only after activity stops. The notification runs on a thread
        /// pool thread.
        /// </summary>
        private void InitObserver()
        {
            // Disposing the previous subscription unhooks its four watcher handlers, so rebuilding
            // never leaves two throttled streams each raising Changed.
            if (_observer != null) _observer.Dispose();
            //  with Rx this is complicated.
            _observer = Observable
                .FromEvent<FileSystemEventHandler, FileSystemEventArgs>(h => (sender, e) => h(sender, e),
                    h => _fsw.Changed += h,
                    h => _fsw.Changed -= h)
                .Merge(Observable
                    .FromEvent<FileSystemEventHandler, FileSystemEventArgs>(h => (sender, e) => h(sender, e),
                        h => _fsw.Created += h,
                        h => _fsw.Created -= h))
                .Merge(Observable
                    .FromEvent<FileSystemEventHandler, FileSystemEventArgs>(h => (sender, e) => h(sender, e),
                        h => _fsw.Deleted += h,
                        h => _fsw.Deleted -= h))
                .Merge(Observable
                    .FromEvent<RenamedEventHandler, RenamedEventArgs>(h => (sender, e) => h(sender, e),
                        h => _fsw.Renamed += h,
                        h => _fsw.Renamed -= h))
                .Throttle(_throttleTime)
                .ObserveOn(Scheduler.ThreadPool) // just in case receiving has a blocking function, nevertheless.
                .SubscribeOn(Scheduler.ThreadPool)
                .Subscribe(l => OnChange());

            _fsw.Changed += _fsw_Changed;
        }

        private void _fsw_Changed(object sender, FileSystemEventArgs e)
        {
        }

        public bool EnableRaisingEvents
        {
            get
            {
                return _fsw.EnableRaisingEvents;
            }

            set
            {
                // The subscription is attached before the inner watcher is switched on, so events
                // raised right after enabling already reach a handler.
                if (value) InitObserver();
                else if (_observer != null)
                {
                    _observer.Dispose();
                    _observer = null;
                }
                _fsw.EnableRaisingEvents = value;
            }
        }

        public string Filter
        {
            get
            {
                return _fsw.Filter;
            }

            set
            {
                _fsw.Filter = value;
            }
        }

        public bool IncludeSubdirectories
        {
            get
            {
                return _fsw.IncludeSubdirectories;
            }

            set
            {
                _fsw.IncludeSubdirectories = value;
            }
        }

        public NotifyFilters NotifyFilter
        {
            get
            {
                return _fsw.NotifyFilter;
            }

            set
            {
                _fsw.NotifyFilter = value;
            }
        }

        public string Path
        {
            get
            {
                return _fsw.Path;
            }

            set
            {
                _fsw.Path = value;
            }
        }

        public TimeSpan ThrottleTime
        {
            get
            {
                return _throttleTime;
            }

            set
            {
                _throttleTime = value;
                // Throttle reads the interval once when the chain is built, so a new value takes
                // effect only through this rebuild.
                InitObserver();
            }
        }

        /// <summary>
        /// Carries only EventArgs.Empty; which files changed, and how, is not passed on.
        /// </summary>
        public event EventHandler Changed;

        protected void OnChange()
        {
            if (Changed != null)
            {
                Changed(this, EventArgs.Empty);
            }
        }

        public void Dispose()
        {
            // Stopping the watcher first means no new file events arrive while the watcher and the
            // subscription are being disposed.
            _fsw.EnableRaisingEvents = false;
            _fsw.Dispose();
            if (_observer != null) _observer.Dispose();
            _observer = null;
        }
    }
}
