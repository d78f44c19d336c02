using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Menus;

namespace LanveRel.Visualization.CustomControls.CustomTree
{
    /// <summary>
    /// A wrapper that inherits PrismContextMenu but gives CustomTree context when activated (execute)
    /// </summary>
    public class CustomTreeMenuItem : PrismContextMenuItem
    {

        #region Constructors
        /// <summary>
        /// Constructes context menu item with caption, image and key
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="caption">caption</param>
        /// <param name="image">image</param>
        public CustomTreeMenuItem(string caption, System.Drawing.Image image, string key)
            : base(caption, image, key)
        {
        }
        #endregion

        #region Public/Internal Methods
        /// <summary>
        /// Execute can be triggered in 2 ways: either SelectionFilter will invoke execute, or context menu on CustomTree will as part of itself! NOTE: Execute on SelectionFilter takes precedence over context menu call
        /// </summary>
        /// <param name="tree">tree</param>
        /// <param name="filter">selection filter (can be null)</param>
        /// <param name="selection">nodes that are selected at the time of invokation</param>
        public virtual void Execute(CustomTree tree, ISelectionFilter filter, CustomSelectedNodes selection)
        {
        }
        #endregion
    }

    /// <summary>
    /// A collection of CustomTree SelectableContextMenus that can be mapped to a CustomTree via special class object
    /// </summary>
    public class CustomTreeMenuItems : DictionaryBase
    {
        #region Constructors

        /// <summary>
        /// Contructs default CustomTreeMenuItems
        /// </summary>
        public CustomTreeMenuItems()
            : base()
        {
            // Both stores are created here: the list keeps insertion order for the int indexer and
            // the hashtable serves key lookups.
            list = new System.Collections.ArrayList();
            hashtable = new System.Collections.Hashtable();
        }
        #endregion

        #region Public/Internal Methods
        /// <summary>
        /// Does collection contain item with particular key
        /// </summary>
        /// <param name="key">key</param>
        /// <returns>true if there is even 1 item</returns>
        public virtual bool ContainsKey(string key)
        {
            return (base.BContainsKey(key));
        }
        /// <summary>
        /// Does collection contain a particular instance of item
        /// </summary>
        /// <param name="item">item</param>
        /// <returns>true if there is an instance</returns>
        public virtual bool Contains(CustomTreeMenuItem item)
        {
            // Membership is decided by key only, so a different item with the same key counts as
            // contained; a null item throws.
            return (base.BContainsKey(item.Key));
        }
        /// <summary>
        /// Adds item to the collection
        /// </summary>
        /// <param name="item">item</param>
        public virtual void Add(CustomTreeMenuItem item)
        {
            base.BAdd(item);
        }
        /// <summary>
        /// Adds CustomTreeMenuItems to the collection
        /// </summary>
        /// <param name="items">collection</param>
        public virtual void Add(CustomTreeMenuItems items)
        {
            // Unlike single Add, a null collection is rejected instead of passed on.
            if (items == null)
                throw Exceptions.NullReference("items");
            // Items are added one by one in their index order, so they keep their order from the
            // source collection.
            for (int i = 0; i < items.Count; i++)
                base.BAdd(items[i]);
        }
        /// <summary>
        /// Removes item from the collection
        /// </summary>
        /// <param name="item">item</param>
        public virtual void Remove(CustomTreeMenuItem item)
        {
            // Removal is by key, so whatever item is stored under this item's key is removed even
            // if it is a different instance.
            base.BRemoveKey(item.Key);
        }
        /// <summary>
        /// Removes item that has a particular key from the collection
        /// </summary>
        /// <param name="key">key</param>
        public virtual void Remove(string key)
        {
            base.BRemoveKey(key);
        }
        /// <summary>
        /// Clears the collection
        /// </summary>
        public virtual void Clear()
        {
            base.BClear();
        }
        #endregion

        #region Public/Internal Properties

        /// <summary>
        /// is collection empty or not
        /// </summary>
        public virtual bool IsEmpty
        {
            get { return (base.Count == 0); }
        }
        #endregion

