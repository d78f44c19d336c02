namespace LanveRel.InformationSharing.Commands
{
    /// <summary>
    /// Command to edit the Grid in the canvas.
    /// </summary>
    [Prism.Runtime.AES.CommandSettings("EditGridInCanvas", true, false)]
    public class EditGridInCanvasCommand : Prism.Runtime.AES.Commands.DocCommand
    {
        #region <<Constructors>>

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        /// <param name="document">The document linked to the command.</param>
        public EditGridInCanvasCommand(Prism.Runtime.AES.Documents.IContext document)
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
            // This mirrors EditGridInFullScreen: only the command for the other mode stays
            // enabled, so the two toggle between each other.
            _document.ContextCommands["EditGridInFullScreen"].Enabled = true;
            _document.ContextCommands["EditGridInCanvas"].Enabled = false;
        }

        /// <summary>
        /// Creates a logical copy of the object that called it.
        /// </summary>
        public override object Clone()
        {
            // The copy is bound to the same document, through the only constructor.
            return new EditGridInCanvasCommand(this._document);
        }

        #endregion
    }
}
