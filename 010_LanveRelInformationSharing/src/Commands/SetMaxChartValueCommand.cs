/*
 * Carries a maximum chart value with undo support off. Execute(double) stores the value and then
 * runs the command, whose own execute, undo and redo bodies are empty, and MaxValue reads the
 * value back.
 */
using System;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSharing.Documents;

namespace LanveRel.InformationSharing.Commands
{
    #region SetMaxChartValueCommand

    [CommandSettings("SetMaxChartValue", true, true)]
    public class SetMaxChartValueCommand : DocCommand
    {
        /// <summary>
        /// Defaults to 100, so MaxValue reads 100 if the parameterless Execute is used on a fresh
        /// instance.
        /// </summary>
        double oMaxValue = 100;
        public SetMaxChartValueCommand(IContext document) : base(document)
        {
            SupportUndo = false;
        }

        public SetMaxChartValueCommand(IContext document, Object[] args) : base(document, args)
        {
            SupportUndo = false;
        }

        public void Execute(double maxValue)
        {
            // Any double is accepted as given, with no range check against the minimum value.
            oMaxValue = maxValue;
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

        public double MaxValue
        {
            get { return oMaxValue; }
        }

        public override Object Clone()
        {
            // The clone starts again at 100.
            return new SetMaxChartValueCommand(_document);
        }
    }

    #endregion
}
