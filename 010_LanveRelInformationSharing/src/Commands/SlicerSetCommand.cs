/*
 * Carries a pair of slicers, the previous one and the new one, through a command execution.
 * Execute stores the pair and runs the base execution. ExecutionBody does nothing, so the
 * command's only payload is what NewSlicer and PerviousSlicer return afterwards.
 */
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Common;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettings("SlicerSet", true, true)]
    public class SlicerSetCommand : DocCommand
    {
        ISlicer oNewSlicer;
        ISlicer oPrevSlicer;
        public SlicerSetCommand(IContext document)
            : base(document)
        {
            SupportUndo=false;
        }
        public SlicerSetCommand(IContext document, object[] args)
            : base(document, args)
        {
            SupportUndo = false;
        }
        /// <summary>
        /// Neither argument is checked, so either slicer may be null.
        /// </summary>
        public void SetSlicer(ISlicer previousSlicer, ISlicer newSlicer)
        {
            oNewSlicer = newSlicer;
            oPrevSlicer = previousSlicer;
        }
        public void Execute(ISlicer previousSlicer, ISlicer newSlicer)
        {
            SetSlicer(previousSlicer, newSlicer);
            base.Execute();
        }
        /// <summary>
        /// The body is empty; running the command only passes the stored pair through the base
        /// execution.
        /// </summary>
        public override void ExecutionBody()
        {
       
        }
        public ISlicer NewSlicer
        {
            get { return oNewSlicer; }
        }
        public ISlicer PerviousSlicer
        {
            get { return oPrevSlicer; }
        }
        public override object Clone()
        {
            return new SlicerSetCommand(_document);
        }
    }
}
