namespace LanveRel.InformationSharing.Commands
{
    using System.Windows.Forms;

    using LanveRel.InformationSharing.Documents;
    using LanveRel.Repository;
    using Prism.Libraries.QuestionComposition.Data.Calculations;

    /// <summary>
    /// Command to dettach the grid from the pivot table.
    /// </summary>
    [Prism.Runtime.AES.CommandSettings("DettachPivotPart", true, true)]
    public class DettachPivotPartCommand : Prism.Runtime.AES.Commands.DocCommand
    {
        #region <<Constructors>>

        /// <summary>
        /// Initializes a new instance of the DettachPivotPartCommand class.
        /// </summary>
        /// <param name="document">The document linked to the command.</param>
        public DettachPivotPartCommand(Prism.Runtime.AES.Documents.IContext document)
            : base(document)
        {
            // Set properties
            this.SupportUndo = false;
        }

        /// <summary>
        /// Initializes a new instance of the DettachPivotPartCommand class.
        /// </summary>
        /// <param name="document">The document linked to the command.</param>
        /// <param name="args">Parameter array</param>
        public DettachPivotPartCommand(
            Prism.Runtime.AES.Documents.IContext document, object[] args)
            : base(document, args)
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
        }

        /// <summary>
        /// Creates a logical copy of the object that called it.
        /// </summary>
        public override object Clone()
        {
            // The copy is bound to the same document; the command keeps no other state.
            return new DettachPivotPartCommand(this._document);
        }

        #endregion
    }
}
