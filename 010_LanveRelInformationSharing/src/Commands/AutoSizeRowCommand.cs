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
    /// Auto size the selected row or range.
    /// </summary>
    [Prism.Runtime.AES.CommandSettings("AutoSizeRow", true, true)]
    public class AutoSizeRowCommand : Prism.Runtime.AES.Commands.DocCommand
    {
        #region << Private Members >>

        /// <summary>
        /// Rows given through Execute(int[]); stays null when the command runs with ranges.
        /// </summary>
        private int[] rows = null;
        /// <summary>
        /// Ranges given through Execute(MatrixRangeCollection); stays null when the command runs
        /// with rows.
        /// </summary>
        private MatrixRangeCollection ranges = null;

        #endregion

        #region <<Constructors>>

        /// <summary>
        /// Initializes a new instance of the AutoSizeRowCommand class.
        /// </summary>
        /// <param name="document">The GridDocument where the command resides</param>
        public AutoSizeRowCommand(Prism.Runtime.AES.Documents.IContext document)
            : base(document)
        {
            // Set properties
            this.SupportUndo = false;
            this.SupportUI = false;
        }

        /// <summary>
        /// Initializes a new instance of the AutoSizeRowCommand class.
        /// </summary>
        /// <param name="document">The GridDocument where the command resides</param>
        /// <param name="args">Parameter array</param>
        public AutoSizeRowCommand(
            Prism.Runtime.AES.Documents.IContext document, object[] args)
            : base(document, args)
        {
            // Set properties
            this.SupportUndo = false;
            this.SupportUI = false;
        }

        #endregion <<Constructors>>

        #region <<Public Properties>>

        /// <summary>
        /// Gets or sets the ranges to autosize.
        /// </summary>
        public MatrixRangeCollection Ranges
        {
            get { return ranges; }
            set { ranges = value; }
        }

        /// <summary>
        /// Gets or sets the rows to autosize.
        /// </summary>
        public int[] Rows
        {
            get { return rows; }
            set { rows = value; }
        }

        #endregion

        #region <<Methods>>


        /// <summary>
        /// Main body of the execution of this command. This method does the command's real work.
        /// In derived classes, this method must be overridden to extend the base class execution.
        /// </summary>
        public override void ExecutionBody()
        {
            // ExecutionBody does nothing yet, so running the command only stores Rows or Ranges.
            return;
        }

        /// <summary>
        /// Executes the command with and array of rows.
        /// </summary>
        /// <param name="rows">The rows to autosize</param>
        public void Execute(int[] rows)
        {
            // Store the rows before calling base.Execute so ExecutionBody can read them during the
            // run.
            this.rows = rows;
            base.Execute();
        }

        /// <summary>
        /// Executes the command with a collection of ranges.
        /// </summary>
        /// <param name="ranges">The ranges to autosize</param>
        public void Execute(MatrixRangeCollection ranges)
        {
            // Only Ranges is set here; Rows keeps whatever value it held before.
            this.ranges = ranges;
            base.Execute();
        }

        /// <summary>
        /// Creates a logical copy of the object that called it.
        /// </summary>
        public override object Clone()
        {
            // Rows and Ranges are not copied, so the clone starts with both unset.
            return new AutoSizeRowCommand(this._document);
        }

        #endregion
    }
}
