/*
 * Defines a keyed command base whose ToString shows its caption, and a selection of tree nodes
 * kept in an ArrayList. The selection is filled only by its internal constructors, Add and
 * AddRange. It tracks a focused node that Remove and Clear reset, and outside callers get read
 * access, lookups and a common-parent query. Dispose sets the list to null, so any later member
 * that touches it throws.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Win32;

#pragma warning disable 1591

namespace LanveRel.Visualization.CustomControls.CustomTree 
{
	/// <summary>
	/// Abstract class for Custom tree commands
	/// </summary>
	public abstract class CommandBase : ICommand , IDictionaryElement
	{
		private	object			_key;
		private string			_caption;

		/// <summary>
		/// The key is stored as given, with no null check, and is what the IDictionaryElement Key
		/// returns.
		/// </summary>
		public	CommandBase(object key)								{	_key = key;		}				
		public abstract object Execute(ISelectionFilter filter);		

		#region ICommand Members

		public virtual string Caption
		{
			get	{	return _caption;	}
			set	{	_caption = value;	}
		}

		#endregion

		#region IDictionaryElement Members

		public virtual object Key
		{
			get	{	return _key;	}
			set	{	_key = value;	}
		}

		#endregion

		#region ToString

		public		override	 string		ToString()	
		{
			return Caption;
		}

		#endregion
	}

	public class CustomSelectedNodes : ICollection , IDisposable
	{
		private		ArrayList				oItems;
		/// <summary>
		/// Set independently of oItems: the setter does not check that the node is in the
		/// selection.
		/// </summary>
		private		CustomTreeNode				_focusedNode  = null;

		internal	CustomSelectedNodes()
		{
			oItems								= new ArrayList();
		}

		internal	CustomSelectedNodes(ICollection c)
		{
			oItems								= new ArrayList();
			// The typed foreach casts each element, so a collection holding anything other than a
			// CustomTreeNode throws InvalidCastException.
			foreach(CustomTreeNode node in c)
			{
				Add(node);
			}		
		}

		internal void Add(CustomTreeNode node)
		{
			oItems.Add(node);
		}

		internal		void	AddRange(CustomSelectedNodes nodes)
		{
			oItems.AddRange(nodes);
		}

		internal		void	AddRange(CustomTreeNode[] nodes)
		{
			oItems.AddRange(nodes);
		}

		internal		void	Remove(CustomTreeNode node)
		{
			// Duplicates are never rejected by Add, and ArrayList.Remove drops only the first
			// occurrence; the focused node is cleared only when it is this node.
			oItems.Remove(node);
			if (_focusedNode == node)
				_focusedNode = null;
		}

		internal		void	Clear()
		{
			_focusedNode = null;
			oItems.Clear();
		}

        #region ParentNode

		/// <summary>
		/// Returns the main/common parent node for current selection . 
		/// </summary>
		
		public		CustomTreeNode	ParentNode
		{
			get
			{
				CustomTreeNode	node,father		= null;


				// Example: nodes with parents P, P give P; parents P, Q give null; an empty
				// selection gives null. A node whose Parent is null leaves father null, so the
				// next node's parent becomes the candidate.
				for(int i=0  ; i < oItems.Count ; i++ )
				{
					node					= this[i];
					if ( (father != null) &&
						(node.Parent != father)){					
						father					= null;
						break;
					}
					if ( father == null)
						father				= node.Parent;
				}
				
				return father;
			}
		}

        #endregion

		#region IsEmpty

		public		bool			IsEmpty
		{
			get
			{
				return (this.Count == 0 );
			}
		}

		#endregion

		#region FocusedNode

		public		CustomTreeNode	FocusedNode
		{
			get
			{
				return _focusedNode;
			}
			set
			{
				_focusedNode = value;
		
			}
		}

		#endregion

		#region this[int index]

		public		CustomTreeNode	 this[int index]
		{
			get
			{
				return (CustomTreeNode) oItems[index];
			}
		}

		#endregion

		#region Contains

		/// <summary>
		/// Test whether the selection contains a node.
		/// </summary>
		
		public		bool			Contains(CustomTreeNode node)
		{
			// A null node throws NullReferenceException instead of returning false.
			if (node == null)
				throw new NullReferenceException();
			
			return	oItems.Contains(node);
		}
		#endregion

		#region IndexOf

		/// <summary>
		/// Returns the index of a node in the current selection .
		/// The function returns -1 if node is not in the selection. 
		/// </summary>
		
		public		int				IndexOf(CustomTreeNode node)
		{
			if (node == null)
				throw new NullReferenceException();
			
			return	oItems.IndexOf(node);
		}
		#endregion 

		#region Dispose

		/// <summary>
		/// Nulls and removes all occurences in the internal collection .
		/// </summary>
		public		void			Dispose()
		{
			for (int  i = 0 ; i < oItems.Count ; i++)
			{
				oItems[i] = null;
			}
			oItems.Clear();
			oItems								= null;		
		}
		#endregion

		#region IsSynchronized

		public		bool			IsSynchronized
		{
			get
			{
				return oItems.IsSynchronized;
			}
		}
		#endregion

		#region Count
		/// <summary>
		/// Gets the total number of selected nodes . 
		/// </summary>
		
		public		int				Count
		{
			get
			{
				return oItems.Count;
			}
		}
		#endregion

		#region CopyTo

		public		void			CopyTo(Array array, int index)
		{
			if (array == null)
				throw new NullReferenceException("non null array at TreeNodex.CopyTo ");
				
			// Example: Length 5, index 2 and Count 4 need 6 slots, so this throws; both checks
			// throw NullReferenceException.
			if (array.Length < index + Count)
				throw new NullReferenceException("Array doenst have enough capacity");

			oItems.CopyTo(array,index);
		}
		#endregion

		#region SyncRoot

		public		object			SyncRoot
		{
			get
			{
				return oItems.SyncRoot;
			}
		}
		#endregion
	
		#region GeneratorEnumerator	

		public		IEnumerator		GetEnumerator()
		{
			// Changing the selection while this enumerator is in use makes ArrayList's enumerator
			// throw on its next step.
			return oItems.GetEnumerator();
		}
		#endregion
	}
}
