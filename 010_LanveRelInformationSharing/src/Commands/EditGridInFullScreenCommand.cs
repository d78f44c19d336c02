namespace LanveRel.InformationSharing.Commands
{
    /// <summary>
    /// Command to edit the Grid in full screen.
    /// </summary>
    [Prism.Runtime.AES.CommandSettings("EditGridInFullScreen", true, false)]
    public class EditGridInFullScreenCommand : Prism.Runtime.AES.Commands.DocCommand
    {
        #region <<Constructors>>

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        /// <param name="document">The document linked to the command.</param>
        public EditGridInFullScreenCommand(Prism.Runtime.AES.Documents.IContext document)
            : base(document)
        {
            // Set properties
            this.SupportUndo = false;
        }

        #endregion

        #region <<Methods>>

        /// <summary>
        /// Main body of the execution of this command. This method does the command's real work.
        /// In derived classes, this method must be overridden to extend the base class execution.
        /// </summary>
        public override void ExecutionBody()
        {
            // Full screen and canvas editing are alternatives, so running this disables itself and
            // enables the way back to the canvas.
            _document.ContextCommands["EditGridInFullScreen"].Enabled = false;
            _document.ContextCommands["EditGridInCanvas"].Enabled = true;
        }


        /// <summary>
        /// Creates a logical copy of the object that called it.
        /// </summary>
        public override object Clone()
        {
            // The copy is bound to the same document, through the only constructor.
            return new EditGridInFullScreenCommand(this._document);
        }

        #endregion
    }
}
