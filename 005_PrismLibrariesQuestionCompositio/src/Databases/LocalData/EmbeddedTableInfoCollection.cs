/*
 * Typed wrapper over the shared CollectionBase that keeps EmbeddedTableInfo items in an ArrayList
 * it creates itself. Only this assembly can add items; outside callers can search and read by
 * index.
 */
using System.Collections;
using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Databases.LocalData
{
    public class EmbeddedTableInfoCollection : Prism.Runtime.Common.Collections.CollectionBase
    {
        public EmbeddedTableInfoCollection()
        {
            list = new ArrayList();
        }

        internal void Add(EmbeddedTableInfo tableInfo)
        {
            BAdd(tableInfo);
        }

        public int IndexOf(EmbeddedTableInfo tableInfo)
        {
            return BIndexOf(tableInfo);
        }

        public bool Contains(EmbeddedTableInfo tableInfo)
        {
            return BContains(tableInfo);
        }

        /// <summary>
        /// The cast uses as, so an element of another type reads back as null.
        /// </summary>
        public EmbeddedTableInfo this[int index]
        {
            get
            {
                return BGetElementAt(index) as EmbeddedTableInfo;
            }
        }
    }
}
