// Stand-in for Reactive Extensions v1 (System.Reactive 1.0): the v1 Observable operators the code
// calls, handing on to System.Reactive.Linq.Observable.
using System.Collections.Generic;
using RxObservable = System.Reactive.Linq.Observable;

namespace System.Concurrency
{
    public static class Observable
    {
        /// <summary>One value (0) after dueTime, then completes.</summary>
        public static IObservable<long> Timer(TimeSpan dueTime, IScheduler scheduler)
        {
            return RxObservable.Timer(dueTime, ReactiveScheduler.Of(scheduler));
        }

        /// <summary>Subscribes to the source again each time it completes.</summary>
        public static IObservable<T> Repeat<T>(this IObservable<T> source)
        {
            return RxObservable.Repeat(source);
        }

        public static IObservable<T> ObserveOn<T>(this IObservable<T> source, IScheduler scheduler)
        {
            return RxObservable.ObserveOn(source, ReactiveScheduler.Of(scheduler));
        }

        public static IObservable<T> SubscribeOn<T>(this IObservable<T> source, IScheduler scheduler)
        {
            return RxObservable.SubscribeOn(source, ReactiveScheduler.Of(scheduler));
        }

        /// <summary>Passes a value on only after dueTime has gone by with no newer value.</summary>
        public static IObservable<T> Throttle<T>(this IObservable<T> source, TimeSpan dueTime)
        {
            return RxObservable.Throttle(source, dueTime);
        }

        public static IObservable<T> Merge<T>(this IObservable<T> first, IObservable<T> second)
        {
            return RxObservable.Merge(first, second);
        }

        /// <summary>Batches values by time window or count, whichever comes first; empty windows give empty lists.</summary>
        public static IObservable<IList<T>> BufferWithTimeOrCount<T>(this IObservable<T> source, TimeSpan timeSpan, int count)
        {
            return RxObservable.Buffer(source, timeSpan, count);
        }

        /// <summary>Each raise of the event becomes an IEvent; subscribing attaches the handler, disposing detaches it.</summary>
        public static IObservable<IEvent<TEventArgs>> FromEvent<TDelegate, TEventArgs>(Func<EventHandler<TEventArgs>, TDelegate> conversion, Action<TDelegate> addHandler, Action<TDelegate> removeHandler)
            where TEventArgs : EventArgs
        {
            return RxObservable.Select(
                RxObservable.FromEventPattern<TDelegate, TEventArgs>(conversion, addHandler, removeHandler),
                e => (IEvent<TEventArgs>)new Event<TEventArgs>(e.Sender, e.EventArgs));
        }

        /// <summary>The event named eventName of target (found by reflection), as an observable of its raises.</summary>
        public static IObservable<IEvent<TEventArgs>> FromEvent<TEventArgs>(object target, string eventName)
            where TEventArgs : EventArgs
        {
            return RxObservable.Select(
                RxObservable.FromEventPattern<TEventArgs>(target, eventName),
                e => (IEvent<TEventArgs>)new Event<TEventArgs>(e.Sender, e.EventArgs));
        }
    }
}
