using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;

namespace LanveRel.InformationSharing.Commands.Application
{
    /// <summary>
    /// Sets the lock state of the environment (e.g. locked while the formula editor is open);
    /// not undoable.
    /// </summary>
    [CommandSettings(SetEnvironmentLockStateCommand.Key, true, false)]
    public class SetEnvironmentLockStateCommand : EnvCommand
    {
        public const string Key = "SetEnvironmentLockState";

        public SetEnvironmentLockStateCommand(Prism.Runtime.AES.Host.Environment env)
            : base(env)
        {
            SupportUndo = false;
        }

        public EnvironmentLockState LockState { get; set; }

        /// <summary>The widget the formula editor locks the environment for (null for none).</summary>
        public string WidgetDID { get; set; }

        /// <summary>What the lock is for, e.g. the caption of the formula being edited.</summary>
        public string Tag { get; set; }

        public void Execute(EnvironmentLockState lockState)
        {
            LockState = lockState;
            base.Execute();
        }

        public override void ExecutionBody()
        {
            Environment.LockState = LockState;
        }

        public override object Clone()
        {
            return new SetEnvironmentLockStateCommand(Environment) { LockState = LockState };
        }
    }
}
