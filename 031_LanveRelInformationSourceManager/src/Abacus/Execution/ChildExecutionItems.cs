using System;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSourceManager.Abacus.Execution
{
    /// <summary>
    /// Derived <see cref="ExecutionItems"/> that is bound to a specific <see cref="ExecutionItem"/> host.
    /// 
    /// When items are added/removed/etc. to/from this collection, the <see cref="ExecutionItem.Parent"/> property is automatically set to the host
    /// of this collection. 
    /// </summary>
    /// <remarks>
    /// The constructor is internal, since this collection is only created by <see cref="ExecutionItem"/> instances themselves when they are constructed.
    /// </remarks>
    public class ChildExecutionItems : ExecutionItems
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChildExecutionItems"/> class.
        /// </summary>
        /// <param name="host">
        /// The <see cref="ExecutionItem"/> object that owns this collection.
        /// </param>
        /// <exception cref="PrismNullArgumentException">
        /// host is null.
        /// </exception>
        internal ChildExecutionItems(ExecutionItem host)
        {
            // An owner is required, because every insert assigns it as the Parent of the new item.
            PrismNullArgumentException.VerifyNotNull(host, "host");
            Host = host;
        }

        /// <summary>
        /// Gets the host
        /// </summary>
        public ExecutionItem Host { get; private set; }

        /// <summary>
        /// Inserts the specified <see cref="ExecutionItem"/> to the collection at the given index.
        /// </summary>
        /// <param name="index">Index of insertion.</param>
        /// <param name="item"><see cref="ExecutionItem"/> to insert.</param>
        protected override void InsertItem(int index, ExecutionItem item)
        {
            base.InsertItem(index, item);
            // Parent is set after the base insert, so a change notification for Parent fires only
            // once the item is already in the collection.
            item.Parent = Host;
        }

        /// <summary>
        /// Removes an item from the collection at a given index
        /// </summary>
        /// <param name="index">Index of item to remove.</param>
        protected override void RemoveItem(int index)
        {
            // The outgoing item is detached before removal, while the index still refers to it.
            this[index].Parent = null;
            base.RemoveItem(index);
        }

        /// <summary>
        /// Clears the collection.
        /// </summary>
        protected override void ClearItems()
        {
            // Every child is detached before the base clear empties the list, so no child keeps a
            // reference to its former host.
            ForEach(item => item.Parent = null);
            base.ClearItems();
        }

        /// <summary>
        /// Sets an item in the collection at the given index.
        /// </summary>
        /// <param name="index">Index to set item in.</param>
        /// <param name="item"><see cref="ExecutionItem"/> to set.</param>
        protected override void SetItem(int index, ExecutionItem item)
        {
            // The replaced item is detached first. If the same item is set again, it ends up
            // re-attached with Parent equal to Host.
            this[index].Parent = null;
            base.SetItem(index, item);
            item.Parent = Host;
        }
    }
}
