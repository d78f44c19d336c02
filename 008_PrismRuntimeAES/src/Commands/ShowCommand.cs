using System;

namespace Prism.Runtime.AES.Commands
{
    /// <summary>
    /// Shows Command.
    /// </summary>
    [CommandSettingsAttribute(Key, true, false)]
    public class ShowCommand : EnvCommand
    {
        /// <summary>
        /// The key representing this command
        /// </summary>
        public const string Key = "Env_Show";


        /// <summary>
        /// Initializes a new instance of the <see cref="ShowCommand"/> class
        /// </summary>
        /// <param name="env"></param>
        public ShowCommand(Host.Environment env)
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
        /// Executes the command with the given request.
        /// </summary>
        /// <param name="request"></param>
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
