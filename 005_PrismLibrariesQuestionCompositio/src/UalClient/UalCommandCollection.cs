#region

using System.Collections;
using Prism.Runtime.Common.Collections;
using CollectionBase = Prism.Runtime.Common.Collections.CollectionBase;

#endregion

namespace Prism.Libraries.QuestionComposition.UalClient
{
    /// <summary>
    /// Represents a collection of UalCommands.
    /// </summary>
    public class UalCommandCollection : CollectionBase
    {
        /// <summary>
        /// Creates a new <see cref="UalCommandCollection"/> instance.
        /// </summary>
        public UalCommandCollection()
        {
            // The base class exposes its list field for the derived class to create the storage.
            list = new ArrayList();
        }

        /// <summary>
        /// Adds a command to the collection.
        /// </summary>
        /// <param name="command">The command to add.</param>
        public void Add(UalCommand command)
        {
            // The item is stored as an object, so the indexer casts it back.
            BAdd(command);
        }

        /// <summary>
        /// Removes a command from the collection.
        /// </summary>
        /// <param name="index">The index of the command to remove.</param>
        public void RemoveAt(int index)
        {
            BRemoveAt(index);
        }

        /// <summary>
        /// Clears the collection.
        /// </summary>
        public void Clear()
        {
            BClear();
        }

        /// <summary>
        /// Indexer.
        /// </summary>
        /// <param name="index">Index.</param>
        public UalCommand this[int index]
        {
            // Returns null rather than throwing when the stored element is not a UalCommand.
            get { return BGetElementAt(index) as UalCommand; }
        }
    }
}
