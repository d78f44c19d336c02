#region #USINGS
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Threading;


using Prism.Runtime.Base;
using Prism.Dravovex;
using Prism.Dravovex.ViewModels;
using LanveRel.Abacus;
using LanveRel.Abacus.UI;
using LanveRel.Abacus.UI.Diagram;
using LanveRel.Abacus.UI.Diagram.Controls;



#endregion #USINGS

namespace LanveRel.Abacus.UI.Browser.Commands
{
    /// <summary>
	/// A command whose sole purpose is to relay its functionality to other
	/// objects by invoking delegates. The default return value for the CanExecute
	/// method is 'true'.
	/// </summary>
	public class RelayCommand : ICommand
	{
		#region Fields

		readonly Action<object> _execute;
        readonly Predicate<object> _canExecute;

		#endregion // Fields

        #region Constructors

        /// <summary>
        /// Creates a new command that can always execute.
        /// </summary>
        /// <param name="execute">The execution logic.</param>
        public RelayCommand(Action<object> execute)
            : this(execute, null)
        {
        }

        /// <summary>
        /// Creates a new command.
        /// </summary>
        /// <param name="execute">The execution logic.</param>
        /// <param name="canExecute">The execution status logic.</param>
        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
            : this(execute, canExecute, null)
        {
        }

        /// <summary>
        /// Creates a new command.
        /// </summary>
        /// <param name="execute">The execution logic.</param>
        /// <param name="canExecute">The execution status logic.</param>
        /// <param name="inputGestures">The bindings.</param>
        /// 
        public RelayCommand(Action<object> execute, Predicate<object> canExecute, IEnumerable<InputGesture> inputGestures)
        {
            _execute = execute;
            _canExecute = canExecute;

            if (inputGestures != null)
            {
                // The gesture list is copied once so each gesture gets its own InputBinding to
                // this command; the bindings are created but not attached to any element here.
                var l = inputGestures.ToList();
                l.ForEach(ig => new InputBinding(this, ig));
            }
        }

		#endregion // Constructors

		#region ICommand Members

        /// <summary>
        /// Raised when the command should requery its CanExecute method.
        /// </summary>
		public event EventHandler CanExecuteChanged
		{
			// Subscribers go straight to CommandManager.RequerySuggested, so CanExecute is
			// re-queried whenever WPF suggests a requery, not when this command decides.
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}

		/// <summary>
		/// Determines whether this <see cref="RelayCommand"/> can execute in its current state.
		/// </summary>
        /// <param name="parameter">
		/// Data used by the command.  
		/// If the command does not require data to be passed, this object can be set to null.
		/// </param>
        /// <returns>Whether the command should execute or not.</returns>
		[DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            // A command built without a predicate can always execute, whatever the parameter,
            // including null.
            return _canExecute == null || _canExecute(parameter);
        }

		/// <summary>
		/// Executes the <see cref="RelayCommand"/> on the current command target.
		/// </summary>
		/// <param name="parameter">
		/// Data used by the command.  
		/// If the command does not require data to be passed, this object can be set to null.
		/// </param>
		public void Execute(object parameter)
		{
			// The parameter is passed through unchanged, so the delegate must handle a null
			// parameter itself.
			_execute(parameter);
		}

		#endregion // ICommand Members
    }
}
