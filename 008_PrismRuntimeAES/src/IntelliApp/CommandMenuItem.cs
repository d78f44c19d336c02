/*
 * Binds a context menu entry to a command so that activating the entry runs it and the entry's
 * Enabled state mirrors the command. A UICommand is executed directly, while an ICommand is cloned
 * on each activation and only the clone is executed. Update swaps the referenced command after
 * construction and accepts only a command whose Name equals the item's Key.
 */
using System;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Menus;
using DevComponents.DotNetBar;

namespace Prism.Runtime.AES.IntelliApp
{
    /// <summary>
    /// Summary description for CommandMenuItem.
    /// </summary>
    public class CommandMenuItem : PrismContextMenuItem
    {
        /// <summary>
        /// The ICommand the callback clones. Update(UICommand) sets it to null, and an item built
        /// from an ICommand then falls back to its constructor argument.
        /// </summary>
        private ICommand _command = null;

        public CommandMenuItem(string caption, UICommand command)
            : this(caption, string.Empty, command)
        {
        }
        public CommandMenuItem(string caption, string tooltip, UICommand command)
            : base(caption, tooltip, command.Name)
        {
            Update(command);

            GetFromToolbarsManager = false;
            IsStateControl = false;

            // Runs the captured UICommand instance itself, without cloning.
            ExecutionCallback = delegate(object o, EventArgs e)
            {
                command.Execute();
            };
        }
        public CommandMenuItem(string caption, ICommand command)
            : this(caption, string.Empty, command)
        {
        }
        /// <summary>
        /// The item is named after the command (an environment or a document command); the callback
        /// requires it to be ICloneable.
        /// </summary>
        public CommandMenuItem(string caption, string tooltip, ICommand command)
            : base(caption, tooltip, command.Name)
        {
            Update(command);

            GetFromToolbarsManager = false;
            // An item backed by an IStateCommand acts as a check item and passes its checked state
            // on to the command.
            IsStateControl = command as IStateCommand != null;

            ExecutionCallback = delegate(object sender, EventArgs e)
                                    {
                                        // Clone command.
                                        ICommand cmd = ((ICloneable)(_command ?? command)).Clone() as ICommand;

                                        // Checked is copied before Execute so that the clone runs
                                        // with the item's current state.
                                        if (IsStateControl)
                                        {
                                            (cmd as IStateCommand).State = this.Checked;
                                        }

                                        cmd.Execute();
                                    };
        }

        /// <summary>
        /// Update this item to reference a different command instance.
        /// Names of both command instances must be the same.
        /// </summary>
        /// <param name="command">Command instance to update to.</param>
        public void Update(ICommand command)
        {
            PrismNullArgumentException.VerifyNotNull(command, "command");

            // For example, a command named "Env_Show" is refused by an item whose Key is
            // "Env_Hide".
            if (command.Name != Key as string)
                throw new InvalidOperationException("Cannot change Command to a different type than the one defined");

            _command = command;
            Enabled = _command.Enabled;
        }


        public void Update(UICommand command)
        {
            PrismNullArgumentException.VerifyNotNull(command, "command");

            if (command.Name != Key as string)
                throw new InvalidOperationException("Cannot change Command to a different type than the one defined");

            _command = null;
            // The UICommand is queried with a null parameter, the same way its Execute is called
            // without one.
            Enabled = command.CanExecute(null);
        }
    }
}
