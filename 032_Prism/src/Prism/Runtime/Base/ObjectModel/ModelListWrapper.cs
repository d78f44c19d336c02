using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Runtime.Base.ObjectModel {
    /// <summary>
    /// Observes an <see cref="ObservableCollection{T}"/> instance and creates 
    /// and synchronizes instances of a specified type in response to items 
    /// added and removed from the source. acts as a wrapper around two collections (a source 
    /// collection and a target collection) and keeps their items in sync.
    /// </summary>
    /// <typeparam name="SourceType">Represents the type of the original
    /// wrapped collection, which determines the type of the value specifying
    /// the keys used in dictionary lookups.</typeparam>
    /// <typeparam name="TargetType">Represents the type of the value
    /// specifying the values used in dictionary lookups.</typeparam>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class ModelListWrapper<SourceType,TargetType> {
        // Fields
        private Dictionary<SourceType,TargetType> _map;
        /// <summary>
        /// Held strongly. The subscription made in Start also lets the source keep this wrapper
        /// alive until Stop unsubscribes.
        /// </summary>
        private ObservableCollection<SourceType> _source;
        /// <summary>
        /// Held weakly, so the wrapper never keeps the target list alive. Once it is collected, the
        /// next source change stops the wrapper.
        /// </summary>
        private WeakReference<IList<TargetType>> _target;
        /// <summary>
        /// IsAlive also depends on this handler, so losing it stops relaying just like losing the
        /// target.
        /// </summary>
        private WeakDelegate _targetValueCreationHandler;

        // Constructors
        /// <summary>
        /// Instantiates a new instance of the <see cref="ModelListWrapper{A,B}"/>
        /// class.
        /// </summary>
        /// <param name="source">The source collection to create the target 
        /// collection against.</param>
        /// <param name="target">The target collection to be mirrored against
        /// the supplied source collection.</param>
        /// <param name="creationHandler">Represents the function that is used
        /// to create new target collections to be associated to objects in the
        /// source collection.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ModelListWrapper(ObservableCollection<SourceType> source, IList<TargetType> target, GenericArgReturnCallback<SourceType,TargetType> creationHandler) {
            // Start also fills the target from the source's current contents.
            Start(source, target, creationHandler);
        }

        /// <summary>
        /// Gets an indication of whether the wrapper is currently enabled for
        /// relaying changes.
        /// </summary>
        /// <value>This property is true if the wrapper is enabled for relaying
        /// collection changes; otherwise, false.</value>
        public Boolean IsEnabled { 
            // Start sets _source and Stop nulls it, so this is the only flag for the running
            // state.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (_source != null); }
        }

        /// <summary>
        /// Gets an indication of whether the wrapper is still alive, which
        /// depends on whether all repsective properties optionally targeted
        /// for lifetime management are still referenced and thus
        /// still attached.
        /// </summary>
        public Boolean IsAlive { 
            // Dereferences _target and the handler, which Stop sets to null. Callers must check
            // IsEnabled before this.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _target.IsAlive && _targetValueCreationHandler.IsAlive; }
        }

        /// <summary>
        /// Gets an indication of whether the targeted object implements 
        /// <see cref="BindableCollection{T}"/>, allowing its an ability to be 
        /// frozen and unfrozen.
        /// </summary>
        public bool IsTargetFreezable {
            // A collected target reads as null and fails the type test, so freezing is skipped.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (_target.Target is BindableCollection<TargetType>); }
        }

        /// <summary>
        /// Gets the target object that was created for the specified source
        /// object, or the default value if there is none.
        /// </summary>
        public TargetType this[SourceType source] {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { 
                // A null key would make the dictionary throw, so null returns default without a
                // lookup.
                TargetType value = default(TargetType);
                if (source == null)
                    return value;

                // An unmapped source leaves value at default(TargetType).
                _map.TryGetValue(source, out value);
                return value;
            }
        }

        // Public Methods
        /// <summary>
        /// Synchronized the target collection to the state of the source
        /// collection.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update() {
            // IsEnabled is tested first because IsAlive would dereference the fields Stop has
            // nulled.
            if (!IsEnabled || !IsAlive)
                return;

            // A full rebuild discards every existing target item and creates new ones through the
            // handler. Map entries are overwritten by the inserts, not cleared first.
            _target.Target.Clear();
            // Inserts start at 0, one per source item, so target order matches source order.
            InsertToTarget(0, _source);
        }

        /// <summary>
        /// Stops the wrapper from relaying collection changes from
        /// source to target.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Stop() {
            // Calling Stop twice is harmless.
            if (!IsEnabled)
                return;

            // Unsubscribing first releases the source's strong reference to this wrapper before
            // the state is dropped.
            _source.CollectionChanged -= HandleSourceChanged;
            _map = null;
            _target = null;
            _source = null;
            _targetValueCreationHandler = null;
        }

        /// <summary>
        /// Starts the wrapper, creating target collections with the specified 
        /// creation handler, in response to when objects are added to the provided
        /// source collection. The target collection is populated with usage of the
        /// creation handler.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Start(ObservableCollection<SourceType> source, IList<TargetType> target, GenericArgReturnCallback<SourceType,TargetType> creationHandler) {
            // Restarting detaches from any previous source, so one wrapper never listens to two
            // sources.
            if (IsEnabled)
                Stop();

            // Validate
            PrismNullArgumentException.VerifyNotNull(source, "source");
            // Validation runs after Stop, so a Start that throws leaves the wrapper stopped.
            PrismNullArgumentException.VerifyNotNull(target, "target");
            PrismNullArgumentException.VerifyNotNull(creationHandler, "creationHandler");

            // A fresh map is used so mappings from a previous source never leak into this one.
            _map = new Dictionary<SourceType,TargetType>();
            _source = source;
            _source.CollectionChanged += HandleSourceChanged;
            _target = new WeakReference<IList<TargetType>>(target);
            _targetValueCreationHandler = new WeakDelegate(creationHandler);
            // Must run last, because it needs the source, target and handler all set. Any items
            // already in the passed target are cleared.
            Update();
        }

        /// <summary>
        /// Determines whether a value exists in the source collection.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Boolean Contains(SourceType source) {
            // Null is never a key, and the dictionary would throw on it.
            if (source == null)
                return false;

            // Answers from the mapping, so it tells only whether a target item was created for
            // this source item.
            return _map.ContainsKey(source);
        }

        // Private Methods
        /// <summary>
        /// If the target collection is freezable, this function will attempt to 
        /// freeze the collection - useful if there are many many items (1000+) and a notification
        /// is needed on completion (AKA UI is bound to the collection and not as slow as hell)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TryFreezeTarget() {
            if (!IsTargetFreezable)
                return;

            (_target.Target as BindableCollection<TargetType>).Freeze();
        }

        /// <summary>
        /// If the target collection is freezable, this function will attempt to 
        /// unfreeze the collection again, raising the pending notification.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TryUnfreezeTarget() {
            if (!IsTargetFreezable)
                return;

            (_target.Target as BindableCollection<TargetType>).UnFreeze(true);
        }

        /// <summary>
        /// Response to the source collection's changes. Updates the target
        /// collection to include or exclude objects from the source
        /// collection.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleSourceChanged(Object sender, NotifyCollectionChangedEventArgs e) {
            // The first change after the target or handler is collected detaches the wrapper, and
            // that change is not applied.
            if (!IsAlive) {
                Stop();
                return;
            }

            // Freezing brackets the whole change so a bound freezable target is notified once, at
            // the unfreeze on the last line.
            TryFreezeTarget();
            if (e.Action == NotifyCollectionChangedAction.Add)
                InsertToTarget(e.NewStartingIndex, e.NewItems.OfType<SourceType>());
            else if (e.Action == NotifyCollectionChangedAction.Remove)
                RemoveFromTarget(e.OldStartingIndex, e.OldItems.OfType<SourceType>());
            else if (e.Action == NotifyCollectionChangedAction.Replace)
                ReplaceInTarget(e.NewStartingIndex, e.OldItems, e.NewItems);
            else if (e.Action == NotifyCollectionChangedAction.Reset) {
                // Reset carries no item lists, so the mapping and target are emptied. Source items
                // present after a Reset are only recreated by Update.
                _map = new Dictionary<SourceType,TargetType>();
                _target.Target.Clear();
            }
            else if (e.Action == NotifyCollectionChangedAction.Move)
                MoveItem(e.OldStartingIndex, e.NewStartingIndex, e.NewItems.Count);
            // Passing true raises the notification held back since the freeze.
            TryUnfreezeTarget();
        }

        /// <summary>
        /// Removes the target items at the given index of the source removal, and
        /// keeps the mapping pointed at a remaining copy of each source item.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemoveFromTarget(Int32 index, IEnumerable<SourceType> items) {
            foreach (SourceType sourceValue in items) {
                _target.Target.RemoveAt(index);
                Int32 remaining = _source.IndexOf(sourceValue);
                if (remaining < 0)
                    _map.Remove(sourceValue);
                else
                    _map[sourceValue] = _target.Target[remaining];
            }
        }

        /// <summary>
        /// Inserts an enumeration of values to the target collection, utilizing
        /// the provided startIndex parameter for the first item and increasing
        /// the index by one for each item which follows.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InsertToTarget(Int32 index, IEnumerable<SourceType> items) {
            // Post-increment places the items consecutively. A start index of 3 with two items
            // inserts at 3 and 4, matching the source positions.
            foreach (SourceType source in items)
                InsertToTarget(index++, source);
        }

        /// <summary>
        /// Inserts a single item to the target collection, using the specified
        /// index as the insertion point and using the source value as a mapping
        /// key to the generated object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InsertToTarget(Int32 index, SourceType sourceValue) {
            // Distinct source items are keyed by equality. A duplicate overwrites the earlier
            // mapping while both targets stay in the list.
            var target = CreateTargetItem(sourceValue);
            _map[sourceValue] = target;
            // The same index as in the source keeps both lists aligned.
            _target.Target.Insert(index, target);
        }

        /// <summary>
        /// Creates a new instance of type TargetType, using the
        /// creation handler function provided for this instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private TargetType CreateTargetItem(SourceType source) {
            // A failing handler surfaces as TargetInvocationException from MethodInfo.Invoke. A
            // result of another type throws InvalidCastException.
            return (TargetType)_targetValueCreationHandler.Method.Invoke(_targetValueCreationHandler.Instance, new Object[] { source });
        }

        /// <summary>
        /// Replaces items within the target collection with the 
        /// replacement items collected from the source collection.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReplaceInTarget(Int32 index, IList oldItems, IList newItems) {
            // Old and new items are paired by position, so both lists must have the same length.
            for (Int32 i = 0; i < oldItems.Count; i++) {
                _map.Remove((SourceType)oldItems[i]);
                var target = CreateTargetItem((SourceType)newItems[i]);
                _map[(SourceType)newItems[i]] = target;
                // Overwriting the slot drops the old target item without searching the list for
                // it.
                _target.Target[index++] = target;
            }
        }

        /// <summary>
        /// Mirrors a source move. ObservableCollection.Move removes and then inserts at the new
        /// index, so RemoveAt then Insert gives the same order: old 1, new 4 lands at 4.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MoveItem(Int32 oldIndex, Int32 newIndex, Int32 count) {
            for (Int32 i = 0; i < count; i++) {
                Int32 removeIndex = oldIndex + i;
                Int32 insertIndex = newIndex + i;
                // Read before RemoveAt, which shifts later items down.
                TargetType target = _target.Target[removeIndex];

                _target.Target.RemoveAt(removeIndex);
                _target.Target.Insert(insertIndex, target);
            }
        }
    } //~class
} //~ns
