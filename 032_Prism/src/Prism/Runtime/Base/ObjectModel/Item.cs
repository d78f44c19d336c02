/*
 * The base node of a tree of UI items. Each item carries an image, caption, tooltip, command, tag,
 * style override and license restriction, and its setters raise property-change notifications when
 * a value actually changes. Children are held in Items and point back through Parent, and the
 * collection-changed handler keeps Parent in step as children are added or removed. IsFirst,
 * IsLast and Depth are worked out from that link on every read. LabelItem adds no behavior of its
 * own beyond its constructors.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Online.Tools;

namespace Prism.Runtime.Base.ObjectModel
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public partial class Item : BindableObject, IRestricted
    {
        private Uri _imageUri;
        private string _caption;
        private string _tooltip;
        private object _tag;
        private Style _overridenStyle;
        /// <summary>
        /// Protected, so subclasses can write the restriction directly without the notification
        /// that the Restriction setter sends.
        /// </summary>
        protected LicenseRestriction _restriction;
        /// <summary>
        /// Chains through Item(Uri) and then Item(), so the image is stored as a field while
        /// caption and tooltip go through their setters.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Item(Uri imageUri, string caption, string tooltip)
            : this(imageUri)
        {
            Caption = caption;
            Tooltip = tooltip;
        }
        public Item()
        {
        }

        /// <summary>
        /// An item that runs the command, showing the command's image, caption and tooltip as
        /// they are now.
        /// </summary>
        public Item(UICommand command)
            : this(command.ImageUri, command.Caption, command.Tooltip)
        {
            Command = command;
        }
        /// <summary>
        /// Writes the field directly, so no ImageUri or HasImage notification is raised during
        /// construction.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Item(Uri imageUri) : this()
        {
            _imageUri = imageUri;
        }
        public bool IsFirst
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // An item with no parent counts as neither first nor last.
                if (Parent == null)
                {
                    return false;
                }
                // Compares by reference against the parent's first child.
                return Parent.Items[0] == this;
            }
        }
        public bool IsLast
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (Parent == null)
                {
                    return false;
                }
                return Parent.Items[Parent.Items.Count - 1] == this;
            }
        }
        public int Depth
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Walks up the Parent chain: a root has depth 0, its child 1 and a grandchild 2.
                if (Parent == null)
                {
                    return 0;
                }
                return Parent.Depth + 1;
            }
        }
        public BindableCollection<Item> Items { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]private set; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleChildItemsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Removals are handled before additions. An item that appears in both lists, as in a
            // Move or in a Replace with itself, therefore ends with this item as its parent.
            if (e.OldItems != null)
            {
                foreach (var removedItem in e.OldItems.OfType<Item>())
                {
                    removedItem.Parent = null;
                }
            }
            if (e.NewItems != null)
            {
                foreach (var addedItem in e.NewItems.OfType<Item>())
                {
                    addedItem.Parent = this;
                }
            }
            // HasItems is derived from Items.Count, so it is announced again on every collection
            // change, even a Move that leaves the count the same.
            RaisePropertyChanged("HasItems");
        }
        public virtual Item Parent { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }
        public ICommand Command { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }
        public virtual string Caption
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _caption;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // String equality is ordinal, so setting the same text again raises nothing.
                if (_caption == value)
                {
                    return;
                }
                _caption = value;
                RaisePropertyChanged("Caption");
            }
        }
        public virtual string Tooltip
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _tooltip;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_tooltip == value)
                {
                    return;
                }
                _tooltip = value;
                RaisePropertyChanged("Tooltip");
            }
        }
        public bool HasItems
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Worked out on each read, and its change notification comes from the collection
                // handler.
                return Items.Count > 0;
            }
        }
        public bool HasImage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ImageUri != null;
            }
        }
        public Uri ImageUri
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _imageUri;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Uri equality compares values, so a separate but equal Uri instance is treated as
                // no change.
                if (_imageUri == value)
                {
                    return;
                }
                _imageUri = value;
                RaisePropertyChanged("ImageUri");
                // HasImage depends on ImageUri, so both are announced together.
                RaisePropertyChanged("HasImage");
            }
        }
        public virtual object Tag
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _tag;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The object == operator compares references. A boxed value equal to the current
                // one, such as 5 boxed twice, still counts as a change and raises Tag.
                if (_tag == value)
                {
                    return;
                }
                _tag = value;
                RaisePropertyChanged("Tag");
            }
        }
        public virtual Style OverridenStyle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _overridenStyle;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Reference comparison, so only the same Style instance counts as unchanged.
                if (_overridenStyle == value)
                {
                    return;
                }
                _overridenStyle = value;
                RaisePropertyChanged("OverridenStyle");
            }
        }
        public LicenseRestriction Restriction
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _restriction;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // There is no equality check, so every assignment raises Restriction, even when
                // the value is the same.
                _restriction = value;
                RaisePropertyChanged("Restriction");
            }
        }
    }
    /// <summary>
    /// A plain Item subtype whose constructors only forward to Item.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class LabelItem : Item
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LabelItem(Uri imageUri, string caption, string tooltip)
            : base(imageUri, caption, tooltip)
        {}
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LabelItem(Uri imageUri) : this(imageUri, null, null) {}
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LabelItem() : this(null, null, null) {}
    }
}
