/*
 * Base for the history lists: a doubly linked chain that starts at an EmptyNode sentinel and has a
 * cursor. AddNode inserts after the cursor and makes the new node both the tail and the cursor.
 * The tail's Next points to itself, and the sentinel's Prev points to itself.
 */
using System;


namespace Prism.Runtime.AES.History
{
	public abstract class LinkedList:ILinkedList, IDisposable
	{
		protected ILinkedNode _emptyItem;
		protected ILinkedNode _currentItem;
		protected int _counter;
        protected ILinkedNode _firstItem;
        protected ILinkedNode _lastItem;

    	public LinkedList():base(){
			_emptyItem=new EmptyNode();
			_emptyItem.Prev=_emptyItem;
			_currentItem=_emptyItem;
        }

        public virtual ILinkedNode FirstItem
        {
            get{ return _firstItem; }
        }
        public ILinkedNode LastItem
        {
            get{ return _lastItem; }
        }
		public int Count{
			get{
                return _counter;
			}
		}
		
        public ILinkedNode CurrentItem
        {
            get{ return _currentItem; }
        }

        public virtual void Dispose()
        {
            _currentItem=null;
            _emptyItem=null;
            _firstItem=null;
            _lastItem=null;
        }

        public void AddNode(ILinkedNode node)    
        {
            node.Next=node;
            // Nodes after the old cursor leave the Next chain: with A, B and C and the cursor
            // moved back to A, adding D leaves A followed by D.
            _currentItem.Next=node;
            node.Prev=_currentItem;        
            _currentItem=node;
            _lastItem=node;
            _counter++;
        }
	}
}
