/*
 * Carries the dictionary that raised OnModified, the kind of change, and the element involved.
 * DictionaryBase builds one for each event it raises, and all three values are fixed in the
 * constructor.
 */
using System;
using System.Collections.Generic;

namespace Prism.Runtime.Common.Collections
{
    [System.Reflection.Obfuscation(Exclude=true, ApplyToMembers=true)]
    public class DictionaryEventArgs : EventArgs
    {
        // MEMBER VARIABLES
        #region PRIVATE MEMBERS

        private DictionaryBase dictionary;

        private ModificationType modification;

        /// <summary>
        /// DictionaryBase passes null here for every Remove event. For Insert and Replace it is the
        /// element that was added or placed.
        /// </summary>
        private IDictionaryElement dictionaryElement;

        #endregion

        // CONSTRUCTORS
        #region CONSTRUCTORS

        public DictionaryEventArgs(DictionaryBase dictionary, ModificationType modification, IDictionaryElement dictionaryElement)
        {
            this.dictionary = dictionary;
            this.modification = modification;
            this.dictionaryElement = dictionaryElement;
        }

        #endregion

        // PROPERTIES
        #region PUBLIC PROPERTIES

        public DictionaryBase Dictionary
        {
            get { return dictionary; }
        }

        public ModificationType Modification
        {
            get { return modification; }
        }

        public IDictionaryElement DictionaryElement
        {
            get { return dictionaryElement; }
        }

        #endregion

    }
}
