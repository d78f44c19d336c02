/*
 * Carries an enabled or disabled flag for an IEnabled document as a command. Its body is empty,
 * and it has no undo and no UI, so executing it only exposes the flag through EnabledState.
 */
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES;
using Prism.Runtime.Common.Serialization;
using LanveRel.IntelliAppServices;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettings("ActionConsumer.UpdateEnabledState", true,true)]
    public class UpdateEnabledStateCommand : DocCommand
    {
        public const string Key = "ActionConsumer.UpdateEnabledState";

        bool _enabledState;

        public UpdateEnabledStateCommand(IContext document)
            : base(document)
        {
            // A document that is not IEnabled is rejected at construction with a type error.
            if(!(document is IEnabled))
                throw TypeErrorException.Generate(document.GetType(), typeof(IEnabled));

            SupportUndo = false;
            SupportUI = false;
        }

        public UpdateEnabledStateCommand(IContext document,object[] args)
            : base(document, args)
        {
            if (!(document is IEnabled))
                throw TypeErrorException.Generate(document.GetType(), typeof(IEnabled));

            SupportUndo = false;
            SupportUI = false;
        }

        public void Execute(bool enabledState)
        {
            _enabledState = enabledState;
            Execute();
        }

        public override void ExecutionBody()
        {
        }

        public bool EnabledState
        {
            set { _enabledState = value; }
            get { return _enabledState; }
        }

        public override object Clone()
        {
            // The clone keeps the document but not the flag, which starts false until
            // Execute(bool) or EnabledState sets it.
            return new UpdateEnabledStateCommand(_document);
        }
        
    }
}
