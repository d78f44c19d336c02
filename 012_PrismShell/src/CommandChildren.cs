	/*
	 * Keeps each child command's Parent pointing at the command that owns this collection: adding
	 * or replacing a child sets its Parent to that host, while removing, replacing or clearing
	 * sets the old child's Parent back to null. The constructor is internal, so Command creates
	 * one per instance, and its constructor adds the help child through it at once.
	 */
	using Prism.Runtime.Base.Exceptions;
	using Prism.Runtime.Base.ObjectModel;
	
	namespace Prism.Shell
	{
	    public sealed class CommandChildren : BindableCollection<Command>
	    {
	        internal CommandChildren(Command host)
	        {
	            PrismNullArgumentException.VerifyNotNull(host, "host");
	            Host = host;
	        }
	
	        internal Command Host { get; private set; }
	
	        protected override void InsertItem(int index, Command item)
	        {
	            base.InsertItem(index, item);
	            RegisterChild(item);
	        }
	
	        protected override void RemoveItem(int index)
	        {
	            UnRegisterChild(this[index]);
	            base.RemoveItem(index);
	        }
	
	        protected override void SetItem(int index, Command item)
	        {
	            // The outgoing child is detached before the slot is overwritten, because
	            // afterwards this[index] would return the new item instead.
	            UnRegisterChild(this[index]);
	            base.SetItem(index, item);
	            RegisterChild(item);
	        }
	
	        protected override void ClearItems()
	        {
	            foreach (var c in this)
	            {
	                UnRegisterChild(c);
	            }
	            base.ClearItems();
	        }
	
	        private void RegisterChild(Command c)
	        {
	            c.Parent = Host;
	        }
	
	
	        private void UnRegisterChild(Command c)
	        {
	            if (c == null)
	                return;
	            c.Parent = null;
	        }
	    }
	}
