/*
 * Carries a minimum chart value with undo support off. Execute(double) stores the value and then
 * runs the command, whose own execute, undo and redo bodies are empty, and MinValue reads the
 * value back.
 */
using System;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSharing.Documents;

namespace LanveRel.InformationSharing.Commands
{
    #region SetMinChartValueCommand

    [CommandSettings("SetMinChartValue", true, true)]
    public class SetMinChartValueCommand : DocCommand
    {
        /// <summary>
        /// Defaults to 0, so MinValue reads 0 if the parameterless Execute is used on a fresh
        /// instance.
        /// </summary>
        double oMinValue = 0;
        public SetMinChartValueCommand(IContext document) : base(document)
        {
            SupportUndo = false;
        }

        public SetMinChartValueCommand(IContext document, Object[] args) : base(document, args)
        {
            SupportUndo = false;
        }

        public void Execute(double minValue)
        {
            // Any double is accepted as given, with no range check against the maximum value.
            oMinValue = minValue;
            Execute();
        }

        public override void ExecutionBody()
        {
        }

        public override void Undo()
        {
        }

        public override void Redo()
        {
        }

        public double MinValue
        {
            get { return oMinValue; }
        }

        public override Object Clone()
        {
            // The clone starts again at 0.
            return new SetMinChartValueCommand(_document);
        }
    }

    #endregion
}
