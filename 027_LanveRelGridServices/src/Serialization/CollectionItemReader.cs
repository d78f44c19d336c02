/*
 * Abstract base for collection item readers. Its ELEMENT_TAG is fixed as CollectionItem, and both
 * ReadElement overloads return null until a subclass overrides them.
 */
using System.Xml;

using Prism.Runtime.Common.Serialization;

namespace LanveRel.GridServices.Serialization
{
    public abstract class CollectionItemReader : ICollectionItemReader
    {
        #region Constructors
        public CollectionItemReader() { }
        #endregion // Constructors

        #region ICollectionItemReader Members

        /// <summary>
        /// The getter always returns CollectionItem, and the setter discards whatever value is
        /// assigned.
        /// </summary>
        public string ELEMENT_TAG
        {
            get { return "CollectionItem"; }
            set { }
        }

        public virtual object ReadElement(XmlTextReader reader)
        {
            return null;
        }

        /// <summary>
        /// The tag argument is ignored here. Like the single-argument form, this returns null.
        /// </summary>
        public virtual object ReadElement(XmlTextReader reader, object tag)
        {
            return null;
        }
        #endregion // ICollectionItemReader Methods
    }
}
