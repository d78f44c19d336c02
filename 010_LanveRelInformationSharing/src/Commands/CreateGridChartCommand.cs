namespace LanveRel.InformationSharing.Commands
{
    using System.Drawing;
    using System.Windows.Forms;

    using LanveRel.InformationSharing.Documents;
    using LanveRel.Visualization.Canvas.Commands;

    /// <summary>
    /// Command to create a chart from Grid.
    /// </summary>
    [Prism.Runtime.AES.CommandSettings("CreateGridChart", true, true)]
    public class CreateGridChartCommand : Prism.Runtime.AES.Commands.DocCommand
    {
        #region <<Constructor>>

        /// <summary>
        /// Initializes a new instance of the CreateGridChartCommand class.
        /// </summary>
        public CreateGridChartCommand(
            Prism.Runtime.AES.Documents.IContext document) : base(document)
        {
            // Set properties
            this.SupportUndo = false;
            // SupportUI is set so the framework treats this command as one that touches the
            // interface; undo stays off because the chart it adds is not tracked for removal.
            this.SupportUI = true;
        }

        /// <summary>
        /// Initializes a new instance of the CreateGridChartCommand class.
        /// </summary>
        /// <param name="document">The document where the command resides</param>
        /// <param name="args">Parameter array</param>
        public CreateGridChartCommand(
            Prism.Runtime.AES.Documents.IContext document, object[] args)
            : base(document, args)
        {
            // Set properties
            this.SupportUndo = false;
            // Keep the same flags as the single-argument constructor so both creation paths behave
            // alike.
            this.SupportUI = true;
        }

        #endregion

        #region <<Methods>>

        /// <summary>
        /// Shared tasks which have to prepare the command execution before 
        /// the execution itself.
        /// </summary>
        protected override void BeforeExecution(ref bool cancel)
        {
            // The base checks run before the document checks below.
            base.BeforeExecution(ref cancel);
            if (!cancel)
            {
                return;
            }

            // Verify that the document is a GridDocument
            if (!(_document is LanveRel.InformationSharing.Documents.GridDocument))
            {
                cancel = false;
                return;
            }

            // Verify that a report has been created in the document
            if ((_document as LanveRel.InformationSharing.Documents.GridDocument).Report == null)
            {
                cancel = false;
                return;
            }


            // Verify that a Matrix has been created in the document
            if ((_document as LanveRel.InformationSharing.Documents.GridDocument).Report.Matrix == null)
            {
                cancel = false;
                return;
            }


            // Verify that the Matrix contains Values to process (avoid blank grid)
            if ((_document as LanveRel.InformationSharing.Documents.GridDocument).Report.Matrix.IsEmpty)
            {
                cancel = false;
                return;
            }

            // Verify that the Matrix.Values exist
            if ((_document as LanveRel.InformationSharing.Documents.GridDocument).Report.Matrix.Values == null)
            {
                cancel = false;
                return;
            }

            // Verify that the Matrix.Values contain Elements
            if ((_document as LanveRel.InformationSharing.Documents.GridDocument).Report.Matrix.Values.Length == 0)
            {
                cancel = false;
                return;
            }
        }

        /// <summary>
        /// Main body of the execution of this command. This method does the command's real work.
        /// In derived classes, this method must be overridden to extend the base class execution.
        /// </summary>
        public override void ExecutionBody()
        {
            // Power user wait
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            // Process changes
            PageDocument page = (this._document as LanveRel.InformationSharing.Documents.GridDocument).Parent as LanveRel.InformationSharing.Documents.PageDocument;

            // The chart is created through the page's own AddElement command, so it joins the page
            // the same way as a user-added chart, with the simple chart appearance.
            AddElementCommand addElement = page.CreateContextCommand("AddElement") as AddElementCommand;
            addElement.NewElementType = LanveRel.InformationSharing.Documents.ElementTypes.Chart;
            // The simple chart is the column chart, the first appearance of the chart manifest.
            addElement.AppearanceType = 5;
            // The type passed to Execute selects ChartDocument as the new element's document
            // class; NewDocument is read below as that type.
            addElement.Execute(typeof(LanveRel.InformationSharing.Documents.ChartDocument));

            (addElement.NewDocument as LanveRel.InformationSharing.Documents.ChartDocument).AttachedToGrid = true;

            // Move
            MoveElementCommand c_Location = addElement.NewDocument.CreateContextCommand("Element_Move") as MoveElementCommand;
            // Place the chart directly under the grid, keeping its left edge and adding a 10-unit
            // gap, e.g. a grid at (40, 100) that is 300 high puts the chart at (40, 410).
            c_Location.SetLocation(new Point((_document as LanveRel.InformationSharing.Documents.GridDocument).Location.X, (_document as LanveRel.InformationSharing.Documents.GridDocument).Location.Y + (_document as LanveRel.InformationSharing.Documents.GridDocument).Size.Height + 10));
            // The move is part of creating the chart, so it is kept off the undo stack.
            c_Location.SupportUndo = false;
            c_Location.Execute();


            // Resize
            ResizeElementCommand c_Size = addElement.NewDocument.CreateContextCommand("Element_Resize") as ResizeElementCommand;
            // Match the grid's width and keep the chart's own default height, so the chart lines
            // up with the grid's left and right edges.
            c_Size.SetSize(new Size((_document as LanveRel.InformationSharing.Documents.GridDocument).Size.Width, (addElement.NewDocument as LanveRel.InformationSharing.Documents.ChartDocument).Size.Height));
            // Like the move, the resize is not recorded for undo.
            c_Size.SupportUndo = false;
            c_Size.Execute();

            (addElement.NewDocument as LanveRel.InformationSharing.Documents.ChartDocument).SetChartType(Prism.Runtime.Base.PrismChartTypes.Columns2DGrid);

            (addElement.NewDocument as LanveRel.InformationSharing.Documents.ChartDocument).LinkedGridDocument = _document as LanveRel.InformationSharing.Documents.GridDocument;
        }

        /// <summary>
        /// This method is invoked when a command needs to use the opposite undo/redo state.
        /// </summary>
        public override void Undo()
        {
        }

        /// <summary>
        /// This method is invoked when a non stateless command is redone
        /// </summary>
        public override void Redo()
        {
        }

        /// <summary>
        /// Creates a logical copy of the object that called it.
        /// </summary>
        /// <returns>A new command bound to the same document.</returns>
        public override object Clone()
        {
            // The copy shares the document but not any args given to this instance.
            return new CreateGridChartCommand(_document);
        }

        #endregion
    }
}
