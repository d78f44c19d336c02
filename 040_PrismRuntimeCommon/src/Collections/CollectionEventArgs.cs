/*
 * Carries the collection that raised OnModified together with the kind of change. CollectionBase
 * creates one for each change and passes itself as the collection. Both values are fixed in the
 * constructor and read back through getters only.
 */
using System;

namespace Prism.Runtime.Common.Collections
{
    // CLASS
    #region COLLECTIONEVENTARGS

    [System.Reflection.Obfuscation(Exclude=true, ApplyToMembers=true)]
    public class CollectionEventArgs : EventArgs
    {
        // MEMBER VARIABLES
        #region PRIVATE MEMBERS

        private CollectionBase collection;

        private ModificationType modification;

        #endregion

        // CONSTRUCTORS
        #region CONSTRUCTORS

        public CollectionEventArgs(CollectionBase collection, ModificationType modification)
        {
            this.collection = collection;
            this.modification = modification;
        }

        #endregion

        // PROPERTIES
        #region PUBLIC PROPERTIES

        public CollectionBase Collection
        {
            get { return collection; }
        }

        public ModificationType Modification
        {
            get { return modification; }
        }

        #endregion

    }

    #endregion

}
