/*
 * Sets a text search document's search term as an undoable step. Execute or SilentExecute stores
 * the new term, then runs the base command. ExecutionBody saves the document's old term before
 * writing the new one. Undo and Redo replay the change through a fresh command with undo off. Both
 * terms are saved in serialized command data.
 */
using System;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Commands;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.Common.Serialization;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettings(Key, true, true)]
    public class UpdateSearchTerm : DocCommand
    {
        public const string Key = "TSDOC_UpdateSearchTerm";

        private String _term;
        private String _prevterm;

        /// <summary>
        /// The constructors accept only TextSearchDocument, so the typed Document property is fed a
        /// document of the right type.
        /// </summary>
        public UpdateSearchTerm(TextSearchDocument document)
            : base(document)
        {
            this.SupportUndo = true;
        }

        public UpdateSearchTerm(TextSearchDocument document, object[] args)
            : base(document, args)
        {
            this.SupportUndo = true;
        }

        public new TextSearchDocument Document
        {
            get
            {
                return base.Document as TextSearchDocument;
            }
        }

        public void SetValue(String term)
        {
            this._term = term;
        }

        /// <summary>
        /// The term must be set before base.Execute, because ExecutionBody reads _term; SetValue
        /// alone leaves the command ready to run later.
        /// </summary>
        public void Execute(String term)
        {
            SetValue(term);
            base.Execute();
        }

        public void SilentExecute(String term)
        {
            SetValue(term);

            base.SilentExecute();
        }


        public override void ExecutionBody()
        {
            // The old term is read before it is overwritten. For example, going from "a" to "b"
            // leaves _prevterm "a" and _term "b", so Undo can put "a" back.
            _prevterm = Document.SearchTerm;
            Document.SearchTerm = _term;
        }


        public String PreviouseSearchTerm
        {
            get
            {
                return _prevterm;
            }
        }
        public String SearchTerm
        {
            get
            {
                return this._term;
            }
        }


        /// <summary>
        /// Undo runs a new command rather than setting SearchTerm directly, so the write goes
        /// through ExecutionBody; that command records "b" as its own previous term.
        /// </summary>
        public override void Undo()
        {
            new UpdateSearchTerm(Document) { SupportUndo = false }.Execute(_prevterm);
        }

        public override void Redo()
        {
            new UpdateSearchTerm(Document) { SupportUndo = false }.Execute(_term);
        }

         /// <summary>
         /// The base data is written first, then both terms under "_term" and "_prevterm";
         /// DeserializeCommandData must read the same keys.
         /// </summary>
         protected override void SerializeCommandData(GenericDictionary cmdata)
        {
            base.SerializeCommandData(cmdata);
            cmdata.Add("_term", _term);
            cmdata.Add("_prevterm", _prevterm);
        }

         protected override void DeserializeCommandData(GenericDictionary cmdata)
        {
            base.DeserializeCommandData(cmdata);
            _term = cmdata["_term"];
            _prevterm = cmdata["_prevterm"];
        }

        /// <summary>
        /// The clone keeps only the document, so a term set on this instance is not copied and must
        /// be supplied again through Execute or SetValue.
        /// </summary>
        public override object Clone()
        {
            return new UpdateSearchTerm(this.Document);
        }
    }
}
