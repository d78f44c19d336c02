/*
 * Runs repeating callbacks on WPF DispatcherTimers and tracks them by key in two static
 * collections shared by all callers. Every Run overload funnels into the last one, which fills in
 * the default priority, dispatcher, key and tag. It then stops any timer already registered under
 * that key and starts a new one whose Tag carries the key, user tag and callbacks. Each tick
 * passes the tag to the callback, and the timer keeps going while the callback returns true.
 * Returning false, or calling Kill with the key, stops and unregisters the timer and then passes
 * the same tag to the optional kill callback.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using System.Security.Permissions;
using System.Runtime.CompilerServices;

namespace Prism.Runtime.Base
{
    public static class TimerService
    {
        #region fields
        /// <summary>
        /// Holds a reference to each registered timer. Run adds entries and StopTimer removes them,
        /// in step with _map.
        /// </summary>
        static List<DispatcherTimer> _timers = new List<DispatcherTimer>();
        /// <summary>
        /// Maps each key to its timer. A key is present only while its timer is registered, which
        /// is exactly what IsRunning reports.
        /// </summary>
        static Dictionary<object, DispatcherTimer> _map = new Dictionary<object, DispatcherTimer>();
        #endregion


        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsRunning(object key)
        {
            return _map.ContainsKey(key);
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static object GetTag(object key)
        {
            DispatcherTimer t;
            // Returns null both when no timer is registered under the key and when the timer was
            // started with a null tag, so callers cannot tell these cases apart.
            if (!_map.TryGetValue(key, out t))
            {
                return null;
            }
            return ((timerTag)t.Tag).tag;
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static void Kill(object key)
        {
            DispatcherTimer t;
            if (!_map.TryGetValue(key, out t))
            {
                return;
            }
            // Because Kill goes through StopTimer, it also fires the timer's kill callback, if
            // there is one. An unknown key is ignored.
            StopTimer(t);
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static void RunOnce(TimeSpan interval, Action callback)
        {
            // A fresh Guid key never matches an existing entry, so RunOnce never replaces another
            // timer. Since the key is not returned, the caller cannot kill it early either.
            object key = Guid.NewGuid();
            // Dispatcher.CurrentDispatcher binds the timer to the calling thread's dispatcher,
            // creating one if the thread has none. Ticks arrive only while that thread runs a
            // dispatcher loop.
            Run(interval, DispatcherPriority.Background, Dispatcher.CurrentDispatcher, 
                o => { 
                    callback(); 
                    // Returning false makes TimerTick stop the timer after its first tick, so the
                    // callback runs once, one interval after the start.
                    return false; 
                }, null, key, null);
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static void Run(TimeSpan interval, TimerServiceHandler callback)
        {
            // Using the callback as the key means that running the same delegate again replaces
            // its live timer instead of adding a second one.
            Run(interval, DispatcherPriority.Background, Dispatcher.CurrentDispatcher, callback, null, callback, null);
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static void Run(TimeSpan interval, TimerServiceHandler callback, Action<object> killcallback)
        {
            Run(interval, DispatcherPriority.Background, Dispatcher.CurrentDispatcher, callback, killcallback, callback, null);
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static void Run(TimeSpan interval, TimerServiceHandler callback, Dispatcher dispatcher)
        {
            Run(interval, DispatcherPriority.Background, dispatcher, callback, null, callback, null);
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static void Run(TimeSpan interval, TimerServiceHandler callback, Action<object> killcallback, Dispatcher dispatcher)
        {
            Run(interval, DispatcherPriority.Background, dispatcher, callback, killcallback, callback, null);
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static void Run(TimeSpan interval, TimerServiceHandler callback, Dispatcher dispatcher, object key)
        {
            Run(interval, DispatcherPriority.Background, dispatcher, callback, null, key, null);
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static void Run(TimeSpan interval, TimerServiceHandler callback, Action<object> killcallback, Dispatcher dispatcher, object key)
        {
            Run(interval, DispatcherPriority.Background, dispatcher, callback, killcallback, key, null);
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static void Run(TimeSpan interval, TimerServiceHandler callback, Dispatcher dispatcher, object key, object tag)
        {
            Run(interval, DispatcherPriority.Background, dispatcher, callback, null, key, tag);
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static void Run(TimeSpan interval, TimerServiceHandler callback, Action<object> killcallback, Dispatcher dispatcher, object key, object tag)
        {
            Run(interval, DispatcherPriority.Background, dispatcher, callback, killcallback, key, tag);
        }


        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static void Run(TimeSpan interval, TimerServiceHandler callback, object key, object tag)
        {
            Run(interval, DispatcherPriority.Background, Dispatcher.CurrentDispatcher, callback, null, key, tag);
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static void Run(TimeSpan interval, TimerServiceHandler callback, Action<object> killcallback, object key, object tag)
        {
            Run(interval, DispatcherPriority.Background, Dispatcher.CurrentDispatcher, callback, killcallback, key, tag);
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static void Run(TimeSpan interval, TimerServiceHandler callback, object key)
        {
            Run(interval, DispatcherPriority.Background, Dispatcher.CurrentDispatcher, callback, null, key, null);
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static void Run(TimeSpan interval, TimerServiceHandler callback, Action<object> killcallback, object key)
        {
            Run(interval, DispatcherPriority.Background, Dispatcher.CurrentDispatcher, callback, killcallback, key, null);
        }


        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static void Run(TimeSpan interval, DispatcherPriority priority, TimerServiceHandler callback)
        {
            // This six-argument call resolves to the overload taking a key and a tag, with the
            // callback as key and no tag.
            Run(interval, priority, Dispatcher.CurrentDispatcher, callback, callback, null);
        }


        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static void Run(TimeSpan interval, DispatcherPriority priority, TimerServiceHandler callback, object key, object tag)
        {
            Run(interval, priority, Dispatcher.CurrentDispatcher, callback, null, key, tag);
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static void Run(TimeSpan interval, DispatcherPriority priority, TimerServiceHandler callback, Action<object> killcallback, object key)
        {
            Run(interval, priority, Dispatcher.CurrentDispatcher, callback, killcallback, key, null);
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static void Run(TimeSpan interval, DispatcherPriority priority, TimerServiceHandler callback, object key)
        {
            Run(interval, priority, Dispatcher.CurrentDispatcher, callback, null, key, null);
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static void Run(TimeSpan interval, DispatcherPriority priority, Dispatcher dispatcher, TimerServiceHandler callback, object key)
        {
            Run(interval, priority, dispatcher, callback, null, key, null);
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static void Run(TimeSpan interval, DispatcherPriority priority, Dispatcher dispatcher, TimerServiceHandler callback, Action<object> killcallback, object key)
        {
            Run(interval, priority, dispatcher, callback, killcallback, key, null);
        }


        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static void Run(TimeSpan interval, DispatcherPriority priority, Dispatcher dispatcher, TimerServiceHandler callback, object key, object tag)
        {
            Run(interval, priority, dispatcher, callback, null, key, tag);
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static void Run(TimeSpan interval, DispatcherPriority priority, Dispatcher dispatcher, TimerServiceHandler callback, Action<object> killcallback, object key, object tag)
        {
            // A null callback is ignored and nothing is registered.
            if (callback == null)
            {
                return;
            }
            if (key == null)
            {
                // A null key falls back to the callback delegate, so overloads without a key still
                // get a stable identity.
                key = callback;
            }
            // Killing first ensures _map.Add below never meets a duplicate key. The old timer's
            // kill callback runs before the new timer exists.
            Kill(key);
            // TimerTick is the one tick handler for every timer; it finds the right callback
            // through the timer's Tag.
            DispatcherTimer timer = new DispatcherTimer(interval, priority, TimerTick, dispatcher);
            // The timerTag struct is boxed into Tag. StopTimer and TimerTick unbox copies and only
            // read them.
            timer.Tag = new timerTag(key, tag, callback, killcallback);
            _timers.Add(timer);
            _map.Add(key, timer);
            timer.Start();
        }

        #region PrivateMethods

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        static void StopTimer(DispatcherTimer timer)
        {
            // The key comes from the tag rather than a parameter, so the same path serves Kill and
            // a callback that returns false.
            timerTag pair = (timerTag)timer.Tag;
            timer.Stop();
            _timers.Remove(timer);
            _map.Remove(pair.key);
            // Both collections are cleared before the kill callback runs, so inside that callback
            // IsRunning reports false and Run can reuse the key.
            if (pair.killcallback != null)
            {
                pair.killcallback(pair.tag);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        static void TimerTick(object sender, EventArgs e)
        {
            // The sender is the timer raising Tick. Every timer here is created with this handler
            // and a timerTag, so the cast and unbox hold.
            DispatcherTimer timer = sender as DispatcherTimer;
            timerTag pair = (timerTag)timer.Tag;

            // Skips the callback when the key is no longer registered, for example after the timer
            // was killed.
            if (!_map.ContainsKey(pair.key))
            {
                return;
            }
            // The return value decides the timer's life: true keeps it ticking at the same
            // interval, false stops and unregisters it. An exception from the callback is not
            // caught here, and the timer stays registered.
            if (!pair.callback(pair.tag))
            {
                StopTimer(timer);
            }
        }

        #endregion

        #region Nested

        /// <summary>
        /// Carries everything that ticking and stopping need. The key is kept so StopTimer can
        /// remove the matching _map entry.
        /// </summary>
        internal struct timerTag
        {
            #region fields
            internal object key;
            internal object tag;
            internal TimerServiceHandler callback;
            internal Action<object> killcallback;
            #endregion

            #region Construction

            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            internal timerTag(object key, object tag, TimerServiceHandler callback, Action<object> killcallback)
            {
                this.tag = tag;
                this.key = key;
                this.callback = callback;
                this.killcallback = killcallback;
            }
            #endregion
        }

        #endregion
    }
}
