/*
 * Toggles chart legend visibility through a StateCommand with undo support on, carrying the
 * visibility in the inherited State. Undo runs a clone with the opposite state, and Redo runs a
 * clone with the same state and UI support on, both with undo support off. The command's own body
 * is empty.
 */
using System;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;

using Dundas.Charting.WinControl;
using LanveRel.InformationSharing.Documents;

namespace LanveRel.InformationSharing.Commands
{
    #region ShowLegendCommand

    [CommandSettings("ShowLegend", true, true)]
    public class ShowLegendCommand : StateCommand
    {
        public ShowLegendCommand(IContext document) : base(document)
        {
            SupportUndo = true;
        }

        public ShowLegendCommand(IContext document, Object[] args) : base(document, args)
        {
            SupportUndo = true;
        }

        public override void ExecutionBody()
        {
        }
        public override void Undo()
        {
            ShowLegendCommand cmd = Clone() as ShowLegendCommand;
            cmd.SupportUndo = false;
            // Example: if this command ran with State true, Undo executes a clone with State
            // false.
            cmd.State = !this.State;
            cmd.Execute();
        }

        public override void Redo()
        {
            ShowLegendCommand cmd = Clone() as ShowLegendCommand;
            cmd.SupportUndo = false;
            cmd.State = this.State;
            // Only Redo turns on UI support for its clone; Undo leaves the clone's default
            // setting.
            cmd.SupportUI = true;
            cmd.Execute();
        }

        /// <summary>
        /// This field is assigned only by its initializer in this class; the visibility that undo
        /// and redo change is held in State.
        /// </summary>
        bool oShowLegend = true; 

        public bool ShowLegend
        {
            get { return oShowLegend; }
        }

        #region data

        public const string key = "ShowLegend";

        #endregion

        public override Object Clone()
        {
            return new ShowLegendCommand(_document);
        }
    }

    #endregion

}
