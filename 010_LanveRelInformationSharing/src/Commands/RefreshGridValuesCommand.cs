/*
 * Recomputes the values of the grid's report without undo support, by calling RefreshValues and
 * then running the report with false.
 */
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettings("RefreshGridValue", true, true)]
    public class RefreshGridValuesCommand : DocCommand
    {
        #region Constructors
        public RefreshGridValuesCommand(IContext document)
            : base(document)
        {
            SupportUndo = false;
        }

        public RefreshGridValuesCommand(IContext document, object[] args)
            : base(document, args)
        {
            SupportUndo = false;
        }
        #endregion

        #region Command Routines
        public override void ExecutionBody()
        {
            GridDocument doc = _document as GridDocument;
            // Values are refreshed before the report is executed, so the execution uses the
            // updated values.
            doc.Report.RefreshValues();
            doc.Report.Execute(false);
        }

        public override object Clone()
        {
            return new RefreshGridValuesCommand(_document);
        }
        #endregion

    }
}
