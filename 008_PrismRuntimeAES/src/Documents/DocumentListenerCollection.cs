/*
 * Keeps document listeners in an untyped ArrayList and offers adding, removing, membership tests,
 * indexed reads and a count over it.
 */
using System;
using System.Collections;

namespace Prism.Runtime.AES.Documents
{
    public class DocumentListenerCollection
    {
        ArrayList _list;

        public DocumentListenerCollection()
        {
            _list = new ArrayList();
        }

        /// <summary>
        /// Duplicates are not checked, so the same listener can be stored twice.
        /// </summary>
        public void Add(IDocumentListener docListener)
        {
            _list.Add(docListener);
        }

        public void Remove(IDocumentListener docListener)
        {
            // ArrayList.Remove drops only the first match and does nothing if the listener is
            // absent.
            _list.Remove(docListener);
        }

        public bool Contains(IDocumentListener docListener)
        {
            return _list.Contains(docListener);
        }

        public IDocumentListener this[int index]
        {
            get
            {
                return (IDocumentListener)_list[index];
            }
        }

        public int Count
        {
            get
            {
                return _list.Count;
            }
        }
    }
}
