/*
 * Exposes a documents collection that outside code can only read, because its contents change only
 * through the internal Add, Remove and RemoveAt. Each of these updates both the ordered list and
 * the table keyed by DID, so the two stay in step.
 */
using System.Collections;

using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common.Collections;


namespace Prism.Runtime.AES.Documents
{
	public class ReadOnlyDocsCollection : AbstractDocumentsCollection
	{
		public ReadOnlyDocsCollection(BindableObject owner):base(owner)
		{
		}
		public ReadOnlyDocsCollection(BindableObject owner, ICollection documents):base(owner, documents){}
        internal void Add(IDocument document){
            _list.Add(document);
            _table.Add(document.DID,document);
        }
        internal void Remove(IDocument document){
            _list.Remove(document);
            _table.Remove(document.DID);
        }
        internal void RemoveAt(int index){
            // The document is read before removal because its DID is needed to drop the matching
            // table entry.
            IDocument doc=_list[index] as IDocument;
            _table.Remove(doc.DID);
            _list.RemoveAt(index);
        }
	}
}
