/*
 * Environment-wide undo index. Each entry names the document that received a history item, and
 * Undo and Redo move a cursor over these entries and forward the call to that document's
 * CommandsHistory, which they look up by ID in the environment's RDT. _hasMoreUndo and
 * _hasMoreRedo are updated on each move and gate the next call. The whole history is cleared
 * through the manager, and the cursor reset to the sentinel, whenever a check fails, the document
 * is missing or disposed, or the forwarded call throws. Forwarded calls run between
 * CommandManager.BeginUpdate and EndUpdate.
 */
using System;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.Exceptions;

using Prism.Runtime.AES.Managers;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;

namespace Prism.Runtime.AES.History
{
	public class LinkedHistoryIndex:LinkedList, IHistoryIndex
	{
		private const int INITIAL_HISTORY_INDEX_SIZE=1000;

		private string _key;
		private HistoryManager _manager;
		private int _ageCounter;

		// Fields containing information wheter more undo/redo can be performed
		private bool _hasMoreUndo;
		private bool _hasMoreRedo;

		/// <summary>Initial constructor.</summary>
		public LinkedHistoryIndex(HistoryManager manager, EnvironmentDocument envDocument)
		{
			// Keyed by the environment document's DID, the same value HistoryList passes to
			// FindHistoryIndex.
			_key=envDocument.DID;
			_manager=manager;
		}
		//--------------------------------------------------------------
		// Properties
		//--------------------------------------------------------------
		public string Key{
			get{	return _key;	}
		}

        public bool HasMoreUndo{
            get{ return _hasMoreUndo;}
        }
        public bool HasMoreRedo{
            get{ return _hasMoreRedo;}
        }

        IHistoryEntry IHistoryIndex.FirstItem{
            get{ return _firstItem as IHistoryEntry; }
        }
		//--------------------------------------------------------------
		// Public methods
		//--------------------------------------------------------------
		public void AddEntry(string ID)
		{
            // Ages start at 1 and grow by one per entry; Clear does not reset them.
            ILinkedNode node=new HistoryEntry(ID, ++_ageCounter);
            AddNode(node);
            // The new entry becomes both the cursor and the tail, so undo becomes possible and any
            // earlier redo path is discarded.
            _hasMoreUndo=true;
            _hasMoreRedo=false;
            if(_firstItem==null)
                _firstItem=node;
        }			

		/// <summary>Undoes the operation last stored within this history index </summary>
		/// <seealso cref="LinkedHistoryIndex.Redo">Redo</seealso>
		public void Undo()
		{		
            if(!ErrorReporting.Assert(_hasMoreUndo, "LinkedHistoryIndex", "Undo", "No more undos")){
                _manager.ClearHistory();
                return;
            }
            if(!ErrorReporting.Assert(_currentItem is IHistoryEntry, "LinkedHistoryIndex", "Undo", "CurrentItem isnt IHistoryEntry"+ ((_currentItem==null)? "Current item is null": _currentItem.GetType().Name))){
                _manager.ClearHistory();
                return;
            }


            string id=(_currentItem as IHistoryEntry).ID;

            HistoryDocument doc=null;
            if(!_manager.Environment.RDT.TryGetDocument<HistoryDocument>(id, out doc)){
                _hasMoreRedo=false;
                _hasMoreUndo=false;
                _currentItem=_emptyItem;
                _manager.ClearHistory();
                return;
            }
            if(!ErrorReporting.Assert(!doc.Disposed, "LinkedHistoryIndex", "Undo", doc.GetType().Name+" is disposed!")){
                _hasMoreRedo=false;
                _hasMoreUndo=false;
                _currentItem=_emptyItem;
                _manager.ClearHistory();
                return;
            }

            _manager.Environment.CommandManager.BeginUpdate();


			// This flag is worked out before the cursor moves. With entries A and B and the cursor
			// on B, the first Undo leaves A current with more undo available, and the second
			// leaves the sentinel current with none.
			_hasMoreUndo=!_currentItem.Prev.IsEmpty;
			_currentItem=_currentItem.Prev;
			_hasMoreRedo=true;
			
			try
			{
			    doc.CommandsHistory.Undo();
			}
			catch(Exception e){
                ErrorReporting.ReportException(new PrismExceptionWrap(e, true, "AES.Undo"));
       			_hasMoreRedo=false;
       			_hasMoreUndo=false;
       			_currentItem=_emptyItem;
       			_manager.ClearHistory();
			}
            _manager.Environment.CommandManager.EndUpdate();
        }

		/// <summary>Re-releases the operation last stored within this history index</summary>
		/// <seealso cref="Undo">Undo</seealso>
		public void Redo()
		{
            if(!ErrorReporting.Assert(_hasMoreRedo, "LinkedHistoryIndex", "Redo", "No more Redos"))
            {
                _manager.ClearHistory();
                return;
            }
            if(!ErrorReporting.Assert(_currentItem!=null,"LinkedHistoryIndex", "Redo", "CurrentItem is null"))
            {
                _manager.ClearHistory();
                return;
            }
			_currentItem = _currentItem.Next;	
			// AddNode points each new node's Next at itself, so a node whose Next is itself is the
			// tail and no further redo remains.
			_hasMoreRedo=!(_currentItem.Equals(_currentItem.Next));
			
            HistoryDocument doc=null;
            if(!_manager.Environment.RDT.TryGetDocument<HistoryDocument>((_currentItem as IHistoryEntry).ID, out doc))
			{
                _manager.ClearHistory();
                _hasMoreRedo=false;
				_hasMoreUndo=false;
				_currentItem=_emptyItem;
			    return;
			}

            // Begun before the disposed check; the return below ends the update first.
            _manager.Environment.CommandManager.BeginUpdate();

			_hasMoreUndo=true;
            if(!ErrorReporting.Assert(!doc.Disposed, "LinkedHistoryIndex", "Redo", doc.GetType().Name+" is disposed!")){
                _manager.ClearHistory();
                _hasMoreRedo=false;
                _hasMoreUndo=false;
                _currentItem=_emptyItem;
                _manager.Environment.CommandManager.EndUpdate();
                return;
            }
			try
			{
			    doc.CommandsHistory.Redo();
			}
			catch(Exception e)
			{
                ErrorReporting.ReportException(new PrismExceptionWrap(e, true, "AES.Redo"));			
			    _hasMoreRedo=false;
			    _hasMoreUndo=false;
			    _currentItem=_emptyItem;
                _manager.ClearHistory();
			}
            _manager.Environment.CommandManager.EndUpdate();
		}

		/// <summary>
		/// With both flags false, Undo and Redo clear the history instead of moving until AddEntry
		/// is called again.
		/// </summary>
		public void Clear()
		{
			_hasMoreRedo=false;
			_hasMoreUndo=false;
			_firstItem=null;
			_lastItem=null;
			_counter=0;
		}
	}
}//end
