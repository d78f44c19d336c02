/*
 * Carries a grid document for a chart document with undo support off. Execute(GridDocument) stores
 * the grid and then runs the normal execution, whose body is empty here, so GridDoc is the only
 * way to read the stored grid back.
 */
using System;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSharing.Documents;
namespace LanveRel.InformationSharing.Commands
{
    #region Attach Chart Data Command

    [CommandSettings("AttachChartData", true, true)]
    public class AttachChartDataCommand : DocCommand
    {
        public AttachChartDataCommand(IContext document) : base(document)
        {
            SupportUndo = false;
        }

        public AttachChartDataCommand(IContext document, Object[] args) : base(document, args)
        {
            SupportUndo = false;
        }

        /// <summary>
        /// The grid is stored before Execute, so GridDoc already holds it while the command runs.
        /// On a fresh instance, the parameterless Execute leaves GridDoc null.
        /// </summary>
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

        GridDocument oDoc;
        public GridDocument GridDoc
        {
            get { return oDoc; }
        }
        public override Object Clone()
        {
            // The clone does not copy the stored grid.
            return new AttachChartDataCommand(_document);
        }
    }

    #endregion
}
