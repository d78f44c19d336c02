	/*
	 * Keeps the parameter list and a dictionary keyed by lower-cased name in step, so that
	 * this[string], TryGet and Contains find a parameter regardless of case, while the inherited
	 * index-based members still follow list order. Every insert, replace, remove and clear passes
	 * through the overrides below, which update the dictionary along with the list.
	 */
	using System;
	using System.Collections.Generic;
	using Prism.Runtime.Base.ObjectModel;
	using Prism.Shell.Parameters;
	
	namespace Prism.Shell.Execution
	{
	    /// <summary>
	    /// Represents collection of parameters that are bounded to a particular <see cref="ExecutionMethod"/>
	    /// </summary>
	    public sealed class ExecutionMethodParameters : BindableCollection<Parameter>
	    {
	        // dictionary for work with ExecutionMethodParameters
	        private Dictionary<string, Parameter> _map = new Dictionary<string, Parameter>();
	
	        private void RegisterParameter(Parameter p)
	        {
	            // Names must be unique ignoring case: Dictionary.Add throws when a second
	            // parameter lower-cases to an existing key, for example "Path" after "path".
	            _map.Add(p.Name.ToLower(), p);
	        }
	
	        private void UnRegisterParameter(Parameter p)
	        {
	            if (p == null)
	                return;
	            _map.Remove(p.Name.ToLower());
	        }
	
	
	        public Parameter this[string name]
	        {
	            get
	            {
	                Parameter temp; 
	                // Yields null for an unknown name, because TryGetValue sets the out value to
	                // its default on a miss.
	                TryGet(name, out temp);
	                return temp;
	            }
	        }
	
	        public bool TryGet(string name, out Parameter parameter)
	        {
	            return _map.TryGetValue(name.ToLower(), out parameter);
	        }
	
	        public bool Contains(string name)
	        {
	            return _map.ContainsKey(name.ToLower());
	        }
	
	        protected override void InsertItem(int index, Parameter item)
	        {
	            base.InsertItem(index, item);
	            RegisterParameter(item);
	        }
	
	        protected override void RemoveItem(int index)
	        {
	            UnRegisterParameter(this[index]);
	            base.RemoveItem(index);
	        }
	
	        protected override void SetItem(int index, Parameter item)
	        {
	            // Unregistering the old item first lets a replacement with the same name register
	            // without a duplicate-key error.
	            UnRegisterParameter(this[index]);
	            base.SetItem(index, item);
	            RegisterParameter(item);
	        }
	
	        protected override void ClearItems()
	        {
	            foreach (var parameter in this)
	            {
	                UnRegisterParameter(parameter);
	            }
	            base.ClearItems();
	        }
	    }
	}
