/*
 * Carries a data key and a pie flag that SetChartAppearanceChangedCommand sets before running this
 * command during undo and redo of an appearance change. Undo support is off, and the command's own
 * body does no work.
 */
using System;
using LanveRel.InformationSharing.Commands;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;


namespace LanveRel.InformationSharing.Commands
{
    #region LoadChartAppearanceChangedCommand

    [CommandSettings("LoadChartAppearanceChanged", true, true)]
    public class LoadChartAppearanceChangedCommand : DocCommand
    {
        public const string Key = "LoadChartAppearanceChanged";
        public LoadChartAppearanceChangedCommand(IContext document) : base(document)
        {
            SupportUndo = false;
        }

        public LoadChartAppearanceChangedCommand(IContext document, Object[] args) : base(document, args)
        {
            SupportUndo = false;
        }

        public override void ExecutionBody()
        {
        }

        /// <summary>
        /// The caller sets this before Execute. Clone copies neither this value nor IsPie.
        /// </summary>
        string oDataKey;
        public string DataKey
        {
            get { return oDataKey; }
            set { oDataKey = value; }
        }

        bool oIsPie;
        public bool IsPie
        {
            get { return oIsPie; }
            set { oIsPie = value; }
        }
        public override Object Clone()
        {
            return new LoadChartAppearanceChangedCommand(_document);
        }
    }

    #endregion
}
