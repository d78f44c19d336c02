/*
 * Watches one directory with a FileSystemWatcher and raises Change after file activity settles.
 * Start merges the watcher's Changed, Created, Deleted and Renamed events into one stream,
 * throttles it, and calls OnChange on the thread pool. Stop disposes both the watcher and that
 * subscription. Both methods check IsEnabled before and after taking locker, and derived classes
 * can veto either step through OnBeforeStart or OnBeforeStop.
 */
using System;
using System.Concurrency;
using System.IO;
using System.Threading;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Web
{
	public class ClientResourceWatcher
	{
		private readonly object locker = new object();

		/// <summary>
		/// A burst of events with gaps under 400 ms produces a single Change, raised 400 ms after
		/// the last event.
		/// </summary>
		private static readonly TimeSpan ThrottleInterval = TimeSpan.FromMilliseconds(400.0);

		private FileSystemWatcher _fsw;

		private IDisposable _observer;

		public string Path { get; private set; }

		/// <summary>
		/// Tied to _fsw, so the watcher counts as running exactly while _fsw is set.
		/// </summary>
		public bool IsEnabled => _fsw != null;

		public ClientResourceWatcher(string path)
		{
			PrismNullArgumentException.VerifyNotNull(path, "path");
			Path = path;
		}

		public ClientResourceWatcher(string path, EventHandler changeCallback)
			: this(path)
		{
			PrismNullArgumentException.VerifyNotNull(changeCallback, "changeCallback");
			Change += changeCallback;
		}

		protected virtual bool OnBeforeStart()
		{
			return true;
		}

		protected virtual bool OnBeforeStop()
		{
			return true;
		}

		public void Start()
		{
			// Early exit without the lock; the check is repeated under the lock, so concurrent
			// Start calls create only one watcher.
			if (IsEnabled)
			{
				return;
			}
			bool lockTaken = false;
			try
			{
				Monitor.Enter(locker, ref lockTaken);
				if (IsEnabled || !OnBeforeStart())
				{
					return;
				}
				_fsw = new FileSystemWatcher(Path);
				_fsw.EnableRaisingEvents = true;
				_fsw.NotifyFilter = (NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite | NotifyFilters.CreationTime);
				// Rename events carry RenamedEventArgs, a subclass of FileSystemEventArgs; the
				// cast lets them merge with the other three streams.
				_observer = Observable.Merge(Observable.Merge(Observable.Merge(Observable.FromEvent<FileSystemEventHandler, FileSystemEventArgs>((EventHandler<FileSystemEventArgs> h) => new FileSystemEventHandler(delegate(object sender, FileSystemEventArgs e)
				{
					h(sender, e);
				}), delegate(FileSystemEventHandler fsHandler)
				{
					_fsw.Changed += fsHandler;
				}, delegate(FileSystemEventHandler fsHandler)
				{
					_fsw.Changed -= fsHandler;
				}), Observable.FromEvent<FileSystemEventHandler, FileSystemEventArgs>((EventHandler<FileSystemEventArgs> h) => new FileSystemEventHandler(delegate(object sender, FileSystemEventArgs e)
				{
					h(sender, e);
				}), delegate(FileSystemEventHandler fsHandler)
				{
					_fsw.Created += fsHandler;
				}, delegate(FileSystemEventHandler fsHandler)
				{
					_fsw.Created -= fsHandler;
				})), Observable.FromEvent<FileSystemEventHandler, FileSystemEventArgs>((EventHandler<FileSystemEventArgs> h) => new FileSystemEventHandler(delegate(object sender, FileSystemEventArgs e)
				{
					h(sender, e);
				}), delegate(FileSystemEventHandler fsHandler)
				{
					_fsw.Deleted += fsHandler;
				}, delegate(FileSystemEventHandler fsHandler)
				{
					_fsw.Deleted -= fsHandler;
				})), (IObservable<IEvent<FileSystemEventArgs>>)Observable.FromEvent<RenamedEventHandler, RenamedEventArgs>((EventHandler<RenamedEventArgs> h) => new RenamedEventHandler(delegate(object sender, RenamedEventArgs e)
				{
					h(sender, e);
				}), delegate(RenamedEventHandler fsHandler)
				{
					_fsw.Renamed += fsHandler;
				}, delegate(RenamedEventHandler fsHandler)
				{
					_fsw.Renamed -= fsHandler;
				})).Throttle(ThrottleInterval).ObserveOn(Scheduler.ThreadPool)
					.SubscribeOn(Scheduler.ThreadPool)
					.Subscribe(delegate
					{
						// Event arguments are discarded, so subscribers learn only that something
						// changed.
						OnChange();
					});
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(locker);
				}
			}
		}

		public void Stop()
		{
			if (IsEnabled)
			{
				bool lockTaken = false;
				try
				{
					Monitor.Enter(locker, ref lockTaken);
					// If OnBeforeStop returns false, the watcher keeps running.
					if (IsEnabled && OnBeforeStop())
					{
						_fsw.EnableRaisingEvents = false;
						_fsw.Dispose();
						_fsw = null;
						_observer.Dispose();
						_observer = null;
					}
				}
				finally
				{
					if (lockTaken)
					{
						Monitor.Exit(locker);
					}
				}
			}
		}

		public event EventHandler Change;

		/// <summary>
		/// Raised with EventArgs.Empty from a thread-pool thread, not from the thread that called
		/// Start.
		/// </summary>
		protected virtual void OnChange()
		{
			if (this.Change != null)
			{
				this.Change(this, EventArgs.Empty);
			}
		}
	}
}
