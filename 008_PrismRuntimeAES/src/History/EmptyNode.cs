/*
 * Sentinel at the head of every LinkedList: IsEmpty is true, and LinkedList points its Prev at
 * itself, so backward walks that test IsEmpty stop here.
 */
using Prism.Runtime.AES.Documents;


namespace Prism.Runtime.AES.History
{
	public class EmptyNode:ILinkedNode
	{
	    ILinkedNode _next;
        ILinkedNode _prev;
	
	    public EmptyNode()
	    {
	    }

	    public bool IsEmpty{
            get{ return true; }
	    }

        public ILinkedNode Next{
            get{ return _next; }
            set{ _next=value; }
        }
        public ILinkedNode Prev{
            get{ return _prev; }
            set{ _prev=value; }
        }
	}
}
