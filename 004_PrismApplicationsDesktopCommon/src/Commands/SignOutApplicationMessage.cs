namespace Prism.Applications.Desktop.Common.Commands
{
    using System.Windows.Forms;
    using LanveRel.InformationSharing.Commands;
    using Prism.Runtime.AES;
    using Prism.Runtime.AES.Commands;
    using Prism.Runtime.AES.Documents;
    using Message = Prism.Runtime.AES.Commands.Message;

    /// <summary>
    /// Message to display when the application is signing off.
    /// </summary>
    [CommandSettings(Key)]
    public class SignOutApplicationMessage : Message
    {
        /// <summary>
        /// The command key.
        /// </summary>
        public const string Key = "SignOut";

        /// <summary>
        /// Initializes a new instance of the <see cref="SignOutApplicationMessage"/> class.
        /// </summary>
        public SignOutApplicationMessage()
            : base(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SignOutApplicationMessage"/> class.
        /// </summary>
        /// <param name="doc">The messenger document.</param>
        private SignOutApplicationMessage(Messenger doc)
            : base(doc)
        {
            // Copies made by Clone are marked to save the executing environment; instances built
            // by the public constructor are not.
            SaveExecutingEnvironment = true;
        }

        /// <summary>
        /// Sets the command data.
        /// </summary>
        /// <param name="args">args</param>
        protected override void SetData(params object[] args)
        {
        }

        /// <summary>
        /// The execution body
        /// </summary>
        public override void ExecutionBody()
        {
            var result = MessageBox.Show(
                    "Application will close, do you want to save your work?",
                    "Sign Out & Exit",
                    MessageBoxButtons.YesNoCancel,
                    MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button3);

            // Cancel, which is also the default button, aborts sign-out entirely: nothing is saved
            // and the application keeps running.
            if (result == DialogResult.Cancel)
            {
                return;
            }

            // No skips this block and exits without saving; only Yes walks the environments to
            // close and save their documents.
            if (result == DialogResult.Yes)
            {
                ClosePrismDocumentCommand command;
                foreach (var env in ApplicationInstance.Instance.Environments)
                {
                    // Environments with no active document have nothing to save and are passed
                    // over.
                    if (env.IntelliContext.ActiveEnvDocument == null)
                    {
                        continue;
                    }

                    // The cast yields null if the created command is not a
                    // ClosePrismDocumentCommand, and the next line would then throw.
                    command = env.IntelliContext.ActiveEnvDocument.CreateContextCommand("ClosePrismDocument") as ClosePrismDocumentCommand;
                    command.TrySaveDocument = true;
                    command.Execute();
                    // If any save is aborted or fails, sign-out stops here; documents already
                    // closed stay closed, and the application does not exit.
                    if (command.ExecutionAborted ||
                        command.ExecutionException)
                    {
                        return;
                    }
                }
            }

            // Reached on No, or on Yes once every active document closed without abort or
            // exception.
            System.Windows.Forms.Application.Exit();
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        public override object Clone()
        {
            // Cloning goes through the private constructor, so the copy keeps this instance's
            // document and sets SaveExecutingEnvironment.
            return new SignOutApplicationMessage(Document);
        }
    }
}