        #region Indexers

        /// <summary>
        /// Returns CustomTreeMenuItem by its index in the collection
        /// </summary>
        public virtual CustomTreeMenuItem this[int index]
        {
            get
            {
                // The "as" cast yields null, not an exception, if the stored element is not a
                // CustomTreeMenuItem.
                return (base.BGetElementAt(index) as CustomTreeMenuItem);
            }
        }
        /// <summary>
        /// Returns CustomTreeMenuItem by its key
        /// </summary>
        public virtual CustomTreeMenuItem this[string key]
        {
            get
            {
                return (base.BGetElementByKey(key) as CustomTreeMenuItem);
            }
        }
        #endregion


    }

    /// <summary>
    /// Keeps track of context menu items in a specific menu (generated based on current selection and filter)
    /// </summary>
    public class CustomTreeMenuManager : System.IDisposable
    {
        #region Private Fields
        // owner - a CustomTree
        private CustomTree _owner;
        // selectable menus controlled by CustomTree
        private CustomTreeMenuItems _commands = new CustomTreeMenuItems();
        /// <summary>
        /// A key used for generating CustomTree menus
        /// </summary>
        private const string _MenuKey = "CustomTreeMenuManager.Key";
        #endregion

        #region Constructors

        /// <summary>
        /// Constructs CustomTreeMenuManager object with owner
        /// </summary>
        /// <param name="owner">owner</param>
        internal CustomTreeMenuManager(CustomTree owner)
        {
            // The owner is used later by MenuExecuted and GenerateMenu without a null check, so it
            // must be set here.
            if (owner == null)
                throw Exceptions.NullReference("owner");
            _owner = owner;
        }
        #endregion

        #region Public/Internal Methods
        /// <summary>
        /// Dispose the object
        /// </summary>
        public void Dispose()
        {

            // The owner is released first; a later menu callback would fail on the null owner
            // rather than act on a disposed tree.
            _owner = null;
            for (int i = 0; i < _commands.Count; i++)
            {
                // Each item is disposed before the list is cleared, so items must not be reused
                // after this manager is disposed.
                _commands[i].Dispose();
            }
            _commands.Clear();
            // After disposal Commands returns null; Dispose must not be called twice, since
            // _commands.Count would throw.
            _commands = null;
        }
        #endregion

        #region Public/Internal Properties

        /// <summary>
        /// Command list for this particular CustomTree
        /// </summary>
        public CustomTreeMenuItems Commands
        {
            get { return (_commands); }
        }

        #endregion

        /// <summary>
        /// Shared click handler for every generated menu item; the item then runs against the
        /// tree's current filter and selection.
        /// </summary>
        private void MenuExecuted(object sender, System.EventArgs e)
        {
            if (!(sender is CustomTreeMenuItem))
                return;
            // Nothing runs without a filter or with an empty selection, so Execute never receives
            // a null filter or an empty selection from here.
            if (_owner.SelectionFilter == null)
                return;
            if (_owner.SelectedNodes.IsEmpty)
                return;
            CustomTreeMenuItem item = sender as CustomTreeMenuItem;
            item.Execute(_owner, _owner.SelectionFilter, _owner.SelectedNodes);
        }

        /// <summary>
        /// Generates custom context menu based on selection filter on CustomTree
        /// </summary>
        internal PrismCustomContextMenuItems GenerateMenu(ISelectionFilter filter)
        {
            // Without a filter an empty menu with empty keys is returned, not null, so callers can
            // always read the result.
            if (filter == null)
                return new PrismCustomContextMenuItems(string.Empty, string.Empty);
            // Every generated menu shares one key and routes clicks to MenuExecuted.
            PrismCustomContextMenuItems menu = new PrismCustomContextMenuItems(_MenuKey, _MenuKey, new System.EventHandler(MenuExecuted));
            // The filter decides which items appear for the current tree state.
            filter.GenerateContextMenu(_owner, menu);
            return menu;
        }
    }
}
