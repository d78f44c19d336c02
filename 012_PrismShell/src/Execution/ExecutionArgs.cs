	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Prism.Runtime.Base.Exceptions;
	
	namespace Prism.Shell.Execution
	{
	    /// <summary>
	    /// Represents the values of the parameters that are passed to a given execution
	    /// </summary>
	    public sealed class ExecutionArgs
	    {
	        private Dictionary<string,object> _values;
	
	        /// <summary>
	        /// A null map becomes empty, so every lookup below can assume _values exists.
	        /// </summary>
	        internal ExecutionArgs(ExecutionMethod method, Dictionary<string,object> values)
	        {
	            PrismNullArgumentException.VerifyNotNull(method, "method");
	            if (values == null)
	                values = new Dictionary<string, object>();
	            _values = values;
	            Method = method;
	        }
	
	        /// <summary>
	        /// Value of all parameters in a key-value proccessing hashtable
	        /// </summary>
	        internal Dictionary<string, object> ValuesMap
	        {
	            get { return _values; }
	        }
	
	        /// <summary>
	        /// Value names
	        /// </summary>
	        public IEnumerable<KeyValuePair<string, object>> Values
	        {
	            // AsEnumerable exposes the pairs without handing out the mutable dictionary.
	            get { return _values.AsEnumerable(); }
	        }
	
	        /// <summary>
	        /// Execution method instance
	        /// </summary>
	        public ExecutionMethod Method
	        {
	            get;
	            private set;
	        }
	
	        /// <summary>
	        /// Retrieve particular value, in a non-typed manner
	        /// </summary>
	        /// <typeparam name="T">Value type</typeparam>
	        /// <param name="pname">Value name</param>
	        /// <param name="def">Default value if not exists</param>
	        /// <returns>Retrieved value if exists, otherwise default value</returns>
	        public T GetValue<T>(string pname, T def)
	        {
	            // Keys are looked up lower-cased, so callers' names match only if ValuesMap was
	            // filled with lower-case keys.
	            object value = null;
	
	            var result = default(T);
	            // A stored null counts as missing and yields def. A value of another type throws
	            // InvalidCastException from the unboxing cast.
	            if (_values.TryGetValue(pname.ToLower(), out value) && value != null)
	            {
	                result = (T) value;
	            }
	            else
	            {
	                result = def;
	            }
	            return result;
	        }
	
	
	        /// <summary>
	        /// Retrieve particular value, in a non-typed manner
	        /// </summary>
	        /// <typeparam name="T">Value type</typeparam>
	        /// <param name="pname">Value name</param>
	        /// <returns>Retrieved value if exists, otherwise default value</returns>
	        public T GetValue<T>(string pname)
	        {
	            object value = null;
	
	            var result = default(T);
	            // Missing or null gives default(T), for example 0 for int, so absence cannot be
	            // told apart from a real zero.
	            if (_values.TryGetValue(pname.ToLower(), out value) && value != null)
	            {
	                result = (T)value;
	            }
	            return result;
	        }
	
	        /// <summary>
	        /// Retrieve particular value
	        /// </summary>
	        /// <param name="pname">Parameter name</param>
	        /// <returns>Parameter value if exists, otherwise null</returns>
	        public object GetValue(string pname)
	        {
	            object value = null;
	            _values.TryGetValue(pname.ToLower(), out value);
	            return value;
	        }
	    }
	}
