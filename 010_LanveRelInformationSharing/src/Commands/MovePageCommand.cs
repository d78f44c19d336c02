/*
 * Moves a child page of the context document from its current position to a new index, and
 * supports undo, redo and serialization of that move. The page is identified by its DID. SetData,
 * or Execute(page, index), must supply the DID and index before ExecutionBody runs. ExecutionBody
 * records the old position in _prevIndex and then moves the page. Undo and Redo do not reverse
 * state in place; each one runs a fresh, non-undoable clone aimed at the previous or the new
 * index.
 */
namespace LanveRel.InformationSharing.Commands
{
    using Prism.Runtime.AES;
    using Prism.Runtime.AES.Commands;
    using Prism.Runtime.AES.Documents;
    using Prism.Runtime.Common.Serialization;
    using LanveRel.InformationSharing.Documents;

    // ====================================================================================================
    [CommandSettings(Key, true, true)]
    public class MovePageCommand : DocCommand
    {
        #region Constants

        public const string Key = "PrismDocument.MovePage";

        // Attributes
        private const string
            _PageDIDAtt = "PDID",
            _NewIndexAtt = "NIDX",
            _PreviousIndexAtt = "PIDX";

        #endregion Constants

        #region Fields

        /// <summary>
        /// DID of the page to move; also used as the lookup key into Children.
        /// </summary>
        private string _pageDid;
        private int _newIndex;
        /// <summary>
        /// Position the page held before the last ExecutionBody. It is filled there or by
        /// DeserializeCommandData, and Undo reads it.
        /// </summary>
        private int _prevIndex;

        #endregion Fields

        #region Constructors

        // ====================================================================================================
        public MovePageCommand(IContext document)
            : base(document)
        {
            SupportUndo = true;
            SupportUI = false;
        }

        // ====================================================================================================
        public MovePageCommand(IContext document, object[] args)
            : base(document, args)
        {
            SupportUndo = true;
            SupportUI = false;
        }

        #endregion Constructors

        #region Properties

        public int NewIndex
        {
            get { return _newIndex; }
        }

        public PageDocument Page
        {
            // Looks the page up by DID on every access, and yields null when that child is not a
            // PageDocument.
            get { return ((IDocument)_document).Children[_pageDid] as PageDocument; }
        }

        #endregion Properties

        #region Methods

        // ====================================================================================================
        public void SetData(string page, int newIndex)
        {
            // Only stores the values; nothing moves until Execute runs.
            _pageDid = page;
            _newIndex = newIndex;
        }

        // ====================================================================================================
        public void Execute(string page, int newIndex)
        {
            SetData(page, newIndex);
            Execute();
        }

        // ====================================================================================================
        protected override void SerializeCommandData(GenericDictionary cmdata)
        {
            base.SerializeCommandData(cmdata);

            cmdata.Add(_PageDIDAtt, _pageDid);
            // Indices are stored as text and parsed back with int.Parse on load, which throws if a
            // stored value is not a valid integer.
            cmdata.Add(_NewIndexAtt, _newIndex.ToString());
            cmdata.Add(_PreviousIndexAtt, _prevIndex.ToString());
        }

        // ====================================================================================================
        protected override void DeserializeCommandData(GenericDictionary cmdata)
        {
            base.DeserializeCommandData(cmdata);

            _pageDid = cmdata[_PageDIDAtt];
            _newIndex = int.Parse(cmdata[_NewIndexAtt]);
            _prevIndex = int.Parse(cmdata[_PreviousIndexAtt]);
        }

        // ====================================================================================================
        public override void ExecutionBody()
        {
            // The previous index is captured before the move so Undo can return to it. For
            // example, a page at index 1 moved to 4 gives _prevIndex 1, and Undo then executes a
            // clone targeting 1.
            _prevIndex = ((IDocument)_document).Children.IndexOf(((IDocument)_document).Children[_pageDid]);
            ((IDocument)_document).Children.Move(_prevIndex, _newIndex);
        }

        // ====================================================================================================
        public override void Undo()
        {
            // The clone is made non-undoable and tagged with the undo state, so the reverse move
            // does not itself support undo.
            MovePageCommand cmd = this.Clone() as MovePageCommand;
            cmd.SupportUndo = false;
            cmd.undoRedoState = UndoRedoState.undo;
            // The clone's own ExecutionBody recomputes its previous index from the page's current
            // position before moving it back.
            cmd.Execute(_pageDid, _prevIndex);
        }

        // ====================================================================================================
        public override void Redo()
        {
            MovePageCommand cmd = Clone() as MovePageCommand;
            cmd.SupportUndo = false;
            cmd.undoRedoState = UndoRedoState.redo;
            // Repeats the original move to _newIndex through a fresh clone.
            cmd.Execute(_pageDid, _newIndex);
        }

        // ====================================================================================================
        public override object Clone()
        {
            // The clone carries neither the page nor the indices; Undo and Redo supply them
            // through Execute.
            return new MovePageCommand(_document);
        }

        #endregion Methods
    }
}
