using System;

namespace Prism.Runtime.AES.Commands
{
    /// <summary>
    /// Hide Command
    /// </summary>
    [CommandSettingsAttribute(Key, true, false)]
    public class HideCommand : EnvCommand
    {
        /// <summary>
        /// The command key
        /// </summary>
        public const string Key = "Env_Hide";

        /// <summary>
        /// Initializes a new instance of the <see cref="HideCommand"/> class
        /// </summary>
        /// <param name="env">The environment</param>
        public HideCommand(Host.Environment env)
            : base(env)
        {
            // Has no effect: the base SupportUndo setter ignores the value and always returns
            // false.
            SupportUndo = false;
        }


        /// <summary>
        /// Gets or sets the actual request sent to the service
        /// </summary>
        public object Request
        {
            get;
            set;
        }

        /// <summary>
        /// Executes the command
        /// </summary>
        /// <param name="request">The actual request</param>
        public void Execute(object request)
        {
            // Stored before execution so ExecutionBody and the finish handlers can read it.
            Request = request;
            base.Execute();
        }
        /// <summary>
        /// The command body.
        /// </summary>
        public override void ExecutionBody()
        {
        }
    }
}
