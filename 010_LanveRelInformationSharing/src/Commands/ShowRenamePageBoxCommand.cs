/*
 * Command on a PrismDocument whose execution body is empty. Its only logic is a before-execution
 * check that the environment's type includes the Page flag. It is non-undoable and marked as not
 * changing the document.
 */
namespace LanveRel.InformationSharing.Commands
{
    using System;

    using Prism.Runtime.AES;
    using Prism.Runtime.AES.Commands;
    using Prism.Runtime.AES.Documents;
    using Prism.Runtime.Base.Exceptions;
    using LanveRel.InformationSharing.Documents;

    // ====================================================================================================
    [CommandSettings(Key, true, true)]
    public class ShowRenamePageBoxCommand : DocCommand
    {
        public const string Key = "ShowRenamePageBoxCommand";

        // ====================================================================================================
        public ShowRenamePageBoxCommand(IContext document)
            : base(document)
        {
            if (!(document is PrismDocument))
            {
                throw TypeErrorException.Generate(document.GetType(), typeof(PrismDocument));
            }
            SupportUndo = false;
            _isChangingDocument = false;
        }

        // ====================================================================================================
        public ShowRenamePageBoxCommand(IContext document, object[] args)
            : base(document, args)
        {
            if (!(document is PrismDocument))
            {
                throw TypeErrorException.Generate(document.GetType(), typeof(PrismDocument));
            }
            SupportUndo = false;
            _isChangingDocument = false;
        }

        // ====================================================================================================
        protected override void BeforeExecution(ref bool cancel)
        {
            // The base check runs first; the Page test below can only turn cancel to false, never
            // back to true.
            base.BeforeExecution(ref cancel);

            // The environment type is tested as a bit flag by ANDing it with Page as integers. A
            // zero result means the Page bit is absent, while a type combining Page with other
            // bits still passes.
            if (((int) _env.Type & (int) ExecutionEnvironmentType.Page) == 0)
            {
                cancel = false;
            }
        }

        // ====================================================================================================
        public override void ExecutionBody()
        {
        }

        // ====================================================================================================
        public override object Clone()
        {
            // The clone is created from the context only, without args.
            return new ShowRenamePageBoxCommand(_document);
        }

        // ====================================================================================================
    }
}
