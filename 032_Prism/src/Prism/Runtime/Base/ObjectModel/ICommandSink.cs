/*
 * Command target that reports through handled whether it dealt with the command.
 */
using System.Windows.Input;

namespace Prism.Runtime.Base.ObjectModel
{
	public interface ICommandSink
	{
		bool CanExecuteCommand(ICommand command, object parameter, out bool handled);

		void ExecuteCommand(ICommand command, object parameter, out bool handled);
	}
}
