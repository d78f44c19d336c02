/*
 * Carries a slicer validity flag through a command execution without changing the document.
 * Execute stores the flag with SetState and runs the base execution. ExecutionBody is empty, so
 * the value returned by IsValid is the command's only payload.
 */
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettings("SlicerValidStateChanged",true,true)]
    public class SlicerValidStateChangedCommand : DocCommand
    {
        /// <summary>
        /// The flag is false until SetState or Execute(bool) sets it.
        /// </summary>
        bool oValid;
        public SlicerValidStateChangedCommand(IContext document)
            : base(document)
        {
            this._isChangingDocument=false;
            this.SupportUndo = false;
        }
        public SlicerValidStateChangedCommand(IContext document, object[] args)
            : base(document, args)
        {
            this._isChangingDocument = false;
            this.SupportUndo = false;
        }
        public void SetState(bool valid)
        {
            oValid = valid;
        }
        public void Execute(bool valid)
        {
            SetState(valid);
            base.Execute();
        }
        public override void ExecutionBody()
        {

        }
        public bool IsValid
        {
            get { return oValid; }
        }
        public override object Clone()
        {
            return new SlicerValidStateChangedCommand(_document);
        }
    }
}
