/*
 * Records a chart appearance change, identified by data keys, as an undoable step. Execute stores
 * the old and new keys and the two pie flags; the body does nothing. Undo and Redo each create the
 * document's "LoadChartAppearanceChanged" command with undo support off and give it either the old
 * key and flag or the new ones. Only the two keys are written to and read from the command data
 * dictionary; the pie flags are not stored there.
 */
using System;


using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Common.Serialization;

namespace LanveRel.InformationSharing.Commands
{
    #region SetChartAppearanceChangedCommand

    [CommandSettings("SetChartAppearanceChanged", true, true)]
    public class SetChartAppearanceChangedCommand : DocCommand
    {
        public const string Key = "SetChartAppearanceChanged";
        /// <summary>
        /// These are the dictionary names shared by SerializeCommandData and
        /// DeserializeCommandData, so saved data is read back under the same keys.
        /// </summary>
        private const string CURRENT = "CURRENT_";
        private const string OLD_DATA = "OLD_";
        public SetChartAppearanceChangedCommand(IContext document) : base(document)
        {
            SupportUndo = true;
        }

        public SetChartAppearanceChangedCommand(IContext document, Object[] args) : base(document, args)
        {
            SupportUndo = true;
        }

        /// <summary>
        /// Note the argument order: the old key comes first, but the new pie flag comes before the
        /// old one. Example: Execute("a", "b", true, false) makes Undo load "a" as non-pie and Redo
        /// load "b" as pie.
        /// </summary>
        public void Execute(string oldDataKey, string dataKey, bool isPie, bool isPieOld)
        {
            oDataKey = dataKey;
            oOldDataKey = oldDataKey;
            oIsPie = isPie;
            oIsPieOld = isPieOld;
            base.Execute();
        }

        public override void ExecutionBody()
        {
        }

        string oDataKey;
        string oOldDataKey;
        public string DataKey
        {
            get { return oDataKey; }
        }

        bool oIsPie;
        bool oIsPieOld;

        public override Object Clone()
        {
            return new SetChartAppearanceChangedCommand(_document);
        }

        #region Undo + Redo
        public override void Undo()
        {
            // A fresh load command is created from the document on each call, so nothing from an
            // earlier undo or redo carries over. The cast yields null if the document returns a
            // different type.
            LoadChartAppearanceChangedCommand loadChartAppearance = base.Document.CreateContextCommand("LoadChartAppearanceChanged") as LoadChartAppearanceChangedCommand;
            loadChartAppearance.SupportUndo = false;
            loadChartAppearance.DataKey = oOldDataKey;
            loadChartAppearance.IsPie = oIsPieOld;
            loadChartAppearance.Execute();
        }

        public override void Redo()
        {
            LoadChartAppearanceChangedCommand loadChartAppearance = base.Document.CreateContextCommand("LoadChartAppearanceChanged") as LoadChartAppearanceChangedCommand;
            loadChartAppearance.SupportUndo = false;
            loadChartAppearance.DataKey = oDataKey;
            loadChartAppearance.IsPie = oIsPie;
            loadChartAppearance.Execute();
        }
        #endregion

        #region Serialization
        /// <summary>
        /// Reads both keys directly from the dictionary. The pie flags are not restored here.
        /// </summary>
        protected override void DeserializeCommandData(GenericDictionary cmdata)
        {
            oDataKey = cmdata[CURRENT];
            oOldDataKey = cmdata[OLD_DATA];
        }

        /// <summary>
        /// Writes only the two keys and does not call the base method.
        /// </summary>
        protected override void SerializeCommandData(GenericDictionary cmdata)
        {
            cmdata.Add(CURRENT, oDataKey);
            cmdata.Add(OLD_DATA, oOldDataKey);
        }
        #endregion
    }

    #endregion
}
