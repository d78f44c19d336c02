// Stand-in for Reactive Extensions v1 (System.CoreEx): System.Concurrency schedulers, handing on
// to the System.Reactive schedulers.
using Rx = System.Reactive.Concurrency;

namespace System.Concurrency
{
    /// <summary>
    /// Where and when scheduled work runs.
    /// </summary>
    public interface IScheduler
    {
        DateTimeOffset Now { get; }

        IDisposable Schedule(Action action);

        IDisposable Schedule(Action action, TimeSpan dueTime);
    }

    public static class Scheduler
    {
        private static readonly IScheduler _threadPool = new ReactiveScheduler(Rx.ThreadPoolScheduler.Instance);
        private static readonly IScheduler _newThread = new ReactiveScheduler(Rx.NewThreadScheduler.Default);

        /// <summary>Runs work on the .NET thread pool.</summary>
        public static IScheduler ThreadPool
        {
            get { return _threadPool; }
        }

        /// <summary>Runs each piece of work on a new thread.</summary>
        public static IScheduler NewThread
        {
            get { return _newThread; }
        }
    }

    internal sealed class ReactiveScheduler : IScheduler
    {
        internal readonly Rx.IScheduler Inner;

        internal ReactiveScheduler(Rx.IScheduler inner)
        {
            Inner = inner;
        }

        public DateTimeOffset Now
        {
            get { return Inner.Now; }
        }

        public IDisposable Schedule(Action action)
        {
            return Rx.Scheduler.Schedule(Inner, action);
        }

        public IDisposable Schedule(Action action, TimeSpan dueTime)
        {
            return Rx.Scheduler.Schedule(Inner, dueTime, action);
        }

        internal static Rx.IScheduler Of(IScheduler scheduler)
        {
            ReactiveScheduler s = scheduler as ReactiveScheduler;
            if (s == null)
            {
                throw new ArgumentException("Unknown scheduler.", "scheduler");
            }
            return s.Inner;
        }
    }
}
