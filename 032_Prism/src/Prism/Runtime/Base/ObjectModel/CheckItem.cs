/*
 * A menu or toolbar item that carries an on/off state. The state can be taken from a command that
 * implements IChecked. Each real change of IsChecked first raises the property-change notification
 * used by bindings and then the IsCheckedChanged event. Subscribers are kept in a WeakEvent that
 * is created when the first handler is added and dropped again when the last one is removed, so an
 * item with no listeners holds no event object.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using Prism.Runtime.Base.ObjectModel;

namespace Prism.Runtime.Base.ObjectModel
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class CheckItem : Item
    {
        private bool _isChecked;
        /// <summary>
        /// Null whenever there are no subscribers, and OnIsCheckedChanged relies on this to skip
        /// raising the event.
        /// </summary>
        private WeakEvent<EventArgs> _isCheckedChangedEvent;
        public event EventHandler IsCheckedChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                // A null handler is ignored instead of being stored.
                if (value == null)
                {
                    return;
                }
                if (_isCheckedChangedEvent == null)
                {
                    _isCheckedChangedEvent = new WeakEvent<EventArgs>("IsCheckedChanged");
                }
                _isCheckedChangedEvent.Add(value);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                if (value == null)
                {
                    return;
                }
                if (_isCheckedChangedEvent == null)
                {
                    return;
                }
                _isCheckedChangedEvent.Remove(value);
                // Releasing the empty WeakEvent returns the item to its no-subscriber state, and a
                // later add creates a fresh one.
                if (_isCheckedChangedEvent.IsEmpty)
                {
                    _isCheckedChangedEvent = null;
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnIsCheckedChanged()
        {
            if (_isCheckedChangedEvent == null)
            {
                return;
            }
            _isCheckedChangedEvent.Raise(this, EventArgs.Empty);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CheckItem(UICommand uicommand) : base(uicommand)
        {
            // The command's state is copied once, at construction, and this code does not follow
            // later changes on the command.
            if (uicommand is IChecked)
            {
                IsChecked = ((IChecked)uicommand).IsChecked;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CheckItem(Uri imageUri, string caption, string tooltip)
            : base(imageUri, caption, tooltip)
        {}
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CheckItem(Uri imageUri) : this(imageUri, null, null)
        {}
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CheckItem() : this(null, null, null)
        {}
        public virtual bool IsChecked
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _isChecked;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Assigning the current value raises nothing. For example, setting true on an item
                // that is already checked leaves both notifications silent.
                if (_isChecked == value)
                {
                    return;
                }
                _isChecked = value;
                RaisePropertyChanged("IsChecked");
                OnIsCheckedChanged();
            }
        }
    }
}
