/*
 * An observable collection that adds a filtered and sorted view, bulk adding, predicate-based
 * removal and a freeze mode that batches notifications. While frozen, OnCollectionChanged and
 * OnPropertyChanged queue their event args instead of raising them. UnFreeze clears the flag on
 * the dispatcher's thread and can replay the queued collection changes first, then the property
 * changes. Each raised collection change is followed by a ViewedCollection property change, as are
 * Filter and Sorter assignments, so bindings to the view refresh. AddRange wraps its adds in a
 * freeze, so its events arrive only after every item is in.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Windows.Threading;
using System.Threading;
using System.Linq;


namespace Prism.Runtime.Base.ObjectModel
{
    [Obfuscation(Exclude=true, ApplyToMembers=true)]
    public class BindableCollection<T> : ObservableCollection<T>, IManagedNotifyPropertyChanged {
        private bool _freezed;
        private Comparison<T> _sorter;
        private CollectionComparer _comparer;
        private Predicate<T> _filter;
        /// <summary>
        /// Queued property-change args while frozen, with at most one entry per property name; null
        /// before the first Freeze and after UnFreeze.
        /// </summary>
        private List<PropertyChangedEventArgs> _freezedPropertyChangedArgs;
        /// <summary>
        /// Queued collection-change args while frozen, kept in arrival order so a replay matches
        /// the order of the edits.
        /// </summary>
        private List<NotifyCollectionChangedEventArgs> _freezedCollectionChangedArgs;
        private bool _isAsync;
        private SynchronizationContext _synchronizationContext;

        public BindableCollection() {
            _synchronizationContext = SynchronizationContext.Current;
        }

        public BindableCollection(IEnumerable<T> items)
        {
            _synchronizationContext = SynchronizationContext.Current;
            if (items != null) {
                AddRange(items);
            }
        }

        /// <summary>
        /// Builds a lazy query that filters first and then sorts stably by Sorter. Example: items
        /// 3, 1, 2 with filter x &gt; 1 and an ascending sorter yield 2, 3.
        /// </summary>
        public IEnumerable<T> ViewedCollection
        {
            get {
                IEnumerable<T> viewedCollection = this;
                if (_filter != null) {
                    // The lambda checks _filter again because the query runs lazily and Filter may
                    // have been cleared by then.
                    viewedCollection = viewedCollection.Where(item => _filter == null || _filter(item));
                }
                if (_sorter != null) {
                    if (_comparer == null) {
                        // Created once and reused; it holds the collection, not the delegate, and
                        // reads Sorter on every comparison, so replacing Sorter needs no new
                        // comparer.
                        _comparer = new CollectionComparer(this);
                    }
                    viewedCollection = viewedCollection.OrderBy(item => item, _comparer);
                }
                return viewedCollection;
            }
        }

        public bool IsEmpty {
            get {
                return this.Count == 0;
            }
        }

        public bool IsFreezed
        {
            get { return _freezed; }
        }

        public bool IsAsync
        {
            get { return _isAsync; }
            protected set { _isAsync = value; }
        }

        public Predicate<T> Filter
        {
            get { return _filter; }
            set
            {
                _filter = value;
                // Raises a change for ViewedCollection, not for Filter, so views bound to the
                // filtered result refresh; while frozen it is queued.
                this.OnPropertyChanged(BindableObject.GetPropertyChangedEventArgs("ViewedCollection"));
            }
        }

        public Comparison<T> Sorter
        {
            get { return _sorter; }
            set
            {
                this._sorter = value;
                this.OnPropertyChanged(BindableObject.GetPropertyChangedEventArgs("ViewedCollection"));
            }
        }

        public void InvalidateViewedCollection()
        {
            this.RaisePropertyChanged(BindableObject.GetPropertyChangedEventArgs("ViewedCollection"));
        }

        /// <summary>
        /// Each call starts new, empty queues, so calling Freeze again while frozen drops any
        /// notifications already queued.
        /// </summary>
        public void Freeze()
        {
            this._freezed = true;
            this._freezedPropertyChangedArgs = new List<PropertyChangedEventArgs>();
            this._freezedCollectionChangedArgs = new List<NotifyCollectionChangedEventArgs>();
        }

        public void UnFreeze(bool raiseEvents)
        {
            // Uses the calling thread's dispatcher, which WPF creates for that thread if it has
            // none, so from a worker thread this is not the UI dispatcher.
            this.UnFreeze(Dispatcher.CurrentDispatcher, raiseEvents);
        }

        /// <summary>
        /// Returns at once when not frozen. Otherwise the state change and replay run synchronously
        /// on the dispatcher's thread, through Invoke at Send priority when called from another
        /// thread.
        /// </summary>
        public void UnFreeze(Dispatcher dispatcher, bool raiseEvents)
        {
            if (!this._freezed) return;
            if (dispatcher == null) dispatcher = Dispatcher.CurrentDispatcher;
            Action action = delegate
            {
                this._freezed = false;
                if (raiseEvents)
                {
                    // The overrides run again with the flag cleared, so each replayed collection
                    // change also raises ViewedCollection.
                    this._freezedCollectionChangedArgs.ForEach(e => this.OnCollectionChanged(e));
                    this._freezedPropertyChangedArgs.ForEach(e => this.OnPropertyChanged(e));
                }
                this._freezedPropertyChangedArgs = null;
                this._freezedCollectionChangedArgs = null;
            };
            if (!dispatcher.CheckAccess())
                dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, action);
            else
                action();
        }

        public void ForEach(Action<T> action)
        {
            if (action == null) return;
            foreach(T item in this) {
                action.Invoke(item);
            }
        }

        /// <summary>
        /// A null sequence returns at once; an empty one freezes and unfreezes without raising
        /// anything. Each added item queues one event, and all of them are raised in order after
        /// the last add.
        /// </summary>
        public void AddRange(IEnumerable<T> e)
        {
            if (e == null) return;
            this.Freeze();
            foreach (var item in e)
            {
                base.Add(item);
            }
            this.UnFreeze(true);
        }

        /// <summary>
        /// The index is counted alongside the enumeration, and the loop breaks right after RemoveAt
        /// so the enumerator never advances over the changed collection. Returns false for a null
        /// predicate or when nothing matches.
        /// </summary>
        public bool RemoveFirst(Predicate<T> predicate) {
            if (predicate == null) return false;
            bool result = false;
            int i = 0;
            foreach(T item in this) {
                if (predicate(item)) {
                    result = true;
                    this.RemoveAt(i);
                    break;
                }
                i++;
            }
            return result;
        }

        public void RemoveAll(Predicate<T> predicate)
        {
            if (predicate == null) return;
            // Matches are copied to an array first because removing while enumerating this
            // collection would throw. Base Remove deletes the first equal item, so for items A, B,
            // A with a predicate matching A the array holds two A's and both are removed.
            T[] items = this.Where(item => predicate(item)).ToArray();
            foreach (T item in items)
            {
                base.Remove(item);
            }
        }

        public void RaisePropertyChanged(PropertyChangedEventArgs args)
        {
            this.OnPropertyChanged(args);
        }

        /// <summary>
        /// Stores the value and returns true only when it differs, comparing with Equals from both
        /// sides and treating two nulls as equal. Example: a field of 5 and a value of 5 return
        /// false; a null field and a value of "x" assign and return true.
        /// </summary>
        private bool UpdateOnChange<TT>(ref TT field, TT value)
        {
            if (field == null && value == null) return false;
            if (field != null && field.Equals(value)) return false;
            if (value != null && value.Equals(field)) return false;
            field = value;
            return true;
        }

        protected void UpdateOnChangeAndRaise<TT>(ref TT field, TT value, string dpName)
        {
            if (UpdateOnChange<TT>(ref field, value))
                RaisePropertyChanged(new PropertyChangedEventArgs(dpName));
        }

        protected void UpdateOnChangeAndRaise<TT>(ref TT field, TT value, IEnumerable<string> dpNames)
        {
            // Raises each listed name once per actual change, in list order.
            if (UpdateOnChange<TT>(ref field, value))
                dpNames.ToList().ForEach(dp => RaisePropertyChanged(new PropertyChangedEventArgs(dp)));
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // While frozen, every collection change is queued, duplicates included, because each
            // one describes a separate edit.
            if (this._freezed)
            {
                this._freezedCollectionChangedArgs.Add(e);
                return;
            }
            this.RaiseCollectionChanged(e);
            this.OnPropertyChanged(BindableObject.GetPropertyChangedEventArgs("ViewedCollection"));
        }

        private void RaiseCollectionChanged(object param)
        {
            base.OnCollectionChanged((NotifyCollectionChangedEventArgs)param);
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (this._freezed)
            {
                // Only the first args per property name are kept while frozen, so repeated changes
                // to one property give a single event on replay.
                if (this._freezedPropertyChangedArgs.FirstOrDefault(item => item.PropertyName == e.PropertyName) == null)
                {
                    this._freezedPropertyChangedArgs.Add(e);
                }
                return;
            }
            this.RaiseBasePropertyChanged(e);
        }

        private void RaiseBasePropertyChanged(object param)
        {
            base.OnPropertyChanged((PropertyChangedEventArgs)param);
        }

        /// <summary>
        /// Compares by calling the owning collection's current Sorter each time.
        /// </summary>
        public class CollectionComparer : Comparer<T>
        {
            private BindableCollection<T> _collection;

            internal CollectionComparer(BindableCollection<T> collection) {
                _collection = collection;
            }

            public override int Compare(T x, T y)
            {
                return _collection.Sorter(x, y);
            }
        }
    }
}
