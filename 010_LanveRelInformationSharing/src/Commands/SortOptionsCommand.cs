namespace LanveRel.InformationSharing.Commands
{
    using LanveRel.GridServices;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Slicers;
    using Prism.Runtime.AES.Commands;
    using Prism.Runtime.AES.Documents;
    using Prism.Runtime.Common.Sorting;

    /// <summary>
    /// Command to show sort options
    /// </summary>
    [Prism.Runtime.AES.CommandSettings("SortOptions", true, true)]
    public class SortOptionsCommand : Prism.Runtime.AES.Commands.DocCommand
    {
        /// <summary>
        /// Unique key of the command
        /// </summary>
        public static string Key = "SortOptions";

        /// <summary>
        /// Sorting type.
        /// </summary>
        private SortingType sortingType;

        /// <summary>
        /// Initializes a new instance of SortOptionsCommand.
        /// </summary>
        public SortOptionsCommand(IContext document) 
            : base(document)
        {
            // Set properties
            this.SupportUndo = false;
        }

        /// <summary>
        /// Initializes a new instance of SortOptionsCommand.
        /// </summary>
        public SortOptionsCommand(Prism.Runtime.AES.Documents.IContext document, 
                                        object[] args) : base(document, args)
        {
            // Set properties
            this.SupportUndo = false;
        }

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
            // sortingType is not copied; the clone is bound only to the document.
            return new SortOptionsCommand(this._document);
        }
    }
}
