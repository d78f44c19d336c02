/*
 * Sets the RTF text of a rich-text document and supports undo by replaying the stored text through
 * a new command. SetValue captures the document's current RTF as the previous value before
 * recording the new one, turning null into an empty string, and ExecutionBody writes the new
 * value. The Execute overload that takes another command also records two command type names.
 * AdditionalCommand returns one of them depending on whether the command runs as an undo or a
 * redo. The previous and new text and both names are serialized as command data.
 */
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using LanveRel;
using Prism.Runtime.AES;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Serialization;
namespace LanveRel.InformationSharing.Commands
{
	[CommandSettings(UpdateRTFCommand.Key, true, true)]
    public class UpdateRTFCommand : DocCommand{
		public const string Key="RTF.Update";
        private string oPrevValue = string.Empty;
        private string oNewValue = string.Empty;
        private string _additionalUndoCommand = string.Empty;
        private string _additionalRedoCommand = string.Empty;
        public UpdateRTFCommand(Prism.Runtime.AES.Documents.IContext document)
            : base(document)
        {
            // Any context that is not an IRichTextDocument is rejected at construction, so the
            // later casts to IRichTextDocument hold.
            if (!(document is IRichTextDocument))
                throw TypeErrorException.Generate(document.GetType(), typeof(IRichTextDocument));
            SupportUndo = true;
        }
        public UpdateRTFCommand(Prism.Runtime.AES.Documents.IContext document, object[] args)
            :
            base(document, args)
        {
            if (!(document is IRichTextDocument))
                throw TypeErrorException.Generate(document.GetType(), typeof(IRichTextDocument));
            SupportUndo = true;
        }
        protected override void BeforeExecution(ref bool cancel)
        {
            base.BeforeExecution(ref cancel);
            // If the flag is already false after the base call, it stays false. Otherwise it stays
            // true only when the new text differs from the previous text; for example, when both
            // are empty it becomes false.
            if (!cancel)
                return;
            cancel = !(oNewValue == oPrevValue);
        }
        public void SetValue(string rtf)
        {
            // The previous value is read from the document at call time, so SetValue must run
            // before ExecutionBody overwrites the RTF.
            oPrevValue = (_document as IRichTextDocument).RTF;
            if (oPrevValue == null)
                oPrevValue = string.Empty;
            oNewValue = rtf;
            if (oNewValue == null)
                oNewValue = string.Empty;
             
        }
        public void Execute(string rtf)
        {
            SetValue(rtf);
            this.Execute();
        }
        public void Execute(string rtf,ICommand executingCommand)
        {
            SetValue(rtf);
            // The executing command's type name is recorded. For a text alignment command, the
            // code also records whichever of the left, right or center alignment commands
            // currently reports its state set. These are checked in that order, and the name stays
            // empty if none is set.
            string undoCommand = executingCommand.GetType().Name;
            string redoCommand = string.Empty;
            if (executingCommand is TextAlignCommand)
            {
                if (this.Document.ContextCommands.ContainsKey("TextAlignLeft") && ((this.Document.ContextCommands["TextAlignLeft"] as IStateCommand).State))
                {
                    redoCommand = typeof(TextAlignLeftCommand).Name;
                }
                else if (this.Document.ContextCommands.ContainsKey("TextAlignRight") && ((this.Document.ContextCommands["TextAlignRight"] as IStateCommand).State))
                {
                    redoCommand = typeof(TextAlignRightCommand).Name;
                }
                else if (this.Document.ContextCommands.ContainsKey("TextAlignCenter") && ((this.Document.ContextCommands["TextAlignCenter"] as IStateCommand).State))
                {
                    redoCommand = typeof(TextAlignCenterCommand).Name;
                }
            }
            
            // The alignment name is passed as the undo argument and the executing command's name
            // as the redo argument, following SetAdditionalCommands' parameter order.
            SetAdditionalCommands(redoCommand, undoCommand);
            this.Execute();
        }
        public override void ExecutionBody()
        {
            (_document as IRichTextDocument).RTF = oNewValue;
        }
        public void SetAdditionalCommands(string undo, string redo)
        {
            // Null names are rejected; empty strings are accepted.
            PrismNullArgumentException.VerifyNotNull(undo, "undo");
            PrismNullArgumentException.VerifyNotNull(redo, "redo");
            _additionalUndoCommand = undo;
            _additionalRedoCommand = redo;
        }
        public override void Undo()
        {
            // The clone keeps the command names but not the text. Execute(oPrevValue) then reads
            // the document's present RTF as the clone's previous value.
            UpdateRTFCommand newCommand = this.Clone() as UpdateRTFCommand;
            newCommand.SupportUndo = false;
            // Marking the clone as an undo run makes its AdditionalCommand return the stored undo
            // name.
            newCommand.undoRedoState = UndoRedoState.Undo;
            newCommand.Execute(oPrevValue);
        }
        public override void Redo()
        {
            UpdateRTFCommand newCommand = this.Clone() as UpdateRTFCommand;
            newCommand.SupportUndo = false;
            newCommand.undoRedoState = UndoRedoState.Redo;
            newCommand.Execute(oNewValue);
        }
        /// <summary>
        /// Returns the undo name during an undo run, the redo name during a redo run, and an empty
        /// string during a normal run.
        /// </summary>
        public string AdditionalCommand
        {
            get
            {
                if (base.UndoRedoState == UndoRedoState.Undo)
                {
                    return _additionalUndoCommand;
                }
                else if (base.UndoRedoState == UndoRedoState.Redo)
                {
                    return _additionalRedoCommand;
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        public string AdditionalUndoCommand
        {
            get
            {
                return _additionalUndoCommand;
            }
        }
        public string AdditionalRedoCommand
        {
            get
            {
                return _additionalRedoCommand;
            }
        }
        public string NewRTF
        {
            get
            {
                return oNewValue;
            }
        }
        public string PreviousRTF
        {
            get
            {
                return oPrevValue;
            }
        }
        protected override void SerializeCommandData(GenericDictionary cmdata)
        {
            // The keys written here must match those read in DeserializeCommandData.
            cmdata["NewRTF"] = oNewValue;
            cmdata["OldRTF"] = oPrevValue;
            cmdata["AUndo"] = _additionalUndoCommand;
            cmdata["ARedo"] = _additionalRedoCommand;          
        }
        protected override void DeserializeCommandData(GenericDictionary cmdata)
        {
            // Values are read with an as-string cast, so a non-string entry becomes null rather
            // than an empty string.
            oNewValue = cmdata["NewRTF"] as string;
            oPrevValue = cmdata["OldRTF"] as string;
            _additionalUndoCommand = cmdata["AUndo"] as string;
            _additionalRedoCommand = cmdata["ARedo"] as string;            
        }
        public override object Clone()
        {
            // The clone gets the document and the command names; the text is not carried over.
            UpdateRTFCommand clone = new UpdateRTFCommand(_document);
            clone._additionalUndoCommand = _additionalUndoCommand;
            clone._additionalRedoCommand = _additionalRedoCommand;
            return clone;
        }
	}
}
