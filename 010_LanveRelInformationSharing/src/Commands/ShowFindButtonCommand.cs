/*
 * Shows or hides the find button on a text search document according to the command's boolean
 * State. State starts as true in both constructors, so running it unchanged shows the button. Set
 * State to false before running it to hide the button.
 */
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.AES.Commands;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettings(Key, true, true)]
    public class ShowFindButtonCommand: StateCommand
    {
        public const string Key = "TS_ShowFindButton";

        public ShowFindButtonCommand(IContext document)
            : base(document)
        {
            // The type check fails fast when the command is built for anything other than a
            // TextSearchDocument, which the Document property below relies on.
            TypeErrorException.CheckType<TextSearchDocument>(document);
            this.SupportUndo = false;
            this.SupportUI = true;
            this.State = true;
      }

        public ShowFindButtonCommand(IContext document, object[] args)
            : base(document, args)
        {
            TypeErrorException.CheckType<TextSearchDocument>(document);
            this.SupportUndo = false;
            this.SupportUI = true;
            this.State = true;
        }
  
        public override void ExecutionBody()
        {
            this.Document.IsFindButtonVisible = State;
        }

        /// <summary>
        /// This hides the base Document with a typed view so ExecutionBody can reach
        /// IsFindButtonVisible.
        /// </summary>
        public new TextSearchDocument Document
        {
            get
            {
                return base.Document as TextSearchDocument;
            }
        }

    }
}
