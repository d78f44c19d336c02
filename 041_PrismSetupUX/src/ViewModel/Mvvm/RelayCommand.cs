/*
 * Adapts a pair of delegates to WPF's ICommand: Execute passes the parameter to the action, and
 * CanExecute asks the predicate, treating a missing predicate as always enabled. CanExecuteChanged
 * subscribers are attached to CommandManager.RequerySuggested, so WPF re-evaluates CanExecute on
 * its own requery cycle instead of the command raising the event.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Input;

namespace Prism.Setup.UX.ViewModel.Mvvm
{
	public class RelayCommand : ICommand
	{
		private readonly Action<object> _execute;

		private readonly Predicate<object> _canExecute;

		public event EventHandler CanExecuteChanged
		{
			add
			{
				CommandManager.RequerySuggested += value;
			}
			remove
			{
				CommandManager.RequerySuggested -= value;
			}
		}

		public RelayCommand(Action<object> execute)
			: this(execute, null)
		{
		}

		public RelayCommand(Action<object> execute, Predicate<object> canExecute)
			: this(execute, canExecute, null)
		{
		}

		public RelayCommand(Action<object> execute, Predicate<object> canExecute, IEnumerable<InputGesture> inputGestures)
		{
			_execute = execute;
			_canExecute = canExecute;
			if (inputGestures != null)
			{
				inputGestures.ToList().ForEach(delegate(InputGesture ig)
				{
					new InputBinding(this, ig);
				});
			}
		}

		[DebuggerStepThrough]
		public bool CanExecute(object parameter)
		{
			// For example, new RelayCommand(x => Save()) has no predicate, so CanExecute returns
			// true for any parameter.
			return _canExecute == null || _canExecute(parameter);
		}

		public void Execute(object parameter)
		{
			_execute(parameter);
		}
	}
}
