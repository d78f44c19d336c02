/*
 * Base class for objects bound to an Environment. The constructor stores the environment, passes
 * it to the base class and to SetOwningThread, and GetEnvironment returns it.
 */
using System;
using Prism.Runtime.Base.ObjectModel;

namespace Prism.Runtime.AES.Host
{
	public abstract class Hierarchy : BindableObject, IHierarchy
	{
		protected Environment _env;

		// ------------------------------------------
		public Hierarchy(Environment env) : base(env)
		{
			_env = env;
			SetOwningThread(_env);
		}

        #region IHierarchy Members

        public Environment GetEnvironment()
        {
            return _env;
        }

        #endregion
    }
}
