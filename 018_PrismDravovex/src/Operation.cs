/*
 * Tracks which sources are currently inside a named operation that belongs to a type. Begin adds a
 * source and End removes it, and both must run on the application thread's dispatcher. Run wraps a
 * body between Begin and End, while IsActive and IsRunning read the current set.
 */
using System;
using System.Windows.Threading;

using Prism.Runtime.AES;
using Prism.Runtime.Base.Exceptions;
using System.Collections.Generic;

namespace Prism.Dravovex
{
    public class Operation
    {
        /// <summary>
        /// Works as a set: a source is running exactly while it is a key here. Keys are compared
        /// with the source's own Equals and GetHashCode.
        /// </summary>
        private Dictionary<Object, Boolean> _runningSources;

        internal Operation(String name, Type ownerType)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(name, "name");
            PrismNullArgumentException.VerifyNotNull(ownerType, "ownerType");

            this.Name = name;
            this.OwnerType = ownerType;
            this.Key = Operations.GetKey(name, ownerType);
            // Captured once, from the thread that ApplicationInstance reports. Begin and End use
            // it to reject calls from other threads.
            this.Dispatcher = Dispatcher.FromThread(ApplicationInstance.Instance.Thread);
            this._runningSources = new Dictionary<Object, Boolean>();
        }

        #region Properties

        public Boolean IsActive
        {
            get { return (this._runningSources.Count > 0); }
        }

        public String Name
        {
            get;
            private set;
        }

        public Type OwnerType
        {
            get;
            private set;
        }

        public Dispatcher Dispatcher
        {
            get;
            private set;
        }

        internal String Key
        {
            get;
            private set;
        }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// A null array, or null entries in it, count as not running. The method returns on the
        /// first match.
        /// </summary>
        public Boolean IsRunningAny(params Object[] sources)
        {
            if (sources == null)
                return false;
            else
            {
                foreach (Object source in sources)
                {
                    if (this.IsRunning(source))
                        return true;
                }

                return false;
            }
        }

        public Boolean IsRunning(Object source)
        {
            if (source == null)
                return false;
            else
                return this._runningSources.ContainsKey(source);
        }

        public void End(Object source)
        {
            this.Dispatcher.VerifyAccess();
            PrismNullArgumentException.VerifyNotNull(source, "source");

            // Removing a source that never began does nothing.
            this._runningSources.Remove(source);
        }

        public void Begin(Object source)
        {
            this.Dispatcher.VerifyAccess();
            PrismNullArgumentException.VerifyNotNull(source, "source");

            // A source cannot begin twice before it ends, so nested Run calls with the same source
            // throw. Different sources may run at the same time.
            if (this._runningSources.ContainsKey(source) == true)
                throw KeyAlreadyExistsException.Generate(source.GetType().Name);

            this._runningSources[source] = true;
        }

        public void Run(Object source, Action body)
        {
            // Begin stays outside the try, so if it throws, End does not remove the entry that an
            // earlier Begin holds.
            this.Begin(source);
            try
            {
                if (body != null)
                    body();
            }
            finally
            {
                this.End(source);
            }
        }
        #endregion Public Methods
    }
}
