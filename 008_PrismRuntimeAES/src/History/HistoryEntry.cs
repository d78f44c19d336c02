/*
 * A LinkedHistoryIndex node recording which document received a history item. ID is that
 * document's DID, and Age comes from the index's running counter, so entries added in order get 1,
 * 2, 3 and so on. Counter starts at 1 and changes only through Increase and Decrease.
 */
namespace Prism.Runtime.AES.History
{
	public class HistoryEntry:IHistoryEntry, ILinkedNode
	{
	    int _counter=1;
	    string _id;
        int  _age;
	    
	    ILinkedNode _next;
        ILinkedNode _prev;
        
        
        public HistoryEntry(string ID, int age)
        {
            _id=ID;
            _age=age;
        }
	    public string ID
	    {
            get{ return _id; }
	    }
	    
	    public int Age{
            get{ return _age; }
	    }

	    public int Counter{
            get{ return _counter; }
	    }

        public ILinkedNode Next{
            get{ return _next; }
            set{ _next=value; }
        }
        public ILinkedNode Prev{
            get{ return _prev; }
            set{ _prev=value; }
        }
	    
	    public bool IsEmpty{
            get{ return false; }
	    }

        public void Increase()
        {
            _counter++;
        }

        public void Decrease()
        {
            _counter--;
        }
	}
}
