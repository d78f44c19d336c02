/*
 * Passes a suspend-or-resume drawing flag through the command pipeline. Execute(bool) stores the
 * flag and then runs Execute, whose body here is empty, so the flag only matters to code that
 * reads SuspendDrawing. Both constructors turn off undo and clear the inherited
 * _isChangingDocument flag.
 */
using System;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;

namespace LanveRel.Visualization.Canvas.Commands
{
    [CommandSettings(Key, true, false)]
    public class SuspendDrawingCommand : DocCommand
    {

        public const string Key = "Page_SuspendDrawing";

        private Boolean _suspendDrawing;

        public SuspendDrawingCommand(IContext document)
            : base(document)
        {
            _isChangingDocument = false;
            SupportUndo = false;
        }

        public SuspendDrawingCommand(IContext document, object[] args): base(document,args)
        {
            _isChangingDocument = false;
            SupportUndo = false;
        }

        public bool SuspendDrawing
        {
            get
            {
                return _suspendDrawing;
            }
            set
            {
                _suspendDrawing = value;
            }
        }

        /// <summary>
        /// The flag is assigned before Execute runs, so handlers reading SuspendDrawing during
        /// execution see the new value.
        /// </summary>
        public void Execute(Boolean suspendDrawing)
        {
            _suspendDrawing = suspendDrawing;
            Execute();
        }

        public override void ExecutionBody()
        {
            // Do nothing
        }

    }
}
