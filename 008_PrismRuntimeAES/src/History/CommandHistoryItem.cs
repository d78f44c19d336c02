/*
 * Wraps one document command as a node of a document's HistoryList, passing Undo and Redo through
 * to the command. Its ID is the DID of the command's document. HistoryList.AddHistoryItem records
 * that ID in the environment's history index, which later uses it to find the document whose
 * history it should step.
 */
using Prism.Runtime.AES.Commands;

namespace Prism.Runtime.AES.History
{
	public class CommandHistoryItem:IHistoryItem, ILinkedNode
	{
        IDocCommand _command;
        
        ILinkedNode _next;
        ILinkedNode _prev;

        #region IHistoryItem membres
	    public CommandHistoryItem(IDocCommand command)
	    {
	        _command=command;	        
	    }

        public ILinkedNode Next{
            get{ return _next; }
            set{ _next=value; }
        }
        public ILinkedNode Prev{
            get{ return _prev; }
            set{ _prev=value; }
        }

        public void Undo()
        {
            _command.Undo();
        }

        public void Redo()
        {
            _command.Redo();
        }

	    object IHistoryItem.Value
	    {
            get{ return _command; }
	    }

        public IDocCommand Value{
            get{ return _command; }
        }
        
        public string ID
	    {
            get{ return _command.Document.DID; }
	    }
	    
	    public bool IsEmpty{
            get{ return false; }
	    }

        #endregion
	}
}
