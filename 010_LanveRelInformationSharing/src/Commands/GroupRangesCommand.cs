namespace LanveRel.InformationSharing.Commands
{
    using LanveRel.GridServices;
    using LanveRel.InformationSharing.Documents;
    using Prism.Libraries.QuestionComposition.Data.Calculations;
    using Prism.Runtime.AES.Commands;
    using Prism.Runtime.AES.Documents;
    using Prism.Runtime.Common.Resources;

    /// <summary>
    /// Expands or collapses all items of the grid to create a join
    /// hierarchy of field and (items) ranges.
    /// </summary>
    [Prism.Runtime.AES.CommandSettings("GroupRanges", true, true)]
    public class GroupRangesCommand : Prism.Runtime.AES.Commands.StateCommand
    {
        /// <summary>
        /// Initializes a new instance of the GroupRangesCommand.
        /// </summary>
        /// <param name="document">The document where the command is to reside</param>
        public GroupRangesCommand(Prism.Runtime.AES.Documents.IContext document)
            : base(document)
        {
            // Undo is on, so the framework records runs of this command and later calls Undo and
            // Redo.
            this.SupportUndo = true;
        }

        /// <summary>
        /// Initializes a new instance of the GroupRangesCommand.
        /// </summary>
        /// <param name="document">The document where the command is to reside</param>
        /// <param name="args">Parameter array</param>
        public GroupRangesCommand(Prism.Runtime.AES.Documents.IContext document, object[] args)
            : base(document, args)
        {
            // Keep the same undo setting as the single-argument constructor.
            this.SupportUndo = true;
        }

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
            // Undo runs a fresh copy flagged as an undo instead of reversing state here;
            // ExecutionBody has to check UndoRedoState to tell the cases apart.
            GroupRangesCommand undo = this.Clone() as GroupRangesCommand;
            // The undo run itself must not be recorded, or undoing would push a new history entry.
            undo.SupportUndo = false;
            undo.UndoRedoState = Prism.Runtime.AES.Commands.UndoRedoState.Undo;
            // Clone does not copy CommandParameter, so it is copied by hand for the undo run.
            undo.CommandParameter = this.CommandParameter;
            undo.Execute();
        }

        /// <summary>
        /// Called only when the state-less command is performed as a Redo,
        /// this invokes the undo functionality of this command.
        /// </summary>
        public override void Redo()
        {
            // Unlike Undo, CommandParameter is not copied here, so the redo copy runs without it.
            GroupRangesCommand redo = this.Clone() as GroupRangesCommand;
            redo.UndoRedoState = Prism.Runtime.AES.Commands.UndoRedoState.Redo;
            // The redo run itself is kept out of the undo history.
            redo.SupportUndo = false;
            redo.Execute();
        }

        /// <summary>
        /// Creates a logical copy of the object that called it.
        /// </summary>
        public override object Clone()
        {
            // Only the document is passed on; args and CommandParameter are not copied.
            GroupRangesCommand result = new GroupRangesCommand(this._document);
            return result;
        }
    }

    /// <summary>
    /// Expands or collapses all items of the grid to create a join
    /// hierarchy of field and (items) ranges.
    /// </summary>
    [Prism.Runtime.AES.CommandSettings("GroupAllRanges", true, true)]
    public class GroupAllRangesCommand : Prism.Runtime.AES.Commands.StateCommand
    {
        /// <summary>
        /// Initializes a new instance of the GroupAllRangesCommand.
        /// </summary>
        /// <param name="document">The document where the command is to reside</param>
        public GroupAllRangesCommand(Prism.Runtime.AES.Documents.IContext document)
            : base(document)
        {
            // Undo is on, so the framework records runs of this command and later calls Undo and
            // Redo.
            this.SupportUndo = true;
        }

        /// <summary>
        /// Initializes a new instance of the GroupAllRangesCommand.
        /// </summary>
        /// <param name="document">The document where the command is to reside</param>
        /// <param name="args">Parameter array</param>
        public GroupAllRangesCommand(Prism.Runtime.AES.Documents.IContext document, object[] args)
            : base(document, args)
        {
            // Keep the same undo setting as the single-argument constructor.
            this.SupportUndo = true;
        }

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
            // Undo runs a flagged copy instead of reversing state here; ExecutionBody has to read
            // UndoRedoState.
            GroupAllRangesCommand undo = this.Clone() as GroupAllRangesCommand;
            // The undo run itself must not be recorded, or undoing would push a new history entry.
            undo.SupportUndo = false;
            undo.UndoRedoState = Prism.Runtime.AES.Commands.UndoRedoState.Undo;
            undo.CommandParameter = this.CommandParameter;
            // CommandParameter was copied onto the clone just before this, since Clone drops it.
            undo.Execute();
        }

        /// <summary>
        /// Called only when the state-less command is performed as a Redo,
        /// this invokes the undo functionality of this command.
        /// </summary>
        public override void Redo()
        {
            // CommandParameter is not copied here, so the redo copy runs without it.
            GroupAllRangesCommand redo = this.Clone() as GroupAllRangesCommand;
            redo.UndoRedoState = Prism.Runtime.AES.Commands.UndoRedoState.Redo;
            redo.SupportUndo = false;
            redo.Execute();
        }

        /// <summary>
        /// Creates a logical copy of the object that called it.
        /// </summary>
        public override object Clone()
        {
            // Only the document is passed on; args and CommandParameter are not copied.
            GroupAllRangesCommand result = new GroupAllRangesCommand(this._document);
            return result;
        }
    }
}
