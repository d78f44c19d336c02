namespace LanveRel.InformationSharing.Commands
{
    using LanveRel.GridServices;
    using LanveRel.InformationSharing.Documents;
    using Prism.Libraries.QuestionComposition.Data.Calculations;
    using Prism.Runtime.AES.Commands;
    using Prism.Runtime.AES.Documents;
    using Prism.Runtime.Common.Resources;
    using Prism.Runtime.Common.Sorting;

    /// <summary>
    /// Auto size all columns and rows.
    /// </summary>
    [Prism.Runtime.AES.CommandSettings("AutoSizeColumnsAndRows", true, true)]
    public class AutoSizeColumnsAndRowsCommand : Prism.Runtime.AES.Commands.DocCommand
    {
        #region <<Constructors>>

        /// <summary>
        /// Initializes a new instance of the AutoSizeColumnsAndRowsCommand class.
        /// </summary>
        /// <param name="document">The GridDocument where the command resides</param>
        public AutoSizeColumnsAndRowsCommand(Prism.Runtime.AES.Documents.IContext document)
            : base(document)
        {
            // Set properties
            this.SupportUndo = false;
        }

        /// <summary>
        /// Initializes a new instance of the AutoSizeColumnsAndRowsCommand class.
        /// </summary>
        /// <param name="document">The GridDocument where the command resides</param>
        /// <param name="args">Parameter array</param>
        public AutoSizeColumnsAndRowsCommand(
            Prism.Runtime.AES.Documents.IContext document, object[] args)
            : base(document, args)
        {
            // Set properties
            this.SupportUndo = false;
        }

        #endregion <<Constructors>>

        #region <<Methods>>


        /// <summary>
        /// Main body of the execution of this command. This method does the command's real work.
        /// In derived classes, this method must be overridden to extend the base class execution.
        /// </summary>
        public override void ExecutionBody()
        {
            // ExecutionBody does nothing yet; the command takes no input, so it has nothing to
            // store either.
            return;
        }

        /// <summary>
        /// Creates a logical copy of the object that called it.
        /// </summary>
        public override object Clone()
        {
            // The clone holds no state beyond the document.
            return new AutoSizeColumnsAndRowsCommand(this._document);
        }

        #endregion
    }
}
