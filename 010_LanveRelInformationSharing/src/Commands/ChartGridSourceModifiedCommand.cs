/*
 * Carries a GridDocument as the new source of a chart grid. Its execution, undo and redo bodies
 * are empty, so running it changes no state itself and only exposes the grid through GridDoc. It
 * is marked as not changing the document and not undoable.
 */
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES.Documents;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettingsAttribute("ChartGridSourceModified",true,true)]
    public class ChartGridSourceModifiedCommand : DocCommand 
    {
        private GridDocument oDoc;

        #region Constructor

        public ChartGridSourceModifiedCommand(IContext document)
            : base(document)
        {
            _isChangingDocument = false;
            SupportUndo = false;
        }
        public ChartGridSourceModifiedCommand(IContext document, object[] args)
            : base(document, args)
        {
            _isChangingDocument = false;
            SupportUndo = false;
        }

        #endregion

        public void Execute(GridDocument doc)
        {
            oDoc = doc;
            Execute();
        }
        
        public override void ExecutionBody()
        {
        }

        public override void Undo()
        {
        }

        public override void Redo()
        {
        }

        public GridDocument GridDoc
        {
            get
            {
                return oDoc;
            }
        }

        /// <summary>
        /// The clone is built from the same context but does not copy the grid.
        /// </summary>
        public override object Clone()
        {
            return new ChartGridSourceModifiedCommand(_document);
        }

    }
}
