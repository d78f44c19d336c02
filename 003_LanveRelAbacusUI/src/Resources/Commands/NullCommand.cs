/*
 * A shared command that can never execute, so controls bound to it stay disabled. Its Execute does
 * nothing, and CanExecuteChanged is never raised.
 */
using System;
using System.Windows.Input;

namespace LanveRel.Abacus.UI.Resources.Commands
{
    /// <summary>
    /// Do nothing command.
    /// </summary>
    public class NullCommand : ICommand
    {
        public static NullCommand Instance = new NullCommand();
        #region ICommand Members

        public bool CanExecute(object parameter)
        {
            return false;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
        }

        #endregion
    }
}
