/*
 * Defines a "ChangeChartColors" command for a chart document that carries no data and has undo
 * support off; its execute, undo and redo bodies are empty, so running it does no work in this
 * class.
 */
using System;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;

namespace LanveRel.InformationSharing.Commands
{
    #region ChangeChartColorsCommand

    [CommandSettings("ChangeChartColors", true, true)]
    public class ChangeChartColorsCommand : DocCommand
    {
        /// <summary>
        /// Both constructors turn undo support off, which matches the empty Undo and Redo.
        /// </summary>
        public ChangeChartColorsCommand(IContext document) : base(document)
        {
            SupportUndo = false;
        }

        public ChangeChartColorsCommand(IContext document, Object[] args) : base(document, args)
        {
            SupportUndo = false;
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

        public override Object Clone()
        {
            return new ChangeChartColorsCommand(_document);
        }
    }

    #endregion
}
