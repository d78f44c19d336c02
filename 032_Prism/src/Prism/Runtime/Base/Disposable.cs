using System;

namespace Prism.Runtime.Base
{
	/// <summary>
	/// Base class of objects that release resources through the dispose pattern
	/// (Database, DataColumn). Derived classes override <see cref="Dispose()"/> and call the base.
	/// </summary>
	public abstract class Disposable : IDisposable
	{
		private bool isDisposed;

		public bool IsDisposed
		{
			get { return this.isDisposed; }
		}

		public virtual void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			this.isDisposed = true;
		}
	}
}
