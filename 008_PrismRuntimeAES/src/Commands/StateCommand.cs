/*
 * Provides two parallel abstract bases, one on DocCommand and one on CCCommand, that remember a
 * boolean state for toggle-style commands. Every constructor turns UI support on. With UI support
 * on, setting State copies the value into the document's registered command of the same Name, when
 * that is a different instance, and then calls RefreshUI. Undo replays the opposite of the current
 * state and Redo replays the current state, each through a clone with undo support off. The state
 * is serialized as "1" or "0" under "ST". UpdateState and GetState are empty hooks.
 */
using System;

using Prism.Runtime.Common.Serialization;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.Online.Tools;

namespace Prism.Runtime.AES.Commands
{
    #region IStateCommand implementation
    /// <summary>
    /// Represents a command that can remember its state.
    /// Useful for toggle buttons w/o a button group
    /// </summary>
    public abstract class StateCommand : DocCommand, IStateCommand
    {
        /// <summary>
        /// On reading, only the exact string "1" means true. Any other stored value restores false.
        /// </summary>
        public const String _StateKey = "ST";
        /// <summary>
        /// Peers write this field directly rather than going through State, so syncing a peer does
        /// not trigger its setter, its own sync or another RefreshUI.
        /// </summary>
        protected bool oState;
        //=================================================================================================
        // Constructors
        //=================================================================================================
        #region Constructors
        public StateCommand(IContext document) : base(document)
        {
            SupportUI = true;
        }

        public StateCommand(IContext document, object[] args)
            : base(document, args)
        {
            SupportUI = true;
        }
        #endregion
        //================================================================================================
        #region Methods
        public override void Undo()
        {
            // If this command ran with State true, the clone is set to false and executed. Setting
            // the clone's State also updates the registered command and refreshes the UI.
            StateCommand cmd = Clone() as StateCommand;
            cmd.State = !State;
            cmd.SupportUndo = false;
            cmd.Execute();
        }
        public override void Redo()
        {
            // The state is assigned before Execute, so the clone runs with the value it is
            // replaying.
            StateCommand cmd = Clone() as StateCommand;
            cmd.State = State;
            cmd.SupportUndo = false;
            cmd.Execute();
        }
        protected override void SerializeCommandData(GenericDictionary cmdata)
        {
            base.SerializeCommandData(cmdata);
            // Reads through the State getter, so a subclass override of State decides what is
            // saved.
            cmdata.Add(_StateKey, State ? "1" : "0");
        }
        protected override void DeserializeCommandData(GenericDictionary cmdata)
        {
            base.DeserializeCommandData(cmdata);
            // Assigns the field directly, so restoring state neither syncs the registered command
            // nor refreshes the UI.
            oState = cmdata[_StateKey] == "1";
        }
        #endregion
        //================================================================================================
        #region IStateCommand Members
        public virtual void UpdateState(int groupIndex ,object obj)
        {
        }
        /// <summary>
        /// Default hook that stores no per-group state.
        /// </summary>
        public virtual object GetState(int groupIndex)
        {
            return null;
        }
        #endregion
        #region ICommand Members
        public virtual bool State
        {
            get
            {
                return oState;
            }
            set
            {
                // The field is set first, so both the copied value and RefreshUI see the new
                // state.
                oState = value;
                if (SupportUI)
                {
                    // Syncing happens only when a command is registered under this Name.
                    if (_document.ContextCommands.ContainsKey(Name))
                    {
                        // Skips the copy when this instance is itself the registered command.
                        if (!Equals(_document.ContextCommands[Name]))
                        {
                            (_document.ContextCommands[Name] as StateCommand).oState = oState;
                        }
                    }
                    // Runs whenever UI support is on, even when no command is registered under the
                    // name.
                    RefreshUI();
                }
            }
        }
        #endregion
    }
    /// <summary>
    /// Represents a concurrent command that can remember its state.
    /// Useful for toggle buttons w/o a button group
    /// </summary>
    public abstract class CCStateCommand : CCCommand, IStateCommand
    {
        /// <summary>
        /// Same key and encoding as StateCommand, so both bases store state the same way.
        /// </summary>
        public const String _StateKey = "ST";
        protected bool oState;
        //=================================================================================================
        // Constructors
        //=================================================================================================
        #region Constructors
        public CCStateCommand(IContext document)
            : base(document)
        {
            SupportUI = true;
        }

        public CCStateCommand(IContext document, object[] args)
            : base(document, args)
        {
            SupportUI = true;
        }
        #endregion
        //================================================================================================
        #region Methods
        public override void Undo()
        {
            // Same replay scheme as StateCommand.Undo: the clone gets the inverted state and runs
            // with undo support off.
            CCStateCommand cmd = Clone() as CCStateCommand;
            cmd.State = !State;
            cmd.SupportUndo = false;
            cmd.Execute();
        }
        public override void Redo()
        {
            CCStateCommand cmd = Clone() as CCStateCommand;
            cmd.State = State;
            cmd.SupportUndo = false;
            cmd.Execute();
        }
        protected override void SerializeCommandData(GenericDictionary cmdata)
        {
            base.SerializeCommandData(cmdata);
            // Reads through State, so overrides control the saved value, as in StateCommand.
            cmdata.Add(_StateKey, State ? "1" : "0");
        }
        protected override void DeserializeCommandData(GenericDictionary cmdata)
        {
            base.DeserializeCommandData(cmdata);
            // Direct field assignment, which avoids UI sync during deserialization.
            oState = cmdata[_StateKey] == "1";
        }
        #endregion
        //================================================================================================
        #region IStateCommand Members
        public virtual void UpdateState(int groupIndex ,object obj)
        {
        }
        public virtual object GetState(int groupIndex)
        {
            return null;
        }
        #endregion
        #region ICommand Members
        public virtual bool State
        {
            get
            {
                return oState;
            }
            set
            {
                // Same order as StateCommand: store first, then copy to the registered instance,
                // then refresh.
                oState = value;
                if (SupportUI)
                {
                    if (_document.ContextCommands.ContainsKey(Name))
                    {
                        if (!Equals(_document.ContextCommands[Name]))
                        {
                            (_document.ContextCommands[Name] as CCStateCommand).oState = oState;
                        }
                    }
                    RefreshUI();
                }
            }
        }
        #endregion
    }
    #endregion
}
