/*
 * Runs registered cleanup handlers when the application domain unloads or the process exits. One
 * instance, built by the static constructor, hooks both events. AddHandler pushes handlers and
 * SingletonDomainUnload calls them, both under the same static lock. Because Stack enumerates from
 * the top, the last handler added runs first.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Threading;

namespace ModuleLifecycle {
	internal class ModuleUninitializer : Stack
	{

		private static readonly object lock_ = new object();

		internal static ModuleUninitializer _ModuleUninitializer;
		

		[System.Security.SecuritySafeCritical]
		internal void AddHandler(EventHandler handler) {
			bool lockTaken = false;
			RuntimeHelpers.PrepareConstrainedRegions();
			try {
				RuntimeHelpers.PrepareConstrainedRegions();
				Monitor.Enter(lock_, ref lockTaken);
				// Prepares the handler ahead of time so that calling it at unload, inside a
				// constrained region, does not need new compilation.
				RuntimeHelpers.PrepareDelegate(handler);
                this.Push(handler);
			}
			finally {
				if (lockTaken) Monitor.Exit(lock_);
			}
		}

		[System.Security.SecurityCritical]
		static ModuleUninitializer() {
			_ModuleUninitializer = new ModuleUninitializer();
		}

		[System.Security.SecuritySafeCritical]
		private ModuleUninitializer() {
			EventHandler handler = new EventHandler(this.SingletonDomainUnload);
			AppDomain.CurrentDomain.DomainUnload += handler;
			AppDomain.CurrentDomain.ProcessExit += handler;
		}

		[System.Security.SecurityCritical]
		[PrePrepareMethod]
		private void SingletonDomainUnload(object source, EventArgs arguments) {

            bool lockTaken = false;
			RuntimeHelpers.PrepareConstrainedRegions();
			try {
				RuntimeHelpers.PrepareConstrainedRegions();
				Monitor.Enter(lock_, ref lockTaken);
                foreach (EventHandler handler in this)
					handler(source, arguments);
			}
			finally {
				if (lockTaken) Monitor.Exit(lock_);
			}
		}

	}
}
