using System;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Packages;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Runtime.AES {
	/// <summary>
	/// Event arguments for PackageRegistered event.
	/// </summary>
	public class PackageEventArgs : EventArgs {
		private IPackage _package;
		
		/// <summary>
		/// PackageEventArgs
		/// </summary>
		public PackageEventArgs(IPackage package) {
			// The package is required, so handlers can read Package without a null check.
			PrismNullArgumentException.VerifyNotNull(package, "package");
			_package = package;
		}

        #region Properties

		/// <summary>
		/// Package
		/// </summary>
		public IPackage Package {
			get { return _package; }
		}

		#endregion

	}


	/// <summary>
	/// CommandEventArgs
	/// </summary>
	public class CommandEventArgs : EventArgs{
		// Private
		private bool _handled;
		private ICommand _command;

		/// <summary>
		/// CommandEventArgs
		/// </summary>
		public CommandEventArgs() {}

        /// <summary>
        /// This shared instance is not exposed by any member of this class.
        /// </summary>
        private static readonly CommandEventArgs _empty = new CommandEventArgs();

		/// <summary>
		/// CommandEventArgs
		/// </summary>
		public CommandEventArgs(ICommand command) : this() {
			// The command may be null; only the parameterless constructor leaves it unset on
			// purpose.
			_command = command;
		}

        #region Properties

		/// <summary>
		/// Indicates if the command has been handled by the event
		/// subscriber, and possibly other downstream subscribers in
		/// the case of a bubbling event
		/// </summary>
		public bool Handled {
			// This starts false; a subscriber sets it to true to mark the command as handled.
			get { return _handled; }
			set { _handled = value; }
		}

		/// <summary>
		/// Command
		/// </summary>
		public ICommand Command {
			get { return _command; }
		}

        #endregion

	}


    /// <summary>
    /// CommandBeforeExecutionArgs
    /// Args for command before execution event
    /// </summary>
    public class CommandBeforeExecutionArgs : CommandEventArgs {
        // Private
        private bool _continueExecution = true;

        // Constructor
        /// <summary>
        /// CommandBeforeExecutionArgs
        /// </summary>
        public CommandBeforeExecutionArgs(ICommand command) : base(command) {}

        #region Properties

        /// <summary>
        /// Indicates if the execution should continue
        /// </summary>
        public bool ContinueExecution {
            // This starts true; a subscriber sets it to false to ask that the command not run.
            get { return _continueExecution; }
            set { _continueExecution = value; }
        }

        #endregion
    }


	/// <summary>
	/// DocumentEventArgs
	/// </summary>
	public class DocumentEventArgs : EventArgs {
		/// <summary>
		/// The document is not checked here and may be null.
		/// </summary>
		private IDocument _doc;

		/// <summary>
		/// DocumentEventArgs
		/// </summary>
		public DocumentEventArgs(IDocument doc) { _doc = doc; }

        #region Properties

		/// <summary>
		/// Document
		/// </summary>
		public IDocument Document { get { return _doc; } }

        #endregion

    }

    /// <summary>
    /// Event arguments for ContextChanged event.
    /// </summary>
    public class ContextChangedEventArgs : EventArgs {

        /// <summary>
        /// ContextChangedEventArgs
        /// </summary>
        public ContextChangedEventArgs() { }
    }
}
