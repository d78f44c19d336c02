/*
 * Records an indicator document's state string as an undoable step. It keeps the current key and
 * the old key, and lets both be saved and restored by serialization. Undo writes the old key back
 * to the document's CurrentState, and Redo writes the current key back. Each of them then runs the
 * document's Element_Refresh command. Callers supply the old key through OldElementKey, since
 * nothing in this class sets it apart from deserialization.
 */
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.Common.Serialization;
using Prism.Runtime.AES.Commands;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettings(Key, true, true)]
    public class ElementPropertiesChangedCommand : DocCommand
    {
        public const string Key = "ElementPropertiesChanged";

        /// <summary>
        /// These are the dictionary key prefixes used by both SerializeCommandData and
        /// DeserializeCommandData; changing one breaks reading back saved command data.
        /// </summary>
        private const string CURRENT = "CURRENT_";
        private const string OLD_DATA = "OLD_";

        public ElementPropertiesChangedCommand(IContext document)
            : base(document)
        {
            SupportUndo = true;
        }

        public ElementPropertiesChangedCommand(IContext document, object[] args)
            : base(document, args)
        {
            SupportUndo = true;
        }

        string oOldElementKey;
        string oElementKey;

        public override void ExecutionBody()
        {
            oElementKey = (_document as IndicatorDocument).CurrentState;
            (_document as IndicatorDocument).CurrentState = oElementKey;
        }

        /// <summary>
        /// This exposes the same field that ExecutionBody fills from the document's CurrentState.
        /// </summary>
        public string ElementStates
        {
            get { return oElementKey; }
            set { oElementKey = value; }
        }

        public string OldElementKey
        {
            get { return oOldElementKey; }
            set { oOldElementKey = value; }
        }

        public override object Clone()
        {
            return new ElementPropertiesChangedCommand(_document);
        }

        #region Serialization

        /// <summary>
        /// Undo and Redo differ only in which stored key they write to CurrentState before the
        /// refresh.
        /// </summary>
        public override void Undo()
        {
            (_document as IndicatorDocument).CurrentState = oOldElementKey;

            RefreshElementCommand cmd =
                _document.CreateContextCommand("Element_Refresh")
                as RefreshElementCommand;

            this.SupportUndo = false;
            cmd.Execute();
        }

        public override void Redo()
        {
            (_document as IndicatorDocument).CurrentState = oElementKey;

            RefreshElementCommand cmd =
                _document.CreateContextCommand("Element_Refresh")
                as RefreshElementCommand;

            this.SupportUndo = false;
            cmd.Execute();
        }

        /// <summary>
        /// This reads back the two values under the same keys SerializeCommandData adds, so a saved
        /// step can be undone or redone after reload.
        /// </summary>
        protected override void DeserializeCommandData(GenericDictionary cmdata)
        {
            oElementKey = cmdata[CURRENT];
            oOldElementKey = cmdata[OLD_DATA];
        }

        protected override void SerializeCommandData(GenericDictionary cmdata)
        {
            cmdata.Add(CURRENT, oElementKey);
            cmdata.Add(OLD_DATA, oOldElementKey);
        }
        #endregion
    }
}
