/*
 * An ordered, keyed collection of ICommand built on the Prism DictionaryBase. Each command is
 * looked up by its Key, and elements can be reached by index or by key. All work goes through the
 * base B-prefixed calls. The typed indexers cast with as, so an element of another type reads as
 * null. Adding a whole collection copies its members in index order and throws on a null argument.
 */
using System.Collections;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Collections;
using DictionaryBase = Prism.Runtime.Common.Collections.DictionaryBase;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.Visualization.CustomControls.CustomTree
{
	/// <summary>
	/// Collection of ICommand
	/// </summary>
	/// <remarks>
	/// $NOTE$ : operation is not thread-safe
	/// </remarks>
	public class ICommandCollection: DictionaryBase 	
	{
		#region Constructor

		/// <summary>
		/// Assigns the list and hashtable storage fields that the base class's B-prefixed calls
		/// work on.
		/// </summary>
		public ICommandCollection() 
		{
			list		= new ArrayList();
			hashtable	= new Hashtable();
		}
		#endregion
		#region Public methods

		public virtual bool ContainsKey(object key) 
		{
			return BContainsKey(key);
		}

		public virtual bool Contains(ICommand cmd) 
		{
			// Membership is decided by the command's Key, not by reference, so a different object
			// with the same key also counts.
			return BContainsKey(cmd.Key);
		}

        public virtual void Add(ICommand cmd)
		{
            BAdd(cmd);
		}

        public virtual void Add(ICommandCollection cmds)
        {
            if (cmds == null)
            {
                throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference(@"cmds");
            }
            for (int i = 0; i < cmds.Count; ++i)
            {
                // Copies by index, so the commands keep their source order.
                BAdd(cmds[i]);
            }
        }

        public virtual void Remove(ICommand cmd) 
		{
            BRemove(cmd);
		}

		public virtual void Remove(object key) 
		{
			BRemoveKey(key);
		}

		public virtual void Clear() 
		{
			BClear();
		}
		#endregion
		#region Read- Only properties

        public virtual bool IsEmpty
        {
            get { return Count == 0; }
        }

        public virtual ICommand this[int index]
        {
            // The as cast yields null instead of throwing when the stored element is not an
            // ICommand.
            get { return BGetElementAt(index) as ICommand; }
        }	
        public virtual ICommand this[object key]
        {
            get { return BGetElementByKey(key) as ICommand;}
        }	
		
		#endregion
	}
}
