/*
 * Per-document command history whose cursor marks the last applied item. Undo acts on the current
 * item and then steps back, while Redo steps forward and then acts, so after either call the
 * cursor sits on the last applied item. AddHistoryItem also records an entry in the environment's
 * history index, which forwards undo and redo to this list.
 */
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Managers;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Online;

namespace Prism.Runtime.AES.History{
	public class HistoryList:LinkedList
	{
		private EnvironmentDocument _rootDoc;

		public HistoryList(IDocument document){
			_counter=0;
			// The environment root is the document itself or its Root. If neither is an
			// EnvironmentDocument, _rootDoc stays null and AddHistoryItem does nothing.
			if(document is EnvironmentDocument){
				_rootDoc=(EnvironmentDocument)document;
			}
			else{
				if(document.Root is EnvironmentDocument){
					_rootDoc=(EnvironmentDocument)document.Root;
				}
			}
		}

		public EnvironmentDocument RootDoc{
			get{ return _rootDoc;}
			set{ _rootDoc=value;}
		}

		public override void Dispose(){
		    _rootDoc=null;
		}
		
		public void MoveToFirstItem(){
		    _currentItem=_emptyItem;
		}

        public int CurrentItemPosition{
            get{
                // Counts the steps back to the sentinel: with three items and the cursor on the
                // third, the walk passes third, second and first, giving 3. The setter takes that
                // many Next steps from the sentinel.
                int res=0;
                ILinkedNode o=_currentItem;
                while(!o.IsEmpty){
                    o=o.Prev;
                    res++;
                }
                return res;
            }
            set{
                int res=value;
                _currentItem=_emptyItem;
                while(res!=0){
                    _currentItem=_currentItem.Next;
                    res--;                    
                }
            }
        }
		
		public void AddHistoryItem(IHistoryItem historyItem){
            if(_rootDoc == null || _rootDoc.GetEnvironment().HistoryManager == null)
                return;
			IHistoryIndex index=_rootDoc.GetEnvironment().HistoryManager.FindHistoryIndex(_rootDoc.DID);
            index.AddEntry(historyItem.ID);
            AddNode(historyItem);
            if(_firstItem == null)
                _firstItem=historyItem;
		}

        public void AddSilentHistoryItem(IHistoryItem historyItem)
        {            
            // Unlike AddHistoryItem, no entry is recorded in the environment's history index.
            AddNode(historyItem);
            if(_firstItem == null)
                _firstItem=historyItem;
        }

        public void Undo()
        {            
            ((IHistoryItem)_currentItem).Undo();
            _currentItem=_currentItem.Prev;
        }
        
        public void Redo()
        {
            _currentItem=_currentItem.Next;
            ((IHistoryItem)_currentItem).Redo();
        }
	}
}
