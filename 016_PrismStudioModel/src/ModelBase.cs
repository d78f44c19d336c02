/*
 * Tracks whether a model has been disposed. VerifyNotDisposed throws ObjectDisposedException,
 * named after the runtime type, once Dispose has run.
 */
using System;
using Prism.Runtime.Base.Exceptions;

namespace Prism.StudioModel
{
    public abstract class ModelBase : IDisposable
    {
        bool _isDisposed;

        protected void VerifyNotDisposed()
        {
            if (IsDisposed)
                throw new ObjectDisposedException(GetType().Name);
        }

        public bool IsDisposed
        {
            get
            {
                return _isDisposed;
            }
        }

        public virtual void Dispose()
        {
            _isDisposed = true;
        }
    }
}
