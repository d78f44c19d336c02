namespace LanveRel.InformationSharing.Commands
{
    /// <summary>
    /// RepositionDimension
    /// </summary>
    [Prism.Runtime.AES.CommandSettings("RepositionDimension", true, true)]
    public class RepositionDimensionCommand : Prism.Runtime.AES.Commands.DocCommand
    {
        #region -- Constructors ---------------------------------------------------------------

        /// <summary>
        /// Initializes a new instance of the RepositionDimensionCommand class.
        /// </summary>
        public RepositionDimensionCommand(
            Prism.Runtime.AES.Documents.IContext document) : base(document)
        {
            // Set properties
            this.SupportUndo = false;
        }

        /// <summary>
        /// Initializes a new instance of the RepositionDimensionCommand class.
        /// </summary>
        /// <param name="document">The document to which the command will have effect</param>
        /// <param name="args">Command parameter array</param>
        public RepositionDimensionCommand(
            Prism.Runtime.AES.Documents.IContext document, object[] args) : base(document, args)
        {
            // Set properties
            this.SupportUndo = false;
        }
        #endregion -- Constructors ----------------------------------------------------------


        #region -- Methods --------------------------------------------------------------------

        /// <summary>
        /// Main body of the execution of this command. This method does the command's real work.
        /// In derived classes, this method must be overridden to extend the base class execution.
        /// </summary>
        public override void ExecutionBody()
        {

        }

        /// <summary>
        /// This method is invoked when a command needs to use the opposite undo/redo state.
        /// </summary>
        public override void Undo()
        {
        }

        /// <summary>
        /// Called only when the state-less command is performed as a Redo,
        /// this invokes the undo functionality of this command.
        /// </summary>
        public override void Redo()
        {
        }

        /// <summary>
        /// Creates a logical copy of the object that called it.
        /// </summary>
        public override object Clone()
        {
            // Clone binds the copy to the same document only, through the single-argument
            // constructor, so any args given to the original are not carried over.
            return new RepositionDimensionCommand(this._document);
        }
        #endregion -- Methods ---------------------------------------------------------------  
    }
}
